/*
 * Base for lobby bars with a scrolling grid: Start sets the panel's clip width to the screen width
 * times pixelSize, rounded; each enable resets the scroll; OnClose deactivates the bar.
 */
using UnityEngine;

public class BasicBar : MonoBehaviour
{
	public UIGrid grid;
	public UIDraggablePanel gridPanel;
	
	protected virtual void Start()
	{
		if(gridPanel != null)
		{
			UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
			if(panel != null)
			{
				Vector4 clip = panel.clipRange;
				clip.z = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
				panel.clipRange = clip;
			}
		}
	}
	
	protected virtual void OnEnable()
	{
		if(gridPanel != null)
		{
			gridPanel.ResetPosition();
		}
	}
	
	public void OnClose()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
