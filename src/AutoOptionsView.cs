using UnityEngine;

public class AutoOptionsView : MonoBehaviour
{
    public UICheckbox foldCbx;
    public UICheckbox checkCbx;
    public UICheckbox checkFoldCbx;
    public UICheckbox callAnyCbx;
    public UICheckbox allInCbx;

    private bool _stopHandling;

    private PlayerData _myPlayer;

    public PlayerData MyPlayer
    {
        get { return _myPlayer; }
        set
        {
            _myPlayer = value;
            UpdateView();
        }
    }

	void OnEnabled ()
	{
	    
	}

    void UpdateView()
    {
        if (_myPlayer == null)
        {
            return;
        }
        _stopHandling = true;
        var aOptions = _myPlayer.AutoOptions;
        if (foldCbx != null && foldCbx.isChecked != (aOptions[0] == "1"))
        {
            foldCbx.isChecked = aOptions[0] == "1";
        }
        if (checkCbx != null && checkCbx.isChecked != (aOptions[1] == "1"))
        {
            checkCbx.isChecked = aOptions[1] == "1";
        }
        if (checkFoldCbx != null && checkFoldCbx.isChecked != (aOptions[2] == "1"))
        {
            checkFoldCbx.isChecked = aOptions[2] == "1";
        }
        if (callAnyCbx != null && callAnyCbx.isChecked != (aOptions[3] == "1"))
        {
            callAnyCbx.isChecked = aOptions[3] == "1";
        }
        if (allInCbx != null && allInCbx.isChecked != (aOptions[4] == "1"))
        {
            allInCbx.isChecked = aOptions[4] == "1";
        }
        _stopHandling = false;
    }

    void OnActivate(bool status)
    {
        var checkbox = UICheckbox.current;
        if (checkbox == null)
        {
            return;
        }
        if (_stopHandling) return;
        var index = -1;
        if (checkbox.Equals(foldCbx))
        {
            index = 0;
        }
        else if (checkbox.Equals(checkCbx))
        {
            index = 1;
        }
        else if (checkbox.Equals(checkFoldCbx))
        {
            index = 2;
        }
        else if (checkbox.Equals(callAnyCbx))
        {
            index = 3;
        }
        else if (checkbox.Equals(allInCbx))
        {
            index = 4;
        }
        if (_myPlayer != null)
        {
            var aOptions = new string[5];
            if(index >= 0 && aOptions.Length > index) aOptions[index] = status ? "1" : "0";
            _myPlayer.AutoOptions = aOptions;
            UpdateView();
        }
    }
}
