using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LeaderboardPanel : BasicBar 
{
	public delegate void OnFBConnectAlertDelegate(string message);
	public event OnFBConnectAlertDelegate onFBConnectAlert;

  	public SpringPanel.OnFinished onFinished;
  	
    public UICheckbox friendsCbx;
    public UICheckbox worldCbx;
    public UICheckbox countryCbx;
	
	public LeaderboardTile lbTile;
	
	public GameObject progressIndicator;
	
	public UILabel hintLabel;
	
	private List<LeaderboardData> _lbData = new List<LeaderboardData>();
	private List<LeaderboardTile> _tiles = new List<LeaderboardTile>();

	private int _lbType = -1;
	
	protected override void Start() 
	{
		base.Start();
		onFinished += OnTransitionFinished;
		LeaderboardList.Instance.onUpdate += OnDataUpdate;
		if(GameParams.Instance.IsFBUser())
		{
			UpdateView();
		}
		else
		{
			if(_lbType == LeaderboardList.TYPE_COUNTRY || _lbType == LeaderboardList.TYPE_FRIENDS)
			{
			if(onFBConnectAlert != null) onFBConnectAlert("If you wish to see best players, you must connect with Facebook!");
			
			}
			else
			{
				UpdateView();
			}
		}

	}
	
	private void OnDestroy()
	{
		onFinished -= OnTransitionFinished;
		LeaderboardList.Instance.onUpdate -= OnDataUpdate;
		DestroyTiles();
		_tiles = null;
		_lbData = null;
	} 
	
	private void DestroyTiles()
	{
		foreach(LeaderboardTile tile in _tiles)
		{
			if(tile != null)
			{
				NGUITools.Destroy(tile.gameObject);
			}
		}
		_tiles.Clear();
	}
	
	private void OnDataUpdate(int type)
	{
		if(type != _lbType)
		{
			return;
		}
		
		UpdateView();
	}
	
	private void UpdateView()
	{
		DestroyTiles();
		_lbData.Clear();
		
		if (lbTile == null || grid == null || gridPanel == null) return;
		
		if (hintLabel != null) NGUITools.SetActive(hintLabel.gameObject, false);
		if(progressIndicator != null) NGUITools.SetActive(progressIndicator, false);
		
		IDictionary<int, LeaderboardData> list = LeaderboardList.Instance.GetList(_lbType);
		if (list == null) return;
		
		if(list.Count == 0)
		{
			if (GameParams.Instance.IsFBUser())
			{
				if (progressIndicator != null)
				{
					NGUITools.SetActive(progressIndicator, true);
				}
			}
			else 
			{
				if (hintLabel != null)
				{
					NGUITools.SetActive(hintLabel.gameObject,true);
					hintLabel.text = "To see top players you must log in with Facebook!";
				}
			}
			
			return;
		}
		
		UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.y = Mathf.Round(Screen.height * GameParams.Instance.pixelSize);
			panel.clipRange = cr;
		}
		
		gridPanel.ResetPosition();
		
		foreach (KeyValuePair<int, LeaderboardData> item in list)
		{
			_lbData.Add(item.Value);
		}
		
		_lbData.Sort(delegate(LeaderboardData x, LeaderboardData y)
		{
			return x.Range.CompareTo(y.Range);
		});

		for (int i=0;i<_lbData.Count;i++)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, lbTile.gameObject);
			if(go != null)
			{
				LeaderboardTile item = go.GetComponent<LeaderboardTile>();
				if (item != null)
				{
					item.Data = _lbData[i];
					_tiles.Add(item);
				}
				
				UIDragPanelContents dpc = go.GetComponent<UIDragPanelContents>();
				if (dpc != null)
				{
					dpc.draggablePanel = gridPanel;
				}
			}
		}
		
		grid.Reposition();
		
		Vector3 pos = gridPanel.gameObject.transform.localPosition;
		SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, new Vector3((Screen.width + grid.cellWidth) * 0.5f, pos.y, pos.z), 50f);
		sp.onFinished = onFinished;
	}
	
	private void OnTransitionFinished()
	{
		Invoke("ShowItems", 0.7f);
	}
	
	
	private void ShowItems()
	{
		if (grid == null || gridPanel == null) return;
		
		if(progressIndicator != null) NGUITools.SetActive(progressIndicator, false);
			
			UIPanel panel = gridPanel.gameObject.GetComponent<UIPanel>();
			if (panel != null)
			{
				Vector4 cr = panel.clipRange;
				cr.y = 0;
				panel.clipRange = cr;
			}
			
			Vector3 pos = gridPanel.gameObject.transform.localPosition;
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gridPanel.gameObject.transform);
			float width = bounds.size.x;
			float screenW = Mathf.Round(Screen.width * GameParams.Instance.pixelSize);
			float posX = (width < screenW) ? -(width-grid.cellWidth)*0.5f : -(screenW-grid.cellWidth)*0.5f;
			
			SpringPanel sp = SpringPanel.Begin(gridPanel.gameObject, new Vector3(posX, pos.y, pos.z), 8f);
	
	}
	
	private void OnActivate(bool status) {
			if (status) {
				int type = -1;
				if (friendsCbx != null && friendsCbx.isChecked) {
					type = (int) LeaderboardType.FRIEND;
				} else if (worldCbx != null && worldCbx.isChecked) {
					type = (int) LeaderboardType.WORLD;
				} else if (countryCbx != null && countryCbx.isChecked) {
					type = (int) LeaderboardType.COUNTRY;
				}
				if (_lbType != type) {
					_lbType = type;
					UpdateView();
				}
			}

			#if UNITY_ANDROID
				if(!status&&GooglePlayServicesController.previousPositionsOpen)
				{
				GooglePlayServicesController.previousPositionsOpen=false;
				GooglePlayServicesController.achievementsBackPressed=false;
				GooglePlayServicesController.ShowLeaderboard();
				}
			#endif
		}
		
		private void OnClickInvite()
		{
		}
}
