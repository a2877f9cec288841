using System.Collections.Generic;
using System.Globalization;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using UnityEngine;

public class TableData : IDestroyable {
    private RoomData _roomData;                                                 //Ссылка на RoomData комнаты, к которой принадлежит данный стол
    private IDictionary<int, PlayerData> _players = new Dictionary<int, PlayerData>();     //Словарь игроков, присевших за стол. Ключ в словаре - номер сиденья. В одном словаре удобно хранить как данные игроков, так и свободные сиденья. Если ключ присутствует, значит, место занято, данные присутствуют. Иначе - место свободно.
    private PlayerData _activePlayer;                                                       //Ссылка на PlayerData активного игрока
    /// <summary>
    /// -1 means no dealer.
    /// </summary>
    private int _dealerSit = -1;                                                //Номер места, за которым находится дилер
    private IDictionary<int, ChipsPileData> _pots = new Dictionary<int,ChipsPileData>();     //Словарь кучек фишек, находящихся на столе. Ключ в словаре - номер кучки. Если ключ отсутствует, соответствующая кучка фишек отсутствует
    private IDictionary<int, CardData> _communityCards = new Dictionary<int, CardData>();   //Словарь обшущих карт. Ключ в словаре - номер карты. Если ключ отсутствует, соответствующей открытой карты нет
    /// <summary>
    /// Set to true on dealHoles and on each community-card street, and to false on makePot,
    /// allinwar, defaultWinner and winners.
    /// </summary>
    private bool _autoOptionsAllowed;
    /// <summary>
    /// Only ever set, to true, by DeserializeSitStructure.
    /// </summary>
    private bool _isSyncronyzed;
    private ChatData _chatData;

    public event OnUpdateDelegate onUpdate;                                     //Событие, возникающее при обновлении данных по столу
    public event OnUpdateSitDelegate onUpdateSit;                               //Событие, возникающее при обновлении данных игрока для определенного сесия

    public event OnGetGiftOfferDelegate onGetGiftOffer;                         //Событие, возникающее, когда другой игрок предлагает линку подарок
    public event OnPlayerGotGiftDelegate onPlayerGotGift;                       //Событие, возникающее, когда другой игрок дарит указанному игроку подарок
    public event OnPlayerRefuseGiftDelegate onPlayerRefuseGift;                 //Событие, возникающее, когда другой игрок отказывается от подарка линка

    public event OnChatMessageDelegate onChatMessage;                           //Событие, возникающее при получении нового чат-сообщения
    public event OnDealCommunityCardsDelegate onDealCommunityCards;             //Событие, возникающее, когда к обшим картам добавляются новые карты
    public event OnShowPlayerRewardDelegate onShowPlayerReward;                 //Событие, возникающее, когда для какого-либо игрока нужно показать награду (+опыт, ачивки)
    public event OnClearTableDelegate onClearTable;                             //Событие, возникающее при очистке игрового стола. Не вызывается при покидании линком стола
    public event OnSetDealerDelegate onSetDealer;                               //Событие, возникающее при смене номера дилера
    public event OnPlayerStatusUpdateDelegate onPlayerStatusUpdate;             //Событие, возникающее при присаживании игрока за стол
    public event OnSetPlayerBetDelegate onSetPlayerBet;                         //Событие, возникающее, когда игрок делает ставку
    public event OnPlayerActionDelegate onPlayerAction;                         //Событие, возникающее при совершении игроком какого-либо действия: фолд, чек, колл, рейз, олл-ин, блайнд
    public event OnMarkTurnDelegate onMarkTurn;                                 //событие, возникающее при получении ходы какого-либо игрока
    public event OnMakePotDelegate onMakePot;                                   //Событие, возникающее при создании/увеличении количества кучек фишек на столе
    public event OnSetPlayerCardsDelegate onSetPlayerCards;                     //Событие, возникающее при показе/сбросе игроком карт
    public event OnSetPotWinnerDelegate onSetWinnerPot;                         //Событие, возникающее, когда игрок забирает себе один из банков фишек

    public event OnSetWinningHandDelegate onSetWinningHand;                     //Событие, возникающее, когда игрок должен окознать себя победителем раздачи и показать выигрышную комбинацию
    public event OnSetGameOptionsDelegate onSetGameOptions;                     //Событие, возникающее, когда игроку даются варианты ответа на ставку
    public event OnSendGameActionDelegate onSendGameAction;                     //Событие, возникающее, когда выбран вариант ответа, сработала опция автоответа и отсылается действие
    public event OnSitIsTakenDelegate onSitIsTaken;                             //Событие, возникающее, когда какой-то игрок попытается присесть, но указанное сесие занято
    public event OnSetActivePlayerDelegate onSetActivePlayer; 		            //Событие, возникающее при установке очередности хода игрока

    /// <summary>
    /// Создание нового объекта TableData
    /// </summary>
    /// <param name="room">RoomData комнаты, к которой принадлежит данный стол</param>
    public TableData(RoomData room) {
        _roomData = room;
        Init();
    }

    private void Init() {
        // These static subscriptions stay until Destroy. Extension responses and received objects
        // are not filtered by room here, so every live TableData handles them.
        SFSEvent.onExtensionResponse += OnExtensionResponse;
        SFSEvent.onObjectReceived += OnObjectReceived;
        SFSEvent.onPublicMessage += OnPublicMessage;
    }

    /// <summary>
    /// RoomData комнаты, к которой принадлежит данный стол
    /// </summary>
    public RoomData RoomData {
        get { return _roomData; }
    }

    /// <summary>
    /// Словарь игроков, присевших за стол. Ключ в словаре - номер сиденья. В одном словаре удобно хранить как данные игроков, так и свободные сиденья. Если ключ присутствует, значит, место занято, данные присутствуют. Иначе - место свободно.
    /// </summary>
    public IDictionary<int, PlayerData> Players {
        get { return _players; }
    }

    /// <summary>
    /// Ссылка на PlayerData активного игрока
    /// </summary>
    public PlayerData ActivePlayer {
        get { return _activePlayer; }
    }

    /// <summary>
    /// Номер места, за которым находится дилер
    /// </summary>
    public int DealerSit {
        get { return _dealerSit; }
    }

    /// <summary>
    /// Словарь кучек фишек, находящихся на столе. Ключ в словаре - номер кучки. Если ключ отсутствует, соответствующая кучка фишек отсутствует
    /// </summary>
    public IDictionary<int, ChipsPileData> Pots {
        get { return _pots; }
    }

    /// <summary>
    /// Словарь обшущих карт. Ключ в словаре - номер карты. Если ключ отсутствует, соответствующей открытой карты нет
    /// </summary>
    public IDictionary<int, CardData> CommunityCards {
        get { return _communityCards; }
    }

    /// <summary>
    /// Разрешено ли использовать автоопции
    /// </summary>
    public bool AutoOptionsAllowed {
        get { return _autoOptionsAllowed; }
    }

    /// <summary>
    /// TableData синхронизирован flash-клиенту
    /// </summary>
    public bool IsSyncronyzed {
        get { return _isSyncronyzed; }
    }

    /// <summary>
    /// Получить случайное свободное сидение
    /// </summary>
    /// <returns>Номер свободного сидения. -1, если свободных сиденьй нет</returns>
    public int GetFreeSitNum() {
        // Candidate seats run from 0 to MaxPlayers-1. Random.Range with ints excludes its upper
        // bound, so any free seat can be picked. The result is -1 when the room is full or there
        // is no RoomData.
        IList<int> tmp = new List<int>();
        if (_roomData != null) {
            for (int i = 0; i < _roomData.MaxPlayers; i++) {
                if (!_players.ContainsKey(i)) tmp.Add(i);
            }
        }

        if (tmp.Count > 0) {
            int index = UnityEngine.Random.Range(0, tmp.Count);
            return tmp[index];
        }
        return -1;
    }

    /// <summary>
    /// Чат-данные, относящиеся к данному столу
    /// </summary>
    public ChatData ChatData {
        get { return _chatData; }
        set { _chatData = value; }
    }

    /// <summary>
    /// Matches by UserId against the local profile and returns null when there is no profile or the
    /// local user is not seated.
    /// </summary>
    public PlayerData MyPlayer() {
        UserData userData = UserList.Instance.MyProfile;
        if(userData != null) {
            foreach (KeyValuePair<int, PlayerData> kvp in _players) {
                if(kvp.Value != null && kvp.Value.UserId == userData.UserId) return kvp.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Обработчик события onExtensionResponse, отсылает сигнал, если сообщение относится к TableData
    /// </summary>
    /// <param name="data">Данные</param>
    /// <param name="type">Тип данных</param>
    private void OnExtensionResponse(object data, string type) {
        // "str" messages are split on '%' with the command in fields[0], and the parsers read
        // their data from fields[2] on. Unknown commands are ignored.
        if (type == "str") {
            string resultStr = (string)data;
            string[] fields = resultStr.Split(new char[] { '%' });
            string cmd = fields[0];

            switch (cmd) {
                case "sitStructure": //Структура мест за столом
                    DeserializeSitStructure(fields);
                    break;
                case "sitJoined": //Подход линка к столу
                    DeserializeSitJoined(fields);
                    break;
                case "sitTaken": //Игрок пытается присоединиться к столу
                    DeserializeSitTaken(fields);
                    break;
                case "userLost": //Игрок отходит от стола
                    DeserializeUserLost(fields);
                    break;
                case "onsitout":
                    DeserializeUserSitOut(fields);
                    break;
                case "clear": //очистка стола
                case "turnChanged": //смена дилера
                case "dealHoles": //раздача карт на руки
                case "postBlind": //ставка в пользу дилера
                case "markTurn": //отметка текущего действующего игрока
                case "fold": //фолд
                case "call": //чек/колл
                case "raise": //рейз
                case "allin": //олл-ин
                case "allinwar": //банки при олл-ине
                case "makePot": //формирование банков
                case "flop": //флоп
                case "street": //тёрн
                case "river": //ривер
                case "winners": //возможные выигрышы
                case "defaultWinner": //один игрок против всех
                case "callOption": //вариант ответа (колл/бай)
                case "raiseOption": //вариант ответа (рейз/фолд)
                case "userRebuyOption": //докупка фишек
                    DeserializeGameAction(fields);
                    break;
            }
        } else if (type == "xml") {
            SFSObject dataObject = (SFSObject)data;
            string cmd = dataObject.GetString("_cmd");
            switch (cmd) {
                case "tCards": //показ карт для участвующих в шоудауне
                    if(dataObject.Get("cards") != null) OnTCards(dataObject.GetObj("cards"));
                    break;
                case "up": //повышение уровня + переход ачивонк в следующее состояние (уровень, количество повышений в уровне)
                    OnXPUp(dataObject);
                    break;
                case "ua": //разлоченные ачивки (количество этих ачивонк на данном месте, место какого игрока)
                    OnAchievmentsUnlock(dataObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Разбор ответа со структурой мест за столом
    /// </summary>
    /// <param name="fields">Ответ</param>
    public void DeserializeSitStructure(string[] fields) {
        // The old seat map is cleared only when the message has at least three fields. A shorter
        // message keeps the current players, but still marks the table as synchronized and raises
        // onUpdate.
        if (fields != null && fields.Length >= 3) {
            _players.Clear();

            int offset = 18; //Размер данных об одном сиденьи, передаваемых flash-клиентом
            int index = 1; 
            int cnt = 0;
            while (fields.Length >= index + offset) {
                string[] tmp = new string[offset];
                // Each seat takes 18 consecutive fields. The first block is copied from fields[2],
                // the next from fields[20], and so on, so fields[1] is never read.
                System.Array.Copy(fields, index + 1, tmp, 0, offset); //Данные об одном сиденьи

                //Создание файла об очередном сиденьи
                PlayerData newData = new PlayerData();
                newData.SetData(tmp);
                newData.IsFastTable = _roomData != null && _roomData.FastRoom == GameConfig.ROOM_SPEED_FAST;

                //Добавление информации о сиденьи в словарь
                if (!_players.ContainsKey(newData.Sit)) _players.Add(newData.Sit, newData);
                else _players[newData.Sit] = newData;

                cnt++;

                index += offset;
            }

            // cnt counts parsed blocks, not distinct seats. A seat repeated in one message is
            // counted twice, while its later block replaces the earlier one in _players.
            if (_roomData != null && _roomData.PlayersCount != cnt) _roomData.PlayersCount = cnt;
        }
        _isSyncronyzed = true;

        //отправить событие об обновлении
        if (onUpdate != null) onUpdate();
    }

    /// <summary>
    /// Разбор ответа, возникающего при подходе линка к столу
    /// </summary>
    /// <param name="fields">Объект, содержащий данные нового линка-игрока</param>
    public void DeserializeSitJoined(string[] fields) {
        if (fields == null || fields.Length < 3) {
            return;
        }
        // A join message carries a single 16-field block, read from fields[2] to fields[17]. Any
        // further fields are ignored.
        int offset = 16; //Размер данных об одном линке, передаваемых flash-клиентом
        int index = 1; 
        if (fields.Length >= index + offset) {
            //Данные об одном линке
            string[] tmp = new string[offset];
            System.Array.Copy(fields, index + 1, tmp, 0, offset);

            //Создание файла об очередном линке
            PlayerData newData = new PlayerData();
            newData.SetData(tmp);
            newData.IsFastTable = _roomData != null && _roomData.FastRoom == GameConfig.ROOM_SPEED_FAST;

            //Добавление информации о линке в словарь
            int sit = newData.Sit;
            if (!_players.ContainsKey(sit)) _players.Add(sit, newData);
            else _players[sit] = newData;

            if (onUpdateSit != null) onUpdateSit(sit);

            // LastAction is cleared only after onUpdateSit has fired, so handlers of that event
            // still see the value left by SetData.
            newData.LastAction = string.Empty;
            // MyPlayer now searches the dictionary that already holds the new entry.
            // onPlayerStatusUpdate fires only when the joined player equals the entry it returns.
            PlayerData my = MyPlayer();
            if(newData.Equals(my) && onPlayerStatusUpdate != null) {
                onPlayerStatusUpdate(newData);
            }

        }
    }

    /// <summary>
    /// Разбор ответа, возникающего, когда линк-игрок пытается присесть за стол, но указанное им место занято
    /// </summary>
    /// <param name="fields">Ответ</param>
    public void DeserializeSitTaken(string[] fields) {
        if (fields == null || fields.Length < 3) {
            return;
        }
        int sit = System.Int32.Parse(fields[2]);
        if (onSitIsTaken != null) onSitIsTaken(sit);
    }

    /// <summary>
    /// Разбор ответа, возникающего, когда линк отходит от стола
    /// </summary>
    /// <param name="fields">Ответ</param>
    public void DeserializeUserLost(string[] fields) {
        if (fields == null || fields.Length < 3) {
            return;
        }
        int sit = System.Int32.Parse(fields[2]);

        //Проверка того, что сесие занято, и обработка этого случая
        if (_players.ContainsKey(sit)) {

            // This has to run before the seat is removed, because MyPlayer can find the local user
            // only while the entry is still in _players.
            PlayerData my = MyPlayer();
            if(my != null && my.Sit == sit && onPlayerStatusUpdate != null) {
                onPlayerStatusUpdate(null);
            }

            //Удаление информации о линке из словаря
            _players[sit].SetCards(0);
            if(onSetPlayerCards != null) onSetPlayerCards(sit, 0, 0);
            _players.Remove(sit);
        }

        // onUpdateSit fires even when the seat was already empty.
        if (onUpdateSit != null) onUpdateSit(sit);
    }

    /// <summary>
    /// Разбор ответа, возникающего, когда линк отходит от стола
    /// </summary>
    /// <param name="fields">Ответ</param>
    public void DeserializeUserSitOut(string[] fields) {
        if (fields == null || fields.Length < 4) {
            return;
        }
        // fields[2] is the flag, where 1 means sitting out and any other value clears it.
        // fields[3] is the seat.
        int isSitOut = System.Int32.Parse(fields[2]);
        int sit = System.Int32.Parse(fields[3]);

        if (_players.ContainsKey(sit) && _players[sit] != null) {
            _players[sit].IsSitOut = (isSitOut == 1);
        }
    }


    /// <summary>
    /// Разбор ответа, возникающего при действии линка-игрока за столом
    /// </summary>
    /// <param name="fields">Ответ</param>
    public void DeserializeGameAction(string[] fields) {
        if (fields == null) {
            return;
        }
        string cmd = fields[0];

        // "clear" is handled before the length check, so a bare "clear" with no further fields
        // still resets the table.
        if (cmd == "clear") ClearTable();
        else {
        
            if (fields.Length < 3) {
                return;
            }

            int sitNum = -1;
            double betAmount = 0;
            double newBalance = 0;
            PlayerData my = MyPlayer();

            switch (cmd) {
                case "turnChanged":
                    // Numeric fields are parsed as double with InvariantCulture, so '.' is the
                    // decimal separator on every locale, and then truncated to int; "3.0" gives
                    // seat 3.
                    _dealerSit = (int)double.Parse(fields[2], CultureInfo.InvariantCulture);
                    if(onSetDealer != null) onSetDealer(_dealerSit);
                    break;
                case "markTurn":
                    sitNum = (int)double.Parse(fields[2], CultureInfo.InvariantCulture);
                    SetActivePlayer(sitNum);
                    if(onMarkTurn != null) onMarkTurn(sitNum);
                    break;
                case "dealHoles":
                    _autoOptionsAllowed = true;
                    OnDealHoles(fields);
                    break;
                case "postBlind":
                case "call":
                case "raise":
                case "allin":
                    sitNum = (int)double.Parse(fields[2], CultureInfo.InvariantCulture);
                    betAmount = double.Parse(fields[3], CultureInfo.InvariantCulture);
                    newBalance = double.Parse(fields[4], CultureInfo.InvariantCulture);
                    OnPlayerAction(cmd, sitNum, betAmount, newBalance);
                    break;
                case "fold":
                    sitNum = (int)double.Parse(fields[2], CultureInfo.InvariantCulture);
                    OnPlayerAction(cmd, sitNum);
                    break;
                case "makePot":
                    SetActivePlayer(-1);
                    _autoOptionsAllowed = false;
                    // fields[2] is the pot count n and fields[3] to fields[2+n] are the pot
                    // amounts, so two pots need at least 5 fields.
                    int count = (int)double.Parse(fields[2], CultureInfo.InvariantCulture);
                    double[] amounts = new double[count];
                    for (int i = 0; i < count; i++) amounts[i] = double.Parse(fields[3 + i], CultureInfo.InvariantCulture);
                    OnMakePot(count, amounts);
                    break;
                case "flop":
                case "river":
                case "street":
                    _autoOptionsAllowed = true;
                    // The flop carries three cards as six fields, while the turn ("street") and
                    // the river carry one card as two fields. All of them start at fields[2].
                    int length = cmd == "flop" ? 6 : 2;
                    string[] fCards = new string[length];
                    System.Array.Copy(fields, 2, fCards, 0, length);
                    OnAddCommunityCards(cmd, fCards);
                    break;
                case "allinwar":
                    _autoOptionsAllowed = false;
                    SetActivePlayer(-1);
                    OnAllInWar(fields);
                    break;
                case "defaultWinner":
                    _autoOptionsAllowed = false;
                    SetActivePlayer(-1);
                    OnDefaultWinner(fields);
                    break;
                case "winners":
                    _autoOptionsAllowed = false;
                    SetActivePlayer(-1);
                    OnWinner(fields);
                    break;
                case "raiseOption":
                case "callOption":
                    SetGameOptions(fields);
                    break;
                case "userRebuyOption":
                    // fields[2] is the seat offered a rebuy. The flag is set for any seated
                    // player, but options are raised only for the local user.
                    int rebuySit = System.Int32.Parse(fields[2]);
                    if (_players.ContainsKey(rebuySit) && _players[rebuySit] != null) {
                        _players[rebuySit].IsRebuy = true;
                        if (my != null && my.Sit == rebuySit) {
                            UserData user = UserList.Instance.MyProfile;
                            // Without enough Points for the room's minimum buy-in, a stand request
                            // is sent and only the buy-chips option is offered. Otherwise only the
                            // rebuy option is offered.
                            if (user != null && _roomData.MinBuyIn > user.Points) {
                                if (SmartFox.Connection != null && SmartFox.Connection.IsConnected()) {
                                    System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
                                    hashTable.Add("_cmd", "standReq");
                                    hashTable.Add("sit", my.Sit);
                                    SmartFox.Connection.SendXtMessage("gameRoom", "standReq", hashTable, "xml");
                                }
                                if (onSetGameOptions != null) {
                                    IDictionary<int, GameOptionData> dic = new Dictionary<int, GameOptionData>();
                                    dic.Add(GameConfig.GA_OPTION_BUY_CHIPS, new GameOptionData(GameConfig.GA_OPTION_BUY_CHIPS));
                                    onSetGameOptions(dic);
                                }
                            } else if (onSetGameOptions != null) {
                                IDictionary<int, GameOptionData> dic = new Dictionary<int, GameOptionData>();
                                dic.Add(GameConfig.GA_OPTION_REBUY, new GameOptionData(GameConfig.GA_OPTION_REBUY));
                                onSetGameOptions(dic);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Очистка стола
    /// </summary>
    private void ClearTable() {
        // -1 means no dealer, the same as the initial value of _dealerSit. onClearTable fires only
        // after all state below has been reset.
        _dealerSit = -1;
        SetActivePlayer(-1);
        _pots.Clear();
        _communityCards.Clear();

        foreach (KeyValuePair<int, PlayerData> kvp in _players) {
            if (kvp.Value != null) {
                kvp.Value.BetAmount = 0;
                kvp.Value.SetCards(0);
                kvp.Value.IsAllIn = false;
            }
        }
        PlayerData my = MyPlayer();
        // A new string[5] holds only nulls, so no auto-option reads "1" until one is set again.
        // Every GA_AUTO_OPTION_* index must stay below 5.
        if (my != null) my.AutoOptions = new string[5];
        if (onClearTable != null) onClearTable();
    }

    /// <summary>
    /// Поместить указанного игрока на вершину списка отображения. Активный игрок всегда там
    /// </summary>
    /// <param name="sit">Сиденье нового активного игрока</param>
    private void SetActivePlayer(int sit) {
        // The previous player is deactivated only when the seat changes, so marking the same seat
        // twice keeps IsActive true.
        if (_activePlayer != null && _activePlayer.Sit != sit) _activePlayer.IsActive = false;

        // Passing -1, or any empty seat, clears _activePlayer. onSetActivePlayer still fires with
        // that seat number.
        if(_players.ContainsKey(sit)) {
            _activePlayer = _players[sit];
            _activePlayer.IsActive = true;
        } else _activePlayer = null;

        if (onSetActivePlayer != null) onSetActivePlayer(sit);
    }

    //Действие PostBlind, Call, Raise или ALLIN
    private void OnPlayerAction(string cmd, int sitNum, double betAmount, double newBalance) {
        if(!_players.ContainsKey(sitNum)) return;

        PlayerData player = _players[sitNum];
        if (player == null) return;

        player.Chips = newBalance;
        player.BetAmount = betAmount;
        // Chips and BetAmount are always overwritten with the server values, but onSetPlayerBet
        // fires only for a positive bet.
        if (betAmount > 0 && onSetPlayerBet != null) onSetPlayerBet(sitNum, betAmount);

        switch (cmd) {
            case "postBlind":
                player.LastAction = "BLIND";
                break;
            case "call":
                // A call of 0 is shown as CHECK.
                player.LastAction = betAmount == 0 ? "CHECK" : "CALL";
                break;
            case "raise":
                player.LastAction = "RAISE";
                break;
            case "allin":
                player.LastAction = "ALL-IN";
                player.IsAllIn = true;
                break;
        }

        if (onPlayerAction != null) onPlayerAction(sitNum, player.LastAction);
    }

    //Действие Fold
    private void OnPlayerAction(string cmd, int sitNum) {
        if (!_players.ContainsKey(sitNum)) return;

        PlayerData player = _players[sitNum];
        if (player == null) return;

        switch (cmd) {
            case "fold":
                player.LastAction = "FOLD";
                player.SetCards(0);
                if (onSetPlayerCards != null) onSetPlayerCards(sitNum, 0, 0);
                break;
        }

        if (onPlayerAction != null) onPlayerAction(sitNum, player.LastAction);
    }

    //формирование банков
    private void OnMakePot(int cnt, double[] amounts) {
        ChipsPileData pot = null;

        //Формирование новых банков
        for (int i = 0; i < cnt; i++) {

            // Pot keys are POT_START_ID plus the index. Existing pots are updated in place and
            // none are removed here; only ClearTable empties _pots.
            int potNum = GameConfig.POT_START_ID + i;
            if (_pots.ContainsKey(potNum)) {
                pot = _pots[potNum];
                pot.Amount = amounts[i];
            } else {
                pot = new ChipsPileData(potNum, amounts[i]);
                _pots.Add(potNum, pot);
            }
        }

        //Обнуление ставок всех игроков
        foreach (KeyValuePair<int, PlayerData> kvp in _players) {
            // After pots are formed every BetAmount is 0, so the table total in SetGameOptions
            // counts only bets made since then plus the pots. The local auto-options are reset
            // here too.
            if (kvp.Value != null) kvp.Value.BetAmount = 0;
        }

        PlayerData my = MyPlayer();
        if (my != null) my.AutoOptions = new string[5];

        if (onMakePot != null) onMakePot();
    }

    //добавление общих карт
    private void OnAddCommunityCards(string cmd, string[] fields) {
        switch (cmd) {
            case "flop":
                for (int i = 0; i < 3; i++) {
                    // Each card is a pair of fields, and the second field of the pair is passed as
                    // the first constructor argument, which OnTCards fills with col. Keys are
                    // fixed: 0 to 2 for the flop, 3 for the turn, 4 for the river.
                    CardData c = new CardData(System.Int32.Parse(fields[i * 2 + 1]), System.Int32.Parse(fields[i * 2]));
                    // Dictionary.Add throws when the key already exists. The community cards
                    // therefore have to be emptied by "clear" before the next flop, and no tCards
                    // message may have filled the same index first.
                    _communityCards.Add(i, c);
                }
                break;
            case "street":
                CardData c1 = new CardData(System.Int32.Parse(fields[1]), System.Int32.Parse(fields[0]));
                _communityCards.Add(3, c1);
                break;
            case "river":
                CardData c2 = new CardData(System.Int32.Parse(fields[1]), System.Int32.Parse(fields[0]));
                _communityCards.Add(4, c2);
                break;
        }
        // Cards dealt here are announced with animated set to true, while OnTCards passes false.
        if (onDealCommunityCards != null) onDealCommunityCards(true);
    }
    //раздача карт на руки
    private void OnDealHoles(string[] fields) {
        if (fields == null) {
            return;
        }
        // fields[2] is the seat whose hole cards are sent, fields[3] to fields[6] are its four
        // card fields, and fields[7] is the seat the deal starts from.
        int dealtSit = (int)double.Parse(fields[2], CultureInfo.InvariantCulture);

        int offset = 4;
        // dealOrder holds the shifted seat keys. The dealt seat is always included, even when it
        // is empty, sitting out or rebuying, so it always gets an onSetPlayerCards call.
        List<int> dealOrder = new List<int>();

        string[] handCards = new string[offset];
        System.Array.Copy(fields, 3, handCards, 0, offset);
        if (_players.ContainsKey(dealtSit)) {
            PlayerData p = _players[dealtSit];
            if (p != null && !p.IsSitOut && !p.IsRebuy) {
                p.SetCards(handCards);
            }
        }

        int startDealSit = (int)double.Parse(fields[7], CultureInfo.InvariantCulture);
        // Seats numbered below startDealSit get 10 added, so after sorting they come after the
        // starting seat and the order wraps around. For example, startDealSit 4 with seats 2, 5
        // and 7 gives keys 12, 5 and 7, which sort to 5, 7, 12, so seats 5, 7 and 2 are dealt in
        // that order. This only holds while seat numbers stay below 10.
        dealOrder.Add(dealtSit < startDealSit ? dealtSit + 10 : dealtSit);

        // Every other seated player who is neither sitting out nor rebuying gets SetCards(2)
        // instead of real card values.
        foreach (KeyValuePair<int, PlayerData> kvp in _players) {
            if (kvp.Key != dealtSit && kvp.Value != null && !kvp.Value.IsSitOut && !kvp.Value.IsRebuy) {
                kvp.Value.SetCards(2);
                dealOrder.Add(kvp.Key < startDealSit ? kvp.Key + 10 : kvp.Key);
            }
        }
        dealOrder.Sort();
        if (onSetPlayerCards != null) {
            for (int i = 0; i < dealOrder.Count; i++) {
                // The 10 is subtracted again to recover the seat. Each position adds 0.15 to the
                // delay, so in the example above seats 5, 7 and 2 get 0.15, 0.30 and 0.45, and
                // every call also gets the total count of 3.
                onSetPlayerCards(dealOrder[i] >= 10 ? dealOrder[i] - 10 : dealOrder[i], (i + 1) * 0.15f, dealOrder.Count);
            }
        }
    }

    /**
    * Resend t community cards event from server
    */
    public void OnTCards(SFSObject data) {
        if(data == null) return;

        var it = data.Keys().GetEnumerator();
        while (it.MoveNext()) {
            var key = it.Current.ToString();
            var sfsCard = data.GetObj(key);

            var col = -1;
            var num = -1;
            var cardDataIt = sfsCard.Keys().GetEnumerator();
            while (cardDataIt.MoveNext()) {
               	var field = cardDataIt.Current.ToString();
                var value = (int)sfsCard.GetNumber(field);
                switch (field) {
                    case "col":
                        col = value;
                        break;
                    case "num":
                        num = value;
                        break;
                }
            }

	        var card = new CardData(col, num);
	        // col and num stay -1 when the object lacks them, and IsValid decides whether the card
	        // is kept. The SFSObject key becomes the community index, and Add throws on an index
	        // already present.
	        if (card.IsValid()) _communityCards.Add(int.Parse(key), card);
        }

        if(onDealCommunityCards != null) onDealCommunityCards(false);
    }

    public void OnXPUp(SFSObject data) {
        if (data == null) { return; }

        int uid = (int)data.GetNumber("uid");
        int sit = (int)data.GetNumber("sit");
        int points = (int)data.GetNumber("pt");
        int level = (int)data.GetNumber("pr");
        int inx = (int)data.GetNumber("inx");
        string newStatValue = data.GetString("nv");

        // Nothing is updated when the seat is empty, not even the user's stats.
        if (_players.ContainsKey(sit)) {
            PlayerData playerData = _players[sit];
            if (playerData != null) {
                playerData.Xp = level;
            }

            if(onShowPlayerReward != null) onShowPlayerReward(new PlayerRewardData(PlayerRewardData.REWARD_TYPE_XP, points, sit));

            UserData user = UserList.Instance.GetUserData(uid);
            if (user != null) {
                // The stat reward is shown only for a stat index the user does not have yet, so
                // this check has to run before UpdateStats adds it.
                if(!user.Stats.ContainsKey(inx) && onShowPlayerReward != null) onShowPlayerReward(new PlayerRewardData(PlayerRewardData.REWARD_TYPE_STATS, inx, sit));
                user.UpdateStats(inx, newStatValue);
                user.Xp = level;
            }
        }
    }

    //Достигнуты определенные ачивки
    public void OnAchievmentsUnlock(SFSObject data) {
        if (data == null) { return; }

        AchievementUnlockData achData = new AchievementUnlockData(data);
        
        if (onShowPlayerReward != null) {
            for (int i = 0; i < achData.AchievIds.Count; i++) {
                // i is passed as the position of each achievement within this unlock.
                onShowPlayerReward(new PlayerRewardData(PlayerRewardData.REWARD_TYPE_ACHIEV_UNLOCK, achData.AchievIds[i], achData.SitNum, i));
            }
        }
    }


    //олл-ин с банками
    private void OnAllInWar(string[] fields) {
        if (fields == null) {
            return;
        }
        int offset = 4; //Длина одного блока
        int index = 2;
        // Blocks are five fields long, a seat followed by four card fields, starting at fields[2].
        // For example, 12 fields hold two blocks, at fields[2] and at fields[7].
        while (fields.Length >= index + (offset + 1)) {
            string[] cards = new string[offset];
            System.Array.Copy(fields, index + 1, cards, 0, offset); //Выделение карт в блоке
            int sit = System.Int32.Parse(fields[index]);

            if (_players.ContainsKey(sit)) {
                PlayerData player = _players[sit];
                if (player != null) {
                    player.SetCards(cards);
                    player.IsAllIn = true;
                    if(onSetPlayerCards != null) onSetPlayerCards(sit, 0, 0);
                }
            }

            index += (offset + 1);
        }
    }
    //выплата банка дефолт-победителю
    private void OnDefaultWinner(string[] fields) {
        if (fields == null || fields.Length < 5) {
            return;
        }
        // fields[2] is the seat, fields[3] the new balance, and fields[4] onward the pot numbers
        // won. At least one pot number is required.
        int sit = System.Int32.Parse(fields[2]);
        double newBalance = double.Parse(fields[3], CultureInfo.InvariantCulture);
        if (_players.ContainsKey(sit)) {
            PlayerData player = _players[sit];
            if (player != null) {
                player.Chips = newBalance;
                player.LastAction = "WINNER";
            }
        }

        // onSetWinnerPot fires for each pot present in _pots even when the seat is not in
        // _players, always with isDefault set to true.
        for (int i = 4; i < fields.Length; i++) {
            int potNum = System.Int32.Parse(fields[i]);
            if (_pots.ContainsKey(potNum) && onSetWinnerPot != null) onSetWinnerPot(sit, potNum, true);
        }
    }

    //выплата банка обычному победителю
    private void OnWinner(string[] fields) {
        if (fields == null || fields.Length < 11) {
            return;
        }
        // fields[2] is the pot, fields[3] the hand string, fields[5] the seat, fields[6] the new
        // balance, and fields[7] to fields[10] four card fields. fields[4] is not read.
        int potNum = System.Int32.Parse(fields[2]);
        string winHand = fields[3];
        int sit = System.Int32.Parse(fields[5]);
        double newBalance = double.Parse(fields[6], CultureInfo.InvariantCulture);
        int offset = 4;
        string[] winCards = new string[offset];
        System.Array.Copy(fields, 7, winCards, 0, offset);
        if (_players.ContainsKey(sit)) {
            PlayerData player = _players[sit];
            if (player != null) {
                player.Chips = newBalance;
                player.LastAction = "WINNER";
                player.SetCards(winCards);
                if(onSetPlayerCards != null) onSetPlayerCards(sit, 0, 0);

                //Выигрышная комбинация
                HandData hand = new HandData(winHand);
                // handValues is a working copy. Each matched value is set to 0 so that only one
                // card can claim it, which also means a card value of 0 is never matched.
                int[] handValues = new int[hand.CardValues.Count];
                hand.CardValues.CopyTo(handValues, 0);

                //Формирование списка карт из хоула
                IList<CardData> cards = player.Cards;
                // Hole cards are matched first, so when values are equal a hole card takes the
                // place before a community card.
                foreach (CardData card in cards) {
                    for (int k = 0; k < handValues.Length; k++) {
                        if (handValues[k] != 0 && card.Value == handValues[k]) {
                            hand.Cards.Add(card);
                            handValues[k] = 0;
                            break;
                        }
                    }
                }
                
                //Формирование списка карт из обшуих карт
                foreach (KeyValuePair<int, CardData> kvp in _communityCards) {
                    for (int k = 0; k < handValues.Length; k++) {
                        if (handValues[k] != 0 && kvp.Value.Value == handValues[k]) {
                            hand.Cards.Add(kvp.Value);
                            handValues[k] = 0;
                            break;
                        }
                    }
                }
                if(onSetWinningHand != null) onSetWinningHand(hand);
            }
            // The pot is awarded only when the seat is in _players, unlike in OnDefaultWinner.
            if (_pots.ContainsKey(potNum) && onSetWinnerPot != null) onSetWinnerPot(sit, potNum, false);
        }
    }

    private void SetGameOptions(string[] fields) {
        if (fields == null) {
            return;
        }

        PlayerData my = MyPlayer();
        if (my == null) return;

        double amount = 0, minRaise = 0, maxRaise = 0;
        string cmd = fields[0];
        string[] opts = my.AutoOptions;

        switch (cmd) {
            case "raiseOption":
                if (fields.Length < 5) return;
                amount = double.Parse(fields[2], CultureInfo.InvariantCulture);
                minRaise = double.Parse(fields[3], CultureInfo.InvariantCulture);
                maxRaise = double.Parse(fields[4], CultureInfo.InvariantCulture);

                double chips = my.Chips;
                // For example, a server maximum of 500 with 320 chips left gives 320.
                maxRaise = System.Math.Min(maxRaise, chips); //Если у линка не хватает фишек для рейза, то устанавливается его сумма

                var option = amount > 0 ? new GameOptionData(GameConfig.GA_OPTION_CALL, amount) : new GameOptionData(GameConfig.GA_OPTION_CHECK);

                // Auto-options are checked in a fixed order: all-in first, then call-any (only
                // when a call is due), then check or check/fold when checking is possible, then
                // fold or check/fold. The first match sends its action and no options are raised.
                if(opts[GameConfig.GA_AUTO_OPTION_ALL_IN] == "1"){
                    SendGameAction("a", -1);
                    return;
                } else if (option.Type == GameConfig.GA_OPTION_CALL && opts[GameConfig.GA_AUTO_OPTION_CALL_ANY] == "1") {
                    SendGameAction("c", amount);
                    return;
                } else if (option.Type == GameConfig.GA_OPTION_CHECK) {
                    if(opts[GameConfig.GA_AUTO_OPTION_CHK_FLD] == "1" || opts[GameConfig.GA_AUTO_OPTION_CHECK] == "1") {
                        SendGameAction("c", amount);
                        return;
                    }
                }

                if (opts[GameConfig.GA_AUTO_OPTION_CHK_FLD] == "1" || opts[GameConfig.GA_AUTO_OPTION_FOLD] == "1") {
                    SendGameAction("f", -1);
                    return;
                }

                if (onSetGameOptions != null) {
                    // The table total is all current bets plus all pots. Bets of 20 and 40 with a
                    // pot of 100 give 160, which is passed to the raise option together with the
                    // big blind.
                    double betAmount = 0;
                    foreach (KeyValuePair<int, PlayerData> kvp in _players) {
                        if(kvp.Value != null) betAmount += kvp.Value.BetAmount;
                    }
                    foreach (KeyValuePair<int, ChipsPileData> kvp in _pots) {
                        if (kvp.Value != null) betAmount += kvp.Value.Amount;
                    }

                    IDictionary<int, GameOptionData> dic = new Dictionary<int, GameOptionData>();
                    dic.Add(GameConfig.GA_OPTION_FOLD, new GameOptionData(GameConfig.GA_OPTION_FOLD));
                    dic.Add(option.Type, option);
                    dic.Add(GameConfig.GA_OPTION_RAISE, new GameOptionData(GameConfig.GA_OPTION_RAISE, minRaise, maxRaise, _roomData.BigBlind, betAmount));
                    dic.Add(GameConfig.GA_OPTION_ALLIN, new GameOptionData(GameConfig.GA_OPTION_ALLIN, chips));
                    onSetGameOptions(dic);
                }
                break;
            case "callOption":
                // callOption carries only the amount to call, and DeserializeGameAction has
                // already required fields[2] to exist.
                amount = double.Parse(fields[2], CultureInfo.InvariantCulture);
                if (opts[GameConfig.GA_AUTO_OPTION_CALL_ANY] == "1") {
                    SendGameAction("c", amount);
                    return;
                } else if (opts[GameConfig.GA_AUTO_OPTION_CHK_FLD] == "1" || opts[GameConfig.GA_AUTO_OPTION_FOLD] == "1") {
                    SendGameAction("f", -1);
                    return;
                }

                if (onSetGameOptions != null) {
                    IDictionary<int, GameOptionData> dic = new Dictionary<int, GameOptionData>();
                    dic.Add(GameConfig.GA_OPTION_FOLD, new GameOptionData(GameConfig.GA_OPTION_FOLD));
                    dic.Add(GameConfig.GA_OPTION_CALL, new GameOptionData(GameConfig.GA_OPTION_CALL, amount));
                    onSetGameOptions(dic);
                }
                break;
        }
    }

    private void SendGameAction(string action, double chips) {
        PlayerData my = MyPlayer();
        // Auto-options are one-shot, since sending any action clears them all. Fold and all-in
        // send -1 as the amount.
        if (my != null) my.AutoOptions = new string[5];
        if (onSendGameAction != null) onSendGameAction(action, chips);
    }

    /// <summary>
    /// Обработчик события onObjectReceived. Обрабатывает событие связанное с подарками.
    /// </summary>
    /// <param name="dataObject">Данные пришедшие с сервера</param>
    /// <param name="sender">Пользователь который прислал событие</param>
    private void OnObjectReceived(SFSObject dataObject, User sender) {
        string cmd = dataObject.GetString("_cmd");
        if (cmd == null) {
            return;
        }

        switch (cmd) {
            case "gift":
                OnGetGiftOffer(dataObject);
                break;
            case "gotGift":
                OnGotFreeGift(dataObject);
                break;
            case "accepted":
                // An accepted gift offer is answered with a "bd" request to the texasLogin
                // extension, carrying the item id and the id of the user who accepted it.
                string itemId = dataObject.Get("itemId").ToString();
                System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
                hashTable.Add("_cmd", "bd");
                hashTable.Add("id", itemId);
                hashTable.Add("rUserid", sender.GetId());
                SmartFox.Connection.SendXtMessage("texasLogin", "bd", hashTable, "xml");
                GiftsList.Instance.GetGiftById(System.Int32.Parse(itemId));
                break;
            case "refuse":
                OnRefuseGift(dataObject, sender.GetId());
                break;
        }
    }

    /// <summary>
    /// Обработчик события, возникающего, когда один линк-игрок дарит другому подарок
    /// </summary>
    /// <param name="data">Ответ</param>
    public void OnGetGiftOffer(SFSObject data) {
        if (data == null) {
            return;
        }

        GiftOfferData giftOffer = new GiftOfferData(data);

        if (_players.ContainsKey(giftOffer.GiverSitNum)) {
            PlayerData my = MyPlayer();
            PlayerData giver = _players[giftOffer.GiverSitNum];
            if (my != null && giver != null) {
                giftOffer.GiverName = giver.Name;
                giftOffer.GiverUserId = giver.UserId;
                giftOffer.ReceiverSitNum = my.Sit;
                if (onGetGiftOffer != null) onGetGiftOffer(giftOffer);
            }
        }
    }

    /// <summary>
    /// Обработчик события, возникающего, когда один линк-игрок дарит другому подарок
    /// </summary>
    /// <param name="data">Ответ</param>
    public void OnGotFreeGift(SFSObject data) {
        if (data == null) {
            return;
        }

        FreeGiftData freeGift = new FreeGiftData(data);
        if (onPlayerGotGift != null) onPlayerGotGift(freeGift);
    }

    /// <summary>
    /// Обработчик события, возникающего, когда один линк-игрок отвергает подарок-предложение другого линка
    /// </summary>
    /// <param name="data">Ответ</param>
    /// <param name="userId">Id пользователя, который отказался от подарка</param>
    public void OnRefuseGift(SFSObject data, int userId) {
        if (onPlayerRefuseGift != null) onPlayerRefuseGift(userId);
    }

    /// <summary>
    /// Обработчик события onPublicMessage. Добавляет пришедшее сообщение в чат стола
    /// </summary>
    /// <param name="message">Собщение</param>
    /// <param name="sender">Пользователь, отправивший сообщение</param>
    /// <param name="rId">Id комнаты, которой было отаправлено сообщение</param>
    private void OnPublicMessage(string message, User sender, int rId) {
        // Public messages from other rooms are ignored, and with no RoomData every message is
        // ignored.
        if (_roomData == null || rId != _roomData.Id) return;

        message = message.Trim();
        if (!string.IsNullOrEmpty(message)) {
            // A message is added to _chatData only when onChatMessage has a subscriber and the
            // sender is seated. Messages from users not in _players are dropped.
            if (onChatMessage != null) {
                int userId = sender.GetId();
                //Находим линка по его апи
                foreach (KeyValuePair<int, PlayerData> kvp in _players) {
                    if (kvp.Value.UserId == userId) {
                        if (_chatData != null) {
                            _chatData.AddMessage(new ChatMessage(message, kvp.Value.Name, ChatMessage.MESSAGE_TYPE_PLAYER));
                        }
                        onChatMessage(message, kvp.Key);
                        break;
                    }
                }
            }
        }
    }
    public void Destroy() {
        // SFSEvent events are static and keep this object reachable until the handlers are
        // removed. They are removed before the dictionaries are nulled, because any member that
        // touches _players afterwards throws NullReferenceException.
        SFSEvent.onExtensionResponse -= OnExtensionResponse;
        SFSEvent.onObjectReceived -= OnObjectReceived;
        SFSEvent.onPublicMessage -= OnPublicMessage;
        _activePlayer = null;

        _players = null;
        _pots = null;
        _communityCards = null;

        if (_chatData != null) {
            _chatData.Destroy();
            _chatData = null;
        }
    }
    /// <summary>
    /// Делегат, который срабатывает каждый раз при обновлении данных по столу
    /// </summary>
    public delegate void OnUpdateDelegate();
    /// <summary>
    /// Делегат, который срабатывает каждый раз при обновлении данных для определенного сиденья
    /// </summary>
    public delegate void OnUpdateSitDelegate(int sitNum);

    /// <summary>
    /// Делегат, который срабатывает, когда другой линк-игрок пытается подарить подарок
    /// </summary>
    public delegate void OnGetGiftOfferDelegate(GiftOfferData data);
    /// <summary>
    /// Делегат, который срабатывает, когда другой линк-игрок дарит один из своих подарков линку сивелки
    /// </summary>
    public delegate void OnPlayerGotGiftDelegate(FreeGiftData data);
    /// <summary>
    /// Делегат, который срабатывает, когда другой линк-игрок отказыаается от подарка
    /// </summary>
    public delegate void OnPlayerRefuseGiftDelegate(int userId);

    /// <summary>
    /// Делегат, возникающий при получении нового чат-сообщения
    /// </summary>
    public delegate void OnChatMessageDelegate(string message, int sitNum);
    /// <summary>
    /// Делегат, возникающий, когда к обшим картам добавляются новые карты
    /// </summary>
    public delegate void OnDealCommunityCardsDelegate(bool animated);
    /// <summary>
    /// Делегат, возникающий, когда для какого-либо линка нужно показать награду (+опыт, ачивки)
    /// </summary>
    public delegate void OnShowPlayerRewardDelegate(PlayerRewardData data);
    /// <summary>
    /// Делегат, возникающий при очистке игрового стола. Не вызывается при покидании линком стола
    /// </summary>
    public delegate void OnClearTableDelegate();
    /// <summary>
    /// Делегат, возникающий при смене номера дилера
    /// </summary>
    public delegate void OnSetDealerDelegate(int sit);
    /// <summary>
    /// Делегат, возникающий при присаживании игрока за стол
    /// </summary>
    public delegate void OnPlayerStatusUpdateDelegate(PlayerData player);
    /// <summary>
    /// Делегат, возникающий, когда игрок делает ставку
    /// </summary>
    public delegate void OnSetPlayerBetDelegate(int sit, double amount);
    /// <summary>
    /// Делегат, возникающий при совершении игроком какого-либо действия: фолд, чек, колл, рейз, олл-ин, блайнд
    /// </summary>
    public delegate void OnPlayerActionDelegate(int sit, string action);
    /// <summary>
    /// Делегат, возникающий при получении ходы какого-либо игрока
    /// </summary>
    public delegate void OnMarkTurnDelegate(int sit);
    /// <summary>
    /// Делегат, возникающий при создании/увеличении количества кучек фишек на столе
    /// </summary>
    public delegate void OnMakePotDelegate();
    /// <summary>
    /// Делегат, возникающий при показе/сбросе игроком карт
    /// </summary>
    public delegate void OnSetPlayerCardsDelegate(int sitNum, float delay, int playersCnt);
    /// <summary>
    /// Делегат, возникающий, когда игрок забирает себе один из банков фишек
    /// </summary>
    public delegate void OnSetPotWinnerDelegate(int sitNum, int potNum, bool isDefault);

    /// <summary>
    /// Делегат, возникающий, когда игрок должен окознать себя победителем раздачи и показать выигрышную комбинацию
    /// </summary>
    public delegate void OnSetWinningHandDelegate(HandData hand);
    /// <summary>
    /// Делегат, возникающий, когда игроку даются варианты ответа на ставку
    /// </summary>
    public delegate void OnSetGameOptionsDelegate(IDictionary<int, GameOptionData> options);

    /// <summary>
    /// Делегат, возникающий, когда выбран вариант ответа, сработала опция автоответа и отсылается действие
    /// </summary>
    public delegate void OnSendGameActionDelegate(string action, double chips);
    /// <summary>
    /// Делегат, возникающий, когда какой-то игрок попытается присесть, но указанное сесие занято
    /// </summary>
    public delegate void OnSitIsTakenDelegate(int sitNum);
    /// <summary>
    /// Делегат, возникающий при установке очередности хода игрока
    /// </summary>
    public delegate void OnSetActivePlayerDelegate(int sitNum);
}
