// Stands in for NGUI's controls (NGUI 2.x): UIButton, UICheckbox, UIInput, UISlider. Changes notify eventReceiver
// by SendMessage(functionName, value) as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color disabledColor = Color.grey;

	bool mEnabled = true;
	bool mColorSaved = false;
	Color mDefaultColor = Color.white;

	// A disabled button has its collider off (no clicks) and its target widget greyed.
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			if (isEnabled == value)
				return;
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
				col.enabled = value;
			UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
			if (w == null)
				return;
			if (!mColorSaved)
			{
				mDefaultColor = w.color;
				mColorSaved = true;
			}
			w.color = value ? mDefaultColor : disabledColor;
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public static UICheckbox current;

	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted)
				Set(value);
		}
	}

	void Start()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled)
			isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			return;
		}
		if (mChecked == state)
			return;
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot)
					cb.Set(false);
		}
		mChecked = state;
		current = this;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
			receiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		current = null;
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	[SerializeField] string mText = "";
	bool mSelected = false;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null)
				label.text = mText;
		}
	}

	// Has the keyboard focus.
	public bool selected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	// Stand-in only: what NGUI does when Enter is pressed in the field.
	public void Submit()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;
		if (!string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		selected = false;
	}
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1)
				val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value, false); }
	}

	void Start()
	{
		Set(rawValue, true);
	}

	void Set(float input, bool force)
	{
		float val = Mathf.Clamp01(input);
		if (val < 0.001f)
			val = 0f;
		float prevStep = sliderValue;
		rawValue = val;
		float nextStep = sliderValue;
		if ((force || prevStep != nextStep) && eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, nextStep, SendMessageOptions.DontRequireReceiver);
	}
}
