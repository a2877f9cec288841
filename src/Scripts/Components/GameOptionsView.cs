/*
 * Shows the betting buttons for the current options and raises onSendGameAction with a one-letter
 * action code and a chip amount. Assigning Options hides the raise bar and picks a layout: exactly
 * fold and call shows just those two buttons, while exactly four options show fold, check or call,
 * raise and all-in according to the keys present. The raise option's amounts are stored in fields
 * that the raise handlers read later: clicking raise shows the confirm button and slides the raise
 * bar up, the slider, plus, minus and pot handlers set _raiseAmount, and confirm sends it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameOptionsView : MonoBehaviour 
{
	public GameObject foldButton;
	public GameObject callButton;
	public GameObject allinButton;
	public GameObject raiseButton;
	public GameObject confirmButton;
	public GameObject raiseBar;
	public UISlider raiseSlider;
	public UILabel raiseValueLabel;

	/// <summary>
	/// chips is -1 for fold and all-in and the chosen amount for call and raise.
	/// </summary>
	public delegate void OnSendGameActionDelegate(string action, double chips);
	public event OnSendGameActionDelegate onSendGameAction;

	private IDictionary<int,GameOptionData> _options = null;
	public IDictionary<int,GameOptionData> Options
	{
		get {return _options;}
		set {
			_options = value;
			UpdateView();
		}
	}

	/// <summary>
	/// These values come from the last option set and are read by the click and slider handlers.
	/// </summary>
	private double _callAmount = 0;
	private double _raiseAmount = 0;
	private double _minRaiseAmount = 0;
	private double _maxRaiseAmount = 0;
	private double _bigBlindAmount = 0;
	private double _potAmount = 0;

	/// <summary>
	/// Resting position taken in Start; HideRaiseBar puts the bar back here and OnClickRaise moves
	/// it 420 units above.
	/// </summary>
	private Vector3 _raiseBarPos;

	void Start()
	{
		if (raiseBar != null) {
			_raiseBarPos = raiseBar.transform.localPosition;
		}
	}

	void OnDestroy()
	{
		_options = null;
	}

	void OnDisable()
	{
		// Cancels the delayed OnSliderChange that OnClickRaise schedules.
		CancelInvoke("OnSliderChange");
	}

	private void UpdateView()
	{
		if(_options == null) {
			return;
		}

		HideRaiseBar();

		UILabel label = null;
		UISprite sprite = null;

		// Any other option count, such as three, leaves every button as it was; only the raise bar
		// is hidden.
		if(_options.Count == 2 && _options.ContainsKey((int)GameOptions.Fold) && _options.ContainsKey((int)GameOptions.Call)) {
			if (foldButton != null) {
				NGUITools.SetActive(foldButton, true);
			}
			if (callButton != null) {
				NGUITools.SetActive(callButton, true);

				_callAmount = _options[(int)GameOptions.Call].Amount;

				sprite = callButton.GetComponentInChildren<UISprite>();
				if (sprite != null) {
					sprite.spriteName = "call-button";
				}

				label = callButton.GetComponentInChildren<UILabel>();
				if (label != null) {
					label.text = "$" + Utility.NumberFormatRound(_callAmount);
				}
			}
			if (raiseButton != null) {
				NGUITools.SetActive(raiseButton, false);
			}
			if (allinButton != null) {
				NGUITools.SetActive(allinButton, false);
			}
		} else if(_options.Count == 4) {

			if(foldButton != null && _options.ContainsKey((int)GameOptions.Fold)) {
				NGUITools.SetActive(foldButton, true);
			}
			if (callButton != null) {
				if(_options.ContainsKey((int)GameOptions.Check) || _options.ContainsKey((int)GameOptions.Call)) {
					NGUITools.SetActive(callButton, true);

					// When Check is offered the call amount is 0 and the button's label is
					// cleared.
					_callAmount = _options.ContainsKey((int)GameOptions.Call) ? _options[(int)GameOptions.Call].Amount : 0;

					sprite = callButton.GetComponentInChildren<UISprite>();
					if (sprite != null) {

						if (_options.ContainsKey((int)GameOptions.Check)) {
							sprite.spriteName = "check-button";
						}
						else if (_options.ContainsKey((int)GameOptions.Call)) {
							sprite.spriteName = "call-button";
						}
					}
					
					label = callButton.GetComponentInChildren<UILabel>();
					if (label != null) {
						if (_options.ContainsKey((int)GameOptions.Check)) {
							label.text = string.Empty;
						}
						else if (_options.ContainsKey((int)GameOptions.Call)) {
							label.text = "$" + Utility.NumberFormatRound(_callAmount);
						}
					}
				}
			}
			if (raiseButton != null && _options.ContainsKey((int)GameOptions.Raise)) {
				
				if (confirmButton != null) {
					NGUITools.SetActive(confirmButton, false);
				}
				
				NGUITools.SetActive(raiseButton, true);

				// Amount is the smallest raise and MaxAmount the largest; the big blind sets the
				// slider step.
				_minRaiseAmount = _options[(int)GameOptions.Raise].Amount;
				_maxRaiseAmount = _options[(int)GameOptions.Raise].MaxAmount;
				_bigBlindAmount = _options[(int)GameOptions.Raise].BlindAmount;
				_potAmount = _options[(int)GameOptions.Raise].PotAmount;
			}
			if (allinButton != null) {
				NGUITools.SetActive(allinButton, true);
			}
		}
	}

	private void OnClickFold()
	{
		SendGameAction("f", -1);
	}

	private void OnClickCall()
	{
		SendGameAction("c", _callAmount);
	}

	private void OnClickRaise()
	{
		if (raiseButton != null) {
			NGUITools.SetActive(raiseButton, false);
		}
		if (confirmButton != null) {
			NGUITools.SetActive(confirmButton, true);
		}

		if (raiseSlider != null) {
			raiseSlider.sliderValue = 0;
			OnSliderChange();
			// Recomputes now and again after 0.5 s, the same time the raise bar tween takes.
			Invoke ("OnSliderChange", 0.5f);
		}

		if (raiseBar != null) {
			NGUITools.SetActive (raiseBar, true);

			TweenPosition tween = raiseBar.GetComponent<TweenPosition>();
			if (tween != null) {
				tween.from = _raiseBarPos;
				tween.to = new Vector3(_raiseBarPos.x, _raiseBarPos.y + 420, _raiseBarPos.z);
				tween.duration = 0.5f;
				
				tween.Reset();
				tween.enabled = true;
			}
			else {
				raiseBar.transform.localPosition = new Vector3(_raiseBarPos.x, _raiseBarPos.y + 420, _raiseBarPos.z);
			}
		}
	}

	private void OnSliderChange()
	{
		if(_options == null) {
			return;
		}

		// The range span times the slider is rounded, then floored to whole big blinds; e.g. min
		// 20, max 220, blind 20, slider 0.37: round(74)=74, 74/20=3.7, floored to 3, so raise 60
		// and amount 80.
		double raise = _bigBlindAmount * Math.Floor(Math.Round((_maxRaiseAmount - _minRaiseAmount) * raiseSlider.sliderValue) / _bigBlindAmount);

		_raiseAmount = Math.Min(_maxRaiseAmount, _minRaiseAmount + raise);

		if (raiseValueLabel) {
			raiseValueLabel.text = "$" + Utility.NumberFormatRound(_raiseAmount);
		}
	}

	private void OnClickConfirmRaise()
	{
		// A non-positive amount means no raise was computed, so nothing is sent.
		if (_raiseAmount <= 0) {
			return;
		}

		SendGameAction("r", _raiseAmount);
	}

	private void OnClickRaisePot()
	{
		if (raiseSlider != null) {
			// Places the slider where the pot falls in the range; pot 120 with min 20 and max 220
			// gives 0.5, then raise 100 and amount 120.
			raiseSlider.sliderValue = Mathf.Clamp01((float)((_potAmount - _minRaiseAmount) / (_maxRaiseAmount - _minRaiseAmount)));
			OnSliderChange();
		}
	}

	private void OnClickPlus()
	{
		if (raiseSlider != null) {
			// One step is one big blind's share of the range, e.g. 20/200 = 0.1 of the slider.
			raiseSlider.sliderValue = Mathf.Clamp01(raiseSlider.sliderValue + (float)(_bigBlindAmount / (_maxRaiseAmount - _minRaiseAmount)));
			OnSliderChange();
		}
	}

	private void OnClickMinus()
	{
		if (raiseSlider != null) {
			raiseSlider.sliderValue = Mathf.Clamp01(raiseSlider.sliderValue - (float)(_bigBlindAmount / (_maxRaiseAmount - _minRaiseAmount)));
			OnSliderChange();
		}
	}

	private void OnClickAllin()
	{
		SendGameAction("a", -1);
	}

	private void SendGameAction(string action, double chips)
	{
		if (onSendGameAction != null) {
			onSendGameAction(action, chips);
		}
	}

	/// <summary>
	/// Runs before each layout and from Hide, resetting the raise controls to their folded state.
	/// </summary>
	private void HideRaiseBar()
	{
		if (confirmButton != null && NGUITools.GetActive(confirmButton)) {
			NGUITools.SetActive(confirmButton, false);
		}

		if (raiseBar != null && NGUITools.GetActive(raiseBar)) {
			raiseBar.transform.localPosition = _raiseBarPos;
			NGUITools.SetActive (raiseBar, false);
		}
	}

	public void Hide()
	{
		HideRaiseBar();
		NGUITools.SetActive(gameObject, false);
	}
}
