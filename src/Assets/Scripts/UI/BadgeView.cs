/// <summary>
/// Shows the number of entries in GameParams.Instance.FreeChipsNotifications in numLabel,
/// refreshing on Start and on each enable only.
/// </summary>
public class BadgeView : UnityEngine.MonoBehaviour
{
    public UILabel numLabel;

	private void Start()
    {
        UpdateView();
    }   

    private void OnEnable()
    {
        UpdateView();
    }

    private void UpdateView()
    {
        if (numLabel != null)
        {
            numLabel.text = GameParams.Instance.FreeChipsNotifications.Count.ToString();
        }
    }
}
