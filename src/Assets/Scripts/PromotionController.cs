/*
 * Loads and caches the promoted games from PromoHost, one request at a time, and tells listeners
 * when the list can be shown. Setting a new PromoHost discards the loaded state and starts a
 * download. ShowGamesList either raises onShowGamesList at once or marks a pending show and starts
 * loading. WaitForGamesList parses the XML into GamePromotionData, then completes the pending
 * show, reports its failure through SFSEvent.onAdminMessage, or just logs the error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using SmartFoxClientAPI;

/*
	The maker's other games. The list comes from PromoHost (the back end's norsalinXpromoHost):
	<games><game><gameId/><gameName/><iosUrl/><googleUrl/><picSmall/><picMed/><picBig/><state/></game>...</games>
*/
public class PromotionController : MonoBehaviour
{
	public delegate void OnShowGamesListDelegate();
	public event OnShowGamesListDelegate onShowGamesList;

	private static PromotionController _instance = null;

	private string _promoHost = string.Empty;
	private bool _isShown = false;
	private bool _isLoading = false;
	private bool _isLoaded = false;
	private bool _showWhenLoaded = false;
	private IList<GamePromotionData> _games = new List<GamePromotionData>();

	public static PromotionController Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("_PromotionController");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<PromotionController>();
			}
			return _instance;
		}
	}

	public string PromoHost
	{
		get { return _promoHost; }
		set
		{
			if (_promoHost == value) return;

			_promoHost = value;
			// Cleared first so that ShowGamesList waits for the new host's list instead of showing
			// the old one.
			_isLoaded = false;
			LoadGamesList();
		}
	}

	// the games list has been shown in this session (PromotionPanel)
	public bool IsShown
	{
		get { return _isShown; }
		set { _isShown = value; }
	}

	public IList<GamePromotionData> Games
	{
		get { return _games; }
	}

	public void ShowGamesList()
	{
		if (_isLoaded)
		{
			if (onShowGamesList != null) onShowGamesList();
		}
		else
		{
			_showWhenLoaded = true;
			LoadGamesList();
		}
	}

	private void LoadGamesList()
	{
		// Calls made while a request runs are dropped, but a show asked for meanwhile still
		// happens, because _showWhenLoaded is read when that request ends.
		if (_isLoading || string.IsNullOrEmpty(_promoHost)) return;

		_isLoading = true;
		StartCoroutine(WaitForGamesList(new WWW(_promoHost)));
	}

	private IEnumerator WaitForGamesList(WWW www)
	{
		yield return www;

		// Reset before parsing, so a failed download or parse allows a later retry.
		_isLoading = false;
		string error = www.error;
		if (error == null)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, external resources such as DTDs are not fetched while parsing.
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(www.text);

				// Cleared only after LoadXml succeeded, so unparsable text leaves the previous
				// list in place.
				_games.Clear();
				foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element)
					{
						_games.Add(new GamePromotionData(node));
					}
				}
				_isLoaded = true;
			}
			catch (System.Exception ex)
			{
				error = ex.Message;
			}
		}

		if (_showWhenLoaded)
		{
			_showWhenLoaded = false;
			if (_isLoaded)
			{
				// _isLoaded is now true, so this call raises onShowGamesList instead of loading
				// again.
				ShowGamesList();
			}
			else if (SFSEvent.onAdminMessage != null)
			{
				SFSEvent.onAdminMessage("Games list request is failed!\n" + error);
			}
		}
		else if (error != null)
		{
			Debug.Log("PromotionController: " + error + " " + _promoHost);
		}
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		if (_instance == this) _instance = null;
	}
}
