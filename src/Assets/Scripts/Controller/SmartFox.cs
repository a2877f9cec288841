/*
 * Holds one SmartFoxClient in a static field that any code reads or replaces through Connection.
 */
using UnityEngine;
using SmartFoxClientAPI.Util;
using SmartFoxClientAPI;

public class SmartFox : MonoBehaviour {
    private static SmartFoxClient smartFox;
    
    public static SmartFoxClient Connection {
        get { return smartFox; }
        set { smartFox = value; }
    }

    public static bool IsInitialized() {
        if (smartFox != null)
            return true;

        return false;
    }

    /// <summary>
    /// Destroying this component makes IsInitialized return false.
    /// </summary>
    void OnDestroy() {
        smartFox = null;
    }
}
