/*
 * Runs the buy-in popup for a table seat. Each time it is enabled, it reads the room's minimum and
 * maximum buy-in and lowers the maximum to the player's whole-chip balance. When the balance is
 * below the minimum, it disables the buy-in button and shows a message. The slider and the input
 * box both set _buyinAmount within those limits. The buy-in click sends ActionType with the amount
 * and SitNumber to the game room, and cancelling a rebuy sends a stand request for the seat; both
 * then close the panel.
 */
using System.Collections;
using UnityEngine;

public class BuyinPanel : BasicPanel 
{
	public UILabel balanceLabel;
	public UILabel minBuyinLabel;
	public UILabel maxBuyinLabel;
	public UIInput amountInput;
	public UISlider amountSlider;
	public UIButton buyinButton;
    public UISprite buyinButtonDisabled;

	private double _minBuyin = 0.0;
	private double _maxBuyin = 0.0;
	private double _buyinAmount = 0.0;
	
	private RoomData _data;
	
	/// <summary>
	/// Empty and -1 mean not set; OnClickBuyin sends nothing until the caller assigns both
	/// ActionType and SitNumber.
	/// </summary>
	private string _actionType = string.Empty;
	private int _sitNumber = -1;

    public string ActionType
    {
        get { return _actionType; }
        set { _actionType = value; }
    }

    public int SitNumber
    {
        get { return _sitNumber; }
        set { _sitNumber = value; }
    }

    public RoomData Data
    {
        get { return _data; }
        set { _data = value; }
    }
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		UpdateView();
	}
	
	private void UpdateView()
	{
		if(_data != null)
		{
			_minBuyin = _data.MinBuyIn;
			_maxBuyin = _data.MaxBuyIn;
			
			if(buyinButton != null)
			{
				NGUITools.SetActive(buyinButton.gameObject, true);
			}
            if (buyinButtonDisabled)
            {
                NGUITools.SetActive(buyinButtonDisabled.gameObject, false);
            }
			
			UserData userData = UserList.Instance.MyProfile;
			if(userData != null)
			{
				//limit buyin to whole numbers
				double balance = System.Math.Floor(userData.Points);
				
				//if we have fewer chips than the BUY IN, disable the button
				if(balance < _minBuyin)
				{
					if(buyinButton != null)
					{
						NGUITools.SetActive(buyinButton.gameObject, false);
					}
                    if (buyinButtonDisabled)
                    {
                        NGUITools.SetActive(buyinButtonDisabled.gameObject, true);
                    }
					
					SmartFoxClientAPI.SFSEvent.onAdminMessage("You do not have enough chips to play at this table!");
				}
				//we value that lower as Max Buy In
				else if(balance < _maxBuyin)
				{
					// With min 100, max 500 and a balance of 320.7 floored to 320, the maximum
					// shown and used by the slider becomes 320.
					_maxBuyin = balance;
				}
				
				if(balanceLabel != null)
				{
					balanceLabel.text = "$" + Utility.NumberFormat(balance);
				}
			}
		}
		
		if(minBuyinLabel != null)
		{
			minBuyinLabel.text = "$" + Utility.NumberFormat(_minBuyin, 0);
		}
		
		if(maxBuyinLabel != null)
		{
			maxBuyinLabel.text = "$" + Utility.NumberFormat(_maxBuyin, 0);
		}
		
		if(amountSlider != null)
		{
			amountSlider.sliderValue = 1.0f;
		}
	}
	
	private void OnDestroy()
	{
		_data = null;
	}
	
	private void OnSliderChange()
	{
		// Maps the slider linearly onto the range and rounds to whole chips: min 100, max 500 and
		// slider 0.5 give 100 + 200 = 300.
		_buyinAmount = _minBuyin + System.Math.Round((_maxBuyin - _minBuyin) * amountSlider.sliderValue);
		
		if(amountInput != null)
		{
			amountInput.text = _buyinAmount.ToString();
		}
	}
	
	private void OnSubmit()
	{
		//parse value for input box
		double val;
			
		if(amountInput != null && double.TryParse(amountInput.text, out val))
		{
			// Clamps the typed value into the range, so 50 with min 100 and max 500 becomes 100;
			// text that does not parse leaves both the amount and the box unchanged.
			_buyinAmount = System.Math.Min(_maxBuyin, System.Math.Max(val, _minBuyin));
			
			amountInput.text = _buyinAmount.ToString();
		}
	}
	
	private void OnClickCancel()
	{
		if(_actionType == "rebuy")
		{
			Hashtable parameters = new Hashtable();
			parameters.Add("_cmd", "standReq");
			parameters.Add("sit", _sitNumber);
			
			SmartFox.Connection.SendXtMessage("gameRoom", "standReq", parameters, "xml");
		}
		
		OnClose(this);
	}
	
	private void OnClickBuyin()
	{
		if(_sitNumber == -1 || _actionType == string.Empty)
		{
			return;
		}
		
		//send off to server
		if(SmartFox.Connection != null && SmartFox.Connection.IsConnected())
		{
			Hashtable parameters = new Hashtable();
			parameters.Add("_cmd", _actionType);
			parameters.Add("buyIn", _buyinAmount);
			parameters.Add("sitNo", _sitNumber);
			
			SmartFox.Connection.SendXtMessage("gameRoom", _actionType, parameters, "xml");
		}
		
		OnClose(this);
	}
}
