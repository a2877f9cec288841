// Stands in for NGUI's controls (NGUI 2.x): UIButton, UICheckbox, UIInput, UISlider. Changes notify eventReceiver
// by SendMessage(name, value) as NGUI does: a checkbox's functionName, NGUI's OnSubmit and OnSliderChange.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	bool mEnabled = true;
	bool mColorSaved = false;
	Color mDefaultColor = Color.white;

	// A disabled button has its collider off (no clicks) and its widget greyed.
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
			UIWidget w = GetComponent<UIWidget>();
			if (w == null)
				return;
			if (!mColorSaved)
			{
				mDefaultColor = w.color;
				mColorSaved = true;
			}
			// This stub sets the colour at once, while NGUI's UIButton tweens its target to
			// disabledColor or back.
			w.color = value ? mDefaultColor : Color.grey;
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public static UICheckbox current;

	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (radioButtonRoot == null || value || !mStarted)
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
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// The keyboard focus: the host types into a field by its path, so nothing reads it back.
	public bool selected
	{
		set { }
	}

	// Stand-in only: what NGUI does when Enter is pressed in the field.
	public void Submit()
	{
		if (eventReceiver == null)
			eventReceiver = gameObject;
		eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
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
		float previous = rawValue;
		rawValue = val;
		// Only the value is kept here, while NGUI's UISlider also resizes its foreground and moves
		// its thumb to match.
		if ((force || previous != val) && eventReceiver != null)
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
	}
}
