/*
 * Drives one seat on the table view. It fills in a player's name, picture, wallet or last-bet
 * amount and card status from SitData, runs that seat's turn timer, and animates chips flying from
 * the seat to the pot or the dealer. A turn starts with activateSit; a chaal then leads to the
 * chip flight, and a timeout on seat 2 leads to a pack-hand request. Client seat 2 is handled
 * apart throughout: it shows a raw chip count, gets no status text, and is the only seat whose
 * timeout packs the hand. targetForCoin is shared between the dealer path and the pot path.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SitManager : MonoBehaviour
{
    /// <summary>
    /// Set on the seat that shows the user; it makes Start load the account picture and makes
    /// SetWinAmountDisplay do nothing.
    /// </summary>
    public bool isUserSit = false;
    public GameObject canvasSitObject;
    public GameObject CoinPF;
    public GameObject ProfilePF;
    public TimeManager timer;
    /// <summary>
    /// Shared end point for flying coins: OnDealerClick sets it for dealer throws, and
    /// CoinsToTarget overwrites x, y and z for every pot coin, so a dealer throw must go through
    /// OnDealerClick to reset it.
    /// </summary>
    private Vector3 targetForCoin;
    public SpriteRenderer dp;
    public Image dp_canvas;
    public Text playerName;
    public Text wallet;
    public Image WalletChipIcon;
    public Text CardStatusText;
	public SpriteRenderer CardStatusTextBg;
    /// <summary>
    /// The normal position sits beside the background; the center position is used when the
    /// background is hidden, as for packed or reconnecting seats.
    /// </summary>
    public Vector3 StatusTextNormalPos;
    public Vector3 StatusTextCenterPos;
    public SpeechBubble speechBubble;
    public enum _CARD_STATUS { NOT_GIVEN = 0, BLIND, SEEN, FOLDED};
    /// <summary>
    /// Captured in Awake so ResetState can undo any scaling applied to the seat during play.
    /// </summary>
    private Vector3 originalScale;

    /// <summary>
    /// Raised by OnChaalButton and cleared when the coin coroutine finishes or when FlyCoinToPot
    /// skips the animation.
    /// </summary>
    public bool isCoinFlyingToPot;
	/// <summary>
	/// Set only when this seat's timer runs out while seat 2 has the turn; cleared by ResetState
	/// and activateSit.
	/// </summary>
	public bool isPackingHand;

    void Awake()
    {
        targetForCoin = new Vector3();
        originalScale = transform.localScale;
        isCoinFlyingToPot = false;
		isPackingHand = false;
    }

    void Start()
    {
        // The account picture wins, seat 2's room-data picture is the fallback, and with neither
        // the default sprite stays.
        if (isUserSit)
        {
            if (UserAccount.GetInstance().profilePic != null)
            {
                SetUserPicture(UserAccount.GetInstance().profilePic);
            }
            else if (RoomData.GetInstance().GetSitData(2).profilePic != null)
            {
                SetUserPicture(RoomData.GetInstance().GetSitData(2).profilePic);
            }
        }
        else
        {
            CardStatusText.transform.localPosition = StatusTextNormalPos;
        }
    }

    //This will set the icon which chip has been put by the user,.
    public void SetLastChaalIcon(bool isRaised, int sitId)
    {
        // A raise is checked before seen or blind, so a seen player who raised still gets the
        // raise icon.
        if (isRaised)
        {
            WalletChipIcon.sprite = IngameController.GetInstance().ingameHUD.iconRaise;
        }
        else if (RoomData.GetInstance().GetSitData(sitId).isCardSeen)
        {
            WalletChipIcon.sprite = IngameController.GetInstance().ingameHUD.iconChaal;
        }
        else
        {
            WalletChipIcon.sprite = IngameController.GetInstance().ingameHUD.iconBlind;
        }
    }

    //This will update the data and will show the amount for user.
    public void SetLastChaalAmount(SitData data)
    {
        // Seat 2 is skipped so its wallet keeps the chip count from SetUserData; a zero amount
        // hides the wallet frame, but the text is still updated.
        if (data.ClientSitId != 2)
        {
            if (data.last_chaal_amount == 0)
            {
                wallet.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                wallet.transform.parent.gameObject.SetActive(true);
            }
            wallet.text = StaticUtil.GetformatAmount(data.last_chaal_amount, "Cr", 10000000, 1);
        }
    }

    //This will set the win amount after the user win.
    public void SetWinAmountDisplay(int amount)
    {
        // Only other seats show a win, and a negative amount hides the frame instead of showing a
        // loss.
        if (!isUserSit)
        {
            if (amount >= 0)
            {
                if (!wallet.transform.parent.gameObject.activeInHierarchy)
                {
                    wallet.transform.parent.gameObject.SetActive(true);
                }
                WalletChipIcon.sprite = IngameController.GetInstance().ingameHUD.iconChip;
                wallet.text = StaticUtil.GetformatAmount(amount, "Cr", 10000000, 1);
            }
            else
            {
                if (wallet.transform.parent.gameObject.activeInHierarchy)
                {
                    wallet.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    //This will set the user details that will come in getroom data from whom is playing the game.
    public void SetUserData(SitData data)
    {
        if (data == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(data.fname))
        {
			if (playerName != null) {
				// Only the first word is shown, e.g. a first name of "Ann Lee" displays as "Ann".
				if (data.fname.Contains (" ")) {
					playerName.text = data.fname.Split (" ".ToCharArray ()) [0];
				} else {
					playerName.text = data.fname;
				}
			}
        }
        // The formatted last-bet text is the default; seat 2 replaces it with its unformatted
        // chip_count, while other seats show it only when the last bet is above zero.
        string wallTxt = string.Empty + StaticUtil.GetformatAmount(data.last_chaal_amount, "Cr", 10000000, 2);
        if (data.ClientSitId == 2)
        {
            wallTxt = string.Empty + data.chip_count;
            wallet.text = wallTxt;
        }
        else if(data.last_chaal_amount > 0)
        {
            wallet.transform.parent.gameObject.SetActive(true);
            wallet.text =wallTxt;
        }
        else
        {
            wallet.transform.parent.gameObject.SetActive(false);
        }

        if (data.profilePic != null)
        {
            SetUserPicture(data.profilePic);
        }
    }

    public void SetCardStatus(SitData data)
    {
        // Seat 2 and empty seats never get status text. Each call resets position and scale first,
        // undoing the 0.6 shrink that SetUserLost applies.
        if (data.ClientSitId == 2 || data.isEmpty)
        {
            return;
        }
        CardStatusTextBg.gameObject.SetActive(true);

        CardStatusText.transform.localPosition = StatusTextNormalPos;
        CardStatusText.transform.localScale = Vector3.one;
        if (data.cardStatus == _CARD_STATUS.BLIND)
        {
            CardStatusText.text = "Blind";
        }
        else if (data.cardStatus == _CARD_STATUS.FOLDED)
        {
			// Packed is shown without the background, so the text moves to the center position.
			CardStatusText.text = "Packed";
            CardStatusTextBg.gameObject.SetActive(false);
			CardStatusText.transform.localPosition = StatusTextCenterPos;
        }
        else if (data.cardStatus == _CARD_STATUS.SEEN)
        {
            CardStatusText.text = "Seen";
        }
        else
        {
            // Any other status, such as NOT_GIVEN, clears the text and hides the background.
            CardStatusText.text = string.Empty;
            CardStatusTextBg.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Marks the seat as reconnecting; this stays until the next SetCardStatus call restores the
    /// normal position and scale.
    /// </summary>
    public void SetUserLost()
    {
        CardStatusText.text = "Connecting ...";
        CardStatusText.transform.localPosition = StatusTextCenterPos;
        CardStatusText.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

        CardStatusTextBg.gameObject.SetActive(false);
    }

    public void SetUserPicture(Sprite pic)
    {
        // Pictures 256 units wide or more are shrunk to 0.78 and narrower ones keep full scale;
        // the width is read from the incoming sprite, before masking.
        Vector3 sc = new Vector3(0.78f, 0.78f, 1.0f);
        if (pic.bounds.size.x < 256f)//means its too small
        {
            sc = Vector3.one;
        }

        dp.sprite = GetCircularMaskedSprite(pic);
        dp.transform.localScale = sc;
    }

    //This will check to see if the profile has been selected and will se the respected profile details.
    public void OnClick(Canvas canvas, int sitId)
    {
        // Each click makes a fresh popup under the given canvas, and the analytics event name
        // depends on whether seat 2 was clicked.
        GameObject profilePopup = Instantiate(ProfilePF) as GameObject;
        profilePopup.transform.SetParent(canvas.transform, false);
        ProfileDisplayManager profileManager = profilePopup.GetComponent<ProfileDisplayManager>();
        profileManager.LoadProfileData(sitId);
        profilePopup.SetActive(true);
        if(sitId == 2)
        {
            AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_selfprofile_clicked");
        }
        else
        {
            AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_other_profile_clicked");
        }
    }

    //This function will help to throw the coin to dealer from wherever it is sitting. 
    public void OnDealerClick(Vector3 dealerPos, int pid)
    {
        // The dealer target is placed 200 units below the given position at depth 500.
        // StartCoroutine cannot run on an inactive object, so a hidden seat, or a game that is not
        // in front, skips the throw and its OnCoinFlyingDone call.
        dealerPos.y -= 200f;
        targetForCoin = dealerPos;
        targetForCoin.z = 500f;
		if (this.gameObject.activeInHierarchy && SFServerHelper.GetInstance ().isInFront) {
			StartCoroutine (CoinsToTarget (true, 2, pid));
		}        
    }

    /// <summary>
    /// Spawns six chips 0.1 s apart from this seat, waits 0.5 s more (about 1.1 s in all), then
    /// reports state and pid to IngameController. Dealer chips are destroyed through
    /// OnCoinReachTarget, while pot chips stay unless the controller already has 30 or more
    /// children.
    /// </summary>
    IEnumerator CoinsToTarget(bool isDealerTarget, int state = -1, int pid = -1)
    {
        // Random.Range on ints excludes the upper bound, so rand is 0 or 1 and picks one of two
        // chip sounds offset from SFX_CHIP_01.
        int rand = Random.Range(0, 2);
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_CHIP_01 + rand);

        for (int i = 0; i < 6; i++)
        {
            // Checked on each pass because the controller may be gone while the coroutine waits.
            if (IngameController.GetInstance() == null)
            {
                yield break;
            }
            GameObject tmpCoin = Instantiate(CoinPF) as GameObject;
            tmpCoin.transform.SetParent(IngameController.GetInstance().gameObject.transform, false);
            Vector3 pos = this.transform.position;
            pos.z = 310;
            tmpCoin.transform.position = pos;

            AtoB_Lerp lerpComp = tmpCoin.AddComponent<AtoB_Lerp>();
            if (isDealerTarget)
            {
                lerpComp.AddCompleteListener(OnCoinReachTarget);
                tmpCoin.name = "DealerCoin";
            }
            else
            {
                tmpCoin.name = "Coin";
                if(IngameController.GetInstance().gameObject.transform.childCount >= 30)
                {
                    lerpComp.destroyOnReach = true;
                }
                // Each pot chip gets its own random landing point within 50 units of zero on x and
                // y, so the pile spreads out.
                targetForCoin.x = Random.Range(-50f, 50f);
                targetForCoin.y = Random.Range(-50f, 50f);
                targetForCoin.z = 310f;
            }
            // Gives an index from 1 to 6, which selects one of the ChipsTexture_0N resources.
            int chipIndx = Random.Range(1, 7);
            Texture2D texChip = Resources.Load("Ingame/ChipsTexture_0" + chipIndx) as Texture2D;
            tmpCoin.transform.GetComponentInChildren<MeshRenderer>().material.mainTexture = texChip;
            lerpComp.endPos = targetForCoin;
            lerpComp.speed = 0.2f;
            lerpComp.rotate = true;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);
        if (IngameController.GetInstance() != null)
        {
            IngameController.GetInstance().OnCoinFlyingDone(state, pid);
        }
        isCoinFlyingToPot = false;
    }

	//This will fly the coin to the Pot
    public void OnChaalButton()
    {        
        // Stops this seat's clock before the chips fly; state 1 is the value OnCoinFlyingDone
        // receives for a chaal.
        timer.StopTimer();
        isCoinFlyingToPot = true;
        FlyCoinToPot(1);
    }

	//This will fly the coin to the Pot
    public void FlyCoinToPot(int state)
    {
		// When the game is not in front, no coins fly and the flag is cleared at once.
		if (SFServerHelper.GetInstance ().isInFront) {
			StartCoroutine (CoinsToTarget (false, state));
		} else {
			isCoinFlyingToPot = false;
		}
    }

    public void OnCoinReachTarget(GameObject coin)
    {
        Destroy(coin);
    }

    public void ResetState()
    {
        transform.localScale = originalScale;
		isPackingHand = false;
        // Status is looked up by name on the canvas seat object; if it is absent, only the seat
        // scale and the flag are reset.
        if (canvasSitObject.transform.Find("Status") != null)
        {
            canvasSitObject.transform.Find("Status").localScale = Vector3.one;
        }
    }

    public void activateSit(float time, bool playClockSound)
    {
		isPackingHand = false;
        timer.gameObject.SetActive(true);
        // Passing -1 keeps the full-turn length at the room's fullTurnTime, so a time shorter than
        // a full turn starts the ring part-way down.
        timer.StartTimer(time, OnTimerEnd, -1, playClockSound);
    }

    void OnTimerEnd()
    {
        // Timeout packs the hand only when seat 2 has the turn; on other turns the timer simply
        // ends.
        if (RoomData.GetInstance().CurTurnSit == 2)
        {
            isPackingHand = true;
            SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK);
            IngameController.GetInstance().OnPackHand();
        }
    }
    private Sprite GetCircularMaskedSprite(Sprite sprite)
    {
        // The texture is copied through a PNG encode and decode so the source sprite's pixels are
        // left untouched; EncodeToPNG needs a readable texture.
        Texture2D tex = new Texture2D(sprite.texture.width, sprite.texture.height);
        var width = tex.width;
        var height = tex.height;

        tex.LoadImage(sprite.texture.EncodeToPNG());
        tex.Apply();

        var center = new Vector2(width / 2f, height / 2f);
        // The radius is half the shorter side, e.g. 200x100 gives center (100, 50) and radius 50,
        // so pixel (0, 50), which is 100 away, turns transparent.
        var radius = width < height ? width / 2f : height / 2f;

        Color c = new Color(1f, 1f, 1f, 0f);
        for (int y = 0; y < height; ++y)
            for (int x = 0; x < width; ++x)
                if (Vector2.Distance(center, new Vector2(x, y)) > radius)
                    tex.SetPixel(x, y, c);

        tex.Apply();

        // A value of 1 pixel per unit makes the sprite's world size equal its pixel size.
        return Sprite.Create(tex,
            new Rect(0, 0, tex.width, tex.height),
            new Vector2(.5f, .5f),
            1f);
    }
}
