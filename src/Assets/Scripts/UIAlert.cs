/// <summary>
/// Nests the alert kinds in an enum whose single value has the int value 0.
/// </summary>
public class UIAlert
{
	public enum UIAlertType
	{
		UAT_INBOX_DELETE_SENT_GIFT
	}
}
