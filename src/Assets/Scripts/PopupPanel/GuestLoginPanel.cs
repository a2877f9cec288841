using UnityEngine;

public class GuestLoginPanel : BasicPanel 
{
	public UIInput nameInput;
	public UIButton okButton;

	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		//when we through system message - trying to login when banned, username and pass are saved in persisted
		//values, so if we come back to login screen we may want to set initial values from there
		string name = GameParams.Instance.GetPreference("user_name").ToString();
		if(nameInput != null)
		{
			nameInput.text = name;
			nameInput.selected = true; // FOCUS
		}
	}
	
	private void OnClickOk()
	{
		
		string name = string.Empty;
		
		//validate and get the username
		if(nameInput != null)
		{
			// Names of only spaces are rejected. If there is no input field, the request goes out
			// with an empty name.
			name = nameInput.text.Trim();
			if(string.IsNullOrEmpty(name))
			{
				//trigger the warning event
				SmartFoxClientAPI.SFSEvent.onAdminMessage("Please type the correct username!");
				return;
			}
		}
		
            // DbId is forced to "1" before the mobile init request is sent.
            GameParams.Instance.DbId = "1";// to be sure
			BackendController.Instance.SendMobileInitRequest(name);
		
	}
	
	private void OnClickClose()
	{
		OnClose(this);
	}
}
