using System;
using UnityEngine;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

public class BasicScene : MonoBehaviour {
	
	public FadePanel fadePanel;
	
	public JackpotPanel jackpotPanel;
	
	public LotteryPanel lotteryPanel;
	
	public ScratchTicketPanel ticketPanel;
	
	public AdminMessagePanel adminMsgPanel;
	
	public NewBonusCardPanel newBonusCardPanel;
	
	public BuyChipsPanel buyChipsPanel;
	
	public BonusCardPanel bonusCardsPanel;
	
	public FacebookConnectPanel facebookConnectPanel;
	
	public LowBalanceAlertPanel lowBalancePanel;
	
	public PromotionPanel promotionPanel;
	
	protected GameObject _parent = null;
	
	protected string _prevSceneName = null;
	
	protected virtual void Awake() {
		_parent = this.gameObject.transform.parent.gameObject;
		
		if(_parent != null && fadePanel != null) {
			GameObject go=NGUITools.AddChild(_parent,fadePanel.gameObject);
			if(go!=null) {
				Vector3 pos=go.transform.localPosition;
				pos.z=-320f;
				go.transform.localPosition=pos;
				FadePanel panel=go.GetComponent<FadePanel>();
				if(panel!=null)
					panel.FadeIn();
			}
		}
	}
	
	protected virtual void Start() {
		_prevSceneName=GameParams.Instance.CurrentSceneName;
		SFSController.Instance.onJackpotWon+=OnJackpotWon;
		SFSController.Instance.onLottery+=OnLottery;
		SFSController.Instance.onNewBonusCard+=OnNewBonusCard;
		SFSController.Instance.onCashOut+=OnCashOut;
		SFSEvent.onAdminMessage+=OnAdminMessage;
		SFSEvent.onConnectionLost+=OnConnectionLost;
		PromotionController.Instance.onShowGamesList+=OnShowPromotionPanel;
		
		#if UNITY_ANDROID
			EtceteraAndroid.hideProgressDialog();
		#endif
	}
	
	protected virtual void Update() {	
		#if UNITY_ANDROID
		if(Application.platform==RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
			OnClickBack();
		}
		#endif
	}
	
	protected virtual void OnDestroy() {
		SFSController.Instance.onJackpotWon-=OnJackpotWon;
		SFSController.Instance.onLottery-=OnLottery;
		SFSController.Instance.onNewBonusCard-=OnNewBonusCard;
		SFSController.Instance.onCashOut-=OnCashOut;
		SFSEvent.onAdminMessage-=OnAdminMessage;
		SFSEvent.onConnectionLost-=OnConnectionLost;
		PromotionController.Instance.onShowGamesList-=OnShowPromotionPanel;
		_parent = null;
	}
	  
	protected void OnShowPromotionPanel() {
		if(promotionPanel!=null && _parent!=null) {	
			GameObject go=NGUITools.AddChild(_parent,promotionPanel.gameObject);
			if(go!=null) {
				Vector3 pos=go.transform.localPosition;
				pos.z=-290f;
				go.transform.localPosition=pos;
			}
		}
	}
	
	protected void OnLottery(LotteryData data) {
		if(data==null) return;
		
		if(lotteryPanel!=null && _parent!=null) {
			GameObject go=NGUITools.AddChild(_parent,lotteryPanel.gameObject);
			if(go!=null) {
				LotteryPanel panel=go.GetComponent<LotteryPanel>();
				if(panel!=null) {
					panel.Data=data;													
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-295f;
				go.transform.localPosition=pos;																	
			}
		}
	}
	
	protected void OnJackpotWon(JackpotWinnerData data) {
		if(data==null) return;
		
		this.CancelInvoke("ShowJackpotWinner");
		this.Invoke("ShowJackpotWinner",10f);
		GameParams.Instance.LastJackpot = data;
	}
	
	protected void ShowJackpotWinner() {
		JackpotWinnerData data=GameParams.Instance.LastJackpot;
		GameParams.Instance.LastJackpot=null;
		if(data==null) return;
		
		if(jackpotPanel!=null && _parent!=null) {
			GameObject go=NGUITools.AddChild(_parent,jackpotPanel.gameObject);
			if(go!=null) {
				JackpotPanel panel=go.GetComponent<JackpotPanel>();
				if(panel!=null) {
					panel.Data=data;													
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-296f;
				go.transform.localPosition=pos;																	
			}
		}
	}
	
	protected void OnScratchTicket(double prize) {		
		if(ticketPanel!=null && _parent!=null) {
			GameObject go=NGUITools.AddChild(_parent,ticketPanel.gameObject);
			if(go!=null) {
				ScratchTicketPanel panel=go.GetComponent<ScratchTicketPanel>();
				if(panel!=null) {
					panel.Prize=prize;													
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-297f;
				go.transform.localPosition=pos;																	
			}
		}
	}
			
	protected void OnBonusCards() {						
		if(bonusCardsPanel!=null && _parent!=null) {			
			GameObject go=NGUITools.AddChild(_parent,bonusCardsPanel.gameObject);
			if(go!=null) {				
				Vector3 pos=go.transform.localPosition;
				pos.z=-298f;
				go.transform.localPosition=pos;																	
			}
		}
	}
	
	private void OnNewBonusCard(CardData card, bool awarded) {				
		if(!awarded || card==null) {
			OnBonusCards();
			return;
		}
		
		if(newBonusCardPanel!=null && _parent!=null) {			
			GameObject go=NGUITools.AddChild(_parent,newBonusCardPanel.gameObject);
			
			NewBonusCardPanel panel=go.GetComponent<NewBonusCardPanel>();
			if(panel!=null) {
				panel.SetData(card);
			}	
			
			if(go!=null) {				
				Vector3 pos=go.transform.localPosition;
				pos.z=-299f;
				go.transform.localPosition=pos;																	
			}
		}
	}
	
	private void OnCashOut(double reward) {		
		OnAdminMessage("Your reward is $"+Utility.NumberFormat(reward)+" for bonus cards hand!");
	}
	
	protected void OnShowBuyChips() {
		bool payments = StoreController.Instance.CanMakePayments();
		if(payments) {
			if(buyChipsPanel!=null && _parent!=null) {
				GameObject go=NGUITools.AddChild(_parent,buyChipsPanel.gameObject);
				if(go!=null) {				
					Vector3 pos=go.transform.localPosition;
					pos.z=-300f;
					go.transform.localPosition=pos;																	
				}
			}
		} else {
			OnAdminMessage("You cannot make payments! Please check your account settings and parental control...");
		}
	}
	
	protected void ShowFBConnectPanel(string message) {					
		if(facebookConnectPanel!=null && _parent!=null) {			
			GameObject go=NGUITools.AddChild(_parent,facebookConnectPanel.gameObject);
			if(go!=null) {		
				FacebookConnectPanel panel=go.GetComponent<FacebookConnectPanel>();
				if(panel!=null) {
					panel.Message=message;
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-330f;
				go.transform.localPosition=pos;																	
			}
		}												
	}
	
	protected void ShowLowBalancePanel() {					
		if(lowBalancePanel!=null && _parent!=null) {			
			GameObject go=NGUITools.AddChild(_parent,lowBalancePanel.gameObject);
			if(go!=null) {		
				LowBalanceAlertPanel panel=go.GetComponent<LowBalanceAlertPanel>();
				if(panel!=null) {
					panel.onShowBuyChipsPanel+=OnShowBuyChips;
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-329f;
				go.transform.localPosition=pos;																	
			}
		}												
	}
	
	protected void OnAdminMessage(string message) {
		string[] arr = message.Split(' ');
		if(arr[0]=="Restarting...") {
			SmartFox.Connection.Disconnect();
		} else if(adminMsgPanel!=null && _parent!=null) {			
			GameObject go=NGUITools.AddChild(_parent,adminMsgPanel.gameObject);
			if(go!=null) {				
				AdminMessagePanel panel=go.GetComponent<AdminMessagePanel>();
				if(panel!=null) {
					panel.Message=message;
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-331f;
				go.transform.localPosition=pos;																	
			}
		}
	}
	
	private void OnConnectionLost() {
		if(adminMsgPanel!=null && _parent!=null) {			
			GameObject go=NGUITools.AddChild(_parent,adminMsgPanel.gameObject);
			if(go!=null) {				
				AdminMessagePanel panel=go.GetComponent<AdminMessagePanel>();
				if(panel!=null) {
					panel.IsConnectionLost=true;
				}
				
				Vector3 pos=go.transform.localPosition;
				pos.z=-332f;
				go.transform.localPosition=pos;																	
			}
		}
	}
	
	protected virtual void OnClickBack() {
		int count=GameParams.Instance.NavigationPath.Count;
		if(count>0) {
			string url=GameParams.Instance.NavigationPath[count-1];
			GameParams.Instance.NavigationPath.RemoveAt(count-1);
			if(!string.IsNullOrEmpty(url)) {
				Application.LoadLevel(url);
			}
		}
	}
	
	private void OnApplicationPause(bool pause) {
	}
	
}
