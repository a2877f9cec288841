/*
 * Mirrors the player's five auto-action flags onto checkboxes and writes clicks back to the
 * player. AutoOptions is read as a string array indexed by GameConfig constants, where "1" means
 * checked. UpdateView raises _stopHandling while it changes checkboxes, so any OnActivate arriving
 * meanwhile is ignored. OnActivate finds which checkbox fired, builds a fresh array carrying only
 * that option, assigns it to MyPlayer.AutoOptions and redraws from the result.
 */
using UnityEngine;

public class AutoOptionsView : MonoBehaviour
{
    public UICheckbox foldCbx;
    public UICheckbox checkCbx;
    public UICheckbox checkFoldCbx;
    public UICheckbox callAnyCbx;
    public UICheckbox allInCbx;

    /// <summary>
    /// True only while UpdateView is changing checkboxes.
    /// </summary>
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
        // A checkbox is written only when its state differs from the stored flag, so unchanged
        // boxes are not touched.
        if (foldCbx != null && foldCbx.isChecked != (aOptions[GameConfig.GA_AUTO_OPTION_FOLD] == "1"))
        {
            foldCbx.isChecked = aOptions[GameConfig.GA_AUTO_OPTION_FOLD] == "1";
        }
        if (checkCbx != null && checkCbx.isChecked != (aOptions[GameConfig.GA_AUTO_OPTION_CHECK] == "1"))
        {
            checkCbx.isChecked = aOptions[GameConfig.GA_AUTO_OPTION_CHECK] == "1";
        }
        if (checkFoldCbx != null && checkFoldCbx.isChecked != (aOptions[GameConfig.GA_AUTO_OPTION_CHK_FLD] == "1"))
        {
            checkFoldCbx.isChecked = aOptions[GameConfig.GA_AUTO_OPTION_CHK_FLD] == "1";
        }
        if (callAnyCbx != null && callAnyCbx.isChecked != (aOptions[GameConfig.GA_AUTO_OPTION_CALL_ANY] == "1"))
        {
            callAnyCbx.isChecked = aOptions[GameConfig.GA_AUTO_OPTION_CALL_ANY] == "1";
        }
        if (allInCbx != null && allInCbx.isChecked != (aOptions[GameConfig.GA_AUTO_OPTION_ALL_IN] == "1"))
        {
            allInCbx.isChecked = aOptions[GameConfig.GA_AUTO_OPTION_ALL_IN] == "1";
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
        // Stays -1 when the firing checkbox is none of the five.
        var index = -1;
        if (checkbox.Equals(foldCbx))
        {
            index = GameConfig.GA_AUTO_OPTION_FOLD;
        }
        else if (checkbox.Equals(checkCbx))
        {
            index = GameConfig.GA_AUTO_OPTION_CHECK;
        }
        else if (checkbox.Equals(checkFoldCbx))
        {
            index = GameConfig.GA_AUTO_OPTION_CHK_FLD;
        }
        else if (checkbox.Equals(callAnyCbx))
        {
            index = GameConfig.GA_AUTO_OPTION_CALL_ANY;
        }
        else if (checkbox.Equals(allInCbx))
        {
            index = GameConfig.GA_AUTO_OPTION_ALL_IN;
        }
        if (_myPlayer != null)
        {
            // Only the clicked option's entry is set; the other four entries stay null in the
            // array assigned to the player.
            var aOptions = new string[5];
            // With index -1 no entry is set, yet the array is still assigned.
            if(index >= 0 && aOptions.Length > index) aOptions[index] = status ? "1" : "0";
            _myPlayer.AutoOptions = aOptions;
            UpdateView();
        }
    }
}
