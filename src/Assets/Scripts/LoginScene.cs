/*
 * Drives the login screen. On Start it loads artwork for the current screen resolution, then picks
 * one route: an editor shortcut, Facebook authentication, a stored username, or showing the two
 * connect buttons so the user can choose. Each backend step is awaited through an event handler
 * that unsubscribes itself before moving on. The steps run as init request, ConnectToServer,
 * SmartFox connect, SmartFox login, and finally loading MainLobby when the user's own profile
 * arrives. Handlers only write _statusMessage, and Update copies it to the label every frame;
 * admin messages can arrive at any stage, and OnDestroy detaches every handler.
 */
using UnityEngine;
using System;
using SmartFoxClientAPI.Data;
using SmartFoxClientAPI;

public class LoginScene : MonoBehaviour
{
    public UITexture logoTexture = null;
    public UITexture bgTexture = null;
    public UILabel statusLabel = null;
    public UIButton connectFBButton = null;
    public UIButton connectNorsalinButton = null;
    public GameObject progressIndicator = null;
    public GuestLoginPanel guestLoginPanel = null;
    public AdminMessagePanel adminMsgPanel = null;

    /// <summary>
    /// Captured in Awake; spawned admin message panels are added as children of this object.
    /// </summary>
    protected GameObject _parent = null;

    /// <summary>
    /// Handlers write only this field and never touch the label, so status changes appear on the
    /// next frame through Update.
    /// </summary>
    string _statusMessage = string.Empty;

    void Awake() {
		// Assumes this object has a parent transform, otherwise this line throws.
		_parent = gameObject.transform.parent.gameObject;
    }
	
	// Use this for initialization
	void Start ()
	{
		GameParams.Instance.CurrentSceneName = "Login";

        // keep the screen awake while playing
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

	    InitStats();
        GameParams.Instance.NavigationPath.Clear();
        GameParams.Instance.RemoveNotificationsByType(UIAlert.UIAlertType.UAT_INBOX_DELETE_SENT_GIFT);
        GarbageCollectManager.Instance.enabled = true;
        GameParams.Instance.GetPreference(string.Empty);

        // Subscribed for the whole life of the scene and removed in OnDestroy, so an admin message
        // can interrupt any stage of the login chain.
        SFSEvent.onAdminMessage += OnAdminMessage;
        InitLogo();
    }

    void InitStats()
    {
    }

    void InitLogo()
    {
        // The suffix is appended to each resource path, so every resolution loads its own texture
        // file from Resources/Textures.
        string suffix = GameParams.Instance.resolutionSuffix;
        if (bgTexture != null) {
            Texture2D texture = (Texture2D)Resources.Load("Textures/loading-bg" + suffix, typeof(Texture2D));
            if (texture != null) {
                // Each widget gets a new unlit transparent material only when its texture was
                // found; a missing texture leaves the widget's existing material unchanged.
                bgTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                bgTexture.material.mainTexture = texture;
            }
        }
        if (logoTexture != null) {
            Texture2D texture = (Texture2D)Resources.Load("Textures/poker-logo-big" + suffix, typeof(Texture2D));
            if (texture != null) {
                logoTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                logoTexture.material.mainTexture = texture;
            }
        }

        // The returned value is not used here.
        BackendController.Instance.IsConnectionOk();
        if (statusLabel != null) {
            NGUITools.SetActive(statusLabel.gameObject, true);
        }

        _statusMessage = "Play on the largest platform in the world!";
        // In the macOS editor the login is forced to a fixed username, so testing skips the choice
        // screen.
        if (Application.platform == RuntimePlatform.OSXEditor) {
            GameParams.Instance.SetPreference("user_name", "John");
            StartNorsalinAuthentication("John");
        } else {
            string username = GameParams.Instance.GetPreference("user_name").ToString();
            // Priority order: a Facebook user or a pending login swap goes first, then a stored
            // username, and only with neither are the two buttons shown.
            if (GameParams.Instance.IsFBUser() || GameParams.Instance.IsSwappingLogin) {
                StartFacebookAuthentication();
            } else if (!string.IsNullOrEmpty(username)) {
                StartNorsalinAuthentication(username);
            } else {
                if (connectFBButton != null) {
                    NGUITools.SetActive(connectFBButton.gameObject, true);
                }
                if (connectNorsalinButton != null) {
                    NGUITools.SetActive(connectNorsalinButton.gameObject, true);
                }
            }
        }
    }

    void StartFacebookAuthentication()
    {
        // "0" marks the Facebook route; StartNorsalinAuthentication sets "1".
        GameParams.Instance.DbId = "0";
        if (progressIndicator != null) {
            NGUITools.SetActive(progressIndicator.gameObject, true);
        }
        _statusMessage = "Login to Facebook...";
        // A full Facebook login runs only when the session is invalid or no Facebook id is stored.
        // Otherwise the cached id and name are reused and the callback is called directly, without
        // waiting for an event.
        if (!FacebookAndroid.isSessionValid() || String.IsNullOrEmpty(GameParams.Instance.GetPreference("user_fb_id").ToString())) {
            FacebookController.Instance.onUserAuthenticated += OnFacebookUserAuthenticated;
            FacebookController.Instance.Login();
        } else {
            FacebookController.Instance.UserId = GameParams.Instance.GetPreference("user_fb_id").ToString();
            FacebookController.Instance.FirstName = GameParams.Instance.GetPreference("user_name").ToString();
            OnFacebookUserAuthenticated();
        }
    }

    void OnFacebookUserAuthenticated()
    {
        // Unsubscribes first so a later authentication event cannot run this again; the removal is
        // harmless when the handler was called directly and never subscribed.
        FacebookController.Instance.onUserAuthenticated -= OnFacebookUserAuthenticated;
        _statusMessage = "Welcome " + FacebookController.Instance.FirstName + "!\nWe are connecting you to poker server. Please wait...";

        // When the user swaps his logins and press back key, the game blocks.
        // It happens only in the first part of swapping logins which handles here.
        if (GameParams.Instance.IsSwappingLogin) {
            // The flag is cleared before the merge request is sent, so any later authentication
            // takes the normal init route instead of merging again.
            GameParams.Instance.IsSwappingLogin = false;
            BackendController.Instance.onFBMobileMergeResponse += OnGetFBMobileMergeResponse;
            BackendController.Instance.SendFBMobileMergeRequest();
        } else {
            GameParams.Instance.SetPreference("is_fb_user", "1");
            BackendController.Instance.onGetInitResponse += OnGetInitResponse;
            BackendController.Instance.SendInitRequest();
        }
    }

    void OnGetInitResponse()
    {
        BackendController.Instance.onGetInitResponse -= OnGetInitResponse;

        // The server connection starts only when the init response left a non-empty UserHash;
        // otherwise the scene stays on its status text with the progress indicator showing.
        if (!string.IsNullOrEmpty(GameParams.Instance.UserHash)) {
            ConnectToServer();
        }
    }

    void OnGetFBMobileMergeResponse(string result)
    {
        BackendController.Instance.onFBMobileMergeResponse -= OnGetFBMobileMergeResponse;
        // "1" means the merge was accepted. The user is marked as a Facebook user, the current
        // server and daily-bonus flag are reset, and the open connection is closed so the init and
        // connect sequence starts fresh. Any other result shows a panel and falls back to the
        // stored username.
        if (result == "1") {
            GameParams.Instance.SetPreference("is_fb_user", "1");
            GameParams.Instance.CurrentServerId = -1;
            GameParams.Instance.IsDailyBonusChecked = false;
            SFSController.Instance.CloseConnection();
            BackendController.Instance.onGetInitResponse += OnGetInitResponse;
            BackendController.Instance.SendInitRequest();
        } else {
            OnAdminMessage("Request to login with Facebook account is failed!");
            string username = GameParams.Instance.GetPreference("user_name").ToString();
            StartNorsalinAuthentication(username);
        }
    }

    void StartNorsalinAuthentication(string userName)
    {
        GameParams.Instance.DbId = "1";
        if (connectFBButton != null)
        {
            NGUITools.SetActive(connectFBButton.gameObject, false);
        }
        if (connectNorsalinButton != null)
        {
            NGUITools.SetActive(connectNorsalinButton.gameObject, false);
        }
        if (progressIndicator != null)
        {
            NGUITools.SetActive(progressIndicator.gameObject, true);
        }

        // onGetMobileInitResponse completes this step and removes itself from the event.
        BackendController.Instance.onGetMobileInitResponse += onGetMobileInitResponse;
        BackendController.Instance.SendMobileInitRequest(userName);
    }

    /// <summary>
    /// Shared completion for both the stored-username route and the guest panel, which subscribes
    /// in OnClickNorsalinConnect. It hides every choice UI before connecting.
    /// </summary>
    private void onGetMobileInitResponse(){
        BackendController.Instance.onGetMobileInitResponse -= onGetMobileInitResponse;
        
        if (connectFBButton != null)
        {
            NGUITools.SetActive(connectFBButton.gameObject, false);
        }
        if (connectNorsalinButton != null)
        {
            NGUITools.SetActive(connectNorsalinButton.gameObject, false);
        }
        
        if (guestLoginPanel != null)
        {
            NGUITools.SetActive(guestLoginPanel.gameObject, false);
        }

        if (!string.IsNullOrEmpty(GameParams.Instance.UserHash))
        {
            ConnectToServer();
        }
    }

    //general
    void ConnectToServer()
	{
        // Clears any earlier subscription, so a retry through Invoke or an admin restart does not
        // leave OnConnection attached twice before it is re-added below.
        SFSController.Instance.onConnection -= OnConnection;

        if (progressIndicator != null)
        {
            NGUITools.SetActive(progressIndicator.gameObject, true);
        }

        //try to get current server
        ServerData serverData = GameParams.Instance.GetCurrentServer();

        //if connection exists
        if (SmartFox.Connection != null && SmartFox.Connection.IsConnected())
        {
            //if server data is not the same, close connection and call this function after 1 sec
            if (serverData != null
                && (serverData.Ip != SmartFox.Connection.ipAddress.ToString()
                || serverData.Port != SmartFox.Connection.port))
            {
                // Already connected, but to a different IP or port than the chosen server: the
                // connection is closed and this method runs again after one second, reaching the
                // connect branch once the connection no longer reports connected.
                SFSController.Instance.CloseConnection();
                Invoke("ConnectToServer", 1f);
            }
            else
            {
                // Same server, or no current server chosen: the existing connection is reused and
                // the flow jumps straight to login.
                OnConnection(true, string.Empty);
            }
        }
        else
        {
            //another server choice
            if (serverData == null)
            {
                // With no current server, a random one is chosen for this attempt.
                serverData = GameParams.Instance.GetRandomServer();
            }


            //set current server id, put text message
            if (serverData != null)
            {
                // Records the choice so that later calls to GetCurrentServer return this server.
                GameParams.Instance.CurrentServerId = serverData.Id;
                _statusMessage = "We are connecting you to server " + serverData.Name + ". Please wait...";
            }

            SFSController.Instance.onConnection += OnConnection;
            SFSController.Instance.Connect(serverData);
        }
    }

    // Update is called once per frame
	void Update ()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, Escape is the back key, so pressing it during login quits the
            // application.
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
                return;
            }
        }

        if (statusLabel != null)
        {
            statusLabel.text = _statusMessage;
        }
    }

    //respond methods
	void OnConnection(bool success, string error)
    {
        if (success) {
            _statusMessage = "You are connected to poker server!\nPlease wait...";
            // Removing before adding keeps exactly one OnSetMyProfile subscription across repeated
            // successful connections.
            UserList.Instance.onSetMyProfile -= OnSetMyProfile;
            UserList.Instance.onSetMyProfile += OnSetMyProfile;
            SFSController.Instance.onLoginStatus += OnLoginStatus;
            SFSController.Instance.Login();
        } else {
            _statusMessage = "Connect to poker server is failed!\n" + error;

            // On failure the progress indicator is hidden and both buttons are restored, so the
            // user can choose a route again.
            if (progressIndicator != null) {
                NGUITools.SetActive(progressIndicator.gameObject, false);
            }

            if (connectFBButton != null) {
                NGUITools.SetActive(connectFBButton.gameObject, true);
            }
            if (connectNorsalinButton != null) {
                NGUITools.SetActive(connectNorsalinButton.gameObject, true);
            }
        }
    }

	void OnLoginStatus(bool status, string error)
    {
        // Unsubscribed immediately, so a later connection attempt subscribes afresh in
        // OnConnection.
        SFSController.Instance.onLoginStatus -= OnLoginStatus;
        if (status)
        {
            _statusMessage = "Login to poker server is successful!\nWe are loading your personal data. Please wait...";
        }
        else
        {
            _statusMessage = "Login to poker server is failed!\n" + error;
            // A failed login closes the connection, so the next attempt opens a fresh connection
            // instead of reusing this one.
            SFSController.Instance.CloseConnection();
            
            if (progressIndicator != null) {
                NGUITools.SetActive(progressIndicator.gameObject, false);
            }
            
            if (connectFBButton != null) {
                NGUITools.SetActive(connectFBButton.gameObject, true);
            }
            if (connectNorsalinButton != null) {
                NGUITools.SetActive(connectNorsalinButton.gameObject, true);
            }            
        }
    }

    void OnSetMyProfile(UserData data)
    {
        // The user's own profile arriving is the final step; loading the lobby destroys this
        // scene, and OnDestroy removes the remaining handlers.
        Application.LoadLevel("MainLobby");
    }

    void OnClickFBConnect()
    {
        if (connectFBButton != null)
        {
            // Both choices are hidden so neither can be pressed again while authentication runs.
            NGUITools.SetActive(connectFBButton.gameObject, false);
        }
        if (connectNorsalinButton != null)
        {
            NGUITools.SetActive(connectNorsalinButton.gameObject, false);
        }

        StartFacebookAuthentication();
    }

    void OnClickNorsalinConnect()
    {
        // Only subscribes and shows the guest panel; the panel collects the name, and
        // onGetMobileInitResponse hides it when the response comes back.
        BackendController.Instance.onGetMobileInitResponse += onGetMobileInitResponse;
        if (guestLoginPanel != null)
        {
            NGUITools.SetActive(guestLoginPanel.gameObject, true);
        }
    }

    protected void OnAdminMessage(string message) {
        // Only the first space-separated word is tested. For example, "Restarting... now" matches,
        // so the client reconnects and the message is not shown.
        string[] parts = message.Split(new char[]{' '});
        if (parts[0] == "Restarting..."){
            SmartFox.Connection.Disconnect();
            ConnectToServer();
        }
        else if(adminMsgPanel != null && _parent != null) {
            // Each non-restart message spawns a new panel instance copied from the adminMsgPanel
            // template under _parent.
            GameObject panelObject = NGUITools.AddChild(_parent, adminMsgPanel.gameObject);
            if (panelObject != null) {
                AdminMessagePanel adminMessagePanel = panelObject.GetComponent<AdminMessagePanel>();
                if (adminMessagePanel != null) {
                    adminMessagePanel.Message = message;
                }
                Vector3 pos = panelObject.transform.localPosition;
                // Only the local z of the new panel is overridden; x and y keep the template's
                // values.
                pos.z = -331;
                panelObject.transform.localPosition = pos;
            }
        }
    }

    void OnDestroy ()
    {
        // Cancels any pending one-second retry, so ConnectToServer does not run after this object
        // is gone.
        CancelInvoke("ConnectToServer");
        // Removing a handler that was never attached does nothing, so the handlers are detached
        // regardless of which login route ran.
        BackendController.Instance.onGetInitResponse -= OnGetInitResponse;
        BackendController.Instance.onGetMobileInitResponse -= onGetMobileInitResponse;
        BackendController.Instance.onFBMobileMergeResponse -= OnGetFBMobileMergeResponse;
        if (GameParams.Instance.IsFBUser())
        {
            FacebookController.Instance.onUserAuthenticated -= OnFacebookUserAuthenticated;
        }
        UserList.Instance.onSetMyProfile -= OnSetMyProfile;
        SFSController.Instance.onConnection -= OnConnection;
        SFSController.Instance.onLoginStatus -= OnLoginStatus;
        SFSEvent.onAdminMessage -= OnAdminMessage;
    }
}
