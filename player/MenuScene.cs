/*
 * Builds the Menu scene in code on one root carrying MenuController, a Canvas and the header's
 * ProfileDataUpdater. Room buttons are prefabs handed to the controller, while the header, the
 * hourly bonus hanger and the loading panel sit in the scene. Most popups come from Popup,
 * inactive with a background, content panel and optional close button. The private and elite
 * panels are generic, and Modes sets their fields and binds their handlers by name through
 * reflection. allPopUpList collects the eight popups, and the root is activated last.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The Menu scene: the lobby (rooms, profile header, hourly bonus) and its popups, as MenuController and its panels use them.
public static class MenuScene
{
    public static void Build()
    {
        GameObject root = Scenes.Root("Menu");
        Transform t = root.transform;
        MenuController c = root.AddComponent<MenuController>();
        c.UiCanvas = root.AddComponent<Canvas>();
        ProfileDataUpdater header = root.AddComponent<ProfileDataUpdater>();
        c.autoScrollTime = 2f;

        c.menuParralax = Scenes.Add<ParralaxController>(t, "Parralax");
        // Two parallax layers paired by index with the ranges: Far moves over 100 and Near over
        // 200.
        c.menuParralax.ParralaxObjects = new[] { Scenes.Child(c.menuParralax.transform, "Far"), Scenes.Child(c.menuParralax.transform, "Near") };
        c.menuParralax.moveRangeList = new[] { 100f, 200f };
        c.menuParralax.RangeMultuplier = 1f;

        c.scrollView = Scenes.Add<ScrollRect>(t, "RoomList");
        c.scrollContent = (RectTransform)Scenes.Child(c.scrollView.transform, "Content").transform;
        c.scrollContent.sizeDelta = new Vector2(1080, 1920);
        // Rooms are prefabs, not scene objects, each with an Image, a Button and a label.
        c.lobbyIcon_Classic = Room("ClassicRoom", "Classic Hall");
        c.lobbyIcon_Joker = Room("JokersClubRoom", "Joker's Club");
        c.lobbyIcon_Johukum = Room("JoHukumRoom", "Jo Hukum");
        c.lobbyIcon_Blind = Room("BlindRoom", "Blind");
        c.lobbyIcon_Private = Room("PrivateRoom", "Private Room");
        c.lobbyIcon_Elite = Room("EliteRoom", "Elite Room");

        // the header: the user's name, level, xp bar, chips and tickets, and the lobby's buttons
        Transform top = Scenes.Child(t, "Header").transform;
        Scenes.Image(top, "Avatar").gameObject.AddComponent<UpdateUserProfilePic>();
        // Each of these lists holds a single Text.
        header.NameTextList = new[] { Scenes.Text(top, "Name") };
        header.LevelTextList = new[] { Scenes.Text(top, "Level") };
        header.ChipTextList = new[] { Scenes.Text(top, "Chips") };
        header.TicketTextList = new[] { Scenes.Text(top, "Tickets") };
        ProgressBar bar = Scenes.Add<ProgressBar>(top, "XPBar");
        bar.bar = bar.gameObject.AddComponent<Image>();
        Scenes.Fill(bar);
        // curVal is not assigned here, so Fill(bar) must set it before it is read.
        header.XPTextList = new[] { bar.curVal };
        Scenes.Button(top, "ProfileButton", c.OnProfileClick, "Profile");
        Scenes.Button(top, "OptionButton", c.OnOptionButton, "Settings");
        Scenes.Button(top, "AddCoinButton", c.OnAddCoinClick, "+");
        // The Gifts and Invite buttons are kept by the controller under addFrndButton and
        // AddFrndBtn.
        c.addFrndButton = Scenes.Button(top, "GiftsButton", c.OnAddFriendClick, "Gifts").gameObject;
        c.AddFrndBtn = Scenes.Button(top, "InviteButton", c.OnAddFriendButton, "Invite").gameObject;

        LeftHangerManager hanger = Scenes.Add<LeftHangerManager>(t, "LeftHanger");
        hanger.curMenuController = c;
        hanger.timerText = Scenes.Text(hanger.transform, "Timer");
        hanger.BonusAmount = Scenes.Text(hanger.transform, "BonusAmount");
        hanger.hrButton = Scenes.Button(hanger.transform, "CollectBonus", hanger.OnCullectHrBonus, "Collect").gameObject;
        Scenes.Button(hanger.transform, "WheelButton", hanger.OnPlaySpinButton, "Spin & Win");

        c.loadingScreen = Scenes.Add<LoadingPanelManager>(t, "LoadingPanel");
        Scenes.Fill(c.loadingScreen);

        // the popups, in the order the back key weighs them (the last open one closes first)
        c.privatePanel = Modes<PrivateModeConfigPanel>(t, "Private", c, "Classic", "Jo Hukum", "Joker's Club", "Blind");
        // Only the private panel gets a boot slider.
        Scenes.Fill(Scenes.Add<SliderPanel>(c.privatePanel.transform, "BootSlider"));
        c.elitePanel = Modes<EliteModePanel>(t, "Elite", c, "Classic", "Joker's Club", "Blind");
        c.profilePF = Profile(t);
        c.settingsManager = Settings(t);
        c.storeControllerObject = Store(t);
        hanger.wheelManager = Wheel(t);
        c.friendPopup = Friends(t, c);
        // With no close action, Exit gets no close button; its No button closes it through
        // OnClosePopUp.
        PopupTransform exit = Popup(t, "Exit", null);
        Scenes.Text(exit.ContentPanel.transform, "Message", "Do you want to exit?");
        Scenes.Button(exit.ContentPanel.transform, "ExitYes", c.OnAppQuit, "Yes");
        Scenes.Button(exit.ContentPanel.transform, "ExitNo", exit.OnClosePopUp, "No");
        c.ExitPopUp = exit.gameObject;
        c.allPopUpList = new[] { c.privatePanel.gameObject, c.elitePanel.gameObject, c.profilePF, c.settingsManager.gameObject,
            c.storeControllerObject.gameObject, hanger.wheelManager.gameObject, c.friendPopup.gameObject, c.ExitPopUp };

        Scenes.Fill(Scenes.Add<FTUEPopUpManager>(t, "FTUEPopUp"));
        root.SetActive(true);
    }

    static GameObject Room(string name, string label)
    {
        GameObject g = Scenes.Prefab(name);
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        Scenes.Text(g.transform, "Label", label);
        return g;
    }

    // an inactive popup with its PopupTransform: a background, the content panel and a close button wired to close
    static PopupTransform Popup(Transform parent, string name, UnityAction close)
    {
        GameObject g = Scenes.Child(parent, name);
        g.SetActive(false);
        PopupTransform p = g.AddComponent<PopupTransform>();
        p.BgPatch = Scenes.Image(g.transform, "Bg");
        p.ContentPanel = Scenes.Child(g.transform, "Content");
        if (close != null)
        {
            // A click runs the given action and then the PopupTransform's own close.
            Button b = Scenes.Button(p.ContentPanel.transform, name + "Close", close, "Close");
            b.onClick.AddListener(p.OnClosePopUp);
        }
        return p;
    }

    // the private and elite panels: mode headers 500 apart, arrows, start and cancel; they hide themselves on Start
    static T Modes<T>(Transform parent, string name, MenuController c, params string[] modes) where T : MonoBehaviour
    {
        // T is generic, so its fields and handlers are reached by name through Set and On, and
        // every name used must exist on T.
        T panel = Scenes.Add<T>(parent, name);
        Transform p = panel.transform;
        Text[] headers = new Text[modes.Length];
        for (int i = 0; i < modes.Length; i++)
        {
            headers[i] = Scenes.Text(p, "Mode" + i, modes[i]);
            // Headers sit 500 apart on x: with four modes they are at 0, 500, 1000 and 1500.
            headers[i].transform.localPosition = new Vector3(500 * i, 0, 0);
        }
        Set(panel, "ModeHeaderList", headers);
        Set(panel, "controller", c);
        Set(panel, "NextArrow", Scenes.Button(p, name + "Next", On(panel, "OnNextMode"), ">"));
        Set(panel, "PreviousArrow", Scenes.Button(p, name + "Previous", On(panel, "OnPreviousMode"), "<"));
        Scenes.Button(p, name + "Start", On(panel, "OnStartGame"), "Play");
        Button cancel = Scenes.Button(p, name + "Cancel", On(panel, "OnCancel"), "Cancel");
        // Cancel calls OnCancel and also hides the panel.
        cancel.onClick.AddListener(() => panel.gameObject.SetActive(false));
        Scenes.Fill(panel);
        return panel;
    }

    static void Set(object target, string field, object value)
    {
        // GetField with no flags finds only public fields; a missing name returns null and throws
        // NullReferenceException here.
        target.GetType().GetField(field).SetValue(target, value);
    }

    static UnityAction On(object target, string method)
    {
        // The named instance method must take no arguments and return void, or CreateDelegate
        // throws.
        return (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, method);
    }

    static GameObject Profile(Transform parent)
    {
        ProfileDisplayManager m = null;
        // m is declared first so the close lambda can capture it, and it is assigned before any
        // click can run the lambda.
        PopupTransform p = Popup(parent, "Profile", () => m.OnCloseButton());
        m = p.gameObject.AddComponent<ProfileDisplayManager>();
        // The invite panel is a hidden child of the profile popup.
        m.invitePanelMenu = Scenes.Add<AddFriendsMenu>(p.transform, "InvitePanel");
        m.invitePanelMenu.gameObject.SetActive(false);
        Transform content = p.ContentPanel.transform;
        m.AddFriend = Scenes.Button(content, "ProfileAddFriend", m.OnAddFriend, "Add Friend").gameObject;
        m.SendGift = Scenes.Button(content, "ProfileSendGift", m.OnSendGift, "Send Gift").gameObject;
        m.Message = Scenes.Button(content, "ProfileMessage", m.OnMessage, "Message").gameObject;
        Scenes.Fill(m);
        return p.gameObject;
    }

    static SettingsPanelManager Settings(Transform parent)
    {
        SettingsPanelManager s = null;
        PopupTransform p = Popup(parent, "Settings", () => s.OnCloseButton());
        s = p.gameObject.AddComponent<SettingsPanelManager>();
        Transform content = p.ContentPanel.transform;
        // Six switches; Notification, Chat and Gifts only toggle and have no settings handler.
        s.allToggleSwitch = new[]
        {
            Switch(content, "Music", s.OnMusicOnOff), Switch(content, "Sound", s.OnSFXOnOff), Switch(content, "Notification", null),
            Switch(content, "Vibration", s.OnVibrationOnOff), Switch(content, "Chat", null), Switch(content, "Gifts", null)
        };
        s.FBButtonText = Scenes.Text(Scenes.Button(content, "FbButton", s.OnFBButton).transform, "Label");
        s.PlayerID = Scenes.Text(content, "PlayerID");
        Scenes.Button(content, "RateUs", s.OnRateUsClick, "Rate Us");
        Scenes.Button(content, "PrivacyPolicy", s.OnPrivacyPolicy, "Privacy Policy");
        Scenes.Button(content, "Support", s.OnSupport, "Support");
        return s;
    }

    static OnOffSwitch Switch(Transform parent, string name, UnityAction handler)
    {
        Button b = Scenes.Button(parent, name);
        OnOffSwitch s = b.gameObject.AddComponent<OnOffSwitch>();
        // Each switch shows an On and an Off text; a click toggles the switch first and then runs
        // the handler, if one is given.
        s.OnButton = Scenes.Text(b.transform, "On", name + " On").gameObject;
        s.OffButton = Scenes.Text(b.transform, "Off", name + " Off").gameObject;
        b.onClick.AddListener(s.OnClick);
        if (handler != null)
        {
            b.onClick.AddListener(handler);
        }
        return s;
    }

    static StoreController Store(Transform parent)
    {
        // No generic close here: StoreClose calls only OnCloseClick.
        PopupTransform p = Popup(parent, "Store", null);
        StoreController s = p.gameObject.AddComponent<StoreController>();
        Transform content = p.ContentPanel.transform;
        Scenes.Button(content, "StoreClose", s.OnCloseClick, "Close");
        s.Header = Scenes.Image(content, "Header");
        s.scrollRect = Scenes.Add<ScrollRect>(content, "Scroll");
        s.container = Scenes.Child(s.scrollRect.transform, "Items");
        s.toastObject = Scenes.Add<ToastPurchaseResult>(content, "Toast");
        Scenes.Fill(s.toastObject);

        // One prefab serves paid and free items, with Best and Popular tags, an icon, a chip
        // header and a price button.
        GameObject item = Scenes.Prefab("StoreItem");
        StoreContentManager m = item.AddComponent<StoreContentManager>();
        Transform tag = Scenes.Child(item.transform, "Tag").transform;
        m.TagBest = Scenes.Image(tag, "Best");
        m.TagPopular = Scenes.Image(tag, "Popular");
        m.ContentImage = Scenes.Image(item.transform, "Icon");
        m.ContentHeader = Scenes.Text(item.transform, "Chips");
        m.ContentButton = Scenes.Button(item.transform, "Price", m.OnBuyButton, "");
        s.ItemPF = s.ItemPF_Free = item;
        return s;
    }

    static WheelManager Wheel(Transform parent)
    {
        WheelManager w = null;
        PopupTransform p = Popup(parent, "Wheel", () => w.OnCloseClick());
        w = p.gameObject.AddComponent<WheelManager>();
        Transform content = p.ContentPanel.transform;
        w.OuterWheel = Scenes.Child(content, "OuterWheel");
        w.InnerWheel = Scenes.Child(content, "InnerWheel");
        // 18 slots per wheel at an AngularDivision of 20 cover 18 * 20 = 360.
        for (int i = 0; i < 18; i++)
        {
            Scenes.Text(w.OuterWheel.transform, "Slot" + i);
            Scenes.Text(w.InnerWheel.transform, "Slot" + i);
        }
        w.AngularDivision = 20f;
        w.WinText = Scenes.Text(content, "WinText");
        w.TicketToSpin = new[] { Scenes.Text(content, "TicketsPerSpin") };
        w.TicketLeft = Scenes.Text(content, "TicketLeft");
        w.timerText = Scenes.Text(content, "FreeSpinTimer");
        w.SpinButton = Scenes.Button(content, "Spin", w.OnSpinClick);
        w.SpinButtonFreeText = Scenes.Text(w.SpinButton.transform, "Free", "Free Spin").gameObject;
        w.SpinButtonPaidText = Scenes.Text(w.SpinButton.transform, "Paid", "Spin").gameObject;
        // A warning popup inside the wheel that closes itself after 1.5.
        w.Wrning = Popup(content, "TicketWarning", null);
        w.Wrning.AutoClose = true;
        w.Wrning.CloseDelay = 1.5f;
        Scenes.Text(w.Wrning.ContentPanel.transform, "Message", "Not enough tickets!");
        return w;
    }

    static AddFrndPopupManager Friends(Transform parent, MenuController c)
    {
        // Friends is not built by Popup: it starts hidden, its bars move between 300 and 540, and
        // its content starts at y 2400.
        AddFrndPopupManager f = Scenes.Add<AddFrndPopupManager>(parent, "Friends");
        f.gameObject.SetActive(false);
        Transform t = f.transform;
        f.LeftBar = Scenes.Image(t, "LeftBar").gameObject;
        f.RightBar = Scenes.Image(t, "RightBar").gameObject;
        f.BarOpenTime = f.DropDownTime = 0.5f;
        f.barPosHidden = 300;
        f.barPosFinal = 540;
        f.ContentPanel = (RectTransform)Scenes.Child(t, "Content").transform;
        f.ContentPanel.sizeDelta = new Vector2(1080, 1200);
        f.ContentPanel.localPosition = new Vector3(0, 2400, 0);
        Transform content = f.ContentPanel;
        Scenes.Button(content, "FriendsClose", c.OnAddFriendClose, "Close");
        Scenes.Button(content, "InviteTabButton", f.OnInviteTabClick, "Send Gifts");
        Scenes.Button(content, "MessageTabButton", f.OnMessageTabClick, "Messages");
        f.InviteTab = Scenes.Image(content, "InviteTab").gameObject;
        f.MessageTab = Scenes.Image(content, "MessageTab").gameObject;
        // The message tab and panel start hidden, so the invite side shows first.
        f.MessageTab.SetActive(false);

        InviteTabManager invite = Scenes.Add<InviteTabManager>(content, "InvitePanel");
        f.InvitePanel = invite.gameObject;
        invite.scrollRect = Scenes.Add<ScrollRect>(invite.transform, "InviteScroll");
        f.InviteScrollParent = invite.scrollRect.gameObject;
        invite.container = Scenes.Child(invite.scrollRect.transform, "Friends");
        invite.FBLogIn = FbLogIn(invite.transform, "InviteFbLogIn");
        invite.AddMoreFriends = Scenes.Button(invite.transform, "InviteMoreFriends", invite.OnAddMoreFriends, "Invite Friends").gameObject;
        Scenes.Button(invite.transform, "SendGift", invite.OnSendButton, "Send");
        Scenes.Button(invite.transform, "SendGiftAll", invite.OnSendAllButton, "Send All");
        GameObject item = Scenes.Prefab("InviteItem");
        InviteFrndItemManager friend = item.AddComponent<InviteFrndItemManager>();
        // Each friend item's click goes to its own InviteFrndItemManager.
        item.AddComponent<Button>().onClick.AddListener(friend.OnClick);
        Scenes.Fill(friend);
        // The tab and the popup keep the same prefab.
        invite.ItemPF = f.PF_InviteBlock = item;

        MessageTabManager messages = Scenes.Add<MessageTabManager>(content, "MessagePanel");
        f.MessagePanel = messages.gameObject;
        f.MessagePanel.SetActive(false);
        messages.scrollRect = Scenes.Add<ScrollRect>(messages.transform, "MessageScroll");
        f.MessageScrollParent = messages.scrollRect.gameObject;
        messages.container = Scenes.Child(messages.scrollRect.transform, "Gifts");
        messages.GiftLimitMsg = Scenes.Text(messages.transform, "GiftLimit");
        messages.FBLogIn = FbLogIn(messages.transform, "MessageFbLogIn");
        messages.AddMoreFriends = Scenes.Button(messages.transform, "MessageMoreFriends", messages.OnAddMoreFriends, "Invite Friends").gameObject;
        Scenes.Button(messages.transform, "ReceiveAll", messages.OnReceiveAllClick, "Accept All");
        item = Scenes.Prefab("GiftItem");
        GiftMassegeContent gift = item.AddComponent<GiftMassegeContent>();
        gift.btnContent = Scenes.Button(item.transform, "Accept", gift.OnButtonClick, "Accept");
        Scenes.Fill(gift);
        messages.ItemPF = f.PF_MessageBlock = item;
        return f;
    }

    static GameObject FbLogIn(Transform parent, string name)
    {
        Button b = Scenes.Button(parent, name, null, "Login with Facebook");
        // The button is built without a handler, and the FbLogInPop added to it then takes the
        // click.
        b.onClick.AddListener(b.gameObject.AddComponent<FbLogInPop>().OnFBButton);
        return b.gameObject;
    }
}
