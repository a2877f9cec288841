/*
 * A lobby scene that filters and sorts the rooms held by RoomList according to saved GameParams
 * preferences and hands the result to either a table list or a grid list. Start restores the
 * button labels, the chosen view and the sort header from those preferences, marks the scene as
 * ready, subscribes to room list updates and builds the list once. Each filter button moves its
 * preference to the next item and rebuilds, and header clicks change the sort column or direction.
 * OnActivate decides which list, table or grid, receives the rooms. Every path ends in
 * OnRoomListUpdate, which refills _filteredRooms in place.
 */
using System.Collections.Generic;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using UnityEngine;

public class SmallLobby2 : BasicScene
{
    public UITexture floorTexture;
    public RoomTypeSelector typeSelector;
    public UserViewInLobby userView;
    public UIButton refreshListButton;
    public UICheckbox tableViewButton;
    public UICheckbox gridViewButton;
    public UIButton roomSpeedButton;
    public UIButton gameTypesButton;
    public UIButton roomSitsButton;
    public UIButton hideRoomsButton;
    public TableViewList tableView;
    public GridViewList gridView;
    public List<ColumnHeader> headers;
    public GameObject gridViewHeadersPanel;
    public GameObject progressIndicator;
    public UIPanel menuPanel;

    /// <summary>
    /// Null until OnActivate runs with true; until then OnRoomListUpdate fills _filteredRooms but
    /// has no list to give it to.
    /// </summary>
    private TablesList _list;

    /// <summary>
    /// Click handlers rebuild the list only after Start has finished restoring preferences.
    /// </summary>
    private bool _sceneInited;
    /// <summary>
    /// One instance is cleared and refilled on each update, and that same instance is what gets
    /// assigned to _list.Data.
    /// </summary>
    private List<RoomData> _filteredRooms = new List<RoomData>();

    private void OnEnable()
    {
        if (menuPanel != null)
        {
            NGUITools.SetActive(menuPanel.gameObject, true);
        }
    }

    protected override void Start()
    {
        base.Start();
        GameParams.Instance.CurrentSceneName = "TablesList";

        var resolutionSuffix = GameParams.Instance.resolutionSuffix;
        if (floorTexture != null)
        {
            // The carpet texture name is built from the resolution suffix; if it fails to load,
            // the floor keeps its existing material.
            var resource = (Texture2D) Resources.Load(string.Format("Textures/carpet{0}", resolutionSuffix), typeof(Texture2D));
            if (resource != null)
            {
                floorTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                floorTexture.material.mainTexture = resource;
            }
        }

        if (roomSpeedButton != null)
        {
            // The stored preference is cast to int; only ROOM_SPEED_NORMAL shows "Normal", and any
            // other value shows "Fast".
            var roomSpeed = (int)GameParams.Instance.GetPreference("room_speed");
            var widgets = roomSpeedButton.gameObject.GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                // Only children named "Label" that are UILabels get the text; other widgets under
                // the button are left alone.
                if (widget.name == "Label" && widget is UILabel)
                {
                    (widget as UILabel).text = roomSpeed == GameConfig.ROOM_SPEED_NORMAL ? "Normal" : "Fast";
                }
            }
        }

        if (gameTypesButton != null)
        {
            var gameType = GameParams.Instance.GetPreference("game_type").ToString();
            var widgets = gameTypesButton.gameObject.GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                if (widget.name == "Label" && widget is UILabel)
                {
                    (widget as UILabel).text = gameType;
                }
            }
        }

        if (roomSitsButton != null)
        {
            var roomSits = GameParams.Instance.GetPreference("room_sits").ToString();
            var widgets = roomSitsButton.gameObject.GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                if (widget.name == "Label" && widget is UILabel)
                {
                    (widget as UILabel).text = roomSits;
                }
            }
        }

        if (hideRoomsButton != null)
        {
            var roomHide = GameParams.Instance.GetPreference("room_hide").ToString();
            var widgets = hideRoomsButton.gameObject.GetComponentsInChildren<UIWidget>();
            foreach (var widget in widgets)
            {
                if (widget.name == "Label" && widget is UILabel)
                {
                    (widget as UILabel).text = roomHide;
                }
            }
        }

        if (tableViewButton != null && gridViewButton != null)
        {
            // Any stored value other than "grid", including an unset one, selects the table view.
            var view = GameParams.Instance.GetPreference("lobby_view").ToString();
            if (view == "grid")
            {
                tableViewButton.isChecked = false;
                gridViewButton.isChecked = true;
            }
            else
            {
                tableViewButton.isChecked = true;
                gridViewButton.isChecked = false;
            }
        }

        // Set before the first build so the filter click handlers may rebuild from now on.
        _sceneInited = true;

        RoomList.Instance.onUpdate += OnRoomListUpdate;
        // Builds the list right away from whatever RoomList already holds, without waiting for an
        // update event.
        OnRoomListUpdate();

        if (headers != null)
        {
            var sortColumn = (int)GameParams.Instance.GetPreference("sort_column");
            var sortDir = (int)GameParams.Instance.GetPreference("sort_dir");
            // The saved direction is applied to the header only when the saved column index falls
            // within the headers list.
            if (headers.Count > sortColumn && headers[sortColumn] != null)
            {
                headers[sortColumn].Direction = sortDir;
            }

            foreach (var header in headers)
            {
                if (header != null) header.onSelected += OnHeaderSelected;
            }
        }

        if (typeSelector != null)
        {
            typeSelector.onUpdate += OnRoomListUpdate;
        }

        // The promotion panel opens when the previous scene was "Table" and the promotion has not
        // been shown yet.
        if (_prevSceneName == "Table" && !PromotionController.Instance.IsShown)
        {
            OnShowPromotionPanel();
        }
    }

    protected override void OnDestroy()
    {
        if (typeSelector != null)
        {
            typeSelector.onUpdate -= OnRoomListUpdate;
        }

        if (headers != null)
        {
            foreach (var header in headers)
            {
                if (header != null) header.onSelected -= OnHeaderSelected;
            }
        }

        RoomList.Instance.onUpdate -= OnRoomListUpdate;
        _filteredRooms = null;
        base.OnDestroy();
    }

    private void OnRoomListUpdate()
    {
        // Emptied first; when Rooms is null the method returns with the list empty, leaving _list
        // and the progress indicator untouched.
        _filteredRooms.Clear();
        var roomsDict = RoomList.Instance.Rooms;
        if (roomsDict == null)
        {
            return;
        }
        var game_type = GameParams.Instance.GetPreference("game_type").ToString();
        var room_type = GameParams.Instance.GetPreference("room_type").ToString();
        var speed = (int)GameParams.Instance.GetPreference("room_speed");
        var hide = GameParams.Instance.GetPreference("room_hide").ToString();
        var seats = GameParams.Instance.GetPreference("room_sits").ToString();
        // Blind limits come from the bracket for room_type, with a default Range when GameConfig
        // has none for it.
        var blindsRange = GameConfig.brackets.ContainsKey(room_type) ? GameConfig.brackets[room_type].Clone() : new Range();
        foreach (var pair in roomsDict)
        {
            //filtering
            if (game_type != pair.Value.Type) continue;
            // Each check drops the room: "9 seats" and "6 seats" keep only rooms with exactly that
            // MaxPlayers, while any other seats value applies no seat filter.
            if (seats == "9 seats" && pair.Value.MaxPlayers != 9) continue;
            if (seats == "6 seats" && pair.Value.MaxPlayers != 6) continue;
            // "Hide Empty" drops rooms with 0 players and "Hide Full" drops rooms whose
            // PlayersCount equals MaxPlayers; any other value keeps both.
            if (hide == "Hide Empty" && pair.Value.PlayersCount == 0) continue;
            if (hide == "Hide Full" && pair.Value.PlayersCount == pair.Value.MaxPlayers) continue;
            // The stored speed int must equal the room's FastRoom value, and MaxBuyIn must fall
            // within the blinds range.
            if (pair.Value.FastRoom != speed) continue;
            if (!blindsRange.withinRange(pair.Value.MaxBuyIn)) continue;
            _filteredRooms.Add(pair.Value);
        }
        var sortColumn = (int)GameParams.Instance.GetPreference("sort_column");
        var sortDir = (int)GameParams.Instance.GetPreference("sort_dir");
        // Columns 0 to 4 sort by name, small blind, players, min buy-in and max buy-in, all
        // ascending; any other column keeps the dictionary's order.
        switch (sortColumn)
        {
            case 0:
                _filteredRooms.Sort(SortByName);
                break;
            case 1:
                _filteredRooms.Sort(SortByStakes);
                break;
            case 2:
                _filteredRooms.Sort(SortByPlayers);
                break;
            case 3:
                _filteredRooms.Sort(SortByMinBuyin);
                break;
            case 4:
                _filteredRooms.Sort(SortByMaxBuyin);
                break;
        }
        // A direction of 1 reverses the ascending order into descending; any other value keeps it
        // ascending.
        if (sortDir == 1)
        {
            _filteredRooms.Reverse();
        }
        if (_list != null)
        {
            _list.Data = _filteredRooms;
        }

        // The spinner shown by OnClickRefresh is hidden here once rooms have been rebuilt.
        if (progressIndicator != null)
        {
            NGUITools.SetActive(progressIndicator, false);
        }
    }

    void OnClickRefresh()
    {
        // The old rows are dropped and the spinner stays up until RoomList's update reaches
        // OnRoomListUpdate with a non-null Rooms.
        _filteredRooms.Clear();
        if (progressIndicator != null)
        {
            NGUITools.SetActive(progressIndicator, true);
        }
        if (_list != null)
        {
            _list.DestroyRoomViews();
        }
        RoomList.Instance.Refresh();
    }

    void OnClickHideRooms()
    {
        var hideValue = GameParams.Instance.GetPreference("room_hide").ToString();
        var index = GameParams.hideRoomsItems.IndexOf(hideValue);
        // Steps to the next item, wrapping to 0 from the last item or from an unknown value; with
        // three items, 0 goes to 1 and 2 goes to 0.
        index = (index == -1 || index == GameParams.hideRoomsItems.Count - 1) ? 0 : index + 1;
        hideValue = GameParams.hideRoomsItems[index];
        var hideRoomsLabel = hideRoomsButton.gameObject.GetComponentInChildren<UILabel>();
        if (hideRoomsLabel != null) hideRoomsLabel.text = hideValue;
        GameParams.Instance.SetPreference("room_hide", hideValue);
        // Before Start has finished, only the label and the preference change.
        if (_sceneInited) OnRoomListUpdate();
    }

    void OnClickSitsNum()
    {
        var sitsValue = GameParams.Instance.GetPreference("room_sits").ToString();
        var index = GameParams.sitsNumItems.IndexOf(sitsValue);
        // Same wrap-around cycling as the hide filter, over the seat-count items.
        index = (index == -1 || index == GameParams.sitsNumItems.Count - 1) ? 0 : index + 1;
        sitsValue = GameParams.sitsNumItems[index];
        var roomSitsLabel = roomSitsButton.gameObject.GetComponentInChildren<UILabel>();
        if (roomSitsLabel != null) roomSitsLabel.text = sitsValue;
        GameParams.Instance.SetPreference("room_sits", sitsValue);
        if (_sceneInited) OnRoomListUpdate();
    }

    void OnClickGameTypes()
    {
        var gameType = GameParams.Instance.GetPreference("game_type").ToString();
        var index = GameConfig.gameTypeItems.IndexOf(gameType);
        // Same wrap-around cycling, over GameConfig's game types.
        index = (index == -1 || index == GameConfig.gameTypeItems.Count - 1) ? 0 : index + 1;
        gameType = GameConfig.gameTypeItems[index];
        var gameTypesLabel = gameTypesButton.gameObject.GetComponentInChildren<UILabel>();
        if (gameTypesLabel != null) gameTypesLabel.text = gameType;
        GameParams.Instance.SetPreference("game_type", gameType);
        if (_sceneInited) OnRoomListUpdate();
    }

    void OnClickRoomSpeed()
    {
        int speed = (int) GameParams.Instance.GetPreference("room_speed");
        // Normal becomes fast, and any other value, fast included, becomes normal.
        speed = speed == GameConfig.ROOM_SPEED_NORMAL ? GameConfig.ROOM_SPEED_FAST : GameConfig.ROOM_SPEED_NORMAL;
        var roomSpeedLabel = roomSpeedButton.gameObject.GetComponentInChildren<UILabel>();
        if (roomSpeedLabel != null) roomSpeedLabel.text = speed == GameConfig.ROOM_SPEED_NORMAL ? "Normal" : "Fast";
        GameParams.Instance.SetPreference("room_speed", speed);
        if (_sceneInited) OnRoomListUpdate();
    }

    /// <summary>
    /// Handles a header click: it records the header's index as the sort column and the header's
    /// own Direction as the sort direction.
    /// </summary>
    void OnHeaderSelected(ColumnHeader source)
    {
        if (source == null) return;

        var sortByIndex = headers.IndexOf(source);
        // A header that is not in the headers list is ignored.
        if (sortByIndex == -1) return;

        var updateList = false;
        var prevSortBy = (int)GameParams.Instance.GetPreference("sort_column");
        if (sortByIndex != prevSortBy)
        {
            // The previously selected header is deselected only when its stored index is within
            // range.
            if (prevSortBy < headers.Count && headers[prevSortBy] != null)
            {
                headers[prevSortBy].Selected = false;
            }
            GameParams.Instance.SetPreference("sort_column", sortByIndex);
            updateList = true;
        }

        if (source.Direction != (int)GameParams.Instance.GetPreference("sort_dir"))
        {
            GameParams.Instance.SetPreference("sort_dir", source.Direction);
            updateList = true;
        }
        // Rebuilds only when the column or the direction actually changed.
        if (updateList && _sceneInited) OnRoomListUpdate();
    }

    private void OnActivate(bool state)
    {
        // Calls with false are ignored, so only the activation of a view checkbox switches the
        // view.
        if (!state) return;

        // Grid when the grid checkbox is checked, otherwise list, and the choice is saved as the
        // lobby_view preference.
        var prefView = gridViewButton != null && gridViewButton.isChecked ? "grid" : "list";
        GameParams.Instance.SetPreference("lobby_view", prefView);
        if (tableView != null)
        {
            if (prefView == "list")
            {
                _list = tableView;
                NGUITools.SetActive(tableView.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(tableView.gameObject, false);
            }
        }
        if (gridViewHeadersPanel != null)
        {
            NGUITools.SetActive(gridViewHeadersPanel, prefView == "grid");
        }
        if (gridView != null)
        {
            if (prefView == "grid")
            {
                _list = gridView;
                NGUITools.SetActive(gridView.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(gridView.gameObject, false);
            }
        }
        
        // The newly chosen list is handed the current filtered rooms, so switching views needs no
        // new fetch.
        if (_list != null)
        {
            _list.Data = _filteredRooms;
        }

    }

    private int SortByName(RoomData a, RoomData b)
    {
        // string.Compare places a null name before any non-null name.
        return string.Compare(a.Name, b.Name);
    }

    /// <summary>
    /// The numeric comparers return -1, 1 or 0, so equal keys count as ties; List.Sort is unstable
    /// and may reorder tied rooms.
    /// </summary>
    private int SortByStakes(RoomData a, RoomData b)
    {
        if (a.SmallBlind < b.SmallBlind)
        {
            return -1;
        }
        if (a.SmallBlind > b.SmallBlind)
        {
            return 1;
        }
        return 0;
    }

    private int SortByPlayers(RoomData a, RoomData b)
    {
        if (a.PlayersCount < b.PlayersCount)
        {
            return -1;
        }
        if (a.PlayersCount > b.PlayersCount)
        {
            return 1;
        }
        return 0;
    }

    private int SortByMinBuyin(RoomData a, RoomData b)
    {
        if (a.MinBuyIn < b.MinBuyIn)
        {
            return -1;
        }
        if (a.MinBuyIn > b.MinBuyIn)
        {
            return 1;
        }
        return 0;
    }

    private int SortByMaxBuyin(RoomData a, RoomData b)
    {
        if (a.MaxBuyIn < b.MaxBuyIn)
        {
            return -1;
        }
        if (a.MaxBuyIn > b.MaxBuyIn)
        {
            return 1;
        }
        return 0;
    }
}
