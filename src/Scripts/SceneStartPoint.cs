/*
 * On wake, sets this object's UIRoot manual height from the screen height scaled by a pixel-size
 * setting, then activates the main panel.
 */
using UnityEngine;

public class SceneStartPoint : MonoBehaviour {
	public UIPanel mainPanel;
	
	void Awake() {
		UpdateHeight();
		
		if (mainPanel != null) {
			NGUITools.SetActive(mainPanel.gameObject, true);
		}
	}
	
	private void UpdateHeight() {
		UIRoot gameRoot = this.gameObject.GetComponent<UIRoot>();
		if (gameRoot != null) {
			// For example, a 1080-pixel-high screen with pixelSize 0.5 gives a manual height of
			// 540.
			gameRoot.manualHeight = Mathf.RoundToInt(Screen.height * GameParams.Instance.pixelSize);
		}
	}
}
