/*
 * Runs the game's HTTP calls to the poker backend through Unity's WWW class. Each public Send
 * method builds a GET URL or a POST form and starts a coroutine on this singleton. The matching
 * WaitFor coroutine parses the XML reply into shared singletons such as GameParams, FriendsList,
 * BuddyList and LeaderboardList. Facebook requests are signed with an MD5 of the Facebook user id,
 * the access token and a fixed salt, and device requests sign the stored device id with the same
 * salt. Success is reported through the events declared at the top, while network failures and
 * parse exceptions go to SFSEvent.onAdminMessage when it has a handler.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Util;

/// <summary>
/// A MonoBehaviour is needed so that StartCoroutine can drive the WaitFor methods; the Instance
/// getter creates the only component.
/// </summary>
public class BackendController : MonoBehaviour
{
	public delegate void OnGetInitResponseDelegate();
	/// <summary>
	/// Raised after every section present in the init reply has been applied, so handlers can read
	/// the new GameParams values.
	/// </summary>
	public event OnGetInitResponseDelegate onGetInitResponse;	

	public delegate void OnModifyBuddyResponseDelegate(int result);
	/// <summary>
	/// Receives the integer parsed from buddyUpdate; it is not raised when that element is absent
	/// or does not parse.
	/// </summary>
	public event OnModifyBuddyResponseDelegate onModifyBuddyResponse;	

	public delegate void OnVerifyPaymentResponseDelegate(string result);
	/// <summary>
	/// Receives the verifyReceipt text unchanged; its meaning is left to the handler.
	/// </summary>
	public event OnVerifyPaymentResponseDelegate onVerifyPaymentResponse;

	public delegate void OnGetMobileInitResponseDelegate();
	/// <summary>
	/// Raised after the mobile init reply has been applied; it is skipped when the returned device
	/// id does not match.
	/// </summary>
	public event OnGetMobileInitResponseDelegate onGetMobileInitResponse;

	public delegate void OnFBMobileMergeResponseDelegate(string result);
	/// <summary>
	/// Receives the text read from userData, and only when that element exists.
	/// </summary>
	public event OnFBMobileMergeResponseDelegate onFBMobileMergeResponse;		


	/// <summary>
	/// Every endpoint appends its own path segments to this base, plus an XML format marker.
	/// </summary>
	private const string BACKEND_SEVICE_URL = "https://www.poker-backend.example/api/maf_poker/";
	private static BackendController _instance = null;
	
	/// <summary>
	/// Written by SendMoifyBuddyRequest and read by WaitForModifyBuddyResponse; empty means no
	/// buddy change is pending.
	/// </summary>
	private string _modifyingBuddyId = string.Empty;
	private string _modifyingBuddyAction = string.Empty;
	
	public static BackendController Instance
	{
		get
		{
			// The first access builds a GameObject that survives scene loads, so every scene
			// shares this one controller and its running coroutines.
			if (_instance == null)
			{				
				GameObject backendController = new GameObject("_BackendController");
				DontDestroyOnLoad(backendController);						
				_instance = backendController.AddComponent<BackendController>();
				_instance.Init();
			}			
			return _instance;
		}
	}	
	
	void OnDestroy()
	{
		// Stopping coroutines here keeps a late response from writing into the singletons after
		// this object is gone.
		StopAllCoroutines();
		// The static is cleared only when it points at this object, so destroying a second copy
		// does not drop the live instance.
		if (_instance == this)
		{
			_instance = null;
		}		
	}
	
	private void Init()
	{	
	}
	
	/// <summary>
	/// Nothing is reported on success; only a transport error produces a message.
	/// </summary>
	public void IsConnectionOk()
	{
		WWW www = new WWW("http://www.google.com");	
		StartCoroutine(checkConnection(www));	
	}
	
	private IEnumerator checkConnection(WWW www)
	{
	    yield return www; 
		if (www.error != null)
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage( www.error + "\nPlease, check your Internet connection and re-start application!");
			}
		}
	}
	
	public void SendInitRequest()
	{		
		string fbAccessToken = FacebookController.Instance.GetAccessToken();
		string fbUserId = FacebookController.Instance.UserId;
		
		// The MD5 input is user id, then access token, then salt, concatenated in that order; for
		// example, id "42" and token "abc" hash "42abc" followed by the salt. Every
		// Facebook-signed request here repeats this formula.
		string token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
		
		// The path has the form init/token/{token}/uid/{uid}/hash/{hash}, and the format is asked
		// for as a query string rather than a path segment.
		string url = BACKEND_SEVICE_URL + "init/" + "token/" + fbAccessToken + "/" + 
				"uid/" + fbUserId + "/" +
   	            "hash/" + token + "?format=xml";
				
		WWW www = new WWW(url);
		StartCoroutine(WaitForInitResponse(www));		
	}
	
	private IEnumerator WaitForInitResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{
			try
			{	
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, LoadXml fetches no external DTDs or entities named in the
				// reply.
				xmlDoc.XmlResolver = null;
				// Malformed text throws here, and the catch below turns it into an admin message.
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				//userData
				XmlNode userData = XmlUtil.GetSingleNode(rootNode, "./userData");
				// Each section is optional; a missing element leaves the earlier value in place.
				if (userData != null)
				{				
					string userId = XmlUtil.GetString(userData, "./player_id");
					string userName = XmlUtil.GetString(userData, "./username");
		
					GameParams.Instance.UserId = userId;
					GameParams.Instance.UserName = userName;				
				}
				
				//gameServers
				XmlNode gameServers = XmlUtil.GetSingleNode(rootNode, "./gameServers");
				if (gameServers != null)
				{
					GameParams.Instance.DeserializeServersData(gameServers);					
				}
				
				//buddyServers
				XmlNode buddyServers = XmlUtil.GetSingleNode(rootNode, "./buddyServers");
				if (buddyServers != null)
				{
					GameParams.Instance.DeserializeBuddyServers(buddyServers);					
				}
				
				//allFriends
				XmlNode allFriends = XmlUtil.GetSingleNode(rootNode, "./allFriends");
				if (allFriends != null)
				{
					// allFriends and suggestedFriends both go through the same
					// FriendsList.DeserializeXML, one after the other; how the second combines
					// with the first depends on that method.
					FriendsList.Instance.DeserializeXML(allFriends);					
				}
				
				//suggestedFriends
				XmlNode suggestedFriends = XmlUtil.GetSingleNode(rootNode, "./suggestedFriends");
				if (suggestedFriends != null)
				{
					FriendsList.Instance.DeserializeXML(suggestedFriends);					
				}			
				
				//onlineBuddies
				XmlNode onlineBuddies = XmlUtil.GetSingleNode(rootNode, "./onlineBuddies");
				if (onlineBuddies != null)
				{
					BuddyList.Instance.DeserializeXML(onlineBuddies);					
				}			
				
				//dailyBonus
				XmlNode dailyBonus = XmlUtil.GetSingleNode(rootNode, "./dailyBonus");
				if (dailyBonus != null)
				{
					GameParams.Instance.DailyBonus = new DailyBonusData(dailyBonus);					
				}
				
				//paymentPackages
				XmlNode paymentPackages = XmlUtil.GetSingleNode(rootNode, "./paymentPackages");
				if (paymentPackages != null)
				{
					GameParams.Instance.DeserializePaymentPackages(paymentPackages);
				}
				
				//userHash
				string userHash = XmlUtil.GetString(rootNode, "./userHash");
				// Unlike the sections around it, userHash is assigned whether or not the element
				// exists, so GameParams takes whatever GetString returns for a missing node.
				GameParams.Instance.UserHash = userHash;
				
				//google play public key
				if (XmlUtil.GetSingleNode(rootNode, "./googlePlayPublicKey") != null)
				{
					string key = XmlUtil.GetString(rootNode, "./googlePlayPublicKey");
					GameParams.Instance.GooglePlayPublicKey = key;
				}
				
				//promotions
				XmlNode promoHost = XmlUtil.GetSingleNode(rootNode, "./norsalinXpromoHost");
				if (promoHost != null)
				{
					PromotionController.Instance.PromoHost = XmlUtil.GetString(rootNode, "./norsalinXpromoHost");
				}				
				
				
				// The event is raised last; if any step above throws, it is skipped and the catch
				// reports the error instead.
				if (onGetInitResponse != null)
				{
					onGetInitResponse();
				}				
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error: " + ex.Message);
				}
			}
		} 
		else 
		{	
			if (SFSEvent.onAdminMessage != null)
			{
    	        SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}		
	}
	
	public void SendBuddyListRequest()
	{
		string fbAccessToken = FacebookController.Instance.GetAccessToken();
		string fbUserId = FacebookController.Instance.UserId;
		
		string token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
		
		string url = BACKEND_SEVICE_URL + "refreshBuddies/" + "token/" + fbAccessToken + "/" + 
				"uid/" + fbUserId + "/" +
   	            "hash/" + token + "?format=xml";
		var www = new WWW(url);
		// Constructing WWW has already started the request, so in the macOS editor it is still
		// sent, but no coroutine reads the reply and BuddyList stays unchanged.
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			StartCoroutine(WaitForBuddyListResponse(www));
		}
	}
	
	/// <summary>
	/// Only onlineBuddies is read from this reply, and no event is raised.
	/// </summary>
	private IEnumerator WaitForBuddyListResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{	
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				//onlineBuddies
				XmlNode onlineBuddies = XmlUtil.GetSingleNode(rootNode, "./onlineBuddies");
				if (onlineBuddies != null)
				{
					BuddyList.Instance.DeserializeXML(onlineBuddies);					
				}	
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error: " + ex.Message);
				}
			}
		} 
		else 
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}
	}
	
	public void SendMoifyBuddyRequest(string buddyId, string action)
	{
		string fbAccessToken = FacebookController.Instance.GetAccessToken();
		string fbUserId = FacebookController.Instance.UserId;
		
		string token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
		
		// These fields must be set before StartCoroutine, because Unity runs a coroutine
		// synchronously up to its first yield; WaitForModifyBuddyResponse therefore copies them
		// during this call.
		_modifyingBuddyId = buddyId;
		_modifyingBuddyAction = action;
		
		WWWForm form = new WWWForm();
		form.AddField("uid", fbUserId);
		form.AddField("buddy_id", buddyId);
		form.AddField("action", action);
		form.AddField("token", fbAccessToken);
		form.AddField("hash", token);
		
		// Here the format goes in the path, while init puts it in a query string.
		string url = BACKEND_SEVICE_URL + "modifyBuddies/" + "format/xml";			
		WWW www = new WWW(url, form);		
	
		StartCoroutine(WaitForModifyBuddyResponse(www));		
	}
	
	private IEnumerator WaitForModifyBuddyResponse(WWW www)
	{
		// this request's buddy, before another request sets the fields again
		string buddyId = _modifyingBuddyId;
		string action = _modifyingBuddyAction;
		
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{	
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				//buddyUpdate
				XmlNode buddyUpdate = XmlUtil.GetSingleNode(rootNode, "./buddyUpdate");
				if (buddyUpdate != null)
				{
					// int.Parse throws on non-numeric text; the catch then reports it and
					// onModifyBuddyResponse is not raised.
					int result = int.Parse(XmlUtil.GetString(rootNode, "./buddyUpdate"));
					// The local list changes regardless of the value of result, as long as
					// buddyUpdate exists and both copied values are non-empty.
					if (!string.IsNullOrEmpty(buddyId) && !string.IsNullOrEmpty(action))
					{
						// An action other than "delete" or "add" changes nothing locally but still
						// raises the event.
						if (action == "delete")
						{
							BuddyList.Instance.RemoveBuddy(buddyId);
						}
						else if (action == "add")
						{
							// Adding needs the user to be in UserList; otherwise no buddy is
							// added, though the event still fires.
							UserData user = UserList.Instance.GetUserData(buddyId);
							if (user != null)
							{								
								BuddyData buddy = new BuddyData(user);
								// The new entry is marked online on the current game server.
								buddy.IsOnline = true;
								buddy.ServerId = GameParams.Instance.CurrentServerId;
								BuddyList.Instance.AddBuddy(buddy);
							}
						}												
					}
					
					if (onModifyBuddyResponse != null)
					{
						onModifyBuddyResponse(result);
					}
				}
				
				
								
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error:\n" + ex.Message);
				}
			}
		} 
		else 
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}
		
		// The clearing runs after both success and failure. A newer request started in the
		// meantime loses its field values too, but its own coroutine copied them already.
		_modifyingBuddyId = string.Empty;
		_modifyingBuddyAction = string.Empty;
	}
	
	/// <summary>
	/// The request is signed with the Facebook identity or the device identity, depending on
	/// IsFBUser, and each is sent to its own endpoint.
	/// </summary>
	public void SendVerifyPaymentRequest(string orderId, string packageId, string jsonSig, string signature)
	{
		string token =  string.Empty;
		string url = string.Empty;
		
		WWWForm form = new WWWForm();
		
		// Facebook users sign uid plus token; the other branch signs only the device id plus salt
		// and sends no token.
		if (GameParams.Instance.IsFBUser())
		{
			string fbAccessToken = FacebookController.Instance.GetAccessToken();
			string fbUserId = FacebookController.Instance.UserId;
		
			token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
			
			form.AddField("token", fbAccessToken);
			form.AddField("uid", fbUserId);
			form.AddField("hash", token);
			form.AddField("order_id", orderId);
			form.AddField("package_id", packageId);
			form.AddField("json_sig", jsonSig);
			form.AddField("signature", signature);			
			
			url = BACKEND_SEVICE_URL + "verifyAndroidPayments/" + "format/xml";
		}
		else
		{
			// The device id comes from the stored preferences.
			string deviceId = GameParams.Instance.GetPreference("device_id").ToString();
			token =  Utility.CreateMD5Hash(deviceId + "YOUR_HASH_SALT");
			
			form.AddField("device_id", deviceId);
			form.AddField("hash", token);
			form.AddField("order_id", orderId);
			form.AddField("package_id", packageId);
			form.AddField("json_sig", jsonSig);
			form.AddField("signature", signature);			
			
			url = BACKEND_SEVICE_URL + "verifyAndroidMobilePayments/" + "format/xml";		
		}		
		
		WWW www = new WWW(url, form);		
	
		StartCoroutine(WaitForVerifyPayementResponse(www));
		
		
	}
	
	private IEnumerator WaitForVerifyPayementResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{	
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				//verifyReceipt
				string verifyReceipt = XmlUtil.GetString(rootNode, "./verifyReceipt");				
				
				if (onVerifyPaymentResponse != null)
				{
					onVerifyPaymentResponse(verifyReceipt);				
				}
								
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error:\n" + ex.Message);
				}
			}
		} 
		else 
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}		
	}	
	
	public void SendLeaderboardCountryTopRequest(string countryId)
  	{		
		// Only Facebook users get a request; for others nothing is sent and nothing is
		// deserialized.
		if (GameParams.Instance.IsFBUser())
		{
			string fbAccessToken = FacebookController.Instance.GetAccessToken();
			string fbUserId = FacebookController.Instance.UserId;
		
			string token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
		
			// The segment order is token, uid, hash, countryId and then format.
			string url = BACKEND_SEVICE_URL + "countryTop/" + "token/" + fbAccessToken + "/" + 
				"uid/" + fbUserId + "/" +
   	            "hash/" + token + 
				"/countryId/" + countryId + 
				"/format/xml";
				
			WWW www = new WWW(url);
		
			StartCoroutine(WaitForLeaderboardCountryTopResponse(www));
		}	
	}
	
	private IEnumerator WaitForLeaderboardCountryTopResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{	
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				// The node goes to DeserializeTopPlayers without a null check, so a missing
				// countryTop is handled however that method treats null.
				XmlNode countryTop = XmlUtil.GetSingleNode(rootNode, "./countryTop");
				
				LeaderboardList.Instance.DeserializeTopPlayers(countryTop, LeaderboardList.TYPE_COUNTRY);	
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error:\n" + ex.Message);
				}
			}
		} 
		else 
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}		
	}
	
	public void SendLeaderboardFriendsTopRequest()    	
  	{
		if (GameParams.Instance.IsFBUser())
		{
			string fbAccessToken = FacebookController.Instance.GetAccessToken();
			string fbUserId = FacebookController.Instance.UserId;
		
			string token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
		
			// Here uid comes before token, the reverse of the country request.
			string url = BACKEND_SEVICE_URL + "friendsTop/" + 
				"uid/" + fbUserId + "/" + 
				"token/" + fbAccessToken + "/" + 
   	            "hash/" + token + "/format/xml";
				
			WWW www = new WWW(url);
		
			StartCoroutine(WaitForLeaderboardFriendsTopResponse(www));
		}
	}
	
	private IEnumerator WaitForLeaderboardFriendsTopResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{	
			try
			{	
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				XmlNode friendsTop = XmlUtil.GetSingleNode(rootNode, "./friendsTop");
				
				LeaderboardList.Instance.DeserializeTopPlayers(friendsTop, LeaderboardList.TYPE_FRIENDS);					
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error:\n" + ex.Message);
				}
			}
		} 
		else 
		{
			if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}		
	}	
	
	public void SendMobileInitRequest(string userName)
	{	
		// An empty or null name returns before any request, so onGetMobileInitResponse never fires
		// for it.
		if (string.IsNullOrEmpty(userName))
		{
			return;
		}
		
		string deviceId = GameParams.Instance.GetPreference("device_id").ToString();	
		
		string token =  Utility.CreateMD5Hash(deviceId + "YOUR_HASH_SALT");
		
		// Username and the "@" email value are URL-escaped; the device id and hash are inserted as
		// they are.
		string url = BACKEND_SEVICE_URL + "initMobi/" + "device_id/" + deviceId + "/" +
				"username/" + WWW.EscapeURL(userName) + "/" +
				"email/" + WWW.EscapeURL("@") + "/" +
   	            "hash/" + token + "/format/xml";
				
		WWW www = new WWW(url);
		StartCoroutine(WaitForMobileInitResponse(www));		
	}
	
	private IEnumerator WaitForMobileInitResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{
			try
			{	
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;	

				//userData
				XmlNode userData = XmlUtil.GetSingleNode(rootNode, "./userData");
				if (userData != null)
				{
					string deviceId = XmlUtil.GetString(userData, "./device_id");
					// The reply must echo the stored device id. On a mismatch, yield break ends
					// the coroutine before any other section is applied or the event is raised.
					if (deviceId != GameParams.Instance.GetPreference("device_id").ToString())
					{ 
						if (SFSEvent.onAdminMessage != null)
						{
							SFSEvent.onAdminMessage( "Incorrect Device ID!");
						}
						yield break;
					}					
				
					string userId = XmlUtil.GetString(userData, "./player_id");
					string userName = XmlUtil.GetString(userData, "./username");
		
					GameParams.Instance.UserId = userId;
					GameParams.Instance.UserName = userName;
					
					// user_name is saved only when no name is stored yet, so a local name is kept,
					// while GameParams.UserName always takes the server's name.
					if (string.IsNullOrEmpty(GameParams.Instance.GetPreference("user_name").ToString()))
					{
						GameParams.Instance.SetPreference("user_name", userName);
					}
				}
				
				//gameServers
				XmlNode gameServers = XmlUtil.GetSingleNode(rootNode, "./gameServers");
				if (gameServers != null)
				{
					GameParams.Instance.DeserializeServersData(gameServers);					
				}
				
				//dailyBonus
				XmlNode dailyBonus = XmlUtil.GetSingleNode(rootNode, "./dailyBonus");
				if (dailyBonus != null)
				{
					GameParams.Instance.DailyBonus = new DailyBonusData(dailyBonus);					
				}
				
				//paymentPackages
				XmlNode paymentPackages = XmlUtil.GetSingleNode(rootNode, "./paymentPackages");
				if (paymentPackages != null)
				{
					GameParams.Instance.DeserializePaymentPackages(paymentPackages);
				}	
				
				//userHash
				string userHash = XmlUtil.GetString(rootNode, "./userHash");
				GameParams.Instance.UserHash = userHash;
				
				//google play public key
				if (XmlUtil.GetSingleNode(rootNode, "./googlePlayPublicKey") != null)
				{
					string key = XmlUtil.GetString(rootNode, "./googlePlayPublicKey");
					GameParams.Instance.GooglePlayPublicKey = key;
				}
				
				//promotions
				XmlNode promoHost = XmlUtil.GetSingleNode(rootNode, "./norsalinXpromoHost");
				if (promoHost != null)
				{
					PromotionController.Instance.PromoHost = XmlUtil.GetString(rootNode, "./norsalinXpromoHost");
				}						
				
				if (onGetMobileInitResponse != null)
				{
					onGetMobileInitResponse();
				}				
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error: " + ex.Message);
				}
			}
		} 
		else 
		{	
			if (SFSEvent.onAdminMessage != null)
			{
               	SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}		
	}	
	
	/// <summary>
	/// Sends the device id together with the Facebook uid and token, signed like the other Facebook
	/// requests; this method does not check IsFBUser.
	/// </summary>
	public void SendFBMobileMergeRequest()
	{
		string deviceId = GameParams.Instance.GetPreference("device_id").ToString();	
		
		string fbAccessToken = FacebookController.Instance.GetAccessToken();
		string fbUserId = FacebookController.Instance.UserId;
		
		string token =  Utility.CreateMD5Hash(fbUserId + fbAccessToken + "YOUR_HASH_SALT");
		
		string url = BACKEND_SEVICE_URL + "mobileFbMerge/" + "device_id/" + deviceId + "/" + 
				"uid/" + fbUserId + "/" + 
				"token/" + fbAccessToken + "/" +
				"hash/" + token + "/format/xml";
				
		WWW www = new WWW(url);
		StartCoroutine(WaitForFBMobileMergeResponse(www));
	}
	
	private IEnumerator WaitForFBMobileMergeResponse(WWW www)
	{
		// wait for response
	    yield return www;
		
		if (www.error == null) 
		{
			try
			{	
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);
				
				XmlNode rootNode = xmlDoc.DocumentElement;
				
				//userData
				XmlNode userData = XmlUtil.GetSingleNode(rootNode, "./userData");
				if (userData != null)
				{
					// The text is read from rootNode by path rather than from the userData node
					// already found.
					string result = XmlUtil.GetString(rootNode, "./userData");
					
					if (onFBMobileMergeResponse != null)
					{
						onFBMobileMergeResponse(result);
					}					
				}
			}
			catch (System.Exception ex) 
			{
				if (SFSEvent.onAdminMessage != null)
				{
                	SFSEvent.onAdminMessage("Error: " + ex.Message);
				}
			}
		} 
		else 
		{	
			if (SFSEvent.onAdminMessage != null)
			{
               	SFSEvent.onAdminMessage("Data request is failed!\n" + www.error);
			}
		}
	}	
}
