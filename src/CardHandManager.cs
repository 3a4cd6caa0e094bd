/*
 * Deals, shows, reveals and folds three-card hands for five seats, each drawn either as world
 * objects or as canvas UI objects. Seat 2 always uses the world hand, and for the other seats the
 * hand with at least three children is the one in use. StartCardDistribution resets the hands and
 * starts the DistributeCards coroutine, and every card that lands calls
 * OnSingleCardDistributionComplete. When every dealt card has landed, CardDistributionComplete
 * starts the turn and sets the pot. LoadCardDirectly places cards with no animation and sets
 * isCardDistributed, which blocks a later StartCardDistribution until ResetPlayerHand clears it.
 */
using UnityEngine;
using System.Collections;

public class CardHandManager : MonoBehaviour 
{
	public enum _CARD_SET_ANIM_STATES
	{
		IDLE,
		OPPEN_CARD,
		FOLD_CARD,
		SHOW_CARD
	};

    //Buttom cards holder
    public CardHelper cardDisplay;
    public GameObject CardBack;
    public GameObject CardBackCanvas;

	// player card transform on table
	public HandCardTransforms[] playerHands;
    public HandCardTransforms[] playerHandsCanvas;
	
	public Vector3 DealerCardPos_W;
	public Vector3 DealerCardPos_C;
    public Vector3 InitialScale_W;
    public Vector3 InitialScale_C;
    public Vector3 InitialAngle_W;
    public Vector3 InitialAngle_C;
	
	/// <summary>
	/// Counts cards whose flight has finished, compared against totalPlayer * 3.
	/// StartCardDistribution zeroes it, ResetPlayerHand does not.
	/// </summary>
	int DistribCardCount = 0;
    int totalPlayer;
    /// <summary>
    /// Guard that lets StartCardDistribution run once per hand; only ResetPlayerHand and Start
    /// clear it.
    /// </summary>
    bool isCardDistributed;

	// Use this for initialization
	void Start () 
	{
        isCardDistributed = false;
        DistribCardCount = 0;
	}


    public void LoadCardDirectly(int sitId)
    {
        // Places a seat's cards without animation, and only when the seat is occupied and its card
        // status is neither NOT_GIVEN nor FOLDED. Any other status leaves the guard untouched.
        SitData sit = RoomData.GetInstance().GetSitData(sitId);

        if (!sit.isEmpty && sit.cardStatus != SitManager._CARD_STATUS.NOT_GIVEN && sit.cardStatus != SitManager._CARD_STATUS.FOLDED)
        {
            DirectLoadHand(sitId, sit.cardStatus, true);
            isCardDistributed = true;
        }
    }


    // load 3 cards UI elements to player hand
    void loadCardSet(int playerID, int[,] cardSet, bool isUICards = false)
    {
        GameObject newGameObject = new GameObject("CardSet_" + playerID);

        // World cards and seat 2 go under this manager; UI cards for other seats go beside that
        // seat's canvas hand, under its parent.
        if (!isUICards || playerID == 2)
        {
            newGameObject.transform.SetParent(transform, false);
        }
        else
        {
            newGameObject.transform.SetParent(playerHandsCanvas[playerID].transform.parent, false);
        }

        GameObject card;
        // Cards are stacked along z at 25, 0 and -25, so each later card sits 25 units nearer.
        Vector3 cardpos = new Vector3(0, 0, 25);
        for (int i = 0; i < 3; i++)
        {
            // In the JOKERS_CLUB game type the third card is always built with id 21, which
            // CardHelper turns into a joker whatever rank the set holds.
            if (i == 2 && GameData.GetInstance().CurGameType == GameData._GAME_TYPE.JOKERS_CLUB)
            {
                card = cardDisplay.CreateCard(21, (CardHelper._CARD_TYPE)cardSet[i, 1], isUICards);
            }
            else
            {
                card = cardDisplay.CreateCard(cardSet[i, 0], (CardHelper._CARD_TYPE)cardSet[i, 1], isUICards);
            }

            card.name = "Card_" + i;
            card.transform.parent = newGameObject.transform;
            card.transform.localPosition = cardpos;
            cardpos.z -= 25;
        }
    } 
		

    public void SetCardAnim(CardHandManager._CARD_SET_ANIM_STATES anim)
    {
        
    }


    #region Card distribution methods
    public void StartCardDistribution(bool[] statusList, int startSit)
    {
        // A second call in the same hand does nothing, including after LoadCardDirectly has placed
        // cards.
        if (isCardDistributed)
            return;

        isCardDistributed = true;
        totalPlayer = 0;
        DistribCardCount = 0;

        for (int i = 0; i < statusList.Length; i++)
        {
            // Only seats that are both flagged in statusList and already marked isCardGiven count
            // toward totalPlayer. So with 4 such seats, completion fires after 12 cards land.
            if (statusList[i] && RoomData.GetInstance().GetSitData(i).isCardGiven)
            {
                totalPlayer++;

                //World cards
                if (playerHands[i].transform.childCount >= 3)
                {
                    playerHands[i].gameObject.SetActive(true);
                    playerHands[i].ResetHand();
                }
                //UI cards
                else
                {
                    playerHandsCanvas[i].gameObject.SetActive(true);
                    playerHandsCanvas[i].ResetHand();
                }
            }
        }
        

        // The deal animation starts only when isInFront is true. Without it, no card reports back
        // and CardDistributionComplete is not reached from this call.
        if (SFServerHelper.GetInstance().isInFront)
        {
            StartCoroutine(DistributeCards(statusList, startSit, true));
        }
    }
	
	IEnumerator DistributeCards(bool[] sitStatus, int startID, bool isUICards = false)
	{
        int totalSit = 5;
        // Three rounds, one card per eligible seat per round. j runs from startID over five values
        // and wraps with modulo, so startID 3 visits seats 3, 4, 0, 1, 2. sitStatus therefore
        // needs at least five entries.
        for(int p = 0; p < 3; p++)
        {
            for (int j = startID; j < totalSit + startID; j++)
            {
                if (sitStatus[j % totalSit] && RoomData.GetInstance().GetSitData(j % totalSit).isCardGiven)
                {
                    GameObject card;
                    Vector3 target;
                    // Seat 2 always gets a world card back, even when isUICards is true; other
                    // seats get canvas backs.
                    if (isUICards && j % totalSit != 2)
                    {
                        card = Instantiate(CardBackCanvas) as GameObject;
                        card.transform.SetParent(playerHandsCanvas[j % totalSit].transform, false);
                        target = playerHandsCanvas[j % totalSit].TableCardPosition[1];
                        card.transform.localScale = InitialScale_C;
                        card.transform.localEulerAngles = InitialAngle_C;
                        card.transform.localPosition = DealerCardPos_C;
                    }
                    else
                    {
                        card = Instantiate(CardBack) as GameObject;
                        card.transform.SetParent(playerHands[j % totalSit].transform, false);
                        // All three cards fly to the same TableCardPosition[1], so they land
                        // stacked before SetCards lays them out.
                        target = playerHands[j % totalSit].TableCardPosition[1];
                        card.transform.localScale = InitialScale_W;
                        card.transform.localEulerAngles = InitialAngle_W;
                        card.transform.localPosition = DealerCardPos_W;
                    }

                    // The lerp drives each card from the dealer position to its target, scaling
                    // and rotating on the way, then reports to OnSingleCardDistributionComplete.
                    AtoB_Lerp lerpcomp = card.AddComponent<AtoB_Lerp>();
                    lerpcomp.AddCompleteListener(OnSingleCardDistributionComplete);
                    lerpcomp.endPos = target;
                    lerpcomp.speed = 0.2f;
                    // The final scale comes from the hand the card was parented to: world for seat
                    // 2, canvas otherwise.
                    if (j % totalSit == 2)
                    {
                        lerpcomp.targetScale = new Vector3(playerHands[j % totalSit].ScaleFactorTable,
                        playerHands[j % totalSit].ScaleFactorTable, 1f);
                    }
                    else
                    {
                        lerpcomp.targetScale = new Vector3(playerHandsCanvas[j % totalSit].ScaleFactorTable,
                        playerHandsCanvas[j % totalSit].ScaleFactorTable, 1f);
                    }
                    
                    lerpcomp.scaleChange = true;
                    lerpcomp.rotate = true;

                    SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_SUFFLE_CARD);
                    // Cards go out 0.2 seconds apart, so five seats take about 3 seconds in total.
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
	}

    public void OnSingleCardDistributionComplete(GameObject card)
    {
        DistribCardCount++;
        // The exact equality means completion fires once, on the last card. Extra callbacks beyond
        // the total do not fire it again.
        if (DistribCardCount == (totalPlayer * 3))
        {
            CardDistributionComplete();
        }
    }


    
    void DirectLoadHand(int sitId, SitManager._CARD_STATUS cardStatus, bool isUICards = false)
    {
        for (int j = 0; j < 3; j++)
        {
            GameObject card;
            Vector3 target;

            //Player hand
            if (!isUICards || sitId == 2)
            {
                // Card backs are created at their final table position and scale, with no flight.
                card = Instantiate(CardBack) as GameObject;
                card.transform.SetParent(playerHands[sitId].transform, false);
                target = playerHands[sitId].TableCardPosition[1];
                card.transform.localScale = new Vector3(playerHands[sitId].ScaleFactorTable,
                playerHands[sitId].ScaleFactorTable, 1f);
            }
                // rest of players
            else
            {
                card = Instantiate(CardBackCanvas) as GameObject;
                card.transform.SetParent(playerHandsCanvas[sitId].transform, false);
                target = playerHandsCanvas[sitId].TableCardPosition[1];
                card.transform.localScale = new Vector3(playerHandsCanvas[sitId].ScaleFactorTable,
                playerHandsCanvas[sitId].ScaleFactorTable, 1f);
            }


            // The fixed 30, 0, 90 rotation stands in for the turn the lerp would apply during an
            // animated deal.
            card.transform.Rotate(new Vector3(30f, 0f, 90f));
            card.transform.localPosition = target;
        }
        // flag indivisual player that card distribution is complete
        RoomData.GetInstance().GetSitData(sitId).isCardGiven = true;

        // Seat 2 uses the world hand and the world dealer position; other seats use the canvas
        // hand. The card status then chooses among showing the faces, folding toward the dealer,
        // or laying the cards out blind.
        if (sitId == 2)
        {
            playerHands[sitId].gameObject.SetActive(true);
            playerHands[sitId].AddCards(playerHands[sitId].TableCardPosition[1]);

            if(cardStatus == SitManager._CARD_STATUS.SEEN)
                playerHands[sitId].SeeHand(OnCardOpen, false);
            else if (cardStatus == SitManager._CARD_STATUS.FOLDED)
            {
                playerHands[sitId].FoldHand(DealerCardPos_W, RoomData.GetInstance().GetSitData(sitId).isCardSeen, false);
            }
            else if (cardStatus == SitManager._CARD_STATUS.BLIND)
                playerHands[sitId].SetCards(playerHands[sitId].TableCardPosition[1], false);
        }
        else
        {
            playerHandsCanvas[sitId].gameObject.SetActive(true);
            playerHandsCanvas[sitId].AddCards(playerHandsCanvas[sitId].TableCardPosition[1]);

            if(cardStatus == SitManager._CARD_STATUS.SEEN)
                playerHandsCanvas[sitId].SeeHand(OnCardOpen, false);
            else if (cardStatus == SitManager._CARD_STATUS.FOLDED)
                playerHandsCanvas[sitId].FoldHand(DealerCardPos_C, RoomData.GetInstance().GetSitData(sitId).isCardSeen, false);
            else if (cardStatus == SitManager._CARD_STATUS.BLIND)
                playerHandsCanvas[sitId].SetCards(playerHandsCanvas[sitId].TableCardPosition[1], false);
        }
    }


    // all player card are ready to be distributed
    void CardDistributionComplete()
    {
        // The turn is started before the hands are laid out.
        IngameController.GetInstance().NewTurnStart();

        int sit = 0;
        foreach (HandCardTransforms each in playerHands)
        {
            // Only seat 2 is handled from the world array here; the loop below handles every other
            // seat from the canvas array.
            if (sit == 2)
            {
                if (!RoomData.GetInstance().GetSitData(sit).isEmpty
                     && RoomData.GetInstance().GetSitData(sit).isCardGiven && !RoomData.GetInstance().GetSitData(sit).isFolded)
                {
                    each.SetCards(playerHands[sit].TableCardPosition[1], true);
                }
            }

            sit++;
        }

        sit = 0;
        foreach (HandCardTransforms each in playerHandsCanvas)
        {
            if (sit != 2)
            {
                if (!RoomData.GetInstance().GetSitData(sit).isEmpty
                     && RoomData.GetInstance().GetSitData(sit).isCardGiven && !RoomData.GetInstance().GetSitData(sit).isFolded)
                {
                    each.SetCards(playerHandsCanvas[sit].TableCardPosition[1], true);
                }
            }

            sit++;
        }

        // The pot starts as the boot amount times the active seat count; for example 10 boot chips
        // with 4 active seats shows 40.
        IngameController.GetInstance().ingameHUD.SetPotValue(RoomData.GetInstance().boot_chips
            * RoomData.GetInstance().GetActiveSeatCount(), false);
    }

    public void RevealAllHands(int winner)
    {
        // Only seats that are occupied, dealt and not folded are revealed.
        for (int sit = 0; sit < 5; sit++) 
        {
            if (!RoomData.GetInstance().GetSitData(sit).isEmpty && RoomData.GetInstance().GetSitData(sit).isCardGiven
                 && !RoomData.GetInstance().GetSitData(sit).isFolded)
            {
                //Load all 3 cards
                int[,] cardSet = RoomData.GetInstance().GetSitData(sit).getCardList();
                GameObject[] cardObjArr = new GameObject[3];

                for (int i = 0; i < 3; i++)
                {
                    GameObject card;

                    // Face cards go under whichever hand is in use, and start inactive so
                    // ShowHandCards controls when they appear.
                    if (playerHands[sit].transform.childCount >= 3)
                    {
                        card = cardDisplay.CreateCard(cardSet[i, 0], (CardHelper._CARD_TYPE)cardSet[i, 1]);
                        card.transform.SetParent(playerHands[sit].transform, false);
                    }
                    else
                    {
                        card = cardDisplay.CreateCard(cardSet[i, 0], (CardHelper._CARD_TYPE)cardSet[i, 1],true);
                        card.transform.SetParent(playerHandsCanvas[sit].transform, false);
                    }

					card.name = "Card_" + i;

                    card.SetActive(false);
                    cardObjArr[i] = card;
                }

                // The choice of which hand shows the cards uses isPlayerHand, not the child count
                // used for parenting above.
                if (playerHands[sit].isPlayerHand)
                {
                    playerHands[sit].ShowHandCards(cardObjArr, sit,winner);
                }
                else
                {
                    playerHandsCanvas[sit].ShowHandCards(cardObjArr, sit, winner);
                }
            }
        }
    }


    public void SeeHandDisplay(int sitId, System.Action<bool, int, int[,]> callback = null)
    {
        // Without a callback, OnCardOpen is used, which builds the face-up set for the player's
        // own hand.
        if (playerHands[sitId].transform.childCount >= 3)
        {
            if (callback == null)
                playerHands[sitId].SeeHand(OnCardOpen, false);
            else
                playerHands[sitId].SeeHand(callback, false);
        }
        else
        {
            if (callback == null)
                playerHandsCanvas[sitId].SeeHand(OnCardOpen, false);
            else
                playerHandsCanvas[sitId].SeeHand(callback, false);
        }
    }

    public void OnCardOpen(bool isPlayerHand, int sitId, int[,] cards)
    {
        
        if (isPlayerHand)
        {
            // isUICards is left false, so the set is built from world cards under this manager.
            loadCardSet(sitId, cards);
        }
    }

    public void FoldPlayerHand(int playerID, bool isStandUp = false)
    {
        // Folded cards fly back to the dealer position of the same space, world or canvas, and
        // whether the cards were seen is passed along from the seat data.
        if (playerHands[playerID].transform.childCount >= 3)
            playerHands[playerID].FoldHand(DealerCardPos_W, RoomData.GetInstance().GetSitData(playerID).isCardSeen, isStandUp);
        else
            playerHandsCanvas[playerID].FoldHand(DealerCardPos_C, RoomData.GetInstance().GetSitData(playerID).isCardSeen, isStandUp);
    }

    public void DisableTargetHand(int index)
    {
        if (playerHands[index].transform.childCount >= 3)
            playerHands[index].DisableHand();
        else
            playerHandsCanvas[index].DisableHand();
    }

    public void ResetPlayerHand()
    {
        // Both hands of all five seats are reset, then the guard is cleared so the next
        // StartCardDistribution can deal again.
        for (int i = 0; i < 5; i++)
        {
            playerHands[i].ResetHand();
            playerHandsCanvas[i].ResetHand();
        }

        isCardDistributed = false;
    }
    #endregion
}
