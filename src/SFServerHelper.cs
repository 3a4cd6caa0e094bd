/*
 * Keeps one SmartFox client connection for the game and turns the server's JSON extension events
 * into changes to the shared RoomData and GameData state and calls into the in-game controller.
 * InitializeSFS downloads an XML config, ConnectSFSServer applies it and connects, OnConnection
 * logs in, and from then on Update pumps the client's event queue so that every handler, above all
 * OnExtensionResponse, runs on Unity's main thread. Outgoing requests go through SendExtMsg, which
 * tries to reconnect when the socket is down. A lost connection or a failed room join leads to the
 * reconnect panel or a full reconnect, and a later successful login with isReconnect set purges
 * room data and loads the Reconnect scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LitJson;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;

/// <summary>
/// Scene-level singleton reached through GetInstance; handlers reach the rest of the game through
/// the RoomData, GameData, IngameController and StickerData singletons.
/// </summary>
public class SFServerHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later copies destroy their own GameObject.
    /// </summary>
    static SFServerHelper _instance = null;
    /// <summary>
    /// Filled from the boot config on each InitializeSFS call; the fields below come from the XML
    /// that this URL returns.
    /// </summary>
    private string ConfigXmlUrl;
    private string ConnectionHost;
    private int ConnectionPort;
    private string ConnectionZone;

    private bool isDebugConfig;
    private bool isSmartConnect;
    /// <summary>
    /// Passed to the client as its raw protocol separator; the text comes from the config file.
    /// </summary>
    private string ProtocolSerparator;
    /// <summary>
    /// Extension name that SendExtMsg uses when the caller passes none.
    /// </summary>
    private string ZoneExtension;

    /// <summary>
    /// Created once by InitializeSFS and set to null by EndConnection; most public methods expect
    /// it to exist.
    /// </summary>
    private SmartFoxClient sfxObject;
    /// <summary>
    /// Rebuilt from scratch on each room list update; JoinRoom and GetRoomName index into it.
    /// </summary>
    private List<Room> roomList;

    /// <summary>
    /// Reset to zero in Awake and when zae03 arrives.
    /// </summary>
    private int RaeStack;
    const int TOTAL_RAE_STACK = 2;

    /// <summary>
    /// Panel holding the Reconnect, AutoConnect and NoInternet objects that OnConnectionLost and
    /// CheckConnection switch on.
    /// </summary>
    public ReconnectPanel Reconnect;
    /// <summary>
    /// When true, the next successful login purges room data and loads the Reconnect scene;
    /// EndConnection and CheckConnection clear it, and OnLoginComplete clears it after the scene
    /// load.
    /// </summary>
    private bool isReconnect;
    /// <summary>
    /// Set after each successful SendExtMsg call.
    /// </summary>
    private System.DateTime lastReqMadeTime;

    /// <summary>
    /// Starts true in Awake; the rae07 handler plays other players' chaal animations only while it
    /// is true.
    /// </summary>
    public bool isInFront;

    /// <summary>
    /// Keeps the first instance as the singleton; a duplicate destroys its GameObject and returns
    /// before touching any state.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        isInFront = true;

        // Lets Update keep pumping server events while the app is not focused, so the table state
        // does not fall behind.
        Application.runInBackground = true;
        roomList = new List<Room>();
        RaeStack = 0;
        isReconnect = false;
        _instance = this;
    }

    /// <summary>
    /// The client is put in queue mode, so server events wait in its queue until ProcessEventQueue
    /// runs here, and every SFSEvent handler in this class therefore runs on the main thread once
    /// per frame.
    /// </summary>
    void Update()
    {
        try
        {
            if (sfxObject != null)
            {
                sfxObject.ProcessEventQueue();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
       
    }

    /// <summary>
    /// Safe to call again: a connected client is left alone, an existing but disconnected client is
    /// reused, and a new client is made only when none exists.
    /// </summary>
    public void InitializeSFS()
    {
        ConfigXmlUrl = GameData.GetInstance().gameBootConfig.sfs_url;

        if (sfxObject == null || !sfxObject.IsConnected())
        {
            if (sfxObject == null)
            {
                sfxObject = new SmartFoxClient();
                // Queue mode defers event delivery to Update, which keeps Unity API calls in the
                // handlers on the main thread.
                sfxObject.runInQueueMode = true;

            }
            // The config is fetched anew on every attempt, so changes to the file apply on the
            // next reconnect.
            StartCoroutine(ConnectSFSServer(ConfigXmlUrl));
        }
    }

    /// <summary>
    /// Downloads the XML config, subscribes handlers, copies the settings into the client and
    /// starts the connection; the result arrives later through OnConnection.
    /// </summary>
    IEnumerator ConnectSFSServer(string configURL)
    {
        using WWW configObj = new WWW(configURL);
        yield return configObj;

        // On a download error nothing is subscribed or connected, and the caller gets no signal
        // besides the log line.
        if (!string.IsNullOrEmpty(configObj.error))
        {
            Debug.Log("ERROR:: " + configObj.error);
            yield break;
        }

        // SFSEvent exposes static events, so removing before adding keeps each handler subscribed
        // once even when this coroutine runs several times.
        RemoveDelegates();
        AddDelegates();
        string data = configObj.text;
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(data);

        // Expects a root SmartFoxClient element with ip, port, zone, debug, smartConnect,
        // rawProtocolSeparator and zoneExt children; a missing element makes SelectSingleNode
        // return null, and the exception stops the coroutine before Connect.
        ConnectionHost = xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("ip").InnerText;
        // A port that does not parse leaves ConnectionPort at 0; bad debug or smartConnect text
        // leaves those flags false.
        int.TryParse(xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("port").InnerText, out ConnectionPort);
        ConnectionZone = xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("zone").InnerText;
        bool.TryParse(xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("debug").InnerText, out isDebugConfig);
        bool.TryParse(xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("smartConnect").InnerText, out isSmartConnect);
        ProtocolSerparator = xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("rawProtocolSeparator").InnerText;
        ZoneExtension = xmldoc.SelectSingleNode("SmartFoxClient").SelectSingleNode("zoneExt").InnerText;

        sfxObject.debug = isDebugConfig;
        sfxObject.smartConnect = isSmartConnect;
        sfxObject.SetRawProtocolSeparator(ProtocolSerparator);
        // The zone is set as the client default and is also passed again to Login in OnConnection.
        sfxObject.defaultZone = ConnectionZone;

        sfxObject.port = ConnectionPort;

        // Port and options are set before Connect, since Connect uses the client's current
        // settings.
        sfxObject.Connect(ConnectionHost);

        yield return null;
    }

    /// <summary>
    /// Reconnects with the host from the last config without downloading it again, so it needs a
    /// client from an earlier InitializeSFS.
    /// </summary>
    public void DirectConnect(bool reconnecting)
    {
        // Set before connecting so that the login that follows this connection loads the Reconnect
        // scene.
        isReconnect = reconnecting;
        sfxObject.Connect(ConnectionHost);
    }

    /// <summary>
    /// Joins the first entry of the room list, whose order follows the Hashtable enumeration in
    /// OnRoomListUpdate; the list must hold at least one room, or the index throws.
    /// </summary>
    public void JoinRoom()
    {
        if (sfxObject != null && sfxObject.IsConnected())
        {
            sfxObject.JoinRoom(roomList[0]);
        }
    }

    /// <summary>
    /// Keep this list matched to RemoveDelegates, or a handler stays subscribed after teardown or
    /// gets added twice.
    /// </summary>
    private void AddDelegates()
    {
        SFSEvent.onConnection += OnConnection;
        SFSEvent.onConnectionLost += OnConnectionLost;
        SFSEvent.onLogin += OnLoginComplete;
        SFSEvent.onLogout += OnLogout;
        SFSEvent.onRoomListUpdate += OnRoomListUpdate;
        SFSEvent.onObjectReceived += OnObjectReceived;
        SFSEvent.onJoinRoom += OnJoinRoom;
        SFSEvent.onJoinRoomError += OnJoinRoomError;
        SFSEvent.onExtensionResponse += OnExtensionResponse;
    }

    /// <summary>
    /// Dispatches server extension messages by their aevt code; only responses whose type contains
    /// "json" in any letter case are read, and codes with no body or no case are ignored.
    /// </summary>
    private void OnExtensionResponse(object dataObj, string type)
    {
        if (type.ToLower().Contains("json"))
        {
            JsonData data = (JsonData)dataObj;
            switch (data["aevt"].ToString())
            {
                // Login success reported by the extension goes through the same handler as the
                // client's own onLogin event.
                case "zae01":

                    Debug.Log("Json Data : " + data.ToJson());
                    OnLoginComplete(true, data["usr_name"].ToString(), string.Empty);
                    break;

                case "zae02":
                    Debug.Log("Json Data : " + data.ToJson());

                    // A failure is passed on only when an err value is present; OnLoginComplete
                    // itself acts on success alone.
                    if (data["err"] != null)
                    {
                        OnLoginComplete(false, string.Empty, data["err"].ToString());
                    }
                    break;

                case "zae03":
                    Debug.Log("Json Data : " + data.ToJson());
                    // Stores the room id, name and extension name; xt_name is the extension that
                    // later rae13 requests are sent to.
                    int.TryParse(data["room_id"].ToString(), out RoomData.GetInstance().room_id);
                    RoomData.GetInstance().room_name = data["room_name"].ToString();
                    // Rooms whose name contains "obby" get -1 as the active room id; any other
                    // room stores its own id.
                    if (!RoomData.GetInstance().room_name.Contains("obby"))
                    {
                        GameData.GetInstance().curActiveRoomId = RoomData.GetInstance().room_id;
                    }
                    else
                    {
                        GameData.GetInstance().curActiveRoomId = -1;
                    }
                    RoomData.GetInstance().xt_name = data["xt_name"].ToString();
                    RaeStack = 0;
                    break;

                case "rae01":
                    Debug.Log("RAE01: Json Data : " + data.ToJson());
                    JsonData usrData = data["data"];
                    // A user joined the room; NewUserJoinRoom seats or updates the user and asks
                    // for the profile.
                    NewUserJoinRoom(usrData);
                    break;

                case "rae02":

                    break;

                case "rae03":

                    break;

                case "rae04":

                    break;

                case "rae05":
                    break;

                // Resets the table between hands: pot to zero, every seat's card status to
                // NOT_GIVEN with the win display hidden, the local hand cleared and any open
                // side-show panel closed.
                case "rae06":
                    Debug.Log("RAE06: Json Data : " + data.ToJson());
                    RoomData.GetInstance().pot_value = 0;
                    if (IngameController.GetInstance() != null)
                    {
                        for (int i = 0; i < IngameController.GetInstance().SitListWorld.Length; i++)
                        {
                            // RoomData is updated before the seat view, because SetCardStatus
                            // reads the seat data back from RoomData.
                            RoomData.GetInstance().SetSitCardStatus(i, SitManager._CARD_STATUS.NOT_GIVEN);
                            IngameController.GetInstance().SitListWorld[i].SetCardStatus(RoomData.GetInstance().GetSitData(i));
                            IngameController.GetInstance().SitListWorld[i].SetWinAmountDisplay(-1);
                        }
                        IngameController.GetInstance().cardHandManager.ResetPlayerHand();
                        IngameController.GetInstance().ingameHUD.SetPotValue(RoomData.GetInstance().pot_value, true);
                        if (IngameController.GetInstance().sideShow.gameObject.activeInHierarchy)
                        {
                            IngameController.GetInstance().sideShow.gameObject.SetActive(false);
                        }
                    }
                    break;

                // Another player bet: records the bet and pot, takes the bet from that seat's
                // chips, and adds the xp gained.
                case "rae07":

                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData tableData = data["data"];
                    string chaalUser = tableData["chaal_user"].ToString();
                    int chaalSit = RoomData.GetInstance().GetSitIndex(chaalUser);
                    // The bet goes into the acting seat's last_chaal_amount and is then taken from
                    // its chip count below.
                    int.TryParse(tableData["curr_chaal"].ToString(), out RoomData.GetInstance().GetSitData(chaalSit).last_chaal_amount);
                    int.TryParse(tableData["pot_value"].ToString(), out RoomData.GetInstance().pot_value);
                    int raise;
                    int.TryParse(tableData["raise"].ToString(), out raise);

                    int chaalXp;
                    int.TryParse(tableData["chaal_xp"].ToString(), out chaalXp);
                    // Seat index 2 is where this class keeps the local player's data (rae10 and
                    // rae30 write the player's own cards there), so the local player's chips are
                    // not reduced by this event.
                    if (chaalSit != 2)
                    {
                        RoomData.GetInstance().GetSitData(chaalSit).chip_count -= RoomData.GetInstance().GetSitData(chaalSit).last_chaal_amount;
                    }

                    // The HUD and animation update only runs while isInFront is set; the RoomData
                    // changes above and below happen either way.
                    if (IngameController.GetInstance() != null && isInFront)
                    {
                        IngameController.GetInstance().ingameHUD.SetPotValue(RoomData.GetInstance().pot_value, true);
                        if (chaalSit != 2)
                        {
                            // Any raise value other than 0 counts as a raise.
                            bool isRaise = (raise == 0) ? false : true;
                            IngameController.GetInstance().OnOtherPlayerChaal(chaalSit, isRaise);
                        }
                    }
                    // Rewrites the seat with its reduced chips and xp plus the chaal_xp, keeping
                    // the level.
                    RoomData.GetInstance().UpdateSitData(chaalUser, RoomData.GetInstance().GetSitData(chaalSit).chip_count, (RoomData.GetInstance().GetSitData(chaalSit).xp + chaalXp), RoomData.GetInstance().GetSitData(chaalSit).level);
                    break;

                // Both codes mean the named user folded; users not found in any seat are ignored.
                case "rae08":
                case "rae37":
                    Debug.Log("Json Data : " + data.ToJson());
                    if (IngameController.GetInstance() != null)
                    {
                        string usrFoldId = data["data"]["user_id"].ToString();
                        if (RoomData.GetInstance().GetSitIndex(usrFoldId) != -1)
                        {
                            IngameController.GetInstance().OnPackHand(true, usrFoldId, false, false);
                        }
                    }
                    break;

                case "rae09":
                    Debug.Log("Json Data : " + data.ToJson());
                    if (IngameController.GetInstance() != null)
                    {
                        JsonData usrSeenData = data["data"];
                        string usrSeenId = usrSeenData["user_id"].ToString();
                        int usrSeenSit = RoomData.GetInstance().GetSitIndex(usrSeenId);
                        // The seen state is set only for other players' seats, not for seat 2.
                        if (usrSeenSit != 2)
                        {
                            RoomData.GetInstance().UserCardSeen(usrSeenSit, true);
                        }
                    }
                    break;

                // The local player's own cards: card_status is read from the top level of the
                // message, while the cards sit under data.
                case "rae10":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData user = data["data"];
                    JsonData cardData = user["card_data"];

                    int myCardStatus;
                    int.TryParse(data["card_status"].ToString(), out myCardStatus);
                    RoomData.GetInstance().GetSitData(2).cardStatus = (SitManager._CARD_STATUS)myCardStatus;

                    // Cards are stored only while the player holds a live hand, not when none were
                    // dealt or the hand was folded.
                    if (RoomData.GetInstance().GetSitData(2).cardStatus != SitManager._CARD_STATUS.NOT_GIVEN && RoomData.GetInstance().GetSitData(2).cardStatus != SitManager._CARD_STATUS.FOLDED)
                    {
                        RoomData.GetInstance().GetSitData(2).SetCardData(cardData);
                    }
                    break;

                // A user left: RoomData is cleared first, so the view receives the emptied seat
                // data.
                case "rae11":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData user_leaveData = data["data"];
                    string user_leave = user_leaveData["id"].ToString();
                    int user_sit = RoomData.GetInstance().GetSitIndex(user_leave);

                    RoomData.GetInstance().ClearSitData(user_sit);
                    if (IngameController.GetInstance() != null)
                    {
                        IngameController.GetInstance().ClearSitForUserLeave(user_sit, RoomData.GetInstance().GetSitData(user_sit), false);
                    }
                    break;

                case "rae12":
                    break;

                // Full profile of one user, the reply to the rae13 requests this class sends; it
                // fills the seat with name, picture, chips, xp, level and both sets of stats.
                case "rae13":
                    Debug.Log("Json Data rae13: " + data.ToJson());
                    JsonData user13 = data["data"];
                    string id13 = user13["id"].ToString();
                    string net_id13 = user13["net_id"].ToString();
                    string name13 = user13["name"].ToString();
                    int chips13;
                    int.TryParse(user13["chips"].ToString(), out chips13);
                    int xp13;
                    int.TryParse(user13["xp"].ToString(), out xp13);
                    int level13;
                    int.TryParse(user13["level"].ToString(), out level13);
                    string pic13 = user13["pic"].ToString();

                    // Overall status
                    SitData._PlayerStausData overallData = new SitData._PlayerStausData();
                    SitData._PlayerStausData tableStatusData = new SitData._PlayerStausData();
                    // Stats missing from the message are logged, and those records keep the values
                    // they were constructed with.
                    if (user13["overall_data"] != null)
                    {
                        JsonData overallJs = user13["overall_data"];
                        int.TryParse(overallJs["chips_won"].ToString(), out overallData.total_chips_won);
                        int.TryParse(overallJs["total_won"].ToString(), out overallData.total_win);
                        int.TryParse(overallJs["total_played"].ToString(), out overallData.total_played);
                    }
                    else
                    {
                        Debug.Log("OVERALL DATA MISSING");
                    }

                    if (user13["table_data"] != null)
                    {
                        JsonData tableJs = user13["table_data"];
                        int.TryParse(tableJs["chips_won"].ToString(), out tableStatusData.total_chips_won);
                        int.TryParse(tableJs["total_won"].ToString(), out tableStatusData.total_win);
                        int.TryParse(tableJs["total_played"].ToString(), out tableStatusData.total_played);
                    }
                    else
                    {
                        Debug.Log("TABLE DATA MISSING");
                    }

                    RoomData.GetInstance().SetSitData(id13, name13, pic13, chips13, xp13, level13, overallData, tableStatusData);
                    break;

                // Side show requested: the requester's bet animation plays, then the panel opens
                // between the requester and the target seat for time_left seconds.
                case "rae14":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData user14 = data["data"];
                    string chaal_userId = user14["chaal_user"].ToString();
                    int to_user;
                    int.TryParse(user14["to_user"].ToString(), out to_user);
                    int from_user;
                    int.TryParse(user14["from_user"].ToString(), out from_user);
                    float time_left;
                    float.TryParse(user14["time_left"].ToString(), out time_left);
                    int.TryParse(user14["pot_value"].ToString(), out RoomData.GetInstance().pot_value);

                    if (IngameController.GetInstance() != null)
                    {
                        int seat_id = RoomData.GetInstance().GetSitIndex(chaal_userId);
                        // Moves the requester's display seat by the server seat gap from from_user
                        // to to_user, wrapping on 5 seats; for example seat_id 3, from_user 1 and
                        // to_user 4 give (3 - 1 + 4 + 5) % 5 = 1.
                        int final_seat_id = (seat_id - from_user + to_user + 5) % 5;
                        if (seat_id != 2)
                        {
                            IngameController.GetInstance().OnOtherPlayerChaal(seat_id, false);
                        }
                        IngameController.GetInstance().OpenSideShow(seat_id, final_seat_id, time_left);
                        IngameController.GetInstance().ingameHUD.SetPotValue(RoomData.GetInstance().pot_value, true);
                    }

                    break;

                // A show was called: the caller's last bet is set to the current chaal_chips from
                // the latest turn or round message, and the show text appears.
                case "rae15":
                    JsonData user15 = data["data"];
                    string show_userId = user15["chaal_user"].ToString();
                    int show_sit = RoomData.GetInstance().GetSitIndex(show_userId);
                    RoomData.GetInstance().GetSitData(show_sit).last_chaal_amount = RoomData.GetInstance().chaal_chips;

                    if (IngameController.GetInstance() != null)
                    {
                        if (show_sit != 2)
                        {
                            IngameController.GetInstance().OnOtherPlayerChaal(show_sit, false);
                        }
                        IngameController.GetInstance().ShowText.StartAppear();
                    }

                    break;

                // Chat: the chat panel shows only other users' messages, while the speech bubble
                // appears over any seated sender, the local player included.
                case "rae16":
                    if (IngameController.GetInstance() != null)
                    {
                        JsonData chatData = data["data"];
                        string chatMsg = chatData["message"].ToString();
                        string chatUserId = chatData["sndr_info"]["id"].ToString();
                        if (!GameData.GetInstance().userMetaData.id.Equals(chatUserId))
                        {
                            IngameController.GetInstance().chatPanelManager.OnTextSelect(chatMsg, true, chatUserId);
                        }
                        int chatSit = RoomData.GetInstance().GetSitIndex(chatUserId);
                        if (chatSit != -1)
                        {
                            IngameController.GetInstance().SitListWorld[chatSit].speechBubble.ShowSpeech(chatMsg);
                        }
                    }
                    break;

                case "rae17":
                    break;

                // Table rules: limits, boot amount, reconnect count, turn and side-show timers and
                // the forced-blind state, all stored on RoomData for the game code to read.
                case "rae18":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData rule = data["data"];

                    int.TryParse(rule["pot_max_limit"].ToString(), out RoomData.GetInstance().pot_max_limit);
                    int.TryParse(rule["chaal_limit"].ToString(), out RoomData.GetInstance().chaal_limit);
                    int.TryParse(rule["blind_limit"].ToString(), out RoomData.GetInstance().blind_limit);
                    int.TryParse(rule["boot_chips"].ToString(), out RoomData.GetInstance().boot_chips);
                    int.TryParse(rule["recon_cnt"].ToString(), out RoomData.GetInstance().recon_cnt);

                    float.TryParse(rule["chaal_time"].ToString(), out RoomData.GetInstance().fullTurnTime);
                    float.TryParse(rule["sshow_time"].ToString(), out RoomData.GetInstance().sideShowTime);

                    int.TryParse(rule["force_blind"].ToString(), out RoomData.GetInstance().forceBlindState);

                    break;

                // Snapshot of the whole table sent on joining: seats every listed player, requests
                // each profile, and restores turn, timer, dealer, game state and pot before
                // marking the room ready.
                case "rae21":
                    Debug.Log("RAE21: Json Data : " + data.ToJson());
                    JsonData game_info = data["data"];

                    JsonData player_info = game_info["player_info"];
                    // Player entries are read under the keys "0" to "3", so at most four players
                    // come from this message.
                    for (int i = 0; i < 4; i++)
                    {
                        string player_key = string.Empty + i;
                        if (player_info[player_key] != null)
                        {
                            JsonData playerPosData = player_info[player_key];
                            string userId = playerPosData["id"].ToString();
                            int seat_id;
                            int.TryParse(playerPosData["seat_id"].ToString(), out seat_id);
                            seat_id -= 1; // server sends value greater by one

                            int user_chip;
                            int.TryParse(playerPosData["chips"].ToString(), out user_chip);
                            int player_sit = RoomData.GetInstance().MakeUserSit(userId, seat_id, user_chip);
                            // if user already present in this table .. send required command
                            if (player_sit != -1)
                            {
                                int cardStatus;
                                int.TryParse(playerPosData["card_status"].ToString(), out cardStatus);
                                RoomData.GetInstance().SetSitCardStatus(player_sit, (SitManager._CARD_STATUS)cardStatus);
                            }

                            Hashtable userParams = new Hashtable();
                            userParams["uid"] = userId;
                            // The profile for each seated player arrives later as a rae13 message,
                            // which fills in name, picture and stats.
                            SendExtMsg("rae13", userParams, RoomData.GetInstance().xt_name);
                        }
                    }

                    if (game_info["cur_turn"] != null)
                    {
                        int currTurn;
                        int.TryParse(game_info["cur_turn"].ToString(), out currTurn);
                        currTurn -= 1; // server sends value greater by one

                        float timerVal = 0.0f;
                        if (game_info["time_left"] != null)
                        {
                            float.TryParse(game_info["time_left"].ToString(), out timerVal);
                        }
                        // A server value of 0 turns into -1 here and leaves the current turn and
                        // timer as they were.
                        if (currTurn >= 0)
                        {
                            RoomData.GetInstance().SetCurTurn(currTurn);
                            RoomData.GetInstance().SetTimerForTurnSit(timerVal);
                        }
                    }

                    if (game_info["dealer_seat"] != null)
                    {
                        int dealerSeat;
                        int.TryParse(game_info["dealer_seat"].ToString(), out dealerSeat);
                        dealerSeat -= 1;
                        // Same rule for the dealer: only a result of 0 or more is applied.
                        if (dealerSeat >= 0)
                        {
                            RoomData.GetInstance().SetDealer(dealerSeat);
                        }
                    }

                    int game_state;
                    int.TryParse(game_info["ga_state"].ToString(), out game_state);
                    RoomData.GetInstance().GameState = (RoomData._GAME_STATE)game_state;

                    // Any exception while reading the pot leaves the pot at zero instead of
                    // stopping the handler.
                    try
                    {
                        int.TryParse(game_info["pot_value"].ToString(), out RoomData.GetInstance().pot_value);
                    }
                    catch (System.Exception)
                    {
                        RoomData.GetInstance().pot_value = 0;
                    }
                    // Set last, after seats, turn, dealer, state and pot are all in place.
                    RoomData.GetInstance().isRoomReady = true;
                    break;

                // Round result: shows every listed hand, then updates the winner's chips, xp,
                // level and win record and shows the winner.
                case "rae25":
                    Debug.Log("RAE25: Json Data : " + data.ToJson());
                    JsonData winData = data["data"];
                    string winUserId = winData["user_info"]["id"].ToString();
                    int win_chips, win_level, win_xp, win_xp_cnt, win_chips_cnt;
                    int.TryParse(winData["user_info"]["chips"].ToString(), out win_chips);
                    int.TryParse(winData["user_info"]["level"].ToString(), out win_level);
                    int.TryParse(winData["user_info"]["xp"].ToString(), out win_xp);
                    int.TryParse(winData["win_xp"].ToString(), out win_xp_cnt);
                    int.TryParse(winData["chips_won"].ToString(), out win_chips_cnt);

                    JsonData winCards = winData["active_cards"];

                    SitData userWin = RoomData.GetInstance().GetSitData(2);
                    // Hand keys 1 to 5 are server seats; the offsets below shift them so that the
                    // local player's actual seat lands on display index 2.
                    int userWinSeat = userWin.ActualtSitId; // if user is present in sit .. use that sit data
                    if (userWin.isEmpty && IngameController.GetInstance() != null)   // if not then use last used user sit to render the card data
                    {
                        userWinSeat = IngameController.GetInstance().ingameMenu.userLastSeat;
                    }

                    if (winCards["1"] != null)
                    {
                        // Key k goes to (k + 6 - userWinSeat) % 5; with userWinSeat 0, keys 1 to 5
                        // go to display seats 2, 3, 4, 0 and 1.
                        int final_seat_id = (7 - userWinSeat) % 5;
                        JsonData card1 = winCards["1"];
                        RoomData.GetInstance().GetSitData(final_seat_id).SetCardData(card1);
                    }

                    if (winCards["2"] != null)
                    {
                        int final_seat_id = (8 - userWinSeat) % 5;
                        JsonData card2 = winCards["2"];
                        RoomData.GetInstance().GetSitData(final_seat_id).SetCardData(card2);
                    }

                    if (winCards["3"] != null)
                    {
                        int final_seat_id = (9 - userWinSeat) % 5;
                        JsonData card3 = winCards["3"];
                        RoomData.GetInstance().GetSitData(final_seat_id).SetCardData(card3);
                    }

                    if (winCards["4"] != null)
                    {
                        int final_seat_id = (10 - userWinSeat) % 5;
                        JsonData card4 = winCards["4"];
                        RoomData.GetInstance().GetSitData(final_seat_id).SetCardData(card4);
                    }

                    if (winCards["5"] != null)
                    {
                        int final_seat_id = (11 - userWinSeat) % 5;
                        JsonData card5 = winCards["5"];
                        RoomData.GetInstance().GetSitData(final_seat_id).SetCardData(card5);
                    }

                    // Without an in-game controller, the hands above are still stored but the
                    // winner's data is not updated.
                    if (IngameController.GetInstance() != null)
                    {
                        RoomData.GetInstance().UpdateSitData(winUserId, win_chips, win_xp, win_level);
                        RoomData.GetInstance().UpdatePlayerStatus(winUserId, true, win_chips_cnt);
                        IngameController.GetInstance().ShowWinner(RoomData.GetInstance().GetSitIndex(winUserId));
                    }

                    break;

                case "rae26":
                    break;

                // The local player took a seat: that seat is filled with the player's own id and
                // chips, a rae13 profile request goes out, and the seats are rearranged around it.
                case "rae27":
                    Debug.Log("Json Data : " + data.ToJson());
                    if (IngameController.GetInstance() != null)
                    {
                        JsonData usrJoinData = data["data"];
                        int dummyPanelSeatId = IngameController.GetInstance().ingameMenu.userLastSeat;
                        int usrJoinSeatId;
                        int.TryParse(usrJoinData["seat_id"].ToString(), out usrJoinSeatId);
                        usrJoinSeatId -= 1;
                        // Gap between the last display seat and the new server seat on 5 seats;
                        // for example userLastSeat 2 and server seat_id 4 (3 after the shift) give
                        // (2 - 3 + 5) % 5 = 4.
                        int final_user_seat = (dummyPanelSeatId - usrJoinSeatId + 5) % 5;

                        int emptySeat = RoomData.GetInstance().MakeUserSit(GameData.GetInstance().userMetaData.id, usrJoinSeatId, (int)GameData.GetInstance().userMetaData.chips);
                        RoomData.GetInstance().SetSitCardStatus(emptySeat, SitManager._CARD_STATUS.NOT_GIVEN);

                        // send RAE13 to update other user data
                        Hashtable userParams = new Hashtable();
                        userParams["uid"] = GameData.GetInstance().userMetaData.id;
                        SendExtMsg("rae13", userParams, RoomData.GetInstance().xt_name);

                        // Cleared before RearrangeSeats and OnUserJoin so that they treat the
                        // player as seated.
                        RoomData.GetInstance().isUserStandUp = false;
                        RoomData.GetInstance().RearrangeSeats(final_user_seat);
                        IngameController.GetInstance().OnUserJoin();
                    }
                    break;

                case "rae28":

                    break;

                // New round: resets seat status, then sets turn, dealer, timer, current bet, pot
                // and every seat's card status before the controller starts the round.
                case "rae29":
                    Debug.Log("RAE29: Json Data : " + data.ToJson());
                    RoomData.GetInstance().ResetSeatStatus();
                    JsonData newRoundData = data["data"];

                    int turn;
                    int.TryParse(newRoundData["cur_turn"].ToString(), out turn);
                    turn -= 1; // server sends value greater by one
                    RoomData.GetInstance().SetCurTurn(turn);

                    int dealerId;
                    int.TryParse(newRoundData["dealer_seat"].ToString(), out dealerId);
                    dealerId -= 1;
                    // The dealer value is applied here with no check for a negative result, unlike
                    // in rae21.
                    RoomData.GetInstance().SetDealer(dealerId);

                    float timerTimeLeft;
                    float.TryParse(newRoundData["time_left"].ToString(), out timerTimeLeft);
                    RoomData.GetInstance().SetTimerForTurnSit(timerTimeLeft);

                    int.TryParse(newRoundData["curr_chaal"].ToString(), out RoomData.GetInstance().chaal_chips);
                    int.TryParse(newRoundData["pot_value"].ToString(), out RoomData.GetInstance().pot_value);

                    JsonData new_round_info = newRoundData["round_info"];
                    SitData userSeen = RoomData.GetInstance().GetSitData(2);
                    int userRoundSeat = userSeen.ActualtSitId; // if user is present in sit .. use that sit data
                    if (userSeen.isEmpty && IngameController.GetInstance() != null)   // if not then use last used user sit to render the card data
                    {
                        userRoundSeat = IngameController.GetInstance().ingameMenu.userLastSeat;
                    }

                    // Same key-to-display mapping as rae25, (k + 6 - userRoundSeat) % 5, here for
                    // card status instead of cards.
                    if (new_round_info["1"] != null)
                    {
                        int cardStatus1;
                        int.TryParse(new_round_info["1"].ToString(), out cardStatus1);
                        int final_seat_id = (7 - userRoundSeat) % 5;
                        RoomData.GetInstance().SetSitCardStatus(final_seat_id, (SitManager._CARD_STATUS)cardStatus1);
                    }

                    if (new_round_info["2"] != null)
                    {
                        int cardStatus2;
                        int.TryParse(new_round_info["2"].ToString(), out cardStatus2);
                        int final_seat_id = (8 - userRoundSeat) % 5;
                        RoomData.GetInstance().SetSitCardStatus(final_seat_id, (SitManager._CARD_STATUS)cardStatus2);
                    }

                    if (new_round_info["3"] != null)
                    {
                        int cardStatus3;
                        int.TryParse(new_round_info["3"].ToString(), out cardStatus3);
                        int final_seat_id = (9 - userRoundSeat) % 5;
                        RoomData.GetInstance().SetSitCardStatus(final_seat_id, (SitManager._CARD_STATUS)cardStatus3);
                    }

                    if (new_round_info["4"] != null)
                    {
                        int cardStatus4;
                        int.TryParse(new_round_info["4"].ToString(), out cardStatus4);
                        int final_seat_id = (10 - userRoundSeat) % 5;
                        RoomData.GetInstance().SetSitCardStatus(final_seat_id, (SitManager._CARD_STATUS)cardStatus4);
                    }

                    if (new_round_info["5"] != null)
                    {
                        int cardStatus5;
                        int.TryParse(new_round_info["5"].ToString(), out cardStatus5);
                        int final_seat_id = (11 - userRoundSeat) % 5;
                        RoomData.GetInstance().SetSitCardStatus(final_seat_id, (SitManager._CARD_STATUS)cardStatus5);
                    }

                    if (IngameController.GetInstance() != null)
                    {
                        IngameController.GetInstance().ingameHUD.SetPotValue(RoomData.GetInstance().pot_value, false);
                        IngameController.GetInstance().StartRound();
                    }

                    break;

                // Cards dealt to the local player, stored in seat 2.
                case "rae30":
                    Debug.Log("RAE30: Json Data : " + data.ToJson());
                    JsonData userCardData = data["data"];
                    JsonData myData = userCardData["myCrdData"];
                    RoomData.GetInstance().GetSitData(2).SetCardData(myData);
                    break;

                case "rae31":
                    break;
                // Turn change: SetCurTurn must run first, because the two lines after it read
                // CurTurnSit to find the seat that gets the round count and the timer.
                case "rae32":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData assignTurnData = data["data"];
                    int assignTurn;
                    int.TryParse(assignTurnData["cur_turn"].ToString(), out assignTurn);
                    assignTurn -= 1; // server sends value greater by one

                    int.TryParse(assignTurnData["curr_chaal"].ToString(), out RoomData.GetInstance().chaal_chips);

                    float timerTimeLeftForProgress;
                    float.TryParse(assignTurnData["time_left"].ToString(), out timerTimeLeftForProgress);

                    RoomData.GetInstance().SetCurTurn(assignTurn);

                    int.TryParse(assignTurnData["usr_round_count"].ToString(), out RoomData.GetInstance().GetSitData(RoomData.GetInstance().CurTurnSit).usr_round_count);
                    RoomData.GetInstance().GetSitData(RoomData.GetInstance().CurTurnSit).mainTimerTimeLeft = timerTimeLeftForProgress;

                    if (IngameController.GetInstance() != null)
                    {
                        IngameController.GetInstance().NewTurnStart();
                    }
                    break;

                case "rae33":
                    break;

                // Side-show result: both seats come 1-based, shift down by one, and then move by
                // the same offset that puts the local player's actual seat on display index 2.
                case "rae34":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData sideShowData = data["data"];

                    int lost, won;
                    int.TryParse(sideShowData["lost"].ToString(), out lost);
                    int.TryParse(sideShowData["won"].ToString(), out won);
                    lost -= 1;
                    won -= 1;

                    SitData userSideShow = RoomData.GetInstance().GetSitData(2);
                    int seatShift = 2 - userSideShow.ActualtSitId; // if user is present in sit .. use that sit data
                    if (userSideShow.isEmpty && IngameController.GetInstance() != null)   // if not then use last used user sit to render the card data
                    {
                        seatShift = 2 - IngameController.GetInstance().ingameMenu.userLastSeat;
                    }
                    // With ActualtSitId 4 the shift is -2, so a server lost value of 1 becomes 0
                    // and then (0 - 2 + 5) % 5 = 3.
                    lost = (lost + seatShift + 5) % 5;
                    won = (won + seatShift + 5) % 5;

                    if (IngameController.GetInstance() != null)
                    {
                        IngameController.GetInstance().sideShow.OnRequestResponse(true, won, lost);
                    }

                    break;

                // A user left; unlike rae11, users not found in any seat are skipped.
                case "rae35":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData usrLeftData = data["data"];
                    string usrLeftId = usrLeftData["user_id"].ToString();
                    int usrLeftSit = RoomData.GetInstance().GetSitIndex(usrLeftId);
                    if (usrLeftSit != -1)
                    {
                        RoomData.GetInstance().ClearSitData(usrLeftSit);
                        if (IngameController.GetInstance() != null)
                        {
                            IngameController.GetInstance().ClearSitForUserLeave(usrLeftSit, RoomData.GetInstance().GetSitData(usrLeftSit), false);
                        }
                    }
                    break;

                case "rae36":
                    Debug.Log("Json Data : " + data.ToJson());
                    // Join notice for a user; the local player's own notice is ignored here, since
                    // rae27 handles that seat.
                    JsonData playerJoinData = data["data"]["usr_data"];
                    if (!GameData.GetInstance().userMetaData.id.Equals(playerJoinData["id"].ToString()))
                    {
                        NewUserJoinRoom(playerJoinData);
                    }
                    break;
                case "rae38":
                    Debug.Log("Json Data : " + data.ToJson());
                    if (IngameController.GetInstance() != null)
                    {
                        // The side show ended with no winner, so the panel gets false and -1
                        // seats.
                        IngameController.GetInstance().sideShow.OnRequestResponse(false, -1, -1);
                    }
                    break;
                // Gift between seats: the target seat goes into giftPanel.selectedTo before
                // SendGift, which is told the gift is not private and which seat sent it.
                case "rae39":
                    JsonData giftData = data["data"];
                    if (IngameController.GetInstance() != null)
                    {
                        string toUserId = giftData["to_user"].ToString();
                        string fromUserId = giftData["from_user"].ToString();
                        int giftId;
                        int.TryParse(giftData["gift_id"].ToString(), out giftId);

                        int selectedTo = RoomData.GetInstance().GetSitIndex(toUserId);
                        int selectedIndex = StickerData.GetInstance().GetStickerIndex(giftId);

                        // SendGift is called after this assignment, so the target is set first.
                        IngameController.GetInstance().giftPanel.selectedTo = selectedTo;
                        IngameController.GetInstance().SendGift(selectedIndex, false, RoomData.GetInstance().GetSitIndex(fromUserId));
                    }
                    break;

                // Private gift: the target is fixed at 1, and the sender's seat comes from its
                // user id.
                case "rae40":
                    JsonData pvtGiftData = data["data"];
                    if (IngameController.GetInstance() != null)
                    {
                        string fromPvtUserId = pvtGiftData["from_user"].ToString();
                        int pvtGiftId;
                        int.TryParse(pvtGiftData["gift_id"].ToString(), out pvtGiftId);


                        int selectedIndex = StickerData.GetInstance().GetStickerIndex(pvtGiftId);

                        // Display index 1 is set as the target before SendGift runs.
                        IngameController.GetInstance().giftPanel.selectedTo = 1;
                        IngameController.GetInstance().SendGift(selectedIndex, true, RoomData.GetInstance().GetSitIndex(fromPvtUserId));
                    }
                    break;

                // Marks a user as lost after a show; the seat index from GetSitIndex is used
                // without a -1 check.
                case "rae41":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData usrShowStatus = data["data"];
                    if (IngameController.GetInstance() != null)
                    {
                        string usrShowId = usrShowStatus["id"].ToString();
                        int usrShowSit = RoomData.GetInstance().GetSitIndex(usrShowId);
                        IngameController.GetInstance().SitListWorld[usrShowSit].SetUserLost();
                    }
                    break;

                // A player tipped the dealer; the animation starts from that player's seat.
                case "rae42":
                    Debug.Log("Json Data : " + data.ToJson());
                    JsonData tipData = data["data"];
                    if (IngameController.GetInstance() != null)
                    {
                        string usrFromTip = tipData["from_user"].ToString();
                        int usrSeatPos = RoomData.GetInstance().GetSitIndex(usrFromTip);
                        IngameController.GetInstance().PlayerTipToDealer(usrSeatPos);
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Mirror of AddDelegates; it must unsubscribe the same handlers, or they fire twice after the
    /// next AddDelegates.
    /// </summary>
    private void RemoveDelegates()
    {
        SFSEvent.onConnection -= OnConnection;
        SFSEvent.onConnectionLost -= OnConnectionLost;
        SFSEvent.onLogin -= OnLoginComplete;
        SFSEvent.onLogout -= OnLogout;
        SFSEvent.onRoomListUpdate -= OnRoomListUpdate;
        SFSEvent.onObjectReceived -= OnObjectReceived;
        SFSEvent.onJoinRoom -= OnJoinRoom;
        SFSEvent.onJoinRoomError -= OnJoinRoomError;
        SFSEvent.onExtensionResponse -= OnExtensionResponse;
    }

    /// <summary>
    /// Connection result: on success it logs in with the zone and the user id and signature from
    /// the login config; a failed connection is left unhandled here.
    /// </summary>
    private void OnConnection(bool success, string error)
    {
        if (success)
        {
            sfxObject.Login(ConnectionZone, GameData.GetInstance().gameLoginConfig.user_id, GameData.GetInstance().gameLoginConfig.user_sig);
        }
    }

    /// <summary>
    /// Reached from the client's onLogin event and from zae01 and zae02; it only acts on a
    /// successful login while isReconnect is set.
    /// </summary>
    private void OnLoginComplete(bool success, string name, string error)
    {
        if (success)
        {
            if (isReconnect)
            {
                // Room data is purged before the Reconnect scene loads, so that scene starts with
                // no seats from the old session.
                RoomData.GetInstance().PurgeData();
                SceneManager.LoadScene("Reconnect");
                isReconnect = false;
            }
        }
    }

    private void OnLogout()
    {
    }

    /// <summary>
    /// Replaces the whole list with the values from the server's room table; nothing from the old
    /// list is kept.
    /// </summary>
    private void OnRoomListUpdate(Hashtable newRoomList)
    {
        roomList.Clear();
        foreach (System.Collections.DictionaryEntry Item in newRoomList)
        {
            Room room = (Room)Item.Value;
            roomList.Add(room);
        }
    }

    /// <summary>
    /// A failed join drops the connection and starts a full reconnect; isReconnect is set so the
    /// next successful login loads the Reconnect scene.
    /// </summary>
    private void OnJoinRoomError(string error)
    {
        isReconnect = true;
        RemoveDelegates();
        // After Disconnect the client exists but is not connected, so InitializeSFS keeps the
        // client and downloads the config again.
        sfxObject.Disconnect();
        InitializeSFS();
    }

    /// <summary>
    /// Copies the joined room's name and id into RoomData; zae03 writes the same fields from
    /// extension data.
    /// </summary>
    private void OnJoinRoom(Room room)
    {
        RoomData.GetInstance().room_name = room.GetName();
        RoomData.GetInstance().room_id = room.GetId();
    }

    /// <summary>
    /// Only acts while an in-game controller exists and a Reconnect panel is assigned; otherwise
    /// the loss is ignored.
    /// </summary>
    private void OnConnectionLost()
    {
        if (IngameController.GetInstance() != null && Reconnect != null)
        {
            Reconnect.gameObject.SetActive(true);
            // With a network the player is offered a manual reconnect; without one the
            // auto-connect view shows while CheckConnection polls.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Reconnect.Reconnect.SetActive(true);
            }
            else if (IngameController.GetInstance() != null)
            {
                Reconnect.AutoConnect.SetActive(true);
                StartCoroutine(CheckConnection());
            }
        }
    }

    /// <summary>
    /// Polls reachability up to three times, one second apart: if the network is back after the
    /// first wait, attempt is 1 and DirectConnect(true) runs, and after three failed checks attempt
    /// is 3 and the no-internet view shows.
    /// </summary>
    IEnumerator CheckConnection()
    {
        int attempt = 0;
        while (attempt < 3 && Application.internetReachability == NetworkReachability.NotReachable)
        {
            attempt += 1;
            yield return new WaitForSeconds(1f);
        }

        if (attempt < 3)
        {
            DirectConnect(true);
        }
        else
        {
            // Giving up clears isReconnect and swaps the auto-connect view for the no-internet
            // view.
            isReconnect = false;
            Reconnect.AutoConnect.SetActive(false);
            Reconnect.NoInternet.SetActive(true);
        }

        yield return null;
    }

    private void OnObjectReceived(SFSObject obj, User sender)
    {
    }

    /// <summary>
    /// Returns null before the first Awake runs.
    /// </summary>
    public static SFServerHelper GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// Closes the session in order: unsubscribe, logout, disconnect, dispose, then drop the client,
    /// so the next InitializeSFS creates a new one; isReconnect is cleared so no Reconnect scene
    /// loads.
    /// </summary>
    public void EndConnection()
    {
        isReconnect = false;
        RemoveDelegates();
        sfxObject.Logout();
        sfxObject.Disconnect();
        sfxObject.Dispose();
        sfxObject = null;
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Sends a command to a server extension as JSON; returns true when the send call raised no
    /// exception, and false when it threw or no connection existed.
    /// </summary>
    public bool SendExtMsg(string cmd, ICollection paramList, string xtName = "")
    {
        if (sfxObject != null && sfxObject.IsConnected())
        {
            try
            {
                // An empty or null extension name falls back to the zone extension from the
                // config; rae13 requests pass the room's xt_name instead.
                if (string.IsNullOrEmpty(xtName))
                {
                    xtName = ZoneExtension;
                }
                sfxObject.SendXtMessage(xtName, cmd, paramList, "json");
                lastReqMadeTime = System.DateTime.Now;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }
        // Without a live connection the message is dropped, handlers are removed and InitializeSFS
        // starts a reconnect, which subscribes them again once the config loads.
        RemoveDelegates();
        InitializeSFS();
        return false;
    }

    /// <summary>
    /// Index into the list from the last room list update; an index out of range throws.
    /// </summary>
    public string GetRoomName(int index)
    {
        return roomList[index].GetName();
    }

    /// <summary>
    /// Seats a user from a join message or updates an existing seat, keeping RoomData and the seat
    /// views matched, and asks for the profile whenever a seat is newly made.
    /// </summary>
    private void NewUserJoinRoom(JsonData userData)
    {
        string userId = userData["id"].ToString();
        int chips;
        int.TryParse(userData["chips"].ToString(), out chips);

        // checkPlayerExist gives -1 when the user has no seat yet.
        if (RoomData.GetInstance().checkPlayerExist(userId) == -1) // if user does not already have a sit
        {
            int seat_id;
            int.TryParse(userData["seat_id"].ToString(), out seat_id);
            seat_id -= 1; // server sends value greater by one

            int user_sit = RoomData.GetInstance().MakeUserSit(userId, seat_id, chips);
            // card_status is optional here and defaults to 0 when absent.
            int cardstatus = 0;
            if (userData["card_status"] != null)
            {
                int.TryParse(userData["card_status"].ToString(), out cardstatus);
            }

            // The seat's data is stored before the view reads it back through GetSitData.
            RoomData.GetInstance().SetSitCardStatus(user_sit, (SitManager._CARD_STATUS)cardstatus);

            if (IngameController.GetInstance() != null)
            {
                IngameController.GetInstance().UpdateSitData(user_sit, RoomData.GetInstance().GetSitData(user_sit));
                IngameController.GetInstance().SitListWorld[user_sit].SetCardStatus(RoomData.GetInstance().GetSitData(user_sit));
            }

            // below params used only when user rejoins .. in all other cases will result in silent fail of extension call
            Hashtable userParams = new Hashtable();
            userParams["uid"] = userId;

            SendExtMsg("rae13", userParams, RoomData.GetInstance().xt_name);
        }
        else // if user already has a sit
        {
            // check if the user is in same sit or changed present sit
            int seat_id;
            int.TryParse(userData["seat_id"].ToString(), out seat_id);
            seat_id -= 1; // server sends value greater by one
            int user_sit = RoomData.GetInstance().GetSitIndex(userId);

            // The user keeps the seat when its stored ActualtSitId matches the server seat after
            // the one-step shift.
            if (RoomData.GetInstance().GetSitData(user_sit).ActualtSitId == seat_id)
            {
                // if he is continuing from same sit then just update his chip data
                int xp;
                int.TryParse(userData["xp"].ToString(), out xp);
                int level;
                int.TryParse(userData["level"].ToString(), out level);
                RoomData.GetInstance().UpdateSitData(userId, chips, xp, level);
                if (IngameController.GetInstance() != null)
                {
                    IngameController.GetInstance().SitListWorld[user_sit].SetCardStatus(RoomData.GetInstance().GetSitData(user_sit));
                }
            }
            else
            {
                // if he/she is reconnecting and continuing from a new sit then clear all previous data and make him sit at new sit
                RoomData.GetInstance().ClearSitData(user_sit);
                if (IngameController.GetInstance() != null)
                {
                    IngameController.GetInstance().ClearSitForUserLeave(user_sit, RoomData.GetInstance().GetSitData(user_sit), false);
                }

                int cardstatus;
                int.TryParse(userData["card_status"].ToString(), out cardstatus);
                int new_user_sit = RoomData.GetInstance().MakeUserSit(userId, seat_id, chips);
                RoomData.GetInstance().SetSitCardStatus(new_user_sit, (SitManager._CARD_STATUS)cardstatus);
                if (IngameController.GetInstance() != null)
                {
                    IngameController.GetInstance().SitListWorld[new_user_sit].SetCardStatus(RoomData.GetInstance().GetSitData(new_user_sit));
                }

                // below params used only when user rejoins .. in all other cases will result in silent fail of extension call
                Hashtable userParams = new Hashtable();
                userParams["uid"] = userId;

                SendExtMsg("rae13", userParams, RoomData.GetInstance().xt_name);
            }
        }
    }
}
