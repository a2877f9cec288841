/*
 * Fills a room preview. At start it loads a resolution-specific table background, and on each
 * UpdateView it writes the room name, stakes, buy-in limits and current server name into labels.
 * It also gives each seat slot the player at that seat index.
 */
using System.Collections.Generic;
using UnityEngine;

public class TablePreview : RoomPreview {

	public UILabel  roomNameLabel;
	public UILabel  stakesLabel;
	public UILabel  minBuyinLabel;
	public UILabel  maxBuyinLabel;
	public UILabel  casinoLabel;
	
	public List<SitPreview> sits;
	
	public UIButton joinTableButton;
	
	public UITexture tableTex;
	
	// Use this for initialization
	void Start () {
		
		if(tableTex != null)
		{
			string suffix = GameParams.Instance.resolutionSuffix;
			// The path is "Textures/table-view" plus the suffix from GameParams. Nothing is
			// changed if the texture is missing.
			Texture2D tableBgTexture = (Texture2D)Resources.Load("Textures/table-view" + suffix, typeof(Texture2D));
			
			if(tableBgTexture != null)
			{
				tableTex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				tableTex.material.mainTexture = tableBgTexture;
			}
		}
	}

	protected override void UpdateView()
	{
		base.UpdateView();
		
		if(roomNameLabel != null)
		{
			// Without room data these labels are cleared, but the casino label is still set from
			// the current server.
			roomNameLabel.text = (_data != null) ? "Room: " + _data.Name : string.Empty;
		}
		
		if(stakesLabel != null)
		{
			stakesLabel.text   = (_data != null) ? _data.FormatedStakes() : string.Empty;
		}
		
		if(minBuyinLabel != null)
		{
			minBuyinLabel.text = (_data != null) ? "Min BuyIn: " + _data.FormatedMinBuyIn() : string.Empty;
		}
		
		if(maxBuyinLabel != null)
		{
			maxBuyinLabel.text = (_data != null) ? "Max BuyIn: " + _data.FormatedMaxBuyIn() : string.Empty;
		}

        if (casinoLabel != null)
		{
            ServerData server = GameParams.Instance.GetCurrentServer();
			casinoLabel.text   = "Casino: " + (server != null ? server.Name : string.Empty);
		}
		
		for(int i = 0; i < sits.Count; i++)
		{
			if(sits[i] != null)
			{
				// Slot i gets the player keyed by i. Seats with no player, or all seats when there
				// is no data, get null. Null slot entries are skipped.
				if(_data != null && _data.Players.ContainsKey(i))
				{
					sits[i].Data = _data.Players[i];
				}
				else
				{
					sits[i].Data = null;
				}
			}
		}
	}
}
