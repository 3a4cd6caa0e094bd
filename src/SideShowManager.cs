/*
 * Drives the on-screen side-show exchange between two of five seats. ShowSideShow lays out both
 * players, picks the arrow container for their seat pair and starts a countdown on the target
 * seat, after which Update keeps spawning arrows that travel across that container.
 * OnRequestResponse ends the exchange: it clears arrows and timers and starts the scaling, fading
 * accept or deny badge in FixedUpdate. The badge's last stage plays the winner effect when a
 * winner seat was given, and that effect's completion packs the loser's hand and fades the
 * background out. Seat 2 is the local user, who answers through the footer buttons, which hide the
 * footer and send the response to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SideShowManager : MonoBehaviour
{
    public SideShowCaption CaptionObject;
	public Image BgPatch;
    public GameObject Arrow;
    /// <summary>
    /// Indexed by the pair index from getRelationSetIndex, so it needs one entry per unordered seat
    /// pair: 10 for five seats.
    /// </summary>
    public RectTransform[] directionList;

    public GameObject[] playerLayer;
    public Image[] playerImage;
    public Text[] playerName;
    public TimeManager[] playerTimer;
    public SideShowWin[] playerWinEffect;
    public GameObject[] AllHandCards;
    public Image[] AllGiftIcons;

    public GameObject[] UserIndividualCards;
    public Image RequestFeedback;

    public GameObject footerControl;
    public float VerticalHideRange;
    public float TransactionSpeed;
    public Sprite AcceptedSprite;
    public Sprite DenySprite;
    
    public float timeInterval = 0.35f;      //create arrow interval in seconds
    
    /// <summary>
    /// Used only by getRelationSetIndex to size the pair enumeration; OnWinAnimComplete loops over
    /// a literal 5 instead.
    /// </summary>
    private int totalPlayers = 5;           //for 5 players

    /// <summary>
    /// Every arrow spawned by Update is kept here so that a response or a timeout can destroy the
    /// ones still moving.
    /// </summary>
    private List<Transform> arrowList;
    private bool isShowingEffect;

    private Vector3 FooterHidePos;
    private Vector3 FooterShowPos;

    private bool isArrowAnimating;
    private bool isResponseAnimating;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool isReverse;
    /// <summary>
    /// Index into directionList for the current pair, set by ShowSideShow and read by Update when
    /// parenting new arrows.
    /// </summary>
    private int relationId;

    private float timer;

	public Vector3 FirstScaleState;
	public Vector3 SecondScaleState;
	public Vector3 ThirdScaleState;
	public Vector3 ForthScaleState;

	private float numFirstScaleSpeed;
	private float numSecondScaleSpeed;
	private float numThirdScaleSpeed;
	private float fadeSpeed;
	public float FadingTime;
	public float StayTime;

    /// <summary>
    /// -1 means no winner, and then FixedUpdate's last stage skips the win effect; curLoser must
    /// name a real seat whenever a winner is set, because OnWinAnimComplete looks up its user id.
    /// </summary>
    private int curWinner = -1;
    private int curLoser = -1;
    // Use this for initialization
    private void Awake()
    {
        totalPlayers = 5;
        timeInterval = 0.35f;
        curWinner = -1;
        curLoser = -1;
        arrowList = new List<Transform>();
        isShowingEffect = false;
        // The footer's scene position is taken as the shown position, and the hidden one is the
        // same point moved down by VerticalHideRange; the footer starts hidden.
        FooterShowPos = footerControl.transform.localPosition;
        FooterHidePos = FooterShowPos;
        FooterHidePos.y -= VerticalHideRange;
        footerControl.transform.localPosition = FooterHidePos;
        // Holding the timer at timeInterval makes the first arrow appear one interval after
        // spawning starts rather than at once.
        timer = timeInterval;
        isResponseAnimating = false;
		// These are per-FixedUpdate steps, so FadingTime and StayTime must be nonzero. Example:
		// First.x 0.5, Second.x 1.0, FadingTime 0.5 and fixedDeltaTime 0.02 give -0.02, and
		// FixedUpdate subtracts it, so the badge grows by 0.02 per step for 25 steps.
		numFirstScaleSpeed = (FirstScaleState.x - SecondScaleState.x) / FadingTime * Time.fixedDeltaTime;
		numSecondScaleSpeed = (SecondScaleState.x - ThirdScaleState.x) / StayTime * Time.fixedDeltaTime;
		numThirdScaleSpeed = (ThirdScaleState.x - ForthScaleState.x) / FadingTime * Time.fixedDeltaTime;
		// Alpha change per fixed step; with the numbers above this is 0.04, so a full fade takes
		// 25 steps.
		fadeSpeed = Time.fixedDeltaTime / FadingTime;

        Reset();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(isShowingEffect == true && isArrowAnimating == true)
        {
            // The countdown runs on frame time, so one arrow is emitted roughly every timeInterval
            // seconds regardless of frame rate.
            if (timer <= 0)
            {
                //create new arrow
                Transform newArrow = Instantiate(Arrow).transform;                
                newArrow.SetParent(directionList[relationId], false);
                newArrow.localPosition = startPos;

                                
                Vector3 newArrowScale = newArrow.localScale;                
                // A reversed pair flips the arrow horizontally so it points from the right edge
                // toward the left.
                if (isReverse == true)
                    newArrowScale.x = -1;                
                newArrow.localScale = newArrowScale;
                AtoB_Lerp arrLerp = newArrow.gameObject.AddComponent<AtoB_Lerp>();
                arrLerp.endPos = endPos;
                arrLerp.destroyOnReach = true;
                arrLerp.rotate = false;
                arrLerp.fadeOut = true;
                arrLerp.movementType = AtoB_Lerp._MOVEMENT_TYPE.LERP;
                arrLerp.speed = 0.1f;
                arrLerp.ReachOffset = 15;
                timer = timeInterval;

                arrowList.Add(newArrow);                                
            }
            else
                timer -= Time.deltaTime;            
        }
	}

    void FixedUpdate()
    {
        if (isResponseAnimating == true)
        {
            Vector3 scale = RequestFeedback.transform.localScale;
            Color color = RequestFeedback.color;

            // The stages are chosen by the current x scale alone, which relies on First, Second,
            // Third and Forth x values increasing in that order; each stage snaps to its target
            // scale when it overshoots so the next branch takes over on the following step.
            if (scale.x < SecondScaleState.x)
            {
                scale.x -= numFirstScaleSpeed;
                scale.y -= numFirstScaleSpeed;
                
                RequestFeedback.transform.localScale = scale;

                color.a += fadeSpeed;
                RequestFeedback.color = color;

                // On reaching the second state the badge is forced fully opaque before the hold
                // stage.
                if (scale.x >= SecondScaleState.x)
                {
                    RequestFeedback.transform.localScale = SecondScaleState;
                    color.a = 1.0f;
                    RequestFeedback.color = color;
                }

            }
            else if (scale.x < ThirdScaleState.x)
            {
                scale.x -= numSecondScaleSpeed;
                scale.y -= numSecondScaleSpeed;
                RequestFeedback.transform.localScale = scale;

                if (scale.x >= ThirdScaleState.x)
                {
                    RequestFeedback.transform.localScale = ThirdScaleState;
                }
            }
            else if (scale.x < ForthScaleState.x && color.a > 0.0f)
            {
                scale.x -= numThirdScaleSpeed;
                scale.y -= numThirdScaleSpeed;
                RequestFeedback.transform.localScale = scale;

                color.a -= fadeSpeed;
                RequestFeedback.color = color;

                if (scale.x >= ForthScaleState.x)
                {
                    RequestFeedback.transform.localScale = ForthScaleState;
                }                
            }
            else
            {
                // Reset clears isResponseAnimating, so this branch runs once per response.
                if (curWinner != -1)
                {
                    playerWinEffect[curWinner].gameObject.SetActive(true);
                    playerWinEffect[curWinner].ShowWinEffect(OnWinAnimComplete);
                }
                Reset();
            }
        }
    }

    /// <summary>
    /// Defaults of -1 for both seats mean no winner, so the badge animation ends without a win
    /// effect.
    /// </summary>
    public void OnRequestResponse(bool isAccepted, int winnerSeat = -1, int loserSeat = -1)
    {
        SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK, false);
        RequestFeedback.gameObject.SetActive(true);
        if (isAccepted == true)
            RequestFeedback.sprite = AcceptedSprite;
        else
            RequestFeedback.sprite = DenySprite;
        RequestFeedback.SetNativeSize();

        // Alpha is set to 1 so the badge is visible from its first step even though Reset left it
        // at 0.
        Color fillColor = RequestFeedback.color;
        fillColor.a = 1.0f;
        RequestFeedback.color = fillColor;

        isResponseAnimating = true;
        curWinner = winnerSeat;
        curLoser = loserSeat;
        isArrowAnimating = false;
        foreach (Transform obj in arrowList)
        {
            // Arrows that already removed themselves compare equal to null as Unity objects, hence
            // the check before Destroy.
            if (obj != null)            
                Destroy(obj.gameObject);            
        }

        foreach (TimeManager playerTime in playerTimer)        
            if(playerTime.ActiveNRunning == true)
                playerTime.StopTimer();        

        arrowList.Clear();

        foreach (RectTransform obj in directionList)
        {
            if (obj != null && obj.gameObject.activeInHierarchy == true)
                obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Example: from 2 and to 1 use pair index 1 with reverse true, so arrows run from the right
    /// edge of directionList[1] to its left and the local user's countdown is not started, because
    /// the timer runs on the target seat.
    /// </summary>
    public void ShowSideShow(int from, int to, float time_limit)
    {
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_SS_APPEAR);
        //if user then change the hand        
        if (from == 2 || to == 2)
        {

            // The three placeholder cards are replaced by freshly created ones that copy each
            // placeholder's parent, position, scale and rotation, and the placeholder is
            // destroyed; the seat's card list must therefore have at least three rows of value and
            // type.
            int[,] cardList = RoomData.GetInstance().GetSitData(2).getCardList();
            for (int i = 0; i < 3; ++i)
            {
                GameObject obj = UserIndividualCards[i];
                Transform objTrans = obj.transform;
                GameObject newCard;
                if (i == 2 && GameData.GetInstance().CurGameType == GameData._GAME_TYPE.JOKERS_CLUB)
                {
                    newCard = IngameController.GetInstance().cardHandManager.cardDisplay.CreateCard(21, (CardHelper._CARD_TYPE)cardList[i, 1], true);
                }
                else
                {
                    newCard = IngameController.GetInstance().cardHandManager.cardDisplay.CreateCard(cardList[i, 0], (CardHelper._CARD_TYPE)cardList[i, 1], true);
                }
                
                newCard.transform.SetParent(objTrans.parent, false);
                newCard.transform.localPosition = objTrans.localPosition;
                newCard.transform.localScale = objTrans.localScale;                
                newCard.transform.localEulerAngles = objTrans.localEulerAngles;
                UserIndividualCards[i] = newCard;
                Destroy(obj);
            }
        }
        CaptionObject.ShowCaption();
        Color bgPatchColor = BgPatch.color;
        bgPatchColor.a = 0.5019608f;
        BgPatch.color = bgPatchColor;

        isReverse = false;
        // The out parameter is written by getRelationSetIndex, so the false assigned just above is
        // always overwritten.
        relationId = getRelationSetIndex(from, to, out isReverse);
        directionList[relationId].gameObject.SetActive(true);

        playerImage[from].sprite = IngameController.GetInstance().SitListWorld[from].dp.sprite;
        playerImage[to].sprite = IngameController.GetInstance().SitListWorld[to].dp.sprite;

        AllGiftIcons[from].sprite = IngameController.GetInstance().GiftIconList[from].sprite;
        // Sprites named Gift_Icon keep the layout's size; any other gift sprite is resized to its
        // own pixel size.
        if (AllGiftIcons[from].sprite.name.Equals("Gift_Icon") == false)
            AllGiftIcons[from].SetNativeSize();

        AllGiftIcons[to].sprite = IngameController.GetInstance().GiftIconList[to].sprite;
        if (AllGiftIcons[to].sprite.name.Equals("Gift_Icon") == false)
            AllGiftIcons[to].SetNativeSize();

        // The local seat's name label is not copied from the world seat list.
        if(from != 2)
            playerName[from].text = IngameController.GetInstance().SitListWorld[from].playerName.text;

        if (to != 2)
            playerName[to].text = IngameController.GetInstance().SitListWorld[to].playerName.text;

        for (int i = 0; i < playerLayer.Length; ++i)
        {
            if(i == from || i == to)
            {
                playerLayer[i].SetActive(true);
                playerTimer[i].gameObject.SetActive(true);
            }
            else
            {
                playerLayer[i].SetActive(false);
                playerTimer[i].gameObject.SetActive(false);
            }
        }

        // Arrows travel across the full width of the pair's container, from its left edge to its
        // right, or the other way when reversed.
        startPos = Vector3.zero;
        startPos.x = -(directionList[relationId].sizeDelta.x / 2);
        endPos = Vector3.zero;
        endPos.x = (directionList[relationId].sizeDelta.x / 2);

        if (isReverse == true)
        {
            float startPosTemp = startPos.x;
            startPos.x = endPos.x;
            endPos.x = startPosTemp;
        }

        // Only the local user's expiry acts on the exchange by declining; for any other seat,
        // expiry just stops the arrows.
        if (to == 2)
            playerTimer[to].StartTimer(time_limit, OnTimerEndUser, time_limit, true);
        else
            playerTimer[to].StartTimer(time_limit, OnTimerEnd, time_limit, false);

        isShowingEffect = true;
        isArrowAnimating = true;
    }

    private void OnTimerEndUser()
    {
        OnDeclineButton();
    }

    /// <summary>
    /// Spawning stops and live arrows are destroyed, but the direction container and badge stay
    /// until OnRequestResponse runs.
    /// </summary>
    private void OnTimerEnd()
    {
        isArrowAnimating = false;
        foreach (Transform obj in arrowList)
        {
            if (obj != null)
                Destroy(obj.gameObject);
        }

        arrowList.Clear();
    }

    /// <summary>
    /// Walks a fixed order of seat pairs for five seats: 0:(0,1) 1:(1,2) 2:(2,3) 3:(3,4) 4:(4,0)
    /// 5:(0,2) 6:(2,4) 7:(4,1) 8:(1,3) 9:(3,0). The step grows each time the walk wraps to seat 0,
    /// and the loop ends when both ends of the pair are from and to in either order. If no pair
    /// matches, as when from equals to, it stops at index 9.
    /// </summary>
    int getRelationSetIndex(int from, int to, out bool reverse)
    {        
        int oneRelIndex = 0;
        int from_index, to_index;
        from_index = 0;
        to_index = 1;

        int total_rel_sets = (totalPlayers * (totalPlayers - 1)) / 2;
        int countingStep = 1;
        while (from_index != from && from_index != to || to_index != from && to_index != to)
        {            
            oneRelIndex++;            
            from_index = to_index;
            to_index = (from_index + countingStep) % totalPlayers;
            if (to_index == 0)
                countingStep++;

            if (oneRelIndex >= (total_rel_sets - 1))
                break;
        }
        
        // The pair is stored in the opposite order to the request, e.g. a request from 2 to 1
        // matches (1,2), so reverse is true.
        if (from_index == to || to_index == from)
        {
            reverse = true;            
        }
        else
        {
            reverse = false;            
        }

        return oneRelIndex;        
    }

    public void DisableUserControls()
    {
        playerTimer[2].StopTimer();
        footerControl.transform.localPosition = FooterHidePos;
        // The coroutine loop ends at once because the footer was just placed at the hidden
        // position.
        StartCoroutine(MoveOutObjects());
    }

    IEnumerator MoveOutObjects()
    {
        // Each step covers the fraction TransactionSpeed of the remaining distance, so it must be
        // above zero. Example: with 0.2 and 100 units left, 21 steps bring the gap under 1, after
        // which the position is snapped exactly.
        while (Vector3.Distance(footerControl.transform.localPosition,FooterHidePos) >= 1.0f)
        {
            footerControl.transform.localPosition = Vector3.Lerp(footerControl.transform.localPosition,FooterHidePos,
                                                                    TransactionSpeed);
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        footerControl.transform.localPosition = FooterHidePos;
        yield return null;
    }

    public void EnableUserControls()
    {
        StartCoroutine(MoveInObjects());
    }

    IEnumerator MoveInObjects()
    {
        while (Vector3.Distance(footerControl.transform.localPosition, FooterShowPos) >= 1.0f)
        {
            footerControl.transform.localPosition = Vector3.Lerp(footerControl.transform.localPosition, FooterShowPos,
                                                                                TransactionSpeed);
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        footerControl.transform.localPosition = FooterShowPos;
        yield return null;
    }

    /// <summary>
    /// The footer is hidden before sending, so the user cannot answer twice through these buttons.
    /// </summary>
    public void OnAcceptButton()
    {
        DisableUserControls();
        //send extension
        Hashtable data = new Hashtable();
        // The server reads 1 as accept and 0 as decline in the same message.
        data["response"] = 1;
        SFServerHelper.GetInstance().SendExtMsg("rae34", data, RoomData.GetInstance().xt_name);
        SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK, false);
    }

    public void OnDeclineButton()
    {
        DisableUserControls();
        //send extension
        Hashtable data = new Hashtable();
        data["response"] = 0;
        SFServerHelper.GetInstance().SendExtMsg("rae34", data, RoomData.GetInstance().xt_name);
        SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK, false);
    }

    void OnWinAnimComplete()
    {
        // All five seat layers and timers are hidden, not only the two in the exchange.
        for(int i = 0; i < 5; ++i)
        {
            playerLayer[i].SetActive(false);
            playerTimer[i].gameObject.SetActive(false);
        }
        IngameController.GetInstance().OnPackHand(true, RoomData.GetInstance().GetSitData(curLoser).user_id, true, false);//pack hand seat
        StartCoroutine(FadeBg());
    }

    IEnumerator FadeBg()
    {
        Color bgPatchColor = BgPatch.color;
        // Alpha falls by 0.08 per fixed step, so the 0.5019608 set by ShowSideShow takes seven
        // steps. The last step goes below zero, so alpha is clamped to exactly 0 afterwards.
        while (bgPatchColor.a > 0.0f)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            bgPatchColor.a -= 0.08f;
            BgPatch.color = bgPatchColor;            
        }
        bgPatchColor.a = 0.0f;
        BgPatch.color = bgPatchColor; 
    }
    
	/// <summary>
	/// Called from Awake and at the end of the badge animation, it hides the badge and rewinds it
	/// to FirstScaleState so the next response starts from the first stage.
	/// </summary>
	void Reset()
    {
        Color color = RequestFeedback.color;
        color.a = 0.0f;
        RequestFeedback.color = color;
        isResponseAnimating = false;
		RequestFeedback.transform.localScale = FirstScaleState;
    }    
}
