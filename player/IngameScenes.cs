/*
 * Builds the Ingame scene in code: one world root carrying IngameController, plus a separate
 * Canvas root holding every seat, card, HUD button and panel that the controller and its managers
 * read, each button wired to its handler. Prefabs made here for stickers and cards are registered
 * with Engine under resource paths, and single prefabs such as the coin, profile and pot chip are
 * handed to many owners. Components usually get their fields set and then go through Scenes.Fill.
 * Some fields read afterwards, such as playerHands or StickerPosObj, are not assigned in this file
 * and must be set by then. Both roots are activated last.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The Ingame scene (the table: seats, cards, HUD and its panels, as IngameController and its managers use them), Reload and Reconnect.
public static class IngameScenes
{
    public static void BuildIngame()
    {
        GameObject root = Scenes.Root("Ingame");
        Transform t = root.transform;
        IngameController c = root.AddComponent<IngameController>();
        GameObject canvas = Scenes.Root("Canvas");
        Transform ui = canvas.transform;
        c.UiCanvas = canvas.AddComponent<Canvas>();

        // the stickers fly as copies of these resources and give their Image's sprite to the seat's gift icon
        foreach (StickerData._StickerItem s in StickerData.GetInstance().GetAllData())
        {
            GameObject g = Scenes.Prefab(s.ast_id);
            g.AddComponent<Image>().sprite = Resources.Load<Sprite>("Gift_Assets_Edited/" + s.ast_id);
            Engine.RegisterResource("Gift_Assets_Edited/" + s.ast_id + "_pf", g);
        }

        // the user's world cards (Resources), named by value and suit so that the screen shows them
        foreach (string v in new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" })
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject g = Scenes.Prefab("Card_" + i + "_" + v);
                Scenes.Text(g.transform, "Face", v + "SHDC"[i]);
                Engine.RegisterResource("Card_Edited/Templates_world/" + g.name, g);
            }
        }

        // the seats: world seat (SitManager), canvas seat (tap: profile) with its status and gift icon, empty seat with the sit arrow
        c.SitListWorld = new SitManager[5];
        c.SitListCavas = new GameObject[5];
        c.emptySitObjects = new EmptySitManager[5];
        c.GiftIconList = new Image[5];
        c.DealerIconPos = new Vector3[5];
        // The coin and profile prefabs are built once here and shared by all five seats.
        GameObject coin = Scenes.Prefab("Coin");
        coin.AddComponent<MeshRenderer>();
        GameObject profile = Scenes.Prefab("Profile");
        PopupTransform pp = profile.AddComponent<PopupTransform>();
        Scenes.Fill(pp);
        ProfileDisplayManager pm = profile.AddComponent<ProfileDisplayManager>();
        Transform pc = pp.ContentPanel.transform;
        Scenes.Button(pc, "ProfileClose", pp.OnClosePopUp, "Close");
        pm.SendGift = Scenes.Button(pc, "ProfileSendGift", pm.OnSendGift, "Send Gift").gameObject;
        pm.Message = Scenes.Button(pc, "ProfileMessage", pm.OnMessage, "Message").gameObject;
        pm.AddFriend = Scenes.Button(pc, "ProfileAddFriend", pm.OnAddFriend, "Add Friend").gameObject;
        Scenes.Fill(pm);
        // invitePanelMenu is not assigned here and must already be set by Scenes.Fill above; the
        // panel starts hidden.
        pm.invitePanelMenu.gameObject.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            // Each closure gets its own copy of i: the loop variable is shared, so without the
            // copy every seat button would pass 5.
            int seat = i;
            Button p = Scenes.Button(ui, "Player" + i, () => c.OnPlayerIconClicked(seat));
            c.SitListCavas[i] = p.gameObject;
            Scenes.Image(p.transform, "Status");
            c.GiftIconList[i] = Scenes.Button(p.transform, "Gift" + i, () => c.OnGiftClick(seat)).GetComponent<Image>();
            c.GiftIconList[i].sprite = Icon("Gift_Icon");
            SitManager s = c.SitListWorld[i] = Scenes.Add<SitManager>(t, "Seat" + i);
            // x = 300 * (i - 2) places the seats at -600, -300, 0, 300 and 600. Seat 2 is the
            // user's and sits low at y -500, the others at 300. The same point goes into
            // DealerIconPos, which places the stickers at the end.
            s.transform.localPosition = c.DealerIconPos[i] = new Vector3(300 * (i - 2), i == 2 ? -500 : 300, 0);
            s.isUserSit = i == 2;
            s.canvasSitObject = p.gameObject;
            s.CoinPF = coin;
            s.ProfilePF = profile;
            Scenes.Fill(s);
            SpinObject spin = Scenes.Add<SpinObject>(s.transform, "Spin");
            // The spin effect starts disabled and has no UI objects to drive.
            spin.UIObjects = new GameObject[0];
            spin.enabled = false;
            EmptySitManager e = c.emptySitObjects[i] = Scenes.Add<EmptySitManager>(ui, "Empty" + i);
            e.Arrow = Scenes.Button(e.transform, "SitArrow" + i, () => e.OnSitArrowClick(seat)).GetComponent<Image>();
            Scenes.Fill(e);
        }

        // cards: the user's hand in the world, the others' on the canvas
        CardHandManager hands = c.cardHandManager = Scenes.Add<CardHandManager>(ui, "Cards");
        // The card helper lives under the hand manager and is later shared with the rule panel.
        hands.cardDisplay = CardHelper(hands.transform);
        hands.CardBack = Scenes.Prefab("CardBack");
        hands.CardBackCanvas = Scenes.Prefab("CardBackUI");
        hands.DealerCardPos_W = hands.DealerCardPos_C = new Vector3(0, 300, 0);
        hands.InitialScale_W = hands.InitialScale_C = new Vector3(0.2f, 0.2f, 1);
        Scenes.Fill(hands);
        // Every hand, world or canvas, gets the same three-card layout; both lists must exist once
        // Fill has run.
        foreach (HandCardTransforms h in hands.playerHands.Concat(hands.playerHandsCanvas))
        {
            // Row(0, 40) puts the table cards at x -40, 0 and 40, and the outer two are turned 10
            // either way on z.
            h.TableCardPosition = Row(0, 40);
            h.TableHandRotation = new[] { new Vector3(0, 0, 10), Vector3.zero, new Vector3(0, 0, -10) };
            h.OpenHandPos = Row(-300, 150);
            h.RevealHandPosition = Row(-100, 60);
            h.RevealHandScale = new[] { Vector3.one, Vector3.one, Vector3.one };
            h.ScaleFactorOpen = 1;
            h.ScaleFactorTable = 0.5f;
        }
        // Hand 2 matches seat 2, the user's seat.
        hands.playerHands[2].isPlayerHand = true;

        // the HUD: footer (the user's turn), left and right sets, pot
        IngameHUDManager hud = c.ingameHUD = Scenes.Add<IngameHUDManager>(ui, "HUD");
        hud.gameObject.AddComponent<HUDUpdater>();
        Transform footer = (hud.FooterPanel = Scenes.Child(hud.transform, "Footer")).transform;
        hud.Btn_See = Scenes.Button(footer, "See", c.OnSeeCards, "See");
        Scenes.Button(footer, "Pack", c.OnPackButtonClick, "Pack");
        // Chaal and SideShow have no caption of their own; their Label and Amount texts are
        // separate children held by the HUD.
        Button chaal = Scenes.Button(footer, "Chaal", c.OnChaalButtonClick);
        hud.ChaalButtonText = Scenes.Text(chaal.transform, "Label");
        hud.ChaalAmountText = Scenes.Text(chaal.transform, "Amount");
        hud.Btn_Decrease = Scenes.Button(footer, "Decrease", c.OnChaalDecreaseClick, "-");
        hud.Btn_Increase = Scenes.Button(footer, "Increase", c.OnChaalIncreaseClick, "+");
        hud.Btn_SideShow = Scenes.Button(footer, "SideShow", c.OnSideShowButtonClick);
        hud.SShowText = Scenes.Text(hud.Btn_SideShow.transform, "Label");
        hud.SShowText.gameObject.AddComponent<Shadow>();
        hud.SSAmountText = Scenes.Text(hud.Btn_SideShow.transform, "Amount");
        Transform left = (hud.LeftSet = Scenes.Child(hud.transform, "Left")).transform;
        Scenes.Button(left, "MenuButton", c.OnMenuButtonClick, "Menu");
        Scenes.Button(left, "ChatButton", c.OnChatButtonClick, "Chat");
        Transform right = (hud.RightSet = Scenes.Child(hud.transform, "Right")).transform;
        Scenes.Button(right, "SettingsButton", c.OnOptionButtonClick, "Settings");
        Scenes.Button(right, "InviteButton", c.OnFriendButtonClicked, "Invite");
        Scenes.Button(right, "TableInfoButton", c.OnTableInfoClick, "Table Info");
        Scenes.Button(right, "TipDealer", c.OnDealerClick, "Tip");
        hud.iconRaise = Icon("Raise");
        hud.iconChaal = Icon("Chaal");
        hud.iconBlind = Icon("Blind");
        hud.iconChip = Icon("Chip");
        hud.PotHUD = Scenes.Child(hud.transform, "Pot");
        hud.PotValueText = Scenes.Text(hud.PotHUD.transform, "PotValue");
        hud.HorizontalHideRange = hud.VerticalHideRange = 300;
        hud.TransactionSpeed = 0.3f;

        // table info and pot chip prefabs
        c.Pf_Info_Classic = Info("Classic Hall");
        c.Pf_Info_JoHukum = Info("Jo Hukum");
        c.Pf_Info_JokersClub = Info("Joker's Club");
        GameObject pot = Scenes.Prefab("PotChip");
        pot.AddComponent<AtoB_Lerp>().endPos = new Vector3(0, 80, 0);
        PotAmountAnim anim = pot.AddComponent<PotAmountAnim>();
        Scenes.Fill(anim);
        anim.LerpRef = 0.2f;
        // One pot chip prefab serves for both added chips and the boot.
        c.Pf_PotChipAdd = c.Pf_PotChipAddBoot = pot;

        // the in-game menu (hides itself on Awake), rules (hide themselves on Start), store and the other panels
        IngameMenuManager menu = c.ingameMenu = Scenes.Add<IngameMenuManager>(ui, "IngameMenu");
        menu.TopBar = (RectTransform)Scenes.Child(menu.transform, "TopBar").transform;
        menu.MenuContainer = (RectTransform)Scenes.Child(menu.transform, "MenuContainer").transform;
        // The menu container is 1080 by 600, and the bar opens to that same width of 1080.
        menu.MenuContainer.sizeDelta = new Vector2(1080, 600);
        menu.BarOpenTime = menu.DropDownTime = 0.3f;
        menu.barWidthFinal = 1080;
        Transform items = menu.MenuContainer;
        Scenes.Button(items, "Standup", menu.OnStandup, "Stand Up");
        Scenes.Button(items, "Rules", menu.OnRule, "Rules");
        Scenes.Button(items, "StoreButton", menu.OnStore, "Store");
        Scenes.Button(items, "SwitchTable", menu.OnSwitchTable, "Switch Table");
        Scenes.Button(items, "ExitToLobby", menu.OnExitToLobby, "Lobby");
        Scenes.Button(items, "MenuClose", menu.OnCloseButton, "Close");

        RulePanelManager rules = Scenes.Add<RulePanelManager>(ui, "RulePanel");
        // The rule panel shows cards through the hand manager's card helper rather than a copy of
        // it.
        rules.cardHelperObject = hands.cardDisplay;
        Scenes.Fill(rules);
        // Six small and six big line objects, named SmallLine0 to SmallLine5 and BigLine0 to
        // BigLine5.
        rules.SmallLineList = Objs(rules.transform, "SmallLine", 6);
        rules.BigLineList = Objs(rules.transform, "BigLine", 6);
        Scenes.Button(rules.transform, "RulesClose", () => rules.gameObject.SetActive(false), "Close");
        menu.RulePanel = rules.gameObject;

        // store is declared before the call so the close lambda can capture it; the lambda only
        // runs on a click, after store has been assigned.
        StoreController store = null;
        store = menu.storePanel = Panel<StoreController>(ui, "Store", true, () => store.OnCloseClick());
        // The in-game store item has only its price button, and one prefab serves both paid and
        // free items.
        GameObject item = Scenes.Prefab("StoreItem");
        StoreContentManager sc = item.AddComponent<StoreContentManager>();
        sc.ContentButton = Scenes.Button(item.transform, "Price", sc.OnBuyButton, "");
        Scenes.Fill(sc);
        store.ItemPF = store.ItemPF_Free = item;
        Scenes.Fill(store);

        SettingsPanelManager settings = c.settingsManager = Panel<SettingsPanelManager>(ui, "Settings", true);
        settings.allToggleSwitch = new OnOffSwitch[6];
        for (int i = 0; i < 6; i++)
        {
            // Six switches; each button's click goes to its own OnOffSwitch, wired before Fill
            // runs.
            OnOffSwitch sw = settings.allToggleSwitch[i] = Scenes.Button(settings.transform, "Switch" + i).gameObject.AddComponent<OnOffSwitch>();
            sw.GetComponent<Button>().onClick.AddListener(sw.OnClick);
            Scenes.Fill(sw);
        }
        Scenes.Fill(settings);

        ChatManager chat = c.chatPanelManager = Panel<ChatManager>(ui, "Chat");
        // One button per entry of chatLines, which must already hold its lines when the component
        // is added; each button shows its line and selects it by index.
        for (int i = 0; i < chat.chatLines.Length; i++)
        {
            int line = i;
            Scenes.Button(chat.transform, "Line" + i, () => chat.OnLineSelect(line), chat.chatLines[i]);
        }
        chat.container = Scenes.Child(chat.transform, "Rows");
        chat.ChatRowPF = Scenes.Prefab("ChatRow");
        Scenes.Fill(chat.ChatRowPF.AddComponent<ChatMsgBundle>());

        GiftPanel gifts = c.giftPanel = Panel<GiftPanel>(ui, "Gifts");
        // One gift item per sticker, so the indices line up with the sticker prefabs registered
        // above.
        gifts.gifts = new GiftItem[StickerData.GetInstance().GetAllData().Count];
        for (int i = 0; i < gifts.gifts.Length; i++)
        {
            int gift = i;
            Scenes.Fill(gifts.gifts[i] = Scenes.Button(gifts.transform, "Sticker" + i, () => gifts.OnGiftItemSelect(gift)).gameObject.AddComponent<GiftItem>());
        }
        // Both send buttons also close the gift panel.
        Scenes.Button(gifts.transform, "SendGift", gifts.OnSendTarget, "Send").onClick.AddListener(() => gifts.gameObject.SetActive(false));
        Scenes.Button(gifts.transform, "SendGiftAll", gifts.OnSendAll, "Send All").onClick.AddListener(() => gifts.gameObject.SetActive(false));

        SideShowManager side = c.sideShow = Scenes.Add<SideShowManager>(ui, "SideShow");
        side.gameObject.SetActive(false);
        side.directionList = new RectTransform[10];
        for (int i = 0; i < 10; i++)
        {
            (side.directionList[i] = Scenes.Add<RectTransform>(side.transform, "Direction" + i)).sizeDelta = new Vector2(400, 50);
        }
        side.footerControl = Scenes.Child(side.transform, "SideShowFooter");
        Scenes.Button(side.footerControl.transform, "Accept", side.OnAcceptButton, "Accept");
        Scenes.Button(side.footerControl.transform, "Decline", side.OnDeclineButton, "Decline");
        Scenes.Fill(side);
        side.AcceptedSprite = Icon("SideShowAccepted");
        side.DenySprite = Icon("SideShowDenied");
        side.VerticalHideRange = 300;
        side.TransactionSpeed = 0.3f;
        Grow(out side.FirstScaleState, out side.SecondScaleState, out side.ThirdScaleState, out side.ForthScaleState);
        side.FadingTime = side.StayTime = 0.3f;
        // CaptionObject is not assigned here and must come from Fill.
        side.CaptionObject.TimeElapse = 0.5f;

        LowOnChip low = c.LowChipBuyPopup = Scenes.Add<LowOnChip>(ui, "LowChips");
        low.gameObject.SetActive(false);
        Scenes.Text(low.transform, "Message", "You are low on chips. Buy more?");
        // Either answer also hides the popup.
        Scenes.Button(low.transform, "LowChipsYes", low.OnYesClick, "Yes").onClick.AddListener(() => low.gameObject.SetActive(false));
        Scenes.Button(low.transform, "LowChipsNo", low.OnNoClick, "No").onClick.AddListener(() => low.gameObject.SetActive(false));

        InviteFriendTable invite = c.InviteToTablePanel = Panel<InviteFriendTable>(ui, "InviteTable", true);
        invite.RowPF = Scenes.Prefab("InviteRow");
        Scenes.Fill(invite.RowPF.AddComponent<ItemRow_Invite>());
        Scenes.Fill(invite);
        // The Facebook login panel is a popup whose button carries its own FbLogInPop, added after
        // the button is built without a handler.
        c.FbLogIn = Panel<Transform>(ui, "FbLogIn", true).gameObject;
        Button fb = Scenes.Button(c.FbLogIn.transform, "FbLogInButton", null, "Login with Facebook");
        fb.onClick.AddListener(fb.gameObject.AddComponent<FbLogInPop>().OnFBButton);

        LevelUpManager level = c.LevelUp = Scenes.Add<LevelUpManager>(ui, "LevelUp");
        level.gameObject.SetActive(false);
        Scenes.Fill(level);
        // All four level-up phases take 0.3.
        level.AppearTime = level.ChangeTime = level.StayTime = level.CloseTime = 0.3f;

        ReconnectPanel reconnect = Scenes.Add<ReconnectPanel>(ui, "ReconnectPanel");
        reconnect.Reconnect = Scenes.Child(reconnect.transform, "ConnectionLost");
        Scenes.Text(reconnect.Reconnect.transform, "Message", "Connection lost");
        Scenes.Button(reconnect.Reconnect.transform, "Reconnect", reconnect.OnReconnect, "Reconnect");
        Scenes.Button(reconnect.Reconnect.transform, "Quit", reconnect.OnQuit, "Quit");
        Scenes.Fill(reconnect);

        // the win effect (moved to the winner's seat) and the show caption hide themselves when they start
        c.winAnimObject = Scenes.Add<WinAnimation>(t, "WinAnimation");
        Scenes.Text(c.winAnimObject.transform, "Caption", "Winner");
        Scenes.Fill(c.winAnimObject);
        c.winAnimObject.EffectTime = 1;
        c.winAnimObject.StayTime = 0.5f;
        c.ShowText = Scenes.Add<ImageAppearAnim>(ui, "ShowText");
        Scenes.Fill(c.ShowText);
        Scenes.Text(c.ShowText.transform, "Caption", "Show");
        Grow(out c.ShowText.FirstScaleState, out c.ShowText.SecondScaleState, out c.ShowText.ThirdScaleState, out c.ShowText.ForthScaleState);
        c.ShowText.FadingTime = c.ShowText.StayTime = 0.3f;

        c.DealerTipObj = Scenes.Child(t, "DealerTip");
        Scenes.Image(c.DealerTipObj.transform, "Chip");
        Scenes.Text(c.DealerTipObj.transform, "Amount");
        c.DealerSpriteList = new Sprite[4];
        c.BgList = new Sprite[4];
        Scenes.Fill(c);
        for (int i = 0; i < 5; i++)
        {
            // Each StickerPosObj takes the seat position saved in DealerIconPos, so StickerPosObj
            // must have at least five entries after Fill.
            c.StickerPosObj[i].localPosition = c.DealerIconPos[i];
        }
        // The roots are switched on only once every field is wired.
        root.SetActive(true);
        canvas.SetActive(true);
    }

    public static void BuildReload()
    {
        // Reload and Reconnect are each a single root carrying just their controller.
        GameObject root = Scenes.Root("Reload");
        Scenes.Fill(root.AddComponent<ReloadController>());
        root.SetActive(true);
    }

    public static void BuildReconnect()
    {
        GameObject root = Scenes.Root("Reconnect");
        Scenes.Fill(root.AddComponent<ReconnectController>());
        root.SetActive(true);
    }

    // the card templates: UI cards are navigated as GetChild(0).GetChild(n) (numbers, pips, symbols) and GetChild(1) (picture)
    static CardHelper CardHelper(Transform parent)
    {
        CardHelper h = Scenes.Add<CardHelper>(parent, "CardHelper");
        // BlackNumbers and RedNumbers are one shared array, and the four suit center arrays are
        // another; every entry is null.
        h.BlackNumbers = h.RedNumbers = new Sprite[13];
        h.CardSymbols = new Sprite[5];
        h.SpadeCenterImages = h.HeartsCenterImages = h.DiamondsCenterImages = h.ClubsCenterImages = new Sprite[4];
        GameObject card = Scenes.Prefab("CardUI");
        // Face is created before Picture, so Face is child 0 and Picture child 1, as the
        // navigation above needs; the five pips under Face are reached as GetChild(0).GetChild(0)
        // to GetChild(4).
        Transform face = Scenes.Child(card.transform, "Face").transform;
        for (int i = 0; i < 5; i++)
        {
            Scenes.Image(face, "Pip" + i);
        }
        Scenes.Image(card.transform, "Picture");
        h.CardTemplatesUI = new GameObject[13];
        // All 13 template slots hold the same card object.
        Array.Fill(h.CardTemplatesUI, card);
        // UI and world share one joker prefab, labelled Joker.
        h.CardTemplateUIJoker = h.CardTemplateWorldJoker = Scenes.Prefab("CardJoker");
        Scenes.Text(h.CardTemplateUIJoker.transform, "Face", "Joker");
        return h;
    }

    static GameObject Info(string heading)
    {
        GameObject g = Scenes.Prefab("TableInfo");
        BootInfo b = g.AddComponent<BootInfo>();
        Scenes.Fill(b);
        Scenes.Button(g.transform, "OkButton", b.OnOkButton, "OK");
        b.Heading.text = heading;
        // The content animation starts disabled; its target is y -1000 at speed 0.2, with scaling
        // on.
        b.ContentSet.enabled = false;
        b.ContentSet.scaleChange = true;
        b.ContentSet.speed = 0.2f;
        b.ContentSet.endPos = new Vector3(0, -1000, 0);
        return g;
    }

    // an inactive panel holding T, with a close button (a PopupTransform closes a popup)
    static T Panel<T>(Transform parent, string name, bool popup = false, UnityAction close = null) where T : Component
    {
        // For example, Panel<ChatManager>(ui, "Chat") gives an inactive Chat object with a
        // ChatClose button that hides it and a ChatManager on the same object.
        GameObject g = Scenes.Child(parent, name);
        g.SetActive(false);
        if (popup)
        {
            PopupTransform p = g.AddComponent<PopupTransform>();
            Scenes.Fill(p);
            // A popup closes through its PopupTransform unless a close action is given, while a
            // plain panel just deactivates itself.
            close = close ?? p.OnClosePopUp;
        }
        Scenes.Button(g.transform, name + "Close", close ?? (() => g.SetActive(false)), "Close");
        return (T)Scenes.Add(g, typeof(T));
    }

    // a sprite named for what it shows, so that a test can tell them apart
    static Sprite Icon(string name)
    {
        return Resources.Load<Sprite>("Ingame/" + name);
    }

    static GameObject[] Objs(Transform parent, string name, int n)
    {
        GameObject[] a = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            a[i] = Scenes.Child(parent, name + i);
        }
        return a;
    }

    static Vector3[] Row(float y, float dx)
    {
        // Three card positions at x -dx, 0 and dx, all at height y.
        return new[] { new Vector3(-dx, y, 0), new Vector3(0, y, 0), new Vector3(dx, y, 0) };
    }

    // the scale steps of an appearing image: grow, stay, grow and fade
    static void Grow(out Vector3 a, out Vector3 b, out Vector3 c, out Vector3 d)
    {
        // x and y scale through 0.5, 1, 1.2 and 1.5 while z stays 1.
        a = new Vector3(0.5f, 0.5f, 1);
        b = Vector3.one;
        c = new Vector3(1.2f, 1.2f, 1);
        d = new Vector3(1.5f, 1.5f, 1);
    }
}
