/*
 * Plays the Menu scene through Play's text commands and checks what the lobby shows and sends.
 * Each test enters with Play.ToMenu, on default data or on a folder from UserGet. It then feeds
 * commands such as "click Name", "click Name 2", "wait 1" and "key escape". Shows, UntilShown and
 * the Hidden helper look for text in the screen dump, Until and the Sent helper read the output
 * log, and Host.Find and GameData reach objects directly. Every test ends with Play.NoException.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The lobby's jobs (Menu scene), as a person runs them from the lobby, then the rules they rest on.
public class LobbyTests
{
    // the default User.get with pieces of text replaced (from, to, from, to ...)
    static string UserGet(params string[] fromTo)
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "amf", "User.get.json"));
        // An odd argument count leaves the last piece without a partner and throws
        // IndexOutOfRangeException.
        for (int i = 0; i < fromTo.Length; i += 2)
        {
            // A piece the file no longer holds fails here rather than leaving the data silently
            // unchanged; Replace then swaps every occurrence.
            Assert.Contains(fromTo[i], json);
            json = json.Replace(fromTo[i], fromTo[i + 1]);
        }
        // The result is used as a data folder: ToMenu takes it, and the failing-spin test writes
        // another answer file into it.
        return Play.Data(Path.Combine("amf", "User.get.json"), json);
    }

    // the next output line with the request holds the part
    static void Sent(string request, string part)
    {
        // The whole line becomes the failure message when the part is missing.
        string line = Play.Until(request);
        Assert.True(line.Contains(part), line);
    }

    static void Hidden(string text)
    {
        // Substring match on each current screen line, so "Profile/" rules out every line of the
        // profile panel.
        Assert.DoesNotContain(Play.Screen(), l => l.Contains(text));
    }

    static float HintY()
    {
        // Tests read -230 while the first hint shows and -2000 once the profile has been opened.
        return Host.Find("FTUEPopUpManager").transform.localPosition.y;
    }

    [Fact]
    public void LobbyShowsRoomsHeaderAndFirstHint()
    {
        Play.ToMenu();
        foreach (string room in new[] { "Classic", "JokersClub", "JoHukum", "Blind", "Private", "Elite" })
        {
            Play.Shows("/" + room + "Room(Clone) [button]");
        }
        Play.Shows("Header/Name \"Dev\"");
        Play.Shows("Header/Level \"3\"");
        Play.Shows("Header/Chips \"50000\"");
        Play.Shows("XPBar/curValHolder/curVal \"120\"");
        Play.Shows("MsgText \"Experience Teen Patti");
        Assert.Equal("Profile_2", Host.Find("UpdateUserProfilePic").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // The 0 is decimal places: both sides round to whole numbers first, so -230.4 would also
        // pass.
        Assert.Equal(-230, HintY(), 0);
        Play.Do("click ProfileButton", "wait 1");
        Assert.Equal(-2000, HintY(), 0);
        Play.NoException();
    }

    [Fact]
    public void ProfileShowsTheUsersData()
    {
        Play.ToMenu();
        Play.Do("click ProfileButton", "wait 1");
        Play.Shows("Profile/NameHolder/Name \"Dev\"");
        Play.Shows("Profile/LevelHolder/Level \"3\"");
        Play.Shows("Profile/XPHolder/XP \"120\"");
        Play.Shows("Profile/CoinsHolder/Coins \"50000\"");
        Play.Shows("Profile/TotalWinCountHolder/TotalWinCount \"12\"");
        Play.Shows("Profile/TotalWinCoinsHolder/TotalWinCoins \"25000\"");
        Play.Do("click ProfileClose", "wait 1");
        // Fails if any line of the panel, not only its close button, remains.
        Hidden("Profile/");
        Play.NoException();
    }

    // the switches keep their state through a Facebook login; the Facebook button logs a guest in and a Facebook user out
    [Fact]
    public void SettingsSwitchesLinksAndFacebookButton()
    {
        Play.ToMenu();
        Play.Do("click OptionButton", "wait 1");
        Play.Shows("Music On\"");
        Play.Shows("FbButton/Label \"Login\"");
        Play.Shows("PlayerID \"Player ID : 1001\"");
        // The last three clicks each write an "open: " line, which the Sent calls below read in
        // click order.
        Play.Do("click Music", "click Sound", "click Vibration", "click RateUs", "click PrivacyPolicy", "click Support");
        Play.Shows("Music Off\"");
        Sent("open: ", "market://");
        Sent("open: ", "privacypolicy");
        // Decoded, %20 is a space, %28 and %29 brackets and %3A a colon: "App query from
        // Dev(UID:1001)", the header name and player ID.
        Sent("open: ", "subject=App%20query%20from%20Dev%28UID%3A1001%29");
        Play.Do("click FbButton");
        // Until and Sent match in order: LogIn scene, then login.php with type=fb, then Menu
        // again.
        Play.Until("scene: LogIn");
        Sent("server: <- login.php", "type=fb");
        Play.Until("scene: Menu");
        Play.Do("wait 0.5");
        Assert.Equal(-2000, HintY(), 0);
        Play.Do("click OptionButton", "wait 1");
        Play.Shows("Music Off\"");
        Play.Shows("Sound Off\"");
        Play.Shows("Vibration Off\"");
        Play.Shows("FbButton/Label \"Logout\"");
        Play.Do("click FbButton");
        Play.Until("server: <- User.updUsrFbLogout");
        Play.Until("scene: LogIn");
        Play.NoException();
    }

    // unpaid (the store stand-in's answer) and, in a test only, paid through Gstore.get
    [Fact]
    public void StoreListsPacksAndBuys()
    {
        Play.ToMenu();
        Play.Do("click AddCoinButton", "wait 3");
        // Counting catches a seventh pack as well as a missing one.
        Assert.Equal(6, Play.Screen().Count(l => l.Contains("StoreItem(Clone)/Chips \"")));
        Play.Do("click Price", "wait 0.3");
        Play.Shows("Toast/MessageHolder/Message \"Purchase Failed\"");
        Play.Shows("Toast/AmountHolder/Amount \"10K\"");
        // With payment on, the second pack's price goes through Gstore.get to the success toast.
        UnityEngine.Purchasing.UnityPurchasing.PayNextPurchaseForTest();
        Play.Do("click Price 2");
        Play.Until("server: <- Gstore.get");
        Play.UntilShown("\"You Purchased\"");
        Play.Shows("Toast/AmountHolder/Amount \"25K\"");
        Play.UntilShown("Header/Chips \"60000\"");
        Play.NoException();
    }

    // the countdown from bonus_time_left; at zero the collect button; collecting raises the chips and restarts it
    [Fact]
    public void HourlyBonusCountsDownAndCollects()
    {
        // 3 seconds left, so the timer starts at 0:00:0x and the collect button replaces it within
        // UntilShown's longer limit of 10.
        Play.ToMenu("Dev", UserGet("\"bonus_time_left\": 0", "\"bonus_time_left\": 3"));
        Play.Shows("LeftHanger/Timer \"0:00:0");
        Hidden("CollectBonus");
        Play.UntilShown("CollectBonus [button]", 10);
        Hidden("LeftHanger/Timer");
        Play.Do("click CollectBonus");
        Play.Until("server: <- Progress.rwdBonus");
        // Collecting takes the chips from 50000 to 51500, and the restarted countdown reads just
        // under four hours.
        Play.UntilShown("Header/Chips \"51500\"");
        Play.UntilShown("LeftHanger/Timer \"3:59:5");
        Hidden("CollectBonus");
        Play.NoException();
    }

    // a pause: minutes below zero borrow an hour; a clock past midnight still counts the time passed (23 h 30 min here)
    [Fact]
    public void HourlyBonusCountsAPauseAndMidnight()
    {
        Play.ToMenu("Dev", UserGet("\"bonus_time_left\": 0", "\"bonus_time_left\": 86550"));
        // 86550 seconds is 24:02:30; with the start 190 seconds back, 86550 - 190 = 86360 seconds,
        // which is 23:59:20.
        GameData.GetInstance().userMetaData.bonus_startTime = DateTime.Now.AddSeconds(-190);
        Play.Frames(60);
        Play.Shows("LeftHanger/Timer \"23:59:");
        GameData.GetInstance().userMetaData.bonus_startTime = DateTime.Now.AddMinutes(30);
        Play.Frames(60);
        Play.Shows("LeftHanger/Timer \"0:29:");
        Play.NoException();
    }

    // a free spin, then a paid one: the wheel stops at the known positions, the win and the chips show
    [Fact]
    public void WheelSpinsFreeThenForTickets()
    {
        Play.ToMenu();
        Play.Do("click WheelButton", "wait 1");
        Play.Shows("WinText \"Win Up to 50000 Chips!\"");
        Play.Shows("TicketsPerSpin \"3\"");
        Play.Shows("TicketLeft \"5\"");
        Play.Shows("Spin/Free \"Free Spin\"");
        Play.Do("click Spin");
        // The free spin wins 250 x 10 = 2500, so the chips go from 50000 to 52500.
        Sent("server: <- WheelSpin.spin", "{\"free_spin\":1}");
        Play.UntilShown("WinText \"Won: 250 x 10 = 2500 Chips!\"");
        Play.UntilShown("FreeSpinTimer \"Next free available in ");
        Play.UntilShown("Header/Chips \"52500\"");
        Play.Do("click Spin");
        // The paid spin takes the 3 tickets at once: 5 drops to 2 before the win text appears.
        Sent("server: <- WheelSpin.spin", "{\"free_spin\":0}");
        Play.Shows("TicketLeft \"2\"");
        Play.UntilShown("WinText \"Won: 500 x 2 = 1000 Chips!\"");
        Play.NoException();
    }

    // a paid spin the server refuses: the wheel stops, the tickets come back, no win
    [Fact]
    public void WheelGivesTheTicketsBackWhenTheSpinFails()
    {
        string data = UserGet("\"fspin_time_left\": 0", "\"fspin_time_left\": 3600");
        // This error object becomes the answer to the spin request in the same data folder.
        File.WriteAllText(Path.Combine(data, "amf", "WheelSpin.spin.json"), "{\"error\": {\"code\": 3, \"msg\": \"spin failed\"}}");
        Play.ToMenu("Dev", data);
        Play.Do("click WheelButton", "wait 1", "click Spin");
        Sent("server: <- WheelSpin.spin", "{\"free_spin\":0}");
        // UntilShown, since the count first drops by the 3 tickets a spin and returns only after
        // the error answer.
        Play.UntilShown("TicketLeft \"5\"");
        Play.Do("wait 5");
        Play.Shows("Wheel/Content/Spin [button]");
        Hidden("Won:");
        Play.NoException();
    }

    [Fact]
    public void WheelWarnsAndSendsNoSpinWithTooFewTickets()
    {
        // One pair spans three fields, so the file must hold them in exactly this order and
        // spacing: 2 tickets against 3 a spin, and no free spin for an hour.
        Play.ToMenu("Dev", UserGet("\"tickets\": 5, \"bonus_time_left\": 0, \"fspin_time_left\": 0", "\"tickets\": 2, \"bonus_time_left\": 0, \"fspin_time_left\": 3600"));
        Play.Do("click WheelButton", "wait 1", "click Spin", "wait 0.5");
        Play.Shows("TicketWarning/Content/Message \"Not enough tickets!\"");
        Play.Shows("Wheel/Content/Spin [button]");
        // Thread.Sleep waits wall-clock time, not game frames, before the log Snapshot is
        // searched.
        Thread.Sleep(300);
        Assert.DoesNotContain(Play.Snapshot(), l => l.Contains("WheelSpin.spin"));
        Play.NoException();
    }

    // a gift of Meera's with request id 9000N
    const string Gift = "{\"gift_id\": \"9000N\", \"gift_data\": \"{\\\"id\\\":\\\"9000N_10000\\\",\\\"from\\\":{\\\"id\\\":\\\"10002\\\",\\\"name\\\":\\\"Meera\\\"}}\"}, ";

    // a Facebook user: the invite tab, gifts to chosen and all friends, the messages tab, accepting one, then the last one, inviting
    [Fact]
    public void FriendsSendAndAcceptGifts()
    {
        // Replacing N, the only capital N in Gift, gives ids 90002 and 90003; the trailing comma
        // lets both go ahead of the default entries.
        Play.ToMenu("Dev", UserGet("\"gifts_info\": [", "\"gifts_info\": [" + Gift.Replace("N", "2") + Gift.Replace("N", "3")), true);
        Play.Do("click GiftsButton", "wait 2");
        Play.Shows("InviteItem(Clone)/NameHolder/Name \"Ravi\"");
        Play.Shows("InviteItem(Clone)/NameHolder/Name \"Meera\"");
        Hidden("\"Karan\"");
        Play.Do("click InviteItem(Clone)", "click InviteItem(Clone) 2", "click SendGift");
        Sent("server: <- Gifts.setUserCache", "{\"friends_id\":\"10002\"}");
        Play.Do("click SendGiftAll");
        Sent("server: <- Gifts.setUserCache", "{\"friends_id\":\"10001\"}");
        Play.Do("click MessageTabButton", "wait 1");
        Play.Shows("GiftItem(Clone)/NameHolder/Name \"Ravi\"");
        Play.Shows("GiftLimit \"Received 0 / 10 today\"");
        Play.Do("click Accept");
        Sent("server: <- Request.acceptReq", "\"req_id\":90002");
        Play.UntilShown("GiftLimit \"Received 1 / 10 today\"");
        // After 90002 is accepted, "Accept 2" reaches the default gift's 90001, leaving only
        // 90003; req_id goes as a number though gift_id was text.
        Play.Do("click Accept 2");
        Sent("server: <- Request.acceptReq", "\"req_id\":90001");
        Assert.Single(Play.Screen(), l => l.Contains("GiftItem(Clone)/NameHolder/Name \"Meera\""));
        Hidden("\"Ravi\"");
        Play.Do("click FriendsClose", "wait 2", "click InviteButton");
        Play.Until("invite_clicked_lobby");
        Play.NoException();
    }

    [Fact]
    public void AcceptAllStopsAtTheGiftLimit()
    {
        // Limit 2 over three gifts: ReceiveAll accepts the first two, 90002 and 90003, and the
        // default gift stays.
        Play.ToMenu("Dev", UserGet("\"gift_limit\": 10", "\"gift_limit\": 2", "\"gifts_info\": [", "\"gifts_info\": [" + Gift.Replace("N", "2") + Gift.Replace("N", "3")), true);
        Play.Do("click GiftsButton", "wait 2", "click MessageTabButton", "wait 1");
        Assert.Equal(3, Play.Screen().Count(l => l.Contains("GiftItem(Clone)/NameHolder/Name")));
        Play.Do("click ReceiveAll", "wait 0.5");
        Sent("server: <- Request.acceptAll", "\"req_ids\":\"90002,90003\"");
        Assert.Single(Play.Screen(), l => l.Contains("GiftItem(Clone)/NameHolder/Name"));
        Play.Shows("GiftItem(Clone)/NameHolder/Name \"Ravi\"");
        Play.NoException();
    }

    [Fact]
    public void GuestIsOfferedFacebookLogInInsteadOfFriends()
    {
        Play.ToMenu();
        Play.Do("click GiftsButton", "wait 2");
        Play.Shows("InviteFbLogIn [button]");
        Hidden("InviteItem(Clone)");
        Play.Do("click InviteFbLogIn");
        Play.Until("scene: LogIn");
        Sent("server: <- login.php", "type=fb");
        Play.Until("scene: Menu");
        Play.NoException();
    }

    // the private panel pages and cancels; the elite panel pages to its last mode and starts a game
    [Fact]
    public void PrivateAndEliteRoomsPageAndStart()
    {
        Play.ToMenu();
        Play.Do("click PrivateRoom(Clone)", "wait 0.5");
        Play.Shows("PrivateNext [button]");
        Play.Shows("PrivatePrevious [button off]");
        Play.Do("click PrivateNext", "wait 1", "click PrivateNext", "wait 1");
        // Both arrows are still active after two Next clicks, so the private panel has more than
        // three pages.
        Play.Shows("PrivateNext [button]");
        Play.Shows("PrivatePrevious [button]");
        Play.Do("click PrivatePrevious", "wait 1", "click PrivateCancel", "wait 0.5");
        Hidden("PrivateStart");
        Play.Do("click EliteRoom(Clone)", "wait 0.5", "click EliteNext", "wait 1", "click EliteNext", "wait 1");
        // Two Next clicks reach the elite panel's last page.
        Play.Shows("EliteNext [button off]");
        Play.Do("click EliteStart");
        Sent("server: <- zae03", "\"room_name\":\"elite_room\"");
        Play.Until("scene: Ingame");
        Play.UntilShown("Heading \"Blind Room\"");
        Play.NoException();
    }

    // the friends popup closes and gives the Gifts button back; the topmost popup closes first, then the exit dialog
    // opens and closes; quitting ends the player
    [Fact]
    public void BackKeyClosesPopupsThenAsksToExit()
    {
        Play.ToMenu();
        Play.Do("click GiftsButton", "wait 2", "key escape", "wait 2");
        Play.Shows("GiftsButton [button]");
        Play.Do("click OptionButton", "wait 0.5", "click ProfileButton", "wait 0.5");
        Play.Do("key escape", "wait 1");
        Hidden("SettingsClose");
        Play.Shows("ProfileClose");
        Play.Do("key escape", "wait 1");
        Hidden("ProfileClose");
        Play.Do("key escape", "wait 1");
        Play.Shows("\"Do you want to exit?\"");
        // Escape on the open exit dialog closes it without quitting; only ExitYes sets
        // Host.Quitting.
        Play.Do("key escape", "wait 1");
        Hidden("Do you want to exit?");
        Assert.False(Host.Quitting);
        Play.Do("key escape", "wait 1", "click ExitYes");
        Assert.True(Host.Quitting);
        Play.NoException();
    }
}
