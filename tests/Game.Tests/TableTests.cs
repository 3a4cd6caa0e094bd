using System;
using System.IO;
using System.Linq;
using System.Threading;
using LitJson;
using SmartFoxClientAPI;
using Xunit;

// The table jobs (Ingame, Reload, Reconnect) as the guest "Tester" plays them against the server's table script,
// then the rules they rest on: seat rotation and turns, the chaal amount, who wins the pot.
public class TableTests
{
    // the default table script with texts replaced (pairs: old, new), as a data folder
    static string Table(params string[] edits)
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "table.json"));
        // edits must come in old/new pairs, since an odd count reads past the end of the array.
        for (int i = 0; i < edits.Length; i += 2)
        {
            // An old text missing from the script fails here rather than silently leaving the
            // default. Replace changes every occurrence of it.
            Assert.Contains(edits[i], json);
            json = json.Replace(edits[i], edits[i + 1]);
        }
        return Play.Data("table.json", json);
    }

    // turns of 600 s: a test's frames run faster than the server's real-time delays, so a 20 s turn would end while it waits
    static readonly string[] LongTurns = { "\"time_left\": 20,", "\"time_left\": 600," };
    // the script stops after seating the players: the test sends the round's events itself
    static readonly string[] NoRound = { "{\"delay\": 3, \"aevt\": \"rae29\"", "{\"delay\": 600, \"aevt\": \"rae29\"" };

    static void Join(string data = null)
    {
        Play.ToMenu("Tester");
        if (data != null)
        {
            // Set after ToMenu, so login and lobby use the default data and only the join reads
            // the edited table.
            Host.Server.DataDir = data;
        }
        Play.Do("click ClassicRoom(Clone)");
        Play.Until("scene: Ingame");
    }

    // joins and plays the script's join step (about 9 s) up to the user's first turn
    static void ToTurn(string data = null)
    {
        Join(data);
        // Server seat 3 is the user's, so this is the first turn that needs the user to act.
        Play.Until("\"cur_turn\":3");
    }

    // an event of the server, through the game's own handler (single quotes for double)
    static void Event(string aevt, string data)
    {
        // Every single quote becomes a double quote, so data cannot hold an apostrophe. The
        // handler runs at once on the test thread.
        SFSEvent.onExtensionResponse(JsonMapper.ToObject(("{'aevt':'" + aevt + "','data':" + data + "}").Replace('\'', '"')), "json");
    }

    // frames until the server got the request, whose line may come before or after the game's own lines
    static void Got(string request)
    {
        // The loop runs up to 5000 frames with 2 ms sleeps. It uses Find, not Until, because the
        // request line may sit before the mark.
        for (int i = 0; i < 5000 && Play.Find("server: <- " + request) == null; i++)
        {
            Play.Frames(1);
            Thread.Sleep(2);
        }
        Assert.NotNull(Play.Find("server: <- " + request));
    }

    static string Seat(int seat, string field, string text)
    {
        // For example, Seat(2, "wallet", "49900") gives Ingame/Seat2/walletHolder/wallet "49900".
        return "Ingame/Seat" + seat + "/" + field + "Holder/" + field + " \"" + text + "\"";
    }

    static RoomData Room => RoomData.GetInstance();

    // the hand cards shown face up at another player's seat (those have no text on the screen)
    static int Revealed(int seat)
    {
        // The count is 3 for a revealed hand and 0 when none of its cards are shown.
        return IngameController.GetInstance().cardHandManager.playerHandsCanvas[seat].GetComponentsInChildren<UnityEngine.Transform>().Count(t => t.name.StartsWith("Card_"));
    }

    static string GiftIcon(int seat)
    {
        return IngameController.GetInstance().GiftIconList[seat].sprite.name;
    }

    // 1: zae03 -> rules, seats with rae13 profiles and pictures -> Ingame with the table's boot info; from the lobby and the two panels
    [Theory]
    [InlineData("classic_hall", "Classic Hall", "click ClassicRoom(Clone)")]
    [InlineData("private_room", "Blind Room", "click PrivateRoom(Clone)", "wait 1", "click PrivateNext", "wait 1", "click PrivateNext", "wait 1",
        "click PrivateNext", "wait 1", "click PrivateStart")]
    public void JoinSeatsThePlayersAndShowsTheTable(string room, string heading, params string[] commands)
    {
        Play.ToMenu("Tester");
        Play.Do(commands);
        Assert.Contains("\"room_name\":\"" + room + "\"", Play.Until("server: <- zae03"));
        Play.Until("scene: Ingame");
        // Ravi's picture is fetched from the web, as his pic is a URL.
        Got("pic/2002.png");
        Play.UntilShown("TableInfo(Clone)/BootAmountHolder/BootAmount \"100\"");
        Play.Shows("TableInfo(Clone)/HeadingHolder/Heading \"" + heading + "\"");
        Play.Shows(Seat(1, "playerName", "Ravi"));
        Play.Shows(Seat(2, "playerName", "Tester"));
        Play.Shows(Seat(3, "playerName", "Vikram"));
        Play.Shows(Seat(2, "wallet", "50000"));
        Play.NoException();
    }

    // 2: boot into the pot, dealer, cards dealt, the others' chaal and see at their seats, the user's timer runs out, a pack
    [Fact]
    public void RoundDealsTurnsAndShowsOthersMoves()
    {
        ToTurn();
        Play.Frames(100);
        // The wallet is 50000 minus the boot of 100. The pot is 3 × 100 boot plus Vikram's blind
        // 50 plus Ravi's seen 100, which makes 450.
        Play.Shows(Seat(2, "wallet", "49900"));
        Play.Shows("Pot/PotValue \"450\"");
        Assert.Equal(1, Room.DealerSit);
        Assert.Equal(3, IngameController.GetInstance().cardHandManager.playerHands[2].GetLoadedCardCount());
        Play.Shows(Seat(3, "wallet", "50"));
        Play.Shows(Seat(3, "CardStatusText", "Blind"));
        Play.Shows(Seat(1, "wallet", "100"));
        Play.Shows(Seat(1, "CardStatusText", "Seen"));
        Play.Shows("Footer/See [button]");
        // The user's timer runs out, and the game sends the pack itself.
        Play.Until("server: <- rae08");
        Assert.True(Room.GetSitData(2).isFolded);
        Play.Until("{\"user_id\":\"2003\"}");
        Play.UntilShown(Seat(3, "CardStatusText", "Packed"));
        Play.NoException();
    }

    // 3: see, raise and lower, a raised chaal: HUD, cards, wallet, pot and the server's requests
    [Fact]
    public void UserSeesRaisesAndChaals()
    {
        ToTurn();
        Play.Shows("Chaal/Label \"Blind\"");
        Play.Shows("Chaal/Amount \"50\"");
        Play.Do("click Increase");
        // Increase doubles the blind 50 to 100, and Decrease halves it back.
        Play.Shows("Chaal/Amount \"100\"");
        Play.Do("click Decrease");
        Play.Shows("Chaal/Amount \"50\"");
        Play.Do("click See");
        Play.Until("server: <- rae09");
        Play.UntilShown("playerHands2/Card_0/Face \"AH\"");
        Play.Shows("playerHands2/Card_2/Face \"7D\"");
        Play.Shows("Chaal/Label \"Chaal\"");
        // Once seen, the user pays the whole chaal of 100 instead of half.
        Play.Shows("Chaal/Amount \"100\"");
        Play.Do("click Increase", "click Chaal");
        Play.Until("server: <- rae07 {\"raise\":1}");
        Play.Shows("Pot/PotChip(Clone)/AmountHolder/Amount \"200\"");
        // After Increase the chaal is 200, so the wallet goes from 49900 to 49700.
        Play.Shows(Seat(2, "wallet", "49700"));
        Play.NoException();
    }

    // 4: the user accepts Vikram's side show, then asks the show with two left (rae15); Ravi, who has seen his cards, wins (rae25)
    [Fact]
    public void ShowWithTwoLeftPaysTheWinner()
    {
        // The script's winner record becomes Ravi's (2002) instead of the user's (1001).
        ToTurn(Table("\"id\": \"1001\", \"chips\": 50550, \"level\": 4, \"xp\": 310", "\"id\": \"2002\", \"chips\": 42850, \"level\": 5, \"xp\": 310"));
        Play.Do("click Chaal");
        Play.Until("\"aevt\":\"rae14\"");
        Play.Do("click Accept");
        Play.Until("server: <- rae34 {\"response\":1}");
        Play.Until("\"cur_turn\":3");
        // The 0.2 s wait gives 10 frames for the HUD to change after See.
        Play.Do("click See", "wait 0.2");
        Play.Shows("SideShow/Label \"Show\"");
        Play.Do("click SideShow");
        Play.Until("server: <- rae15");
        Play.UntilShown("ShowText/Caption \"Show\"");
        Play.Until("RAE25");
        Play.UntilShown("Seat1/WinAnimation/Caption \"Winner\"");
        // The wallet shows Ravi's new chip count from the rae25 user_info.
        Play.UntilShown(Seat(1, "wallet", "800"));
        Assert.Equal(3, Revealed(1));
        Play.NoException();
    }

    // 5: the user asks Ravi (rae14), wins (rae34); Vikram asks the user, who declines (rae34 0), the server refuses (rae38)
    [Fact]
    public void SideShowAskedAndDeclined()
    {
        // Only the script's rae34 with won 3 and lost 4 becomes a rae38. That is the response that
        // follows the user's decline.
        ToTurn(Table("\"aevt\": \"rae34\", \"data\": {\"won\": 3, \"lost\": 4}", "\"aevt\": \"rae38\", \"data\": {}"));
        Play.Do("click See", "wait 0.2");
        Play.Shows("SideShow/Label \"Side Show\"");
        Play.Do("click SideShow");
        Play.Until("server: <- rae14");
        Play.Until("\"aevt\":\"rae14\"");
        Play.Frames(10);
        Play.Shows("SideShow/playerName1Holder/playerName1 \"Ravi\"");
        // Server seat 3 (the user) won against seat 2 (Ravi), so Ravi shows as packed at client
        // seat 1.
        Play.Until("\"won\":3,\"lost\":2");
        Play.Frames(200);
        Play.Shows(Seat(1, "CardStatusText", "Packed"));
        Play.Until("\"cur_turn\":3");
        Play.Do("click Chaal");
        Play.Until("\"aevt\":\"rae14\"");
        Play.Frames(10);
        Play.Shows("SideShow/playerName3Holder/playerName3 \"Vikram\"");
        Play.Do("click Decline");
        Play.Until("server: <- rae34 {\"response\":0}");
        Play.Until("\"aevt\":\"rae38\"");
        Assert.Equal("SideShowDenied", IngameController.GetInstance().sideShow.RequestFeedback.sprite.name);
        Play.NoException();
    }

    // 6: a chat line (rae16) in the bubble and the list, a gift to Ravi (rae39) and to all (rae40: one gift each, two paid), a tip (rae42), Ravi's profile
    [Fact]
    public void ChatGiftsTipAndProfile()
    {
        ToTurn(Table(LongTurns));
        Play.Do("click ChatButton", "click Line1");
        Play.Until("server: <- rae16 {\"message\":\"Good luck!\"}");
        Play.UntilShown("Seat1/speechBubbleHolder/speechBubble/SpeechTextHolder/SpeechText \"Good luck!\"");
        Play.Do("click ChatButton");
        Play.Shows("ChatRow(Clone)/goNameHolder/goName \"Tester\"");
        Play.Shows("ChatRow(Clone)/goNameHolder/goName \"Ravi\"");
        Play.Do("click ChatClose", "click Gift1", "click Sticker2", "click SendGift");
        string gift = Play.Until("server: <- rae39 ");
        Assert.Contains("\"gift_id\":3", gift);
        Assert.Contains("\"to_user\":\"2002\"", gift);
        // A gift costs 500 here: 49900 − 500 = 49400. Sending to all pays for the two others, so
        // 49400 − 2 × 500 = 48400.
        Play.UntilShown(Seat(2, "wallet", "49400"));
        Play.Do("click Gift3", "click SendGiftAll");
        Play.Until("server: <- rae40 {\"gift_id\":3}");
        Play.UntilShown(Seat(2, "wallet", "48400"));
        Play.Frames(150);
        // The gift icons go to the two other seats, not to the user's seat 2.
        Assert.Equal("Gift_Drink", GiftIcon(1));
        Assert.Equal("Gift_Drink", GiftIcon(3));
        Play.Do("click TipDealer");
        Play.Until("\"aevt\":\"rae42\"");
        Play.UntilShown("dealerSpeechBubble/SpeechTextHolder/SpeechText \"Thanks Tester\"");
        // The tip costs 100: 48400 − 100 = 48300.
        Play.Shows(Seat(2, "wallet", "48300"));
        Play.Do("click Player1", "wait 1");
        Play.Shows("Profile(Clone)/NameHolder/Name \"Ravi\"");
        Play.Do("click ProfileMessage", "wait 1");
        Play.Shows("Chat/Line1 [button]");
        // ProfileMessage closes the profile and opens the chat.
        Assert.DoesNotContain(Play.Screen(), l => l.Contains("Profile(Clone)"));
        Play.NoException();
    }

    // 7: rules, table info, store, invite (a guest is offered the login), stand up and sit again (rae35, rae27),
    // switch table (rae11, Reload, zae03: the old table's pending round ends with it), exit to the lobby
    [Fact]
    public void IngameMenu()
    {
        string sat = "{\"aevt\": \"rae27\", \"data\": {\"seat_id\": \"$new_seat\"}}";
        // After the sit, the script waits 600 s before rae06, so that event is still pending when
        // the table is switched.
        ToTurn(Table(LongTurns[0], LongTurns[1], sat, sat + ", {\"delay\": 600, \"aevt\": \"rae06\", \"data\": {}}"));
        Play.Do("click MenuButton", "wait 1", "click Rules", "wait 1");
        Play.Shows("RulePanel/RulesClose [button]");
        Play.Do("click RulesClose", "click TableInfoButton", "wait 0.5");
        Play.Shows("TableInfo(Clone)/HeadingHolder/Heading \"Classic Hall\"");
        Play.Do("click OkButton", "wait 1", "click MenuButton", "wait 1", "click StoreButton");
        Play.UntilShown("ContentHeader \"1M\"");
        Play.Do("click StoreClose", "wait 2", "click InviteButton", "wait 1");
        Play.Shows("FbLogIn/FbLogInButton/Label \"Login with Facebook\"");
        Play.Do("click FbLogInClose", "wait 1", "click MenuButton", "wait 1", "click Standup");
        Play.Until("server: <- rae35");
        Play.Do("wait 2");
        Play.Shows("Empty2/SitArrow2 [button]");
        Play.Do("click SitArrow4");
        // Client seat 4 is server seat 5 while the user is at server seat 3. After rae27 the
        // rotation brings the user back to client seat 2.
        Play.Until("server: <- rae27 {\"new_seat\":5}");
        Play.Until("\"aevt\":\"rae27\"");
        Play.UntilShown(Seat(2, "playerName", "Tester"));
        Assert.DoesNotContain(Play.Screen(), l => l.Contains("SitArrow"));
        Play.Do("click MenuButton", "wait 1", "click SwitchTable");
        Play.Until("scene: Reload");
        Play.Until("server: <- zae03");
        // Got is used because this line may come before the zae03 line that Until has already
        // passed.
        Got("rae11 {\"switch_table\":1}");
        Play.Until("scene: Ingame");
        Play.Do("wait 1", "click MenuButton", "wait 1", "click ExitToLobby");
        Play.Until("scene: Menu");
        Got("rae11 {\"switch_table\":0}");
        Play.NoException();
    }

    // 8: Meera joins (rae36), Vikram stands up (rae35), Meera leaves (rae11)
    [Fact]
    public void PlayersJoiningAndLeavingUpdateTheSeats()
    {
        // Meera sits at server seat 5, which is client seat 4. The round then waits 600 s, so only
        // these three events follow the join.
        Join(Table("{\"delay\": 3, \"aevt\": \"rae29\"",
            "{\"delay\": 1, \"aevt\": \"rae36\", \"data\": {\"usr_data\": {\"id\": \"2004\", \"chips\": 76000, \"seat_id\": 5, \"card_status\": 0, \"xp\": 900, \"level\": 8}}},"
            + "{\"delay\": 1, \"aevt\": \"rae35\", \"data\": {\"user_id\": \"2003\"}},"
            + "{\"delay\": 1, \"aevt\": \"rae11\", \"data\": {\"id\": \"2004\"}},"
            + "{\"delay\": 600, \"aevt\": \"rae29\""));
        // A newcomer's profile is asked for by its id.
        Play.Until("server: <- rae13 {\"uid\":\"2004\"}");
        Play.UntilShown(Seat(4, "playerName", "Meera"));
        Play.Until("\"aevt\":\"rae35\"");
        Play.Frames(10);
        Assert.DoesNotContain(Play.Screen(), l => l.Contains("Vikram"));
        Play.Shows(Seat(4, "playerName", "Meera"));
        Play.Until("\"aevt\":\"rae11\"");
        Play.Frames(10);
        Assert.DoesNotContain(Play.Screen(), l => l.Contains("Meera"));
        Play.Shows(Seat(1, "playerName", "Ravi"));
        Play.NoException();
    }

    // 9: the server closes the connection: the reconnect panel; reconnect logs in again and the Reconnect scene rejoins;
    // when it is lost again, quit goes to the lobby
    [Fact]
    public void ConnectionLostReconnectsOrQuits()
    {
        // A close 1 s into the script comes before the round starts.
        Join(Table("{\"delay\": 3, \"aevt\": \"rae29\"", "{\"delay\": 1, \"close\": true}, {\"delay\": 3, \"aevt\": \"rae29\""));
        Play.Until("server: -> close");
        Play.UntilShown("ConnectionLost/Message \"Connection lost\"");
        Play.Do("click Reconnect");
        Play.Until("server: <- login");
        Play.Until("scene: Reconnect");
        Play.Until("server: <- zae03");
        Play.Until("scene: Ingame");
        Play.Until("server: -> close");
        Play.UntilShown("ConnectionLost/Message \"Connection lost\"");
        Play.Do("click Quit");
        Play.Until("scene: Menu");
        Play.NoException();
    }

    // a refused join logs in again and rejoins through the Reconnect scene; sends while disconnected connect again
    // with one set of handlers
    [Fact]
    public void JoinErrorAndSendsWhileDisconnectedConnectAgain()
    {
        Join();
        SFSEvent.onJoinRoomError("no such room");
        Play.Until("server: <- login");
        Play.Until("scene: Reconnect");
        Play.Until("server: <- zae03");
        Play.Until("scene: Ingame");
        Play.Do("wait 1");
        SFServerHelper.GetInstance().EndConnection();
        // Both sends fail while disconnected, yet only one login follows.
        Assert.False(SFServerHelper.GetInstance().SendExtMsg("rae17", new System.Collections.Hashtable()));
        Assert.False(SFServerHelper.GetInstance().SendExtMsg("rae17", new System.Collections.Hashtable()));
        Play.Until("server: <- login");
        Play.Frames(50);
        // Reconnecting must not register the response handler a second time.
        Assert.Single(SFSEvent.onExtensionResponse.GetInvocationList());
        Play.NoException();
    }

    // a seat's picture comes from Facebook for a Facebook id (here Ravi's), from the web for a URL, and reaches the
    // player's seat when the user sat elsewhere while it was loading
    [Fact]
    public void PicturesReachTheirPlayersSeats()
    {
        // With the script's own rae27 held back, the test sends the user's sit itself.
        string data = Table(NoRound[0], NoRound[1], "{\"aevt\": \"rae27\"", "{\"delay\": 600, \"aevt\": \"rae27\"");
        string players = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "players.json"));
        // Ravi's pic becomes a Facebook id instead of a URL.
        File.WriteAllText(Path.Combine(data, "players.json"), players.Replace("http://cardgame-server.example/pic/2002.png", "10001"));
        Play.ToMenu("Dev", null, true);
        Host.Server.DataDir = data;
        Play.Do("click ClassicRoom(Clone)");
        Play.Until("scene: Ingame");
        Got("pic/2003.png");
        Play.UntilShown(Seat(1, "playerName", "Ravi"));
        Play.Frames(20);
        Assert.NotNull(Room.GetSitData(1).profilePic);
        Play.Do("click MenuButton", "wait 1", "click Standup");
        Play.Until("server: <- rae35");
        Play.Do("wait 2", "click SitArrow4");
        Play.Until("server: <- rae27");
        // Meera takes server seat 1 while the user is standing. Once the user sits at server seat
        // 5 (client 2), server seat 1 becomes client seat 3, and her picture must follow her
        // there.
        Event("rae36", "{'usr_data':{'id':'2004','chips':76000,'seat_id':1,'card_status':0,'xp':900,'level':8}}");
        Event("rae13", "{'id':'2004','net_id':'g2004','name':'Meera','chips':76000,'xp':900,'level':8,'pic':'http://cardgame-server.example/pic/2004.png'}");
        Event("rae27", "{'seat_id':'5'}");
        Got("pic/2004.png");
        Play.Frames(20);
        Assert.Equal(3, Room.GetSitIndex("2004"));
        Assert.NotNull(Room.GetSitData(3).profilePic);
        Play.NoException();
    }

    // server seats (1-based) rotate so that the user sits at client seat 2, even when the user comes last in rae21;
    // a newcomer and the turns rotate the same way; no turn is -1; the first server seat can have the turn and the dealer
    [Fact]
    public void SeatsAndTurnsRotateAroundTheUser()
    {
        // The edits put the user (1001) last in rae21, at server seat 1, and give server seat 1
        // both the turn and the dealer.
        Join(Table(NoRound[0], NoRound[1], "\"cur_turn\": 0, \"time_left\": 0, \"dealer_seat\": 0", "\"cur_turn\": 1, \"time_left\": 600, \"dealer_seat\": 1",
            "\"0\": {\"id\": \"1001\", \"seat_id\": 3", "\"0\": {\"id\": \"2002\", \"seat_id\": 5",
            "\"1\": {\"id\": \"2002\", \"seat_id\": 2", "\"1\": {\"id\": \"2003\", \"seat_id\": 2",
            "\"2\": {\"id\": \"2003\", \"seat_id\": 4", "\"2\": {\"id\": \"1001\", \"seat_id\": 1"));
        Play.UntilShown(Seat(2, "playerName", "Tester"));
        Play.Shows(Seat(1, "playerName", "Ravi"));
        Play.Shows(Seat(3, "playerName", "Vikram"));
        // As these asserts bear out, client = (server − user's server seat + 2) mod 5. With the
        // user at 1, Ravi's 5 maps to 1, Vikram's 2 to 3, and seat 1 to 2.
        Assert.Equal(2, Room.CurTurnSit);
        Assert.Equal(2, Room.DealerSit);
        Event("rae36", "{'usr_data':{'id':'2004','chips':76000,'seat_id':4,'card_status':0,'xp':900,'level':8}}");
        // Server seat 4 maps to (4 − 1 + 2) mod 5 = 0.
        Play.UntilShown(Seat(0, "playerName", "Meera"));
        Event("rae32", "{'cur_turn':5,'curr_chaal':100,'time_left':20,'usr_round_count':1}");
        Assert.Equal(1, Room.CurTurnSit);
        Event("rae32", "{'cur_turn':1,'curr_chaal':100,'time_left':20,'usr_round_count':1}");
        Assert.Equal(2, Room.CurTurnSit);
        // The previous turn's client seat is kept.
        Assert.Equal(1, Room.lastTurnSitId);
        Event("rae32", "{'cur_turn':4,'curr_chaal':100,'time_left':20,'usr_round_count':1}");
        Assert.Equal(0, Room.CurTurnSit);
        Event("rae32", "{'cur_turn':0,'curr_chaal':100,'time_left':20,'usr_round_count':1}");
        // cur_turn 0 is no seat and maps to -1, not through the rotation.
        Assert.Equal(-1, Room.CurTurnSit);
        Play.NoException();
    }

    // the script's seats, the round fed by the test: boot 100 (wallet 49900), the user blind with AH AS 7D
    static void Round()
    {
        Join(Table(NoRound));
        Play.UntilShown(Seat(3, "playerName", "Vikram"));
        // round_info and cur_turn use server seats, so cur_turn 4 is Vikram's.
        Event("rae29", "{'cur_turn':4,'dealer_seat':2,'time_left':20,'curr_chaal':100,'pot_value':300,'round_info':{'2':1,'3':1,'4':1}}");
        Event("rae30", "{'myCrdData':{'card_0':{'card_sym':'H','card_val':'A'},'card_1':{'card_sym':'S','card_val':'A'},'card_2':{'card_sym':'D','card_val':'7'}}}");
        // 300 frames let the deal finish before the user's turn.
        Play.Frames(300);
    }

    static void UserTurn(int chaal)
    {
        Play.Frames(50);
        // cur_turn 3 is the user's server seat.
        Event("rae32", "{'cur_turn':3,'curr_chaal':" + chaal + ",'time_left':20,'usr_round_count':1}");
        Play.Frames(20);
    }

    // blind pays half the chaal, seen the whole, a raise doubles (up to the chaal limit); a pot over a crore shows in crores;
    // more than the wallet opens the low-chips popup instead, whose yes opens the store
    [Fact]
    public void ChaalAmount()
    {
        Round();
        UserTurn(100);
        Play.Shows("Chaal/Label \"Blind\"");
        Play.Shows("Chaal/Amount \"50\"");
        Play.Do("click Chaal");
        Play.Until("server: <- rae07 {\"raise\":0}");
        // A blind chaal of 100 costs half: 49900 − 50 = 49850.
        Play.Shows(Seat(2, "wallet", "49850"));

        UserTurn(100);
        Play.Do("click Increase", "click Chaal");
        Play.Until("server: <- rae07 {\"raise\":1}");
        // A raised blind pays 100: 49850 − 100 = 49750.
        Play.Shows(Seat(2, "wallet", "49750"));

        UserTurn(100);
        Play.Do("click See", "wait 0.2");
        Play.Shows("Chaal/Label \"Chaal\"");
        Play.Shows("Chaal/Amount \"100\"");
        Play.Do("click Increase", "click Chaal");
        Play.Until("server: <- rae07 {\"raise\":1}");
        // Seen and raised, the user pays 200: 49750 − 200 = 49550.
        Play.Shows(Seat(2, "wallet", "49550"));

        Event("rae07", "{'chaal_user':'2002','curr_chaal':100,'pot_value':10050000,'raise':0,'chaal_xp':1}");
        Play.Frames(100);
        // One crore is 10,000,000, so 10,050,000 shows as 1.00 Cr.
        Play.Shows("Pot/PotValue \"1.00 Cr\"");

        UserTurn(8000);
        Play.Do("click Increase");
        // The result is 12800, not 16000, because the raise stops at the chaal limit.
        Play.Shows("Chaal/Amount \"12800\"");

        UserTurn(60000);
        // A chaal of 60000 is more than the wallet of 49550.
        Play.Shows("LowChips/Message");
        Play.Do("click LowChipsNo", "click Chaal", "wait 0.5");
        Play.Shows("LowChips/Message");
        // Chaal with too few chips sends nothing, so the wallet stays 49550.
        Play.Shows(Seat(2, "wallet", "49550"));
        Play.Do("click LowChipsYes");
        Play.UntilShown("ContentHeader \"1M\"");
        Play.NoException();
    }

    // the pot goes to the seat of the winner the server names: after a show the hands left are revealed;
    // when all others packed, none is; a user who wins to a new level is told so; a win while the game is not in front shows no effect
    [Fact]
    public void PotGoesToTheWinner()
    {
        Round();
        Event("rae08", "{'user_id':'2003'}");
        Event("rae25", "{'user_info':{'id':'2002','chips':42200,'level':5,'xp':305},'win_xp':5,'chips_won':300,'active_cards':{"
            + "'2':{'card_0':{'card_sym':'C','card_val':'K'},'card_1':{'card_sym':'D','card_val':'10'},'card_2':{'card_sym':'S','card_val':'4'}},"
            + "'3':{'card_0':{'card_sym':'H','card_val':'A'},'card_1':{'card_sym':'S','card_val':'A'},'card_2':{'card_sym':'D','card_val':'7'}}}}");
        Play.UntilShown("Seat1/WinAnimation/Caption \"Winner\"");
        Play.UntilShown(Seat(1, "wallet", "300"));
        Assert.Equal(0, Room.pot_value);
        Assert.Equal(42200, Room.GetSitData(1).chip_count);
        Assert.Equal(3, Revealed(1));
        // Only hands in active_cards are revealed. Server seat 4 (Vikram) packed and is absent, so
        // his seat shows none.
        Assert.Equal(0, Revealed(3));
        // The user lost, so the user's wallet keeps the boot-only 49900.
        Play.Shows(Seat(2, "wallet", "49900"));

        Event("rae06", "{}");
        Event("rae29", "{'cur_turn':3,'dealer_seat':3,'time_left':20,'curr_chaal':100,'pot_value':300,'round_info':{'2':1,'3':1,'4':1}}");
        Play.Frames(300);
        UserTurn(100);
        Play.Do("click Pack");
        Play.Until("server: <- rae08");
        Event("rae08", "{'user_id':'2002'}");
        Event("rae25", "{'user_info':{'id':'2003','chips':18700,'level':2,'xp':65},'win_xp':5,'chips_won':300,'active_cards':{}}");
        Play.UntilShown("Seat3/WinAnimation/Caption \"Winner\"");
        Play.UntilShown(Seat(3, "wallet", "300"));
        // With empty active_cards, no hand is revealed, even the winner's.
        Assert.Equal(0, Revealed(3));

        Event("rae06", "{}");
        Event("rae29", "{'cur_turn':4,'dealer_seat':4,'time_left':20,'curr_chaal':100,'pot_value':300,'round_info':{'2':1,'3':1,'4':1}}");
        Play.Frames(300);
        Event("rae08", "{'user_id':'2002'}");
        Event("rae08", "{'user_id':'2003'}");
        Event("rae25", "{'user_info':{'id':'1001','chips':50200,'level':4,'xp':310},'win_xp':5,'chips_won':300,'active_cards':{}}");
        Play.UntilShown("Seat2/WinAnimation/Caption \"Winner\"");
        Play.Shows("LevelUp/LevelNoHolder/LevelNo \"4\"");

        // This lets the earlier win's animation end, so the assert below sees only the effect of
        // the last rae25.
        Play.Frames(500);
        SFServerHelper.GetInstance().isInFront = false;
        Event("rae25", "{'user_info':{'id':'2002','chips':42500,'level':5,'xp':310},'win_xp':5,'chips_won':300,'active_cards':{}}");
        Play.Frames(50);
        Assert.False(IngameController.GetInstance().winAnimObject.gameObject.activeSelf);
        Play.NoException();
    }
}
