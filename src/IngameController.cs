/*
 * Runs the in-game table scene as a single-instance MonoBehaviour. It reads the shared RoomData
 * and GameData singletons and pushes their values into the seat, card, HUD, side-show and gift
 * components wired in the inspector. It also turns local button presses into local chip
 * bookkeeping plus SFServerHelper extension messages. Start rebuilds the table from the current
 * room state, including a round already under way. NewTurnStart, StartRound, OnPackHand,
 * ShowWinner and the side-show and gift methods are then called as turn, round and player events
 * arrive. Seat index 2 is handled as the local user's seat throughout, and most animations start
 * only while SFServerHelper reports isInFront.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main controller class for Ingame scene
/// Maintains the game state and synchronizes all other singleton controllers
/// </summary>
public class IngameController : MonoBehaviour
{
    #region -------------- >>>> SINGLETON <<<< --------------
    /// <summary>
    /// Set in Awake, cleared by Purge and returned by GetInstance; it stays null until a scene
    /// object has run Awake.
    /// </summary>
    private static IngameController _instance = null;

    #endregion

    /// <summary>
    /// Env Background
    /// </summary>
    public SpriteRenderer EnvBg;

    #region -------------- >>>> VARIABLES <<<< --------------
    /// <summary>
    /// Prefab for in game info
    /// </summary>
    public GameObject Pf_Info_Classic;
    /// <summary>
    /// Info panel prefabs used by ShowGameInfo, one per game type; the blind room has no prefab of
    /// its own and reuses Pf_Info_Classic with a changed heading.
    /// </summary>
    public GameObject Pf_Info_JoHukum;
    public GameObject Pf_Info_JokersClub;

    /// <summary>
    /// Chip come In Pot prefab
    /// </summary>
    public GameObject Pf_PotChipAdd;
    /// <summary>
    /// Chip Comes in pot while Round Staring
    /// </summary>
    public GameObject Pf_PotChipAddBoot;

    /// <summary>
    /// Reference to Ingame Menu
    /// </summary>
    public IngameMenuManager ingameMenu;
    public IngameHUDManager ingameHUD;
    public WinAnimation winAnimObject;
    public ImageAppearAnim ShowText;
    public Canvas UiCanvas;

    /// <summary>
    /// Dealer Character SpriteRenderer
    /// </summary>
    public SpriteRenderer Dealer;
    public SpeechBubble dealerSpeechBubble;
    /// <summary>
    /// Start indexes DealerSpriteList and BgList by game type: 0 classic, 1 Jo Hukum, 2 Jokers
    /// Club, 3 blind. Each array therefore needs at least four entries.
    /// </summary>
    public Sprite[] DealerSpriteList;
    public Sprite[] BgList;

    /// <summary>
    /// These are parallel per-seat arrays: the same index addresses one seat across SitListWorld,
    /// SitListCavas, emptySitObjects and GiftIconList. Start loops over SitListWorld.Length, while
    /// most other methods loop over a fixed five seats, so all four arrays must hold at least five
    /// entries in the same seat order.
    /// </summary>
    public SitManager[] SitListWorld;
    public GameObject[] SitListCavas;
    public EmptySitManager[] emptySitObjects;
    public Image[] GiftIconList;

    public CardHandManager cardHandManager;

    public SettingsPanelManager settingsManager;
    public ChatManager chatPanelManager;
    public GiftPanel giftPanel;
    public SideShowManager sideShow;
    public InviteFriendTable InviteToTablePanel;
    public LowOnChip LowChipBuyPopup;
    
    //Fb Related
    public GameObject FbLogIn;

    //Dealer Stuff
    public GameObject DealerIcon;
    //Diff pos for different players
    public Vector3[] DealerIconPos;

    /// <summary>
    /// True while the local user has chosen to double the chaal with the plus button.
    /// OnChaalButtonClick and OnSeeCards double the amount when it is set, and Start, NewTurnStart
    /// and StartRound reset it to false.
    /// </summary>
    public bool isChaalRaised = false;
    /// <summary>
    /// One position per seat index. The positions serve as gift origins and targets, and
    /// StickerReachPos uses them to work out which seat a sticker landed on.
    /// </summary>
    public Transform[] StickerPosObj;
    /// <summary>
    /// Floating tip chip and amount shown above the dealer; it is only shown by the tip branch of
    /// OnCoinFlyingDone and is hidden again by AnimateDealerChip.
    /// </summary>
    public GameObject DealerTipObj;

    public LevelUpManager LevelUp;

    #endregion

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // If an Instance is already existing but not self, destroy self
        if (_instance != null && _instance != this) { Destroy(this.gameObject); return; }

        // A duplicate instance has already returned above, so only the surviving controller hides
        // the tip object and registers itself.
        DealerTipObj.SetActive(false);
        _instance = this;
    }


    #region -------------- >>>> CLASS METHODS <<<< --------------
    /// <summary>
    /// Initiates Game Info Dialog
    /// </summary>
    /// <param name="isDelay"></param>
    /// <returns></returns>
    IEnumerator ShowGameInfo(bool isDelay, bool autoClose)
    {
        // Start passes true, so the panel appears half a second later; OnTableInfoClick passes
        // false, so a manual request opens at once.
        if (isDelay)
        {
            yield return new WaitForSeconds(0.5F);
        }
        // Every branch builds the panel the same way: instantiate the prefab, parent it to
        // UiCanvas, zero its local position, reset its scale, size it to the full screen in
        // pixels, then call ShowInfo. A game type with no case shows nothing.
        switch (GameData.GetInstance().CurGameType)
        {
            case GameData._GAME_TYPE.CLASSIC:
                {
                    BootInfo BootInfoClassic = Instantiate(Pf_Info_Classic).GetComponent<BootInfo>();
                    // SetParent with one argument keeps the world position, which is why the local
                    // position and scale are reset right after.
                    BootInfoClassic.transform.SetParent(this.UiCanvas.transform);
                    
                    //Handle the resolution related calculation
                    RectTransform ContainerTransform = BootInfoClassic.gameObject.GetComponent<RectTransform>();
                    ContainerTransform.localPosition = Vector3.zero;
                    ContainerTransform.localScale = Vector3.one;
                    ContainerTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
                    BootInfoClassic.ShowInfo(autoClose);
                    break;
                }
            case GameData._GAME_TYPE.BLIND:
                {
                    BootInfo BootInfoClassic = Instantiate(Pf_Info_Classic).GetComponent<BootInfo>();
                    BootInfoClassic.transform.SetParent(this.UiCanvas.transform);
                    // Only the heading text distinguishes the blind room panel from the classic
                    // one.
                    BootInfoClassic.Heading.text = "Blind Room";
                    //Handle the resolution related calculation
                    RectTransform ContainerTransform = BootInfoClassic.gameObject.GetComponent<RectTransform>();
                    ContainerTransform.localPosition = Vector3.zero;
                    ContainerTransform.localScale = Vector3.one;
                    ContainerTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
                    BootInfoClassic.ShowInfo(autoClose);
                    break;
                }
            case GameData._GAME_TYPE.JO_HUKUM:
                {
                    BootInfo BootInfoJohukum = Instantiate(Pf_Info_JoHukum).GetComponent<BootInfo>();
                        BootInfoJohukum.transform.SetParent(this.UiCanvas.transform);
                    //Handle the resolution related calculation
                    RectTransform ContainerTransform = BootInfoJohukum.gameObject.GetComponent<RectTransform>();
                    ContainerTransform.localPosition = Vector3.zero;
                    ContainerTransform.localScale = Vector3.one;
                    ContainerTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
                    BootInfoJohukum.ShowInfo(autoClose);
                    break;
                }
            case GameData._GAME_TYPE.JOKERS_CLUB:
                {
                    BootInfo BootInfoJokerClub = Instantiate(Pf_Info_JokersClub).GetComponent<BootInfo>();
                    BootInfoJokerClub.transform.SetParent(this.UiCanvas.transform);
                    //Handle the resolution related calculation
                    RectTransform ContainerTransform = BootInfoJokerClub.gameObject.GetComponent<RectTransform>();
                    ContainerTransform.localPosition = Vector3.zero;
                    ContainerTransform.localScale = Vector3.one;
                    ContainerTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
                    BootInfoJokerClub.ShowInfo(autoClose);
                    break;
                }
        }
        yield return null;
    }

   
    #region ->>>>>> INGAME CONTROLLER RESPONSIBILITIES <<<<<<

    /// <summary>
    /// Prepare of local scene memeber visibility and property values as per room state
    /// </summary>
    void Start()
    {
        //show sits in cavas or world on need basis
        for (int i = 0, cnt = this.SitListWorld.Length; i < cnt; i++)
        {
            // Occupied seats show their world avatar, canvas widgets and gift icon, while empty
            // seats show only the empty-seat object. The empty-seat arrow starts off and is turned
            // on later by OnUserStandUp or ClearSitForUserLeave.
            SitListWorld[i].gameObject.SetActive(!RoomData.GetInstance().GetSitData(i).isEmpty);
            SitListCavas[i].SetActive(!RoomData.GetInstance().GetSitData(i).isEmpty);
            GiftIconList[i].gameObject.SetActive(!RoomData.GetInstance().GetSitData(i).isEmpty);
            emptySitObjects[i].gameObject.SetActive(RoomData.GetInstance().GetSitData(i).isEmpty);
            emptySitObjects[i].SetEnableArrow(false);
        }

        //set bg and dealer character
        switch (GameData.GetInstance().CurGameType)
        {
            case GameData._GAME_TYPE.CLASSIC:
                EnvBg.sprite = BgList[0];
                Dealer.sprite = DealerSpriteList[0];
                SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_CLASSIC, true);
                break;
            case GameData._GAME_TYPE.JO_HUKUM:
                EnvBg.sprite = BgList[1];
                Dealer.sprite = DealerSpriteList[1];
                SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_JOHUKUM, true);
                break;
            case GameData._GAME_TYPE.JOKERS_CLUB:
                EnvBg.sprite = BgList[2];
                Dealer.sprite = DealerSpriteList[2];
                SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_JOKAR, true);
                break;
            case GameData._GAME_TYPE.BLIND:
                EnvBg.sprite = BgList[3];
                Dealer.sprite = DealerSpriteList[3];
                SoundHelper.GetInstance().PlayLoopSound(SoundHelper.SOUND_FILE_ID.BG_MUSIC_BLIND, true);
                break;
        }

        // The footer shows seat 2's chips together with the room's current chaal amount, and seat
        // 2's avatar is refreshed from the same record.
        ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, RoomData.GetInstance().chaal_chips);
        UpdateSitData(2, RoomData.GetInstance().GetSitData(2));
        ingameHUD.SetPotValue(RoomData.GetInstance().pot_value);

        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_DOOR_OPEN);
        
        //Show Table Info after initialisation
        if (SFServerHelper.GetInstance().isInFront)
        {
            // The info dialog opens delayed and auto-closing, and only when isInFront is set.
            StartCoroutine(ShowGameInfo(true,true));
        }

        isChaalRaised = false;

        // The dealer marker stays hidden unless the room is mid-round with a dealer seat assigned.
        DealerIcon.SetActive(false);
        // Joining during any of these five states rebuilds the round in place rather than waiting
        // for the next one. Each active seat gets its data and card status, and seats that were
        // dealt and have not folded get their cards loaded directly, without the deal animation.
        if (RoomData.GetInstance().GameState == RoomData._GAME_STATE.ROUND_GOING_ON ||
            RoomData.GetInstance().GameState == RoomData._GAME_STATE.TURN_CHANGE ||
            RoomData.GetInstance().GameState == RoomData._GAME_STATE.SIDE_SHOW||
            RoomData.GetInstance().GameState == RoomData._GAME_STATE.ROUND_STARTING||
            RoomData.GetInstance().GameState == RoomData._GAME_STATE.RESULT_DISPLAY)
        {
            bool[] SitStatus = RoomData.GetInstance().GetSitStatusList();
            //show cards segment within game round
            //flow should be seamless
            for (int i = 0; i < SitStatus.Length; i++)
            {
                if (SitStatus[i])
                {
                    SitListWorld[i].ResetState();
                    SitListCavas[i].transform.localScale = Vector3.one;
                    SitListWorld[i].SetUserData(RoomData.GetInstance().GetSitData(i));
                    SitListWorld[i].SetCardStatus(RoomData.GetInstance().GetSitData(i));
                    SitListWorld[i].dp.color = Color.white;
                    if (RoomData.GetInstance().GetSitData(i).isCardGiven)
                    {
                        if (!RoomData.GetInstance().GetSitData(i).isFolded)
                        {
                            cardHandManager.LoadCardDirectly(i);
                        }                       
                    }
                }
            }
            ingameHUD.SetPotValue(RoomData.GetInstance().pot_value);

            //Pot Coins
            if (RoomData.GetInstance().pot_value > 0)
            {
                GameObject potCoin;
                // The pot coins are decorative and capped: a pot of 7 makes 7 coins, and a pot of
                // 500 makes 20.
                int max_count = RoomData.GetInstance().pot_value;
                if (max_count > 20)
                {
                    max_count = 20;
                }
                else if (max_count < 0)
                {
                    max_count = 0;
                }
                for (int i = 0; i < max_count; i++)
                {
                    // The coin model comes from seat 0's prefab and is parented without keeping
                    // its world position. It is then scattered in a 100 by 100 square around the
                    // origin at depth 310, tilted 40 degrees, with a random spin.
                    potCoin = (GameObject)Instantiate(SitListWorld[0].CoinPF);
                    potCoin.transform.SetParent(transform, false);
                    Vector3 pos = Vector3.zero;
                    pos.x = UnityEngine.Random.Range(-50f, 50f);
                    pos.y = UnityEngine.Random.Range(-50f, 50f);
                    pos.z = 310;
                    potCoin.transform.position = pos;
                    float ang = UnityEngine.Random.Range(0f, 359f);
                    potCoin.transform.eulerAngles = new Vector3(40, 0, ang);
                    // Integer Random.Range excludes its upper bound, so the index runs from 1 to 6
                    // and picks one of six chip textures from Resources.
                    int CoinIndex = UnityEngine.Random.Range(1, 7);
                    var texture = Resources.Load("Ingame/ChipsTexture_0" + CoinIndex) as Texture2D;

                    potCoin.transform.GetComponentInChildren<MeshRenderer>().material.mainTexture = texture;

                    // The lerp is added disabled. SendChips later collects every AtoB_Lerp under
                    // this object and enables them so the pot flies to the winner.
                    var clerp = potCoin.AddComponent<AtoB_Lerp>();
                    clerp.enabled = false;
                    clerp.fadeOut = false;

                    potCoin.name = "Coin";
                }
            }

            //Active sit, Timer and sidshow
            if (RoomData.GetInstance().GameState != RoomData._GAME_STATE.SIDE_SHOW)
            {
                // NewTurnStart hides the side-show panel and activates the turn timer, so it is
                // skipped while a side show is running.
                NewTurnStart();
            }

            //Show Dealer Icon
            if (RoomData.GetInstance().DealerSit >= 0)
            {
                DealerIcon.SetActive(true);
                DealerIcon.transform.localPosition = DealerIconPos[RoomData.GetInstance().DealerSit];
            }
            // A rejoining user starts with the see button disabled.
            ingameHUD.SetEnableSeeButton(false);
        }         
    }

    /// <summary>
    /// Clears the singleton so GetInstance returns null until another instance wakes; the game
    /// object itself is not destroyed here.
    /// </summary>
    internal void Purge()
    {
        _instance = null;
    }

  
    /// <summary>
    /// Controller method while start of turn of player
    /// </summary>
    public void NewTurnStart()
    {
        // Every new turn starts from a plain, unraised chaal.
        isChaalRaised = false;
        // A lastTurnSitId of -1 means there was no earlier turn, so there is no timer to stop.
        if (RoomData.GetInstance().lastTurnSitId != -1)
        {
            SitListWorld[RoomData.GetInstance().lastTurnSitId].timer.StopTimer();
        }
        int curTurnPlayerId = RoomData.GetInstance().CurTurnSit;
        if (curTurnPlayerId != -1)
        {
            // The seat timer starts from the seat's stored mainTimerTimeLeft; the boolean is true
            // only for the local user's seat.
            if (curTurnPlayerId == 2)
            {
                SitListWorld[curTurnPlayerId].activateSit(RoomData.GetInstance().GetSitData(curTurnPlayerId).mainTimerTimeLeft, true);
            }
            else
            {
                SitListWorld[curTurnPlayerId].activateSit(RoomData.GetInstance().GetSitData(curTurnPlayerId).mainTimerTimeLeft, false);
            }
        }
        
        //closed side show if from previos turn
        if (sideShow.gameObject.activeInHierarchy)
        {
            sideShow.gameObject.SetActive(false);
        }

        // On the user's turn the device vibrates and the controls open. If the chaal is larger
        // than the user's chips, the low-chip popup opens at once. Any other turn closes the
        // controls.
        if (curTurnPlayerId == 2)//players sit = 2, so it should be current player turn
        {
            GameData.GetInstance().VibrateDevice();
            ingameHUD.EnableUserControls();
            //check for balance
            if (RoomData.GetInstance().chaal_chips > RoomData.GetInstance().GetSitData(2).chip_count)
            {
                LowChipBuyPopup.gameObject.SetActive(true);
            }
        }
        else
        {
            ingameHUD.DisableUserControls();
        }
    }

    /// <summary>
    /// Controller method while start of round
    /// </summary>
    public void StartRound()
    {
        isChaalRaised = false;
        bool[] sitstatus = RoomData.GetInstance().GetSitStatusList();

        // Unlike Start, this branch does not check DealerSit, so a valid dealer seat index is
        // required here.
        DealerIcon.SetActive(true);
        DealerIcon.transform.localPosition = DealerIconPos[RoomData.GetInstance().DealerSit];

        int PlayerCount = 0;
        //update data and ui
        for (int i = 0; i < sitstatus.Length; i++)
        {
            if (sitstatus[i])
            {
                //Reset the timer
                SitListWorld[i].ResetState();
                SitListCavas[i].transform.localScale = Vector3.one;
                // Dealt seats fly the boot to the pot with state 0 and have boot_chips taken from
                // their local chip count. Active seats without cards are marked as lost.
                if (RoomData.GetInstance().GetSitData(i).isCardGiven)
                {
                    SitListWorld[i].FlyCoinToPot(0);//0 is state if round start
                    RoomData.GetInstance().GetSitData(i).chip_count -= RoomData.GetInstance().boot_chips;
                }
                else
                {
                    SitListWorld[i].SetUserLost();
                }

                // The updated chip count is written back through RoomData.UpdateSitData, keyed by
                // user id, before the seat UI is refreshed from the same record.
                RoomData.GetInstance().UpdateSitData(
                    RoomData.GetInstance().GetSitData(i).user_id,
                    RoomData.GetInstance().GetSitData(i).chip_count,
                    RoomData.GetInstance().GetSitData(i).xp,
                    RoomData.GetInstance().GetSitData(i).level);
                UpdateSitData(i, RoomData.GetInstance().GetSitData(i));

                SitListWorld[i].SetUserData(RoomData.GetInstance().GetSitData(i));
                SitListWorld[i].SetCardStatus(RoomData.GetInstance().GetSitData(i));
                SitListWorld[i].dp.color = Color.white;
                // PlayerCount counts every active seat, dealt or not, and feeds the boot label
                // below.
                PlayerCount++;
            }
        }

        ingameHUD.SetPotValue(-1);
        //Reset Pot
        string amt = StaticUtil.GetformatAmount(RoomData.GetInstance().boot_chips, "Cr", 10000000, 1) + " x " + PlayerCount;
        // The boot popup label is the formatted boot amount followed by " x " and the player
        // count. For example, a boot of 100 with four active seats shows the formatted 100 then "
        // x 4".
        GameObject potTmp = Instantiate(Pf_PotChipAddBoot);
        potTmp.transform.SetParent(ingameHUD.PotHUD.transform, false);
        var potComp = potTmp.GetComponent<PotAmountAnim>();
        potComp.ShowStart(amt);

        dealerSpeechBubble.ShowSpeech("New Round Starting");
    }

    /// <summary>
    /// Callback of coin reach to pot
    /// </summary>
    /// <param name="state"></param>
    /// <param name="pid"></param>
    public void OnCoinFlyingDone(int state, int pid)
    {
        // State 0 marks the round-start boot. The pot HUD takes RoomData's pot value, and card
        // dealing starts from the dealer seat over the active seat list. State 2 is a dealer tip
        // from seat pid; other states do nothing here.
        if (state == 0)
        {
            ingameHUD.SetPotValue(RoomData.GetInstance().pot_value);
            cardHandManager.StartCardDistribution(RoomData.GetInstance().GetSitStatusList(), RoomData.GetInstance().DealerSit);
        }
        else if (state == 2)
        {
            DealerTipObj.SetActive(true);
            dealerSpeechBubble.ShowSpeech("Thanks " + RoomData.GetInstance().GetSitData(pid).fname);

            // The tip costs boot_chips, deducted locally and written back the same way as in
            // StartRound. The request that leads here is gated on chaal_chips in OnDealerClick.
            RoomData.GetInstance().GetSitData(pid).chip_count -= RoomData.GetInstance().boot_chips;

            RoomData.GetInstance().UpdateSitData(
                RoomData.GetInstance().GetSitData(pid).user_id,
                RoomData.GetInstance().GetSitData(pid).chip_count,
                RoomData.GetInstance().GetSitData(pid).xp,
                RoomData.GetInstance().GetSitData(pid).level);
            UpdateSitData(pid, RoomData.GetInstance().GetSitData(pid));
            //Animate Dealer Tip object
            if (SFServerHelper.GetInstance().isInFront)
            {
                StartCoroutine(AnimateDealerChip());
            }           
        }
    }

    /// <summary>
    /// Animate Dealer Chip
    /// while tip evetn happens
    /// </summary>
    /// <returns></returns>
    IEnumerator AnimateDealerChip()
    {
        // The floating amount shows boot_chips, the same sum deducted from the tipper in
        // OnCoinFlyingDone.
        Image chip= DealerTipObj.GetComponentInChildren<Image>();
        Text amount = DealerTipObj.GetComponentInChildren<Text>();
        amount.text =string.Empty+ RoomData.GetInstance().boot_chips;
        Color c = chip.color;
        c.a = 1.0F;
        chip.color = c;
        c = amount.color;
        c.a = 1.0F;
        amount.color = c;

        // All step sizes scale with Time.fixedDeltaTime, and each loop step waits that long. With
        // a fixed step of 0.02, the chip rises 1 unit per step, slows by 0.008 per step and fades
        // by 0.02. It therefore runs about 49 steps, roughly one second, and ends moving about 0.6
        // units per step.
        float time = 1;
        float speed = 50 * Time.fixedDeltaTime;
        float dclr = 400 / 1000f * Time.fixedDeltaTime;
        float fadeSpeed = time * Time.fixedDeltaTime;
        Vector3 initialPos= DealerTipObj.transform.localPosition;
        while (c.a > fadeSpeed)
        {
            c.a -= fadeSpeed;
            chip.color = c;
            amount.color = c;
            Vector3 curPos = DealerTipObj.transform.localPosition;
            curPos.y += speed;
            DealerTipObj.transform.localPosition = curPos;

            // Deceleration stops once it would take speed below one decrement, so the chip never
            // reverses direction.
            if (speed > dclr)
            {
                speed -= dclr;
            }

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        
        // The object goes back to its starting position and is hidden, so the next tip starts from
        // the same place.
        DealerTipObj.transform.localPosition = initialPos;
        DealerTipObj.SetActive(false);

        yield return null;
    }

    #region ->>>>>> HUD Event Callbacks <<<<<<
    /// <summary>
    /// delegate for Menu , option & chaal button
    /// </summary>
    public void OnMenuButtonClick()
    {
        // Analytics event names here and in the other button handlers are the room name plus a
        // fixed suffix.
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_menu_clicked");
        ingameMenu.OpenMenu();
    }

    public void OnOptionButtonClick()
    {
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_settnigs clicked");
        settingsManager.EnableSettings();
    }

    /// <summary>
    /// Sit management while user join table
    /// </summary>
    /// <param name="sitId"></param>
    /// <param name="sitData"></param>
    public void ActivateSitForNewUser(int sitId, SitData sitData)
    {
        // This applies the same visibility rule as Start for one seat, then shows the new user's
        // data on it.
        SitListWorld[sitId].gameObject.SetActive(!sitData.isEmpty);
        SitListCavas[sitId].SetActive(!sitData.isEmpty);
        GiftIconList[sitId].gameObject.SetActive(!sitData.isEmpty);
        emptySitObjects[sitId].gameObject.SetActive(sitData.isEmpty);
        emptySitObjects[sitId].SetEnableArrow(false);
        SitListWorld[sitId].SetUserData(sitData);
    }

    /// <summary>
    /// update room userlist
    /// </summary>
    /// <param name="sitId"></param>
    /// <param name="sitData"></param>
    public void UpdateSitData(int sitId, SitData sitData)
    {
        SitListWorld[sitId].SetUserData(sitData);
    }

    public void SetPlayerPicture(int sitId, SitData sitData)
    {
        // The picture is replaced only on seats not flagged isUserSit.
        if (!SitListWorld[sitId].isUserSit)
        {
            SitListWorld[sitId].SetUserPicture(sitData.profilePic);
        }
    }

    /// <summary>
    /// Callback method when player stands up
    /// arranges seat
    /// </summary>
    /// <param name="sitId"></param>
    /// <param name="sitData"></param>
    public void ClearSitForUserLeave(int sitId, SitData sitData, bool rearrange = false)
    {
        // A normal leave folds the seat's hand; with rearrange the hand is only disabled, without
        // the fold.
        if (!rearrange)
        {
            //will fold the user cards
            cardHandManager.FoldPlayerHand(sitId);
        }
        else {
            cardHandManager.DisableTargetHand(sitId);
        }
        //stop user timer
        SitListWorld[sitId].timer.StopTimer();
        SitListWorld[sitId].gameObject.SetActive(!sitData.isEmpty);
        SitListCavas[sitId].SetActive(!sitData.isEmpty);
        GiftIconList[sitId].gameObject.SetActive(!sitData.isEmpty);
        emptySitObjects[sitId].gameObject.SetActive(sitData.isEmpty);
        
        // The vacated seat's arrow is enabled when it is the user's own seat or the user is
        // already standing, so a standing user can pick any vacant seat.
        if (sitId == 2 || RoomData.GetInstance().isUserStandUp)
        {
            emptySitObjects[sitId].SetEnableArrow(true);
        }
        else
        {
            emptySitObjects[sitId].SetEnableArrow(false);
        }
    }

    public void OnUserStandUp()
    {
        // OnUserStandUp and OnUserJoin switch the arrows on or off for every vacant seat among the
        // first five.
        for (int i = 0; i < 5; i++)
        {
            if (RoomData.GetInstance().GetSitData(i).isEmpty)
            {
                emptySitObjects[i].SetEnableArrow(true);
            }
        }
    }

    public void OnUserJoin()
    {
        for (int i = 0; i < 5; i++)
        {
            if (RoomData.GetInstance().GetSitData(i).isEmpty)
            {
                emptySitObjects[i].SetEnableArrow(false);
            }
        }
    }

    /// <summary>
    /// While someone does chaal or user self does chaal
    /// </summary>
    public void OnChaalButtonClick()
    {
        // A chaal press is ignored while the user's hand is being packed.
        if (SitListWorld[2].isPackingHand)
        {
            return;
        }
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_chaal_clicked");
        // An unseen (blind) player pays half the chaal, and the plus button doubles whatever is
        // owed. With chaal_chips of 200: blind pays 100, blind raised 200, seen 200, seen raised
        // 400. Integer division rounds an odd chaal down, so a chaal of 25 becomes 12 for a blind
        // player.
        int SelfActualBet = RoomData.GetInstance().chaal_chips;
        if (!RoomData.GetInstance().GetSitData(2).isCardSeen)
        {
            SelfActualBet = SelfActualBet / 2;
        }
        // Each branch compares the final bet with the user's chips and opens the low-chip popup
        // instead of betting when the bet is larger.
        if (isChaalRaised && (SelfActualBet * 2) > RoomData.GetInstance().GetSitData(2).chip_count)
        {
            LowChipBuyPopup.gameObject.SetActive(true);
            return;
        }

        if (!isChaalRaised && (SelfActualBet) > RoomData.GetInstance().GetSitData(2).chip_count)
        {
            LowChipBuyPopup.gameObject.SetActive(true);
            return;
        }

        // The chaal animation runs on the current turn seat, which is the user's seat whenever the
        // controls are enabled.
        SitListWorld[RoomData.GetInstance().CurTurnSit].OnChaalButton();
        ingameHUD.DisableUserControls();
        
        //need to set in local data
        if (isChaalRaised)
        {
            // Chips, last chaal and pot change locally before the server message, so the HUD
            // updates at once. The raised branch's footer shows the room chaal, while the plain
            // branch shows the bet just paid.
            RoomData.GetInstance().GetSitData(2).chip_count -= SelfActualBet*2;
            RoomData.GetInstance().GetSitData(2).last_chaal_amount = SelfActualBet * 2;
            RoomData.GetInstance().pot_value += SelfActualBet * 2;

            UpdateSitData(2, RoomData.GetInstance().GetSitData(2));

            ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, RoomData.GetInstance().chaal_chips);
            ingameHUD.SetPotValue(RoomData.GetInstance().pot_value,true);
            GameObject potTmp = Instantiate(Pf_PotChipAdd);
            potTmp.transform.SetParent(ingameHUD.PotHUD.transform, false);
            var potComp = potTmp.GetComponent<PotAmountAnim>();
            potComp.ShowStart(SelfActualBet * 2);
        }
        else
        {
            RoomData.GetInstance().GetSitData(2).chip_count -= SelfActualBet;
            RoomData.GetInstance().GetSitData(2).last_chaal_amount = SelfActualBet;
            RoomData.GetInstance().pot_value += SelfActualBet;

            UpdateSitData(2, RoomData.GetInstance().GetSitData(2));

            ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, SelfActualBet);
            ingameHUD.SetPotValue(RoomData.GetInstance().pot_value, true);
            GameObject potTmp = Instantiate(Pf_PotChipAdd);
            potTmp.transform.SetParent(ingameHUD.PotHUD.transform, false);
            var potComp = potTmp.GetComponent<PotAmountAnim>();
            potComp.ShowStart(SelfActualBet);
        }
        //Auto See
        if (!RoomData.GetInstance().GetSitData(2).isCardSeen
            && RoomData.GetInstance().GetSitData(2).usr_round_count == RoomData.GetInstance().blind_limit - 1)
        {
            // The hand opens automatically when the user is still unseen and usr_round_count
            // equals blind_limit - 1, for example 3 when blind_limit is 4. This runs before the
            // server request is sent.
            OnSeeCards();
        }

        //send to server
        Hashtable reqObj = new Hashtable();
        // The request carries only the raise flag as 1 or 0, not the amount.
        reqObj["raise"] = isChaalRaised ? (1) : (0);
        SFServerHelper.GetInstance().SendExtMsg("rae07", reqObj, RoomData.GetInstance().xt_name);
    }

    /// <summary>
    /// Win animation
    /// book animation and title
    /// </summary>
    /// <param name="playerId"></param>
    public void ShowWinAnimation(int playerId)
    {
        // Gives the same spin and win effect as the start of ShowWinEffect, without the chip
        // transfer, sound or last-chaal reset.
        SitListWorld[playerId].gameObject.GetComponentInChildren<SpinObject>().enabled = true;
        winAnimObject.transform.SetParent(SitListWorld[playerId].transform, false);
        winAnimObject.gameObject.SetActive(true);
        winAnimObject.StartEffect();
    }

    /// <summary>
    /// Win Anim with chip flying and chip handling
    /// </summary>
    /// <param name="playerId"></param>
    public void ShowWinEffect(int playerId)
    {
        // -1 means no winner, and nothing happens.
        if (playerId == -1)
        {
            return;
        }
        if (sideShow.gameObject.activeInHierarchy)
        {
            sideShow.gameObject.SetActive(false);
        }
        ingameHUD.SetEnableSeeButton(false);
        ingameHUD.DisableUserControls();
        // The running turn timer is stopped so its countdown does not continue through the win
        // display.
        if (RoomData.GetInstance().CurTurnSit != -1)
        {
            SitListWorld[RoomData.GetInstance().CurTurnSit].timer.StopTimer();
        }
        SitListWorld[playerId].gameObject.GetComponentInChildren<SpinObject>().enabled = true;
        winAnimObject.transform.SetParent(SitListWorld[playerId].transform, false);
        winAnimObject.gameObject.SetActive(true);
        winAnimObject.StartEffect();

        // Chips fly only when isInFront is set, although the win animation above always plays.
        SendChipsToWinner(playerId);

        //PlaySound
        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
        {
            SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_WIN_01);
        }
        else
        {
            SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_WIN_02);
        }

        //UpdateLastChaal
        for (int i = 0; i < 5; i++)
        {
            // Every occupied, dealt seat has its last chaal amount zeroed and redisplayed, so the
            // next round starts with blank chaal labels.
            SitData sitData = RoomData.GetInstance().GetSitData(i);
            if (!sitData.isEmpty && sitData.isCardGiven)
            {
                sitData.last_chaal_amount = 0;
                SitListWorld[i].SetLastChaalAmount(sitData);
            }
        }
    }

    public void OnOtherPlayerChaal(int sitId, bool isRaised)
    {
        // The pot chip popup appears only when the seat's stored last chaal amount is positive;
        // the icon and seat animation always run.
        SitListWorld[sitId].SetLastChaalIcon(isRaised, sitId);
        SitListWorld[sitId].OnChaalButton();

        //Add Pot
        if (RoomData.GetInstance().GetSitData(sitId).last_chaal_amount > 0)
        {
            GameObject potTmp = Instantiate(Pf_PotChipAdd);
            potTmp.transform.SetParent(ingameHUD.PotHUD.transform, false);
            var potComp = potTmp.GetComponent<PotAmountAnim>();
            potComp.ShowStart(RoomData.GetInstance().GetSitData(sitId).last_chaal_amount);
        }
        
    }

    public void OnChaalIncreaseClick()
    {
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_plus_clicked");
        // Plus and minus only set the raise flag and let the HUD redraw; no chips move until
        // OnChaalButtonClick.
        isChaalRaised = true;
        ingameHUD.OnIncreaseDecreaseButton(isChaalRaised);
    }

    public void OnChaalDecreaseClick()
    {
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_minus_clicked");
        isChaalRaised = false;
        ingameHUD.OnIncreaseDecreaseButton(isChaalRaised);
    }

    public void OnChatButtonClick()
    {
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_chat_clicked");
        chatPanelManager.gameObject.SetActive(true);
    }


    /// <summary>
    /// On Click on fb Invite Friends
    /// </summary>
    public void OnFriendButtonClicked()
    {
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_invite_clicked");
        // Without a Facebook login, the login object is shown instead of sending invites.
        if (FbHelper.GetInstance().isLoggedIn)
        {
            FbHelper.GetInstance().Invite();
        }
        else {
            FbLogIn.SetActive(true);
        }
    }

    public void OnPlayerIconClicked(int sitID)
    {
        // Clicks on seats whose avatar is hidden are ignored.
        if (SitListWorld[sitID].gameObject.activeInHierarchy)
        {
            SitListWorld[sitID].OnClick(UiCanvas,sitID);
        }
    }
    #endregion

    #region ->>>>> HAND PACKING / FOLDING <<<<<

    /// <summary>
    /// Trigger from self0
    /// now it is local player ,but actually working for remote player fold
    /// with animating UI
    /// </summary>
    public void OnPackButtonClick()
    {
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_pack_clicked");
        // Called with all defaults: not a broadcast and not a stand-up, so the current turn seat
        // is folded.
        OnPackHand();
    }

    /// <summary>
    /// Pack hand managment callback
    /// </summary>
    /// <param name="broadCast"></param>
    /// <param name="uid"></param>
    public void OnPackHand(bool broadCast = false, string uid = "", bool isSSFold = false, bool isStandUp = false)
    {
        int playerIndex = -1;

        // A broadcast pack resolves the seat from the user id. Unknown ids are dropped, and so are
        // broadcasts for the user's own seat unless the fold came from a side show.
        if (broadCast && !string.IsNullOrEmpty(uid))
        {
            playerIndex = RoomData.GetInstance().GetSitIndex(uid);
            //becomes just to ignore local user broadcast event as it is managed on red011 event
            if (playerIndex == -1 || (playerIndex == 2 && !isSSFold))
            {
                return;
            }
        }
        else
        {
            if (!isStandUp)
            {
                playerIndex = RoomData.GetInstance().CurTurnSit;
            }
            else
            {
                // For a stand-up the seat comes from ingameMenu.userLastClientSeat, not from the
                // current turn.
                playerIndex= ingameMenu.userLastClientSeat; //willrevive with this index only
            }
        }
        //reset last chaal amount
        RoomData.GetInstance().GetSitData(playerIndex).last_chaal_amount = 0;
        // A seat already folded is not folded again, but its last chaal amount is still reset
        // above.
        if (!RoomData.GetInstance().GetSitData(playerIndex).isFolded)
        {
            SetCardFold(playerIndex, broadCast,isStandUp);
        }
        // Remote broadcast packs refresh that seat's chaal display so it shows the zeroed amount.
        if (playerIndex != 2 && broadCast)
        {
            SitListWorld[playerIndex].SetLastChaalAmount(RoomData.GetInstance().GetSitData(playerIndex));
        }
    }

    public void SetCardFold(int playerId, bool broadCast, bool isStandUp=false)
    {
        if (playerId == 2 || isStandUp)
        {
            // The see button is hidden when the user folds or stands up.
            ingameHUD.SetEnableSeeButton(false);
        }
        cardHandManager.FoldPlayerHand(playerId,isStandUp);
        //sits grey
        SitListWorld[playerId].dp.color = Color.gray;
        SitListWorld[playerId].timer.StopTimer();
        // RoomData gets true for broadcast folds and stand-ups, and false for a local pack-button
        // fold.
        RoomData.GetInstance().SetPlayerPacked(playerId, broadCast||isStandUp);
        SitListWorld[playerId].SetCardStatus(RoomData.GetInstance().GetSitData(playerId));
        // Controls are closed on any fold, including another player's.
        ingameHUD.DisableUserControls();
        //folded sprite;
        List<GameObject> comps = new List<GameObject>();
        // Remote seats also shrink their canvas Status child, while the user's seat shrinks only
        // its world object.
        if (playerId != 2)
        {
            comps.Add(SitListCavas[playerId].transform.Find("Status").gameObject);
        }
        comps.Add(SitListWorld[playerId].gameObject);
        if (SFServerHelper.GetInstance().isInFront)
        {
            // Each object shrinks by 15 percent of its x scale over the fixed step count of
            // OnFoldProfileEffect.
            StartCoroutine(OnFoldProfileEffect(comps, 15));
        }
    }

    /// <summary>
    /// Show Win Th hand sit id
    /// </summary>
    /// <param name="sitId"></param>
    public void ShowWinner(int sitId)
    {
        //How many players not folded if more than one then reveal
        int count = 0;
        // Counts seats still in the hand: occupied, dealt and not folded.
        for (int i = 0; i < 5; i++)
        {
            SitData sit = RoomData.GetInstance().GetSitData(i);
            if (!sit.isEmpty && sit.isCardGiven && !sit.isFolded)
            {
                count++;
            }
        }
        // All hands are revealed when more than one player remains or the pot has reached
        // pot_max_limit. Otherwise a remote winner gets the win effect directly.
        if (count > 1 ||RoomData.GetInstance().pot_value>= RoomData.GetInstance().pot_max_limit)
        {
            cardHandManager.RevealAllHands(sitId);
            //only active sit will get cards
        }
        else
        {
            if (sitId != 2)
            {
                ShowWinEffect(sitId);
            }
        }

        if (sitId == 2)//players sit = 2
        {
            // A user win always calls ShowWinEffect here. An unseen user's hand is opened first
            // only when more than one player remained.
            if (!RoomData.GetInstance().GetSitData(2).isCardSeen && count > 1)
            {
                MakeCardSeenForSit(2);
            }
            
            ShowWinEffect(sitId);
        }  
    }
    #endregion

    #region ->>>>> SIDESHOW RELATED <<<<<<
    public void OnSideShowButtonClick()
    {
        //check for balance
        if (RoomData.GetInstance().chaal_chips > RoomData.GetInstance().GetSitData(2).chip_count)
        {
            LowChipBuyPopup.gameObject.SetActive(true);
            return;
        }

        // A show or side show costs the full chaal_chips whether or not the user has seen, checked
        // against the user's chips above. The cost is deducted locally and added to the pot before
        // the request goes out.
        GameObject potTmp = Instantiate(Pf_PotChipAdd);
        potTmp.transform.SetParent(ingameHUD.PotHUD.transform, false);
        var potComp = potTmp.GetComponent<PotAmountAnim>();
        potComp.ShowStart(RoomData.GetInstance().chaal_chips);

        SitListWorld[RoomData.GetInstance().CurTurnSit].OnChaalButton();
        ingameHUD.DisableUserControls();

        //need to set in local data
        RoomData.GetInstance().GetSitData(2).chip_count -= RoomData.GetInstance().chaal_chips;
        RoomData.GetInstance().pot_value += RoomData.GetInstance().chaal_chips;
        UpdateSitData(2, RoomData.GetInstance().GetSitData(2));
        ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, RoomData.GetInstance().chaal_chips);
        ingameHUD.SetPotValue(RoomData.GetInstance().pot_value ,true);

        // With exactly two active seats the request is a show ("rae15"), otherwise a side show
        // ("rae14"). Neither request carries data.
        if (RoomData.GetInstance().GetActiveSeatCount() == 2)
        {
            AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_show_clicked");
            //Show Request
            SFServerHelper.GetInstance().SendExtMsg("rae15", new Hashtable(), RoomData.GetInstance().xt_name);
        }
        else
        {
            AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_sideshow_clicked");
            //Side Show Request
            SFServerHelper.GetInstance().SendExtMsg("rae14", new Hashtable(), RoomData.GetInstance().xt_name);
        }
    }

    /// <summary>
    /// Open side show panel & controls
    /// </summary>
    /// <param name="fromSit"></param>
    /// <param name="toSit"></param>
    /// <param name="time_limit"></param>
    public void OpenSideShow(int fromSit, int toSit, float time_limit)
    {
        sideShow.gameObject.SetActive(true);
        sideShow.ShowSideShow(fromSit, toSit, time_limit);

        if (toSit == 2)//players sit = 2
        {
            // The panel opens for every client, but only the target seat's user gets its controls.
            sideShow.EnableUserControls();
        }
    }
    #endregion

    #region ->>>>>> DEALER RELATED EVENTS <<<<<<
    /// <summary>
    /// Dealer only clickable in front side
    /// </summary>
    public void OnDealerClick()
    {

        // A tip request is allowed only when the user could cover a chaal. The tip itself costs
        // boot_chips when OnCoinFlyingDone handles state 2.
        if (RoomData.GetInstance().chaal_chips > RoomData.GetInstance().GetSitData(2).chip_count)
        {
            LowChipBuyPopup.gameObject.SetActive(true);
            return;
        }

        //ercv type 4.2 req tip; diff xt
        Hashtable reqObj = new Hashtable();
        SFServerHelper.GetInstance().SendExtMsg("rae42", reqObj, RoomData.GetInstance().xt_name);
    }

    /// <summary>
    /// All player slv with community events
    /// </summary>
    /// <param name="pid"></param>
    public void PlayerTipToDealer(int pid)
    {
        Vector3 dpos = Dealer.transform.localPosition;
        // Tipped chips fly toward the dealer's x position at a fixed height of 640.
        dpos.y = 640f;
        SitListWorld[pid].OnDealerClick(dpos, pid);
    }
    #endregion

    #region ->>>>>> GIFT RELATED EVENTS <<<<<<
    /// <summary>
    /// Show Gift Panel
    /// </summary>
    /// <param name="sitIndex"></param>
    public void OnGiftClick(int sitIndex)
    {
        // selectedTo is read later by SendGiftToTarget as the target of a single-seat gift.
        giftPanel.selectedTo = sitIndex;
        giftPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Send Gift Sticker object to target gift pos
    /// Setting is as it is.
    /// </summary>
    /// <param name="giftIndex">REference to game data</param>
    /// <param name="isAll"></param>
    /// <param name="fromSeat"></param>
    public void SendGift(int giftIndex, bool isAll, int fromSeat)
    {
        //intance point to actual object, load texture from server
        //only create sprite once
        if (giftPanel.StickerSprites == null || giftPanel.StickerSprites[0] == null)
        {
            // Sticker sprites load lazily on the first gift, detected by a null array or a null
            // first entry.
            giftPanel.LoadStickerSprites();
        }

        if (SFServerHelper.GetInstance().isInFront)
        {
            StartCoroutine(SendGiftToTarget(giftIndex, isAll, fromSeat));
        }             
    }

    /// <summary>
    /// Animate gift sticker to targets
    /// </summary>
    /// <param name="giftIndex"></param>
    /// <param name="isAll"></param>
    /// <param name="fromSeat"></param>
    /// <returns></returns>
    IEnumerator SendGiftToTarget(int giftIndex, bool isAll, int fromSeat)
    {
        // giftIndex indexes both StickerData's list and giftPanel.StickerSprites, so the two must
        // be in the same order.
        Vector3 originPos = StickerPosObj[fromSeat].localPosition;
        List<StickerData._StickerItem> data = StickerData.GetInstance().GetAllData();
        string assetId = data[giftIndex].ast_id;
        if (isAll)
        {
            // Sends one sticker to each occupied seat other than the sender, 0.55 seconds apart.
            // With four other players, the sender's own icon changes after about 2.2 seconds.
            for (int i = 0; i < 5; i++)
            {
                if (!RoomData.GetInstance().GetSitData(i).isEmpty && i != fromSeat)
                {
                    GameObject gift = Instantiate(Resources.Load(("Gift_Assets_Edited/" + assetId + "_pf")) as GameObject);
                    gift.transform.SetParent(UiCanvas.transform, false);
                    gift.transform.localPosition = originPos;
                    gift.transform.localScale = new Vector3(0.6F, 0.6F, 1F);
                    // Each sticker moves at speed 0.1 and counts as arrived within 10 units of its
                    // target, then hands itself to StickerReachPos.
                    AtoB_Lerp clerp = gift.AddComponent<AtoB_Lerp>();
                    clerp.endPos = StickerPosObj[i].localPosition;
                    clerp.speed = 0.1f;
                    clerp.ReachOffset = 10f;
                    clerp.AddCompleteListener(StickerReachPos);
                    clerp.enabled = true;
                    //wait 550 ms
                    yield return new WaitForSeconds(0.55f);
                }
            }

            // After a gift to everyone, the sender's own gift icon shows the sticker too.
            GiftIconList[fromSeat].sprite = giftPanel.StickerSprites[giftIndex];
            GiftIconList[fromSeat].SetNativeSize();
            GiftIconList[fromSeat].transform.localScale = new Vector3(0.6F, 0.6F, 1F);
        }
        else
        {
            GameObject gift = Instantiate(Resources.Load(("Gift_Assets_Edited/" + assetId + "_pf")) as GameObject);
            gift.transform.SetParent(UiCanvas.transform, false);
            gift.transform.localPosition = originPos;
            gift.transform.localScale = new Vector3(0.6F, 0.6F, 1F);
            AtoB_Lerp clerp = gift.AddComponent<AtoB_Lerp>();
            // The single target comes from giftPanel.selectedTo, not from a parameter.
            clerp.endPos = StickerPosObj[giftPanel.selectedTo].localPosition;
            clerp.speed = 0.1f;
            clerp.ReachOffset = 10f;
            clerp.AddCompleteListener(StickerReachPos);
            clerp.enabled = true;
        }

        yield return null;
    }

    /// <summary>
    /// Assigns the arrived sticker to the gift icon of the nearest seat
    /// </summary>
    internal void StickerReachPos(GameObject sticker)
    {
        // The sticker carries no target seat, so the seat is taken as the nearest of the five
        // sticker positions. A tie keeps the lower index because the comparison is strict.
        Vector3 currentStickerPos = sticker.transform.localPosition;
        float dist = Vector3.Distance(StickerPosObj[0].localPosition, currentStickerPos);
        int seat = 0;
        for (int i = 1; i < 5; i++)
        {
            float tempDist = Vector3.Distance(StickerPosObj[i].localPosition, currentStickerPos);
            if (tempDist < dist)
            {
                dist = tempDist;
                seat = i;
            }
        }
        //set gift
        GiftIconList[seat].sprite = sticker.GetComponent<Image>().sprite;
        GiftIconList[seat].SetNativeSize();
        GiftIconList[seat].transform.localScale = new Vector3(0.6F, 0.6F, 1F);

        //sticker destroy
        Destroy(sticker);
    }

    #endregion
    #endregion

    #region ->>>> CARD RELATED CONTROLS <<<<

    /// <summary>
    /// Player see card trigger
    /// </summary>
    public void OnSeeCards()
    {
        // OnChaalButtonClick also calls this automatically at the blind limit, so that path fires
        // the see analytics event as well.
        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_see_clicked");
        ingameHUD.SetEnableSeeButton(false);
        RoomData.GetInstance().UserCardSeen(2, false); //2 for user
        //Update local amount
        if (!isChaalRaised)
        {
            // Once seen, the user pays the full chaal, so the footer shows chaal_chips, or double
            // that when the plus button is active.
            ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, RoomData.GetInstance().chaal_chips);
        }
        else
        {
            ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, RoomData.GetInstance().chaal_chips*2);
        }
    }

    /// <summary>
    /// See Card Request
    /// </summary>
    public void ForceOpenUserHand()
    {
        // The user's hand opens only once at least three cards are loaded.
        if (cardHandManager.playerHands[2].GetLoadedCardCount() >= 3)
        {
            cardHandManager.playerHands[2].SeeHand(null, true);
        }
    }
    #endregion

    #region ->>>> DEBUGGING SECTION <<<<<<<<<<<<<<<
    /// <summary>
    /// Shows the table info dialog on demand
    /// </summary>
    public void OnTableInfoClick()
    {
       // Opens without delay and without auto-close.
       StartCoroutine(ShowGameInfo(false,false));
    }
    #endregion

    #region ->>>>>> CARD RELATED ANIMATIONS <<<<<<<

    /// <summary>
    /// make card seen for given index
    /// </summary>
    /// <param name="sitId"></param>
    public void MakeCardSeenForSit(int sitId)
    {
        // ShowWinner calls this with seat 2, so the footer shows the user's own chips.
        cardHandManager.SeeHandDisplay(sitId, null);
        ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(sitId).chip_count, RoomData.GetInstance().chaal_chips);
        SitListWorld[sitId].SetCardStatus(RoomData.GetInstance().GetSitData(sitId));

    }
    #endregion

    #region ->>>>> WIN CHIP ANIMATIONS AND
    private void SendChipsToWinner(int sitId)
    {
        if (SFServerHelper.GetInstance().isInFront)
        {
            StartCoroutine(SendChips(sitId));
        }
    }

    IEnumerator SendChips(int sitIndex)
    {
        //wait if dealer tip is in progress, so that dealer tip will have chance to update in room data
        while (SitListWorld[sitIndex].isCoinFlyingToPot)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        Vector3 endPos = SitListWorld[sitIndex].transform.localPosition;
        // Every active AtoB_Lerp on this object or its children is treated as a pot chip; this
        // includes the coins Start creates.
        AtoB_Lerp[] chipList = transform.GetComponentsInChildren<AtoB_Lerp>();
        int totalChips = chipList.Length;
        // The pot is split by integer division over two fewer than the chip count. With a pot of
        // 105 and 12 lerps, each chip is worth 105 / 10 = 10.
        int amountPerChip = RoomData.GetInstance().pot_value / (totalChips - 2);

        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_CHIPS_COLLECTION);

        //Set the default amount for won
        if (sitIndex != 2)
        {
            // Remote winners show a running total starting from 0; the user's seat shows no
            // running total.
            SitListWorld[sitIndex].SetWinAmountDisplay(0);
        }

        int showAmount = 0;

        for (int i = 0; i < totalChips; i++)
        {
            if (chipList[i] != null)
            {
                // Each chip is enabled to fly to the winner's position, rotating on the way, and
                // is destroyed on arrival.
                chipList[i].enabled = true;
                chipList[i].destroyOnReach = true;
                chipList[i].rotate = true;
                chipList[i].endPos = endPos;
                chipList[i].AddCompleteListener(OnChipReach);
                if (RoomData.GetInstance().pot_value > 0)
                {
                    // Trace for a pot of 105 at 10 per chip: after ten chips the pot is 5 and the
                    // total 100. The eleventh chip drives the pot to -5, so it adds -5 + 10 = 5,
                    // making the total 105, and zeroes the pot. Later chips still fly but add
                    // nothing.
                    RoomData.GetInstance().pot_value -= amountPerChip;
                    if (RoomData.GetInstance().pot_value < 0)
                    {
                        //remove lst coins showing amount
                        showAmount += RoomData.GetInstance().pot_value + amountPerChip;
                        if (sitIndex != 2)
                        {
                            SitListWorld[sitIndex].SetWinAmountDisplay(showAmount);
                        }
                        RoomData.GetInstance().pot_value = 0;
                    }
                    else
                    {
                        showAmount += amountPerChip;
                        if (sitIndex != 2)
                        {
                            SitListWorld[sitIndex].SetWinAmountDisplay(showAmount);
                        }
                    }
                }
                yield return new WaitForSeconds(0.05f);
            }
        }

        // Anything integer division leaves in the pot is added to the total here, and the pot is
        // zeroed.
        if (RoomData.GetInstance().pot_value > 0)
        {
            showAmount += RoomData.GetInstance().pot_value;
            //remove lst coins showing amount
            if (sitIndex != 2)
            {
                SitListWorld[sitIndex].SetWinAmountDisplay(showAmount);
            }
            RoomData.GetInstance().pot_value = 0;

        }
        yield return null;
    }
    #endregion
    public void UpdateFooterInfo()
    {
        ingameHUD.SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count, RoomData.GetInstance().chaal_chips);
    }

    public void OnChipReach(GameObject chip)
    {
        //we are not using it pot value update method while chip reach the winner's pot
    }

    public void OnRoomInfoClose()
    {
    }


    public static IngameController GetInstance()
    {
        // Returns null before any Awake has run and after Purge.
        return _instance;
    }
    /// <summary>
    /// fold effect should be smooth..
    /// with every cycle profile should be low and low in size till any threshold value reaches and then disappear
    /// </summary>
    /// <param name="profileComp"></param>
    /// <returns></returns>
    IEnumerator OnFoldProfileEffect(List<GameObject> profileComp, float shrinkPercent)
    {
        List<float> speedList = new List<float>();
        // Each object's step is shrinkPercent of its x scale divided by 20, applied to both x and
        // y. At scale 1 and 15 percent, that is 0.0075 per step, ending at 0.85 after 20 steps,
        // about 0.4 seconds at a 0.02 fixed step. The objects stay at the reduced size afterwards.
        int timeCycle = 20; // number of cycles to shrink the image
        foreach (GameObject go in profileComp)
        {
            Vector3 localsize = go.transform.localScale;
            float x = (localsize.x * shrinkPercent / 100); //shrink percent
            speedList.Add((x / timeCycle));
        }
        while (timeCycle > 0)
        {
            int index = 0;
            foreach (GameObject comp in profileComp)
            {
                Vector3 localsize = comp.transform.localScale;
                localsize.x -= speedList[index];
                localsize.y -= speedList[index];
                comp.transform.localScale = localsize;
                index++;
            }
            timeCycle--;
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        yield return null;

    }

    /// <summary>
    /// While Level When Level Up Happens
    /// </summary>
    public void ShowLevelUp()
    {
        LevelUp.gameObject.SetActive(true);
        // The level number comes from GameData's user metadata and the reward from its level data,
        // both written as plain numbers.
        LevelUp.LevelNo.text = string.Empty+GameData.GetInstance().userMetaData.level;
        LevelUp.CoinCount.text = string.Empty+GameData.GetInstance().levelData.level_rwd_amount;
        LevelUp.ShowLevelUp();
    }
}
#endregion
