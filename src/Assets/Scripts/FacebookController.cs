/*
 * Wraps the Prime31 Facebook plugin for Android as a lazily created singleton that persists across
 * scenes. Init sets single sign-on with a webview fallback and initializes the plugin. Login asks
 * for read permissions; when the plugin reports an open, valid session, RequestMyData fetches the
 * "me" graph object, stores the id and first name in fields and preferences, and raises
 * onUserAuthenticated. BackendController reads UserId and GetAccessToken to sign its requests.
 * Failures reach SFSEvent.onAdminMessage or Debug.Log.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using SmartFoxClientAPI;

public class FacebookController : MonoBehaviourGUI 
{
	public delegate void OnUserAuthenticatedDelegate ();
	/// <summary>
	/// Raised only after RequestMyData has stored the user's id and first name.
	/// </summary>
	public event OnUserAuthenticatedDelegate onUserAuthenticated;
	
	private static FacebookController _instance = null;	
	
	private string _userId = string.Empty;
	private string _firstName = string.Empty;
	
	public string UserId
	{
		set
		{
			_userId = value;
		}
		
		get
		{
			return _userId;
		}
	}
	
	public string FirstName
	{
		set
		{
			_firstName = value;
		}
		
		get
		{
			return _firstName;
		}
	}	

	public static FacebookController Instance
	{
		get
		{
			// The first access creates a GameObject that survives scene loads and runs Init once
			// on it.
			if (_instance == null)
			{				
				GameObject fbController = new GameObject("_FacebookController");
				DontDestroyOnLoad(fbController);						
                _instance = fbController.AddComponent<FacebookController>();
				_instance.Init();
			}			
			return _instance;
		}
	}
	
	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	private void Init()
	{
		// The login behavior is set before init.
		FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_THEN_WEBVIEW);
		FacebookAndroid.init(true);
	}
	
	public string GetAccessToken()
	{
		return FacebookAndroid.getAccessToken();
	}
	
	/// <summary>
	/// FacebookManager events are static, so OnDisable removes the same handlers to stop them from
	/// reaching a disabled or destroyed object.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impoortant events so we can show some pop ups when they fire off
		FacebookManager.sessionOpenedEvent += OnSessionOpenedEvent;
		FacebookManager.loginFailedEvent += OnLoginFailedEvent;
		FacebookManager.preLoginSucceededEvent += OnPreLoginSucceededEvent;
		FacebookManager.reauthorizationFailedEvent += OnReauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += OnReauthorizationSucceededEvent;
		FacebookManager.graphRequestCompletedEvent += OnGraphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent += OnFacebookCustomRequestFailed;
		
	}


	void OnDisable()
	{
		// Remember to always unsubscribe from events!
		FacebookManager.sessionOpenedEvent -= OnSessionOpenedEvent;
		FacebookManager.loginFailedEvent -= OnLoginFailedEvent;
	    FacebookManager.preLoginSucceededEvent -= OnPreLoginSucceededEvent;
		FacebookManager.reauthorizationFailedEvent -= OnReauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= OnReauthorizationSucceededEvent;
		FacebookManager.graphRequestCompletedEvent -= OnGraphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= OnFacebookCustomRequestFailed;
	}
	
	public void Login()
	{
		// These permissions are requested at login; the invite dialog and the "me" request run
		// under whatever was granted.
		string[] readPermissions = new string[] { "public_profile", "email", "user_friends" };
		FacebookAndroid.loginWithReadPermissions(readPermissions);
	}
	
	public void Logout()
	{
		FacebookAndroid.logout();
	}	
	
	public void RequestMyData()
  	{
		Facebook.instance.graphRequest( "me", HTTPVerb.GET, ( error, obj ) =>
			{
				if (error != null)
				{
					if (SFSEvent.onAdminMessage != null)
					{
           	    		SFSEvent.onAdminMessage("Request for user's data is failed!\n" + error);
					}
					
					return;
				}
			
				if (obj == null)
				{
					return;
				}
				// The id and first_name keys are read directly from the returned dictionary and
				// written to the backing fields.
				var dict = obj as Dictionary<string, object>;
			
				_userId = dict["id"].ToString();
				_firstName = dict["first_name"].ToString();
			
				// The values are kept in preferences as well as in the fields.
				GameParams.Instance.SetPreference("user_fb_id", _userId);
				GameParams.Instance.SetPreference("user_name", _firstName);
			
				if (onUserAuthenticated != null)
				{
					onUserAuthenticated();
				}
			} );
	}
	
	public void ShowInviteFriends()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();        
     	dict.Add( "message", "Join my Poker Club and get $11,000,000 Free Poker Chips. Being a member of my Club you also get Free Poker Chips Every Hour! Play with me at Poker Mafia!" );
	    dict.Add( "title", "Tell Everyone about Poker Mafia" );        

  		FacebookAndroid.showDialog( "apprequests", dict );
	}

	void OnSessionOpenedEvent()
	{
		// An opened session is still checked for validity before any graph request is made.
		bool sessionValid = FacebookAndroid.isSessionValid();
    	if (sessionValid)
		{
			RequestMyData();
		}
		else
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Cannot connect to Facebook! Please check your Internet connection and re-start application...");
			}
		}
	}

	/// <summary>
	/// Intentionally empty; subscribed only so the event has a handler.
	/// </summary>
	void OnPreLoginSucceededEvent()
	{
	}
	
	void OnLoginFailedEvent(P31Error error)
	{
		if (SFSEvent.onAdminMessage != null)
		{
			SFSEvent.onAdminMessage("Facebook login failed:\n" + error.message);
		}
	}

	void OnReauthorizationSucceededEvent()
	{
		Debug.Log("reauthorizationSucceededEvent");
	}


	void OnReauthorizationFailedEvent(P31Error error)
	{
		Debug.Log("reauthorizationFailedEvent: " + error.message);
	}

	/// <summary>
	/// Graph results handled by RequestMyData arrive through its own callback; this handler only
	/// logs.
	/// </summary>
	void OnGraphRequestCompletedEvent(object obj)
	{
		Debug.Log("graphRequestCompletedEvent: " + obj.ToString());
	}
	
	void OnFacebookCustomRequestFailed(P31Error error)
	{
		Debug.Log("facebookCustomRequestFailed failed: " + error.message);
	}
}
