/*
 * Animates a three-card hand on one seat: it arranges dealt cards on the table, opens them for
 * viewing, folds them back to the dealer and reveals them at showdown. Each animation is a
 * coroutine that advances one WaitForSeconds(Time.fixedDeltaTime) step at a time. Most steps lerp
 * local position, rotation and scale toward the public arrays and snap to the exact value once
 * close. AddCards or SetCards must run first to load three children into the cards list, and every
 * public entry point quits unless that list holds three cards. The isOpeningHand and isFoldingHand
 * flags keep an open or a fold from restarting over itself, and ResetHand stops all coroutines,
 * destroys the cards and clears that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The position and rotation arrays are indexed by card slot 0 to 2. Slot 1 is the centre, so its
/// entry also serves as the point where all three cards gather before an open, fold or reveal.
/// </summary>
public class HandCardTransforms : MonoBehaviour
{
    // local position of poker hand cards
    public Vector3[] OpenHandPos = null;
    // position of cards for hand arrangement on table
    public Vector3[] TableCardPosition = null;
    // Card rotation when showing hand on table
    public Vector3[] TableHandRotation = null;
    // Reveal Hand Showdown Positions
    public Vector3[] RevealHandPosition = null;
    /// <summary>
    /// Final local scale for each revealed card in RevealHand, paired by index with
    /// RevealHandPosition. The cards grow into it from a zero-width x scale, which completes the
    /// flip.
    /// </summary>
    public Vector3[] RevealHandScale = null;

    // loaded cards
    List <GameObject> cards = null;
    // open card scale factor
    public float ScaleFactorOpen;
    // settlement hand card scale factor
    public float ScaleFactorTable;
    // own switch
    public bool isPlayerHand = false;
    // base position of cards before opening it
    Vector3 curBasePos;
    // switch for open card animation
    bool isOpeningHand;
    // switch for folding hand animation
    bool isFoldingHand;
    // arranging hand cards after dealing
    bool isArrangeingHand;

	// Use this for initialization
	void Awake ()
    {
        // initialization
        cards = new List<GameObject>();
        // cards is created here so the public guards can read Count. Before Awake runs it is null,
        // and GetLoadedCardCount is the one member that checks for that.
        isOpeningHand = false;
        isFoldingHand = false;
	}

    /// <summary>
    /// Adding cards to game.
    /// </summary>
    /// <param name="target">Target.</param>
    public void AddCards(Vector3 target)
    {
        // A hand needs at least three child card objects. With fewer, the call returns and leaves
        // the previously loaded list as it was.
        if(transform.childCount < 3)
        {
            return;
        }

        // clear decks
        cards.Clear();

        // load card objects for edit
        int loadIndex;
        // Only the first three children in sibling order become the hand. Any further children
        // stay under this transform and are not animated, though ResetHand and DisableHand still
        // reach them.
        for (loadIndex = 0; loadIndex < 3; loadIndex++)
        {
            cards.Add(transform.GetChild(loadIndex).gameObject);
        }

        curBasePos = target;
    }

    /// <summary>
    /// Loads the hand, or keeps the current list when shouldAdd is false, and then animates it into
    /// its table layout. While the app is not in front no coroutine starts, so the cards keep
    /// whatever transforms they had and the See button enabled at the end of ArrangeCards is not
    /// touched.
    /// </summary>
    public void SetCards(Vector3 target ,bool shouldAdd = true)
    {
        if (shouldAdd)
        {
            // load 3 cards set
            AddCards(target);
        }

        // if app is foreground, arrange cards
        // before finishing arrange
        if (SFServerHelper.GetInstance().isInFront)
        {
            StartCoroutine(ArrangeCards());
        }
    }

    public void ResetHand()
    {
        // Stopping coroutines first keeps a running open, fold or arrange from touching cards that
        // are about to be destroyed.
        StopAllCoroutines();

        int childCount = this.transform.childCount;
        // Every child is destroyed, not just the three in cards. Destroy takes effect at the end
        // of the frame, so childCount stays stable while the loop walks the children by index.
        for (int i = 0; i < childCount; i++)
        {
            GameObject tableCard = this.transform.GetChild(i).gameObject;
            Destroy(tableCard); 
        }

        // Both animation flags are cleared here. An open that FoldHand cut off with
        // StopAllCoroutines leaves isOpeningHand set, and SeeHand keeps returning early until this
        // runs.
        isFoldingHand = false;
        isOpeningHand = false;

        // Emptying the list makes every three-card guard refuse until AddCards loads a new hand.
        cards.Clear();
    }

    /// <summary>
    /// No user is on seat, disable hand
    /// </summary>
    public void DisableHand()
    {
        int i;
        // Every child is hidden, but cards keeps its entries, so the count-based guards still
        // treat the hand as loaded.
        for (i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Function for seeing card. invokes when player press sse button.
    /// </summary>
    /// <param name="callback">when sended data from server if player get win or fail, callback function invokes.</param>
    public void SeeHand(System.Action<bool, int, int[,]> callback, bool isRevealing = false)
    {
        // no cards are loaded, can't open or finished arrangement, not in foreground(app), quit
        if (cards.Count < 3 ||
            isOpeningHand ||
            !SFServerHelper.GetInstance().isInFront)
            return;

        // The sound plays only after all guards pass, so a rejected press is silent.
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_CARD_TURN);

        // The user's hand runs the flip-and-swap animation that builds face cards from seat data.
        // Other hands only gather and fan their existing card objects, and they receive the
        // callback.
        if (isPlayerHand)
            // only for my hand
            StartCoroutine(OpenUserHand(isRevealing));
        else
            // other player's hand
            StartCoroutine(OpenHandAnim(callback, isRevealing));
    }

    /// <summary>
    /// Unity reports euler angles in the range 0 to 360, so a z above 180 is shifted into -180 to
    /// 180 before lerping. For example, z = 350 becomes -10, and a lerp toward 0 by 0.5 gives -5
    /// instead of swinging through 175. Only z is adjusted; x and y pass through unchanged.
    /// </summary>
    Vector3 filter_euler_data(Vector3 euler)
    {
        if (euler.z > 180)
            euler.z -= 360;

        return euler;
    }

    /// <summary>
    /// User's hand. only change card and do rotation animation
    /// </summary>
    IEnumerator OpenUserHand(bool isRevealing)
    {
        // playing now
        isOpeningHand = true;

        // until card edge is not invisible
        while ((Vector3.Distance(cards[0].transform.localPosition, cards[1].transform.localPosition) > 1.0f))
        {
            // first card and 3th card rotate to match 2nd card.
            cards[0].transform.localEulerAngles = Vector3.Lerp(filter_euler_data(cards[0].transform.localEulerAngles), Vector3.zero, 0.5f);
            cards[1].transform.localEulerAngles = Vector3.Lerp(filter_euler_data(cards[1].transform.localEulerAngles), Vector3.zero, 0.5f);
            cards[2].transform.localEulerAngles = Vector3.Lerp(filter_euler_data(cards[2].transform.localEulerAngles), Vector3.zero, 0.5f);
            // change position of cards
            cards[0].transform.localPosition = Vector3.Lerp(cards[0].transform.localPosition, cards[1].transform.localPosition, 0.5f);
            // Cards 0 and 2 halve their distance to card 1 each step, so a 40-unit gap runs 20,
            // 10, 5, 2.5, 1.25, 0.625 and the loop ends on the sixth step. Card 1 does not move;
            // it only levels its rotation.
            cards[2].transform.localPosition = Vector3.Lerp(cards[2].transform.localPosition, cards[1].transform.localPosition, 0.5f);

            // Every loop in this class yields one fixedDeltaTime wait per step, so the step counts
            // in these comments are counts of those waits.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // move cards to destination
        cards[0].transform.localEulerAngles = Vector3.zero;
        // Snapping the leftover rotation to flat means the flip below starts from exactly zero.
        cards[1].transform.localEulerAngles = Vector3.zero;
        cards[2].transform.localEulerAngles = Vector3.zero;

        // ActiveObjects and the speed and target lists are parallel: entry k of each belongs to
        // the same moving card. Any add or removal must touch all of them together.
        List<GameObject> ActiveObjects = new List<GameObject>();
        List<Vector3> speedPositions = new List<Vector3>();
        List<Vector3> speedScale = new List<Vector3>();
        List<Vector3> speedEulers = new List<Vector3>();
        List<Vector3> targetPositions = new List<Vector3>();
        List<Vector3> targetEulers = new List<Vector3>();
        bool[] isCardChanged = new bool[3];

        // These are the final fan tilts for slots 0 to 2. Their x entries, all zero, are also the
        // x targets that the flip speeds aim at.
        Vector3[] eulersTarget = new Vector3[3];
        eulersTarget[0] = new Vector3(0, 0, 15);
        eulersTarget[1] = new Vector3(0, 0, 0);
        eulersTarget[2] = new Vector3(0, 0, -15);

        // get cards and widths of card
        int[,] cardSet = RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).getCardList();
        // The face cards are built from the user seat's card list. For each row, column 0 feeds
        // CreateCard's first argument and column 1 is cast to CardHelper._CARD_TYPE.
        GameObject[] openCardList = new GameObject[3];

        for (int i = 0; i < 3; i++)
        {
            // make card object
            GameObject newCard;
            // For Jokers Club outside a reveal, slot 2 gets a fixed first argument instead of the
            // seat's column 0 value, while keeping that row's type.
            if (!isRevealing && i == 2 && GameData.GetInstance().CurGameType == GameData._GAME_TYPE.JOKERS_CLUB)
            {
                // make back card if this is show down for jokers club
                newCard = IngameController.GetInstance().cardHandManager.cardDisplay.CreateCard(21, (CardHelper._CARD_TYPE)cardSet[i,1], false);
            }
            else
            {
                // other cases, use front card
                newCard = IngameController.GetInstance().cardHandManager.cardDisplay.CreateCard(cardSet[i,0], (CardHelper._CARD_TYPE)cardSet[i,1], false);
            }
            // card data setting
            newCard.transform.SetParent(transform, false);
            newCard.name = "Card_" + i;
            // Each face card is created hidden and parented here. It becomes visible only when it
            // replaces a back card at its edge-on moment below.
            newCard.SetActive(false);
            openCardList[i] = newCard;
        }

        // Each card's move, growth and x rotation are spread over timeAnim seconds of
        // fixedDeltaTime steps.
        float timeAnim = 0.2f;
        // finally opened card
        int lastId = 2;
        // Slot 2 starts alone. Slots 1 and 0 join later through the timer block, with lastId
        // counting down.
        ActiveObjects.Add(cards[lastId]);


        // setting speed of each card
        Vector3 speed = Vector3.zero;
        // The per-step velocity is distance times fixedDeltaTime divided by timeAnim, so the card
        // covers the distance in timeAnim / fixedDeltaTime steps. With a step of 0.02 that is 10
        // steps, each a tenth of the way. x and y aim at the centre slot while z aims at the
        // card's own slot depth.
        speed.x = (OpenHandPos[1].x - cards[lastId].transform.localPosition.x) * Time.fixedDeltaTime / timeAnim;
        speed.y = (OpenHandPos[1].y - cards[lastId].transform.localPosition.y) * Time.fixedDeltaTime / timeAnim;
        speed.z = (OpenHandPos[lastId].z - cards[lastId].transform.localPosition.z) * Time.fixedDeltaTime / timeAnim;
        speedPositions.Add(speed);

        // speed when magnifing cards
        float tmpSpeed = (ScaleFactorOpen - ScaleFactorTable) * Time.fixedDeltaTime / timeAnim;
        // Scale grows by ScaleFactorOpen minus ScaleFactorTable in x and y over the move, so it
        // lands on ScaleFactorOpen only when the card starts at ScaleFactorTable. z is pinned to 1
        // when applied, and arrival snaps the scale anyway.
        Vector3 scaleSpeed = new Vector3(tmpSpeed, tmpSpeed, 0);
        speedScale.Add(scaleSpeed);

        // speed when changing rotation
        Vector3 speedRot = Vector3.zero;
        Vector3 curEuler = filter_euler_data(cards[lastId].transform.localEulerAngles);
        speedRot.x = (eulersTarget[lastId].x - curEuler.x) * Time.fixedDeltaTime / timeAnim;
        // The y rotation uses half the time, so the card turns edge-on at 90 degrees about halfway
        // through its move. With a 0.02 step that is 5 steps of 18 degrees from 0.
        speedRot.y = (90 - curEuler.y) * Time.fixedDeltaTime / (timeAnim * 0.5f);
        speedEulers.Add(speedRot);


        // target positions of cards
        Vector3 target = OpenHandPos[1];
        // The target is the centre open slot in x and y at this card's own slot depth. Arrival
        // snaps the card to exactly this point.
        target.z = OpenHandPos[lastId].z;
        targetPositions.Add(target);
        // target eulers of cards
        targetEulers.Add(Vector3.zero);

        isCardChanged[0] = false;
        isCardChanged[1] = false;
        isCardChanged[2] = false;

        // timer for animation playing fixedly
        float timer = Time.fixedDeltaTime;
        // index for openCardList
        int openCardIndex = 2;
        // check index
        int checkIndex = 0;

        // until all cards are placed to active objects
        while ((ActiveObjects.Count > 0) ||
            (lastId > 0))
        {
            // calculate each card information
            int i = 0;
            // update cards per each frame
            foreach (GameObject card in ActiveObjects)
            {
                // position animation
                speed = card.transform.localPosition;
                // Each active card advances by its stored per-step deltas. The deltas are fixed
                // when the card joins, so the motion is linear rather than easing.
                speed.x += speedPositions[i].x;
                speed.y += speedPositions[i].y;
                speed.z += speedPositions[i].z;
                card.transform.localPosition = speed;

                // scale animation
                scaleSpeed = card.transform.localScale;
                scaleSpeed.x += speedScale[i].x;
                scaleSpeed.y += speedScale[i].y;
                // z scale is held at 1 while x and y grow.
                scaleSpeed.z = 1;
                card.transform.localScale = scaleSpeed;

                // euler animation
                curEuler = filter_euler_data(card.transform.localEulerAngles);
                // Back-named cards add the x delta and all other cards subtract it, so the x tilt
                // changes direction once the face card has taken over.
                if (card.name.Contains("Back"))
                    curEuler.x += speedEulers[i].x;
                else
                    curEuler.x -= speedEulers[i].x;
                curEuler.y += speedEulers[i].y;
                curEuler.z += speedEulers[i].z;
                card.transform.localEulerAngles = curEuler;

                // next step
                i++;
            }

            // check per updated status
            // whether card is in destination
            if(ActiveObjects.Count > 0 &&
                Vector3.Distance(ActiveObjects[0].transform.localPosition, targetPositions[0]) < 3.0f)
            {
                // Only the oldest active card is checked for arrival. Once within 3 units, it is
                // snapped to its exact target at full open scale and flat, then removed along with
                // its matching entry in every parallel list.
                ActiveObjects[0].transform.localPosition = targetPositions[0];
                ActiveObjects[0].transform.localScale = new Vector3(ScaleFactorOpen, ScaleFactorOpen, 1);
                ActiveObjects[0].transform.localEulerAngles = targetEulers[0];

                // remove object from list
                ActiveObjects.Remove(ActiveObjects[0]);
                speedPositions.Remove(speedPositions[0]);
                speedEulers.Remove(speedEulers[0]);
                speedScale.Remove(speedScale[0]);
                targetPositions.Remove(targetPositions[0]);
                targetEulers.Remove(targetEulers[0]);

                // Removing the head entry shifts every later entry down one place, so checkIndex
                // is lowered to match.
                checkIndex--;
            }

            // check card is invisible then change front card
            foreach (GameObject card in ActiveObjects)
            {
                // A back card that has turned to at least 89 degrees in y is edge-on. The face
                // card from openCardList takes over the position, scale and rotation of
                // ActiveObjects[checkIndex] at that moment. openCardIndex counts down from 2,
                // matching the order in which the cards joined.
                if (card.name.Contains("Back"))
                {
                    if (card.transform.localEulerAngles.y >= 89.0f)
                    {
                        // rotation is done, change cards
                        isCardChanged[openCardIndex] = true;

                        // disable front card
                        cards[openCardIndex].SetActive(false);
                        // change transform data
                        openCardList[openCardIndex].transform.localPosition = ActiveObjects[checkIndex].transform.localPosition;
                        openCardList[openCardIndex].transform.localScale = ActiveObjects[checkIndex].transform.localScale;
                        openCardList[openCardIndex].transform.localEulerAngles = ActiveObjects[checkIndex].transform.localEulerAngles;
                        // enable front card
                        openCardList[openCardIndex].SetActive(true);
                        // replace loaded card to front card
                        cards[openCardIndex] = openCardList[openCardIndex];

                        // replace card
                        GameObject tmpCard = ActiveObjects[checkIndex];
                        ActiveObjects[checkIndex] = openCardList[openCardIndex];
                        // The back card is destroyed and the face card takes its place in both
                        // ActiveObjects and cards. The face card inherits the stored speeds at
                        // that index and carries on the rest of the move.
                        Destroy(tmpCard);

                        checkIndex++;
                        openCardIndex--;
                        // Assigning into ActiveObjects changes the list's version, so letting the
                        // foreach continue would throw. The break also limits swaps to one per
                        // step.
                        break;
                    }
                }
            }

            // rotation and animation
            timer -= Time.fixedDeltaTime;
            // timer starts at one step and loses one step each pass, so it reaches zero on every
            // pass. Slot 1 joins on the first pass and slot 0 on the second, one step apart. The
            // outer loop ends only when no card is moving and none is left to join.
            if(lastId > 0 &&
                timer <= 0f)
            {
                lastId--;

                ActiveObjects.Add(cards[lastId]);

                // setting speed of each card
                speed = Vector3.zero;
                // The velocity, scale and rotation setup is the same as for slot 2, recomputed
                // from this card's current transform.
                speed.x = (OpenHandPos[1].x - cards[lastId].transform.localPosition.x) * Time.fixedDeltaTime / timeAnim;
                speed.y = (OpenHandPos[1].y - cards[lastId].transform.localPosition.y) * Time.fixedDeltaTime / timeAnim;
                speed.z = (OpenHandPos[lastId].z - cards[lastId].transform.localPosition.z) * Time.fixedDeltaTime / timeAnim;
                speedPositions.Add(speed);

                // speed when magnifing cards
                scaleSpeed = Vector3.zero;
                scaleSpeed.x = (ScaleFactorOpen - ScaleFactorTable) * Time.fixedDeltaTime / timeAnim;
                scaleSpeed.y = (ScaleFactorOpen - ScaleFactorTable) * Time.fixedDeltaTime / timeAnim;
                speedScale.Add(scaleSpeed);

                // speed when changing rotation
                speedRot = Vector3.zero;
                curEuler = filter_euler_data(cards[lastId].transform.localEulerAngles);
                speedRot.x = (eulersTarget[lastId].x - curEuler.x) * Time.fixedDeltaTime / timeAnim;
                speedRot.y = (90 - curEuler.y) * Time.fixedDeltaTime / (timeAnim * 0.5f);
                speedEulers.Add(speedRot);


                // target positions of cards
                target = OpenHandPos[1];
                target.z = OpenHandPos[lastId].z;
                targetPositions.Add(target);
                // target eulers of cards
                targetEulers.Add(Vector3.zero);

                timer = Time.fixedDeltaTime;
            }

            // The wait comes after the arrival check and the swap, so each step shows the cards in
            // their moved and possibly swapped state.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        speedPositions.Clear();
        speedEulers.Clear();

        // re-arrange cards to make cards show sequantially
        for (int i = 0; i < 3; i++)
        {
            // setting speed of each card
            speed = Vector3.zero;
            speed.x = (OpenHandPos[i].x - cards[i].transform.localPosition.x) * Time.fixedDeltaTime / timeAnim;
            speed.y = (OpenHandPos[i].y - cards[i].transform.localPosition.y) * Time.fixedDeltaTime / timeAnim;
            speedPositions.Add(speed);

            // speed when changing rotation
            speedRot = Vector3.zero;
            curEuler = filter_euler_data(cards[i].transform.localEulerAngles);
            speedRot.z = (eulersTarget[i].z - curEuler.z) * Time.fixedDeltaTime / timeAnim;
            speedEulers.Add(speedRot);
        }

        // Cards 0 and 2 fan out to their own slots and tilts by halving the remaining distance
        // each step, and the loop ends once card 0 is within 2 units. Card 1 stays at the centre
        // it reached.
        while ((Vector3.Distance(cards[0].transform.localPosition, OpenHandPos[0]) > 2.0f))
        {
            cards[0].transform.localPosition = Vector3.Lerp(cards[0].transform.localPosition, OpenHandPos[0], 0.5f);

            curEuler = filter_euler_data(cards[0].transform.localEulerAngles);
            cards[0].transform.localEulerAngles = Vector3.Lerp(curEuler, eulersTarget[0], 0.5f);

            cards[2].transform.localPosition = Vector3.Lerp(cards[2].transform.localPosition, OpenHandPos[2], 0.5f);

            curEuler = filter_euler_data(cards[2].transform.localEulerAngles);
            cards[2].transform.localEulerAngles = Vector3.Lerp(curEuler, eulersTarget[2], 0.5f);

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // set user's have seen card
        RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).isCardSeen = true;
        // open finish
        isOpeningHand = false;

        // this is normal card open in game fi
        if (!isRevealing)
            IngameController.GetInstance().ingameHUD.SetRoomDataHUD(
                RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).chip_count,
                RoomData.GetInstance().chaal_chips);

        yield return null;
    }

    /// <summary>
    /// Opens the hand animation.
    /// </summary>
    /// <returns>The hand anim.</returns>
    IEnumerator OpenHandAnim(System.Action<bool, int, int[,]> callback, bool isRevealing)
    {
        // playing now
        isOpeningHand = true;

        // until card edge is not invisible
        while ((cards.Count == 3) &&
                (Vector3.Distance(cards[0].transform.localPosition, cards[1].transform.localPosition) > 1.0f))
        {
            // first card and 3th card rotate to match 2nd card.
            cards[0].transform.localEulerAngles = Vector3.Lerp(filter_euler_data(cards[0].transform.localEulerAngles), cards[1].transform.localEulerAngles, 0.2f);
            // Opponent cards gather onto card 1 more gently than the user's: they close a fifth of
            // the gap per step and copy card 1's rotation rather than flattening it. The
            // cards.Count check ends the loop if the list changes while it waits.
            cards[2].transform.localEulerAngles = Vector3.Lerp(filter_euler_data(cards[2].transform.localEulerAngles), cards[1].transform.localEulerAngles, 0.2f);
            // change position of cards
            cards[0].transform.localPosition = Vector3.Lerp(cards[0].transform.localPosition, cards[1].transform.localPosition, 0.2f);
            cards[2].transform.localPosition = Vector3.Lerp(cards[2].transform.localPosition, cards[1].transform.localPosition, 0.2f);

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // move cards to destination
        cards[0].transform.localEulerAngles = cards[1].transform.localEulerAngles;
        // Card 1's rotation is copied exactly so all three cards match before they move together.
        cards[2].transform.localEulerAngles = cards[1].transform.localEulerAngles;

        float dist1 = Vector3.Distance(cards[0].transform.localPosition, OpenHandPos[0]);
        float dist2 = Vector3.Distance(cards[1].transform.localPosition, OpenHandPos[1]);
        float dist3 = Vector3.Distance(cards[2].transform.localPosition, OpenHandPos[2]);

        // This average, taken against each card's own slot, only decides whether the move loop
        // runs at all. Inside the loop the average is recomputed against the centre slot.
        float avgDist = (dist1 + dist2 + dist3) / 3.0f;

        // All three cards close a tenth of the gap to the centre each step, growing toward
        // ScaleFactorOpen and levelling out, until their average distance is 5 units or less.
        // Starting from 100 units, that takes 29 steps.
        while (avgDist > 5.0f)
        {
            avgDist = 0.0f;
            foreach (GameObject card in cards)
            {
                // each frame, scroll a card from current to destination
                card.transform.localPosition = Vector3.Lerp(card.transform.localPosition, OpenHandPos[1], 0.1f);

                // enlarge card size
                card.transform.localScale = Vector3.Lerp(card.transform.localScale, new Vector3(ScaleFactorOpen, ScaleFactorOpen, 1), 0.1f);

                // change euler to match destination
                card.transform.localEulerAngles = Vector3.Lerp(card.transform.localEulerAngles, Vector3.zero, 0.1f);

                avgDist += Vector3.Distance(card.transform.localPosition, OpenHandPos[1]);
            }

            avgDist /= 3.0f;

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // moved to destination
        foreach (GameObject card in cards)
        {
            // position, scale, euler setting
            card.transform.localPosition = OpenHandPos[1];
            card.transform.localScale = new Vector3(ScaleFactorOpen, ScaleFactorOpen, 1);
            card.transform.localEulerAngles = Vector3.zero;
        }

        // destination of each card
        Vector3[] tmpRots = new Vector3[3];
        tmpRots[0] = Vector3.zero;
        tmpRots[1] = Vector3.zero;
        tmpRots[2] = Vector3.zero;

        // Slot 0 tilts to +16 and slot 2 to -16 around z, while slot 1 stays flat.
        tmpRots[0].z = 16;
        tmpRots[2].z = -16;

        cards [1].transform.localEulerAngles = tmpRots [1];

        // The loop watches only card 0's raw z as it climbs from 0 toward 16, and stops within 0.1
        // of it. Closing a fifth of the gap per step, that takes 23 steps, and card 2 and both
        // outer positions ease along with it. Card 2's tilt is read through filter_euler_data
        // because Unity reports -16 as 344.
        while (cards [0].transform.localEulerAngles.z < tmpRots [0].z - 0.1f)
        {
            Vector3 tmpFilter = filter_euler_data (cards [0].transform.localEulerAngles);
            cards [0].transform.localEulerAngles = Vector3.Lerp (tmpFilter, tmpRots [0], 0.2f);
            tmpFilter = filter_euler_data (cards [2].transform.localEulerAngles);
            cards [2].transform.localEulerAngles = Vector3.Lerp (tmpFilter, tmpRots [2], 0.2f);

            cards [0].transform.localPosition = Vector3.Lerp (cards [0].transform.localPosition, OpenHandPos [0], 0.2f);
            cards [2].transform.localPosition = Vector3.Lerp (cards [2].transform.localPosition, OpenHandPos [2], 0.2f);

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // No snap follows, so the outer cards end within their last fifth-step of their targets.
        isOpeningHand = false;

        yield return null;
    }

    /// <summary>
    /// Function to fold hands after folding given by api call.
    /// </summary>
    /// <param name="isCardSeen">last time seen?.</param>
    public void FoldHand(Vector3 endDealerPos, bool isCardSeen, bool isStandUp = false)
    {
        // no cards loaded or is folding hand, quit
        if (cards.Count < 3 ||
            isFoldingHand)
            return;

        // make sure user's hand is visible
        if (isPlayerHand)
        {
            // StartCoroutine needs an active GameObject, so the user's hand is switched on before
            // the fold starts.
            this.gameObject.SetActive (true);
        }

        // stop immediately
        StopAllCoroutines();
        // Any open or arrange animation is cancelled first, so only the fold moves the cards.
        StartCoroutine(FoldHandAnim(endDealerPos, isCardSeen, isStandUp));
    }

    /// <summary>
    /// Folds the hand anim.
    /// </summary>
    /// <returns>The hand anim.</returns>
    /// <param name="endDealerPos">End dealer position.</param>
    IEnumerator FoldHandAnim(Vector3 endDealerPos, bool isCardSeen, bool isStandUp = false)
    { 
        // The flag is set at once so a second FoldHand during the animation returns early. It is
        // cleared at the end of the sweep to the dealer.
        isFoldingHand = true;

        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_FOLD);

        // dast destination positions
        Vector3[] foldPos = new Vector3[3];

        // set destination positions
        if (!isPlayerHand)
        {
            // Opponent hands stack on the centre table slot, and the user's hand stacks on the
            // centre open slot.
            foldPos[0] = TableCardPosition[1];
            foldPos[1] = TableCardPosition[1];
            foldPos[2] = TableCardPosition[1];
        }
        else
        {
            foldPos[0] = OpenHandPos[1];
            foldPos[1] = OpenHandPos[1];
            foldPos[2] = OpenHandPos[1];
        }

        // Cards 0 and 2 sit 30 units before and behind card 1 in z, so the stack keeps the three
        // cards apart in depth.
        foldPos[0].z -= 30f;
        foldPos[2].z += 30f;

        // until position is not changed
        while (cards.Count >= 3 &&
               (Vector3.Distance (cards [0].transform.localPosition, foldPos [0]) > 2.0f ||
               Vector3.Distance (cards [1].transform.localPosition, foldPos [1]) > 2.0f ||
               Vector3.Distance (cards [2].transform.localPosition, foldPos [2]) > 2.0f ))
        {
            // The wait comes before the move here, so the first change shows one step after the
            // fold starts. Each step halves the remaining distance and rotation, and the loop ends
            // when all three cards are within 2 units.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            // change position to destination
            cards [0].transform.localPosition = Vector3.Lerp (cards [0].transform.localPosition, foldPos [0], 0.5f );
            cards [1].transform.localPosition = Vector3.Lerp (cards [1].transform.localPosition, foldPos [1], 0.5f );
            cards [2].transform.localPosition = Vector3.Lerp (cards [2].transform.localPosition, foldPos [2], 0.5f );


            // change rotation to destination
            Vector3 tmpFilter = filter_euler_data(cards[0].transform.localEulerAngles);
            // Opponent cards rotate to the centre table rotation, while the user's cards rotate to
            // flat.
            if(!isPlayerHand)
            {
                cards[0].transform.localEulerAngles = Vector3.Lerp(tmpFilter, TableHandRotation[1], 0.5f);
                tmpFilter = filter_euler_data(cards[1].transform.localEulerAngles);
                cards[1].transform.localEulerAngles = Vector3.Lerp(tmpFilter, TableHandRotation[1], 0.5f);
                tmpFilter = filter_euler_data(cards[2].transform.localEulerAngles);
                cards[2].transform.localEulerAngles = Vector3.Lerp(tmpFilter, TableHandRotation[1], 0.5f);
            }
            else
            {
                cards[0].transform.localEulerAngles = Vector3.Lerp(tmpFilter, Vector3.zero, 0.5f);
                tmpFilter = filter_euler_data(cards[1].transform.localEulerAngles);
                cards[1].transform.localEulerAngles = Vector3.Lerp(tmpFilter, Vector3.zero, 0.5f);
                tmpFilter = filter_euler_data(cards[2].transform.localEulerAngles);
                cards[2].transform.localEulerAngles = Vector3.Lerp(tmpFilter, Vector3.zero, 0.5f);
            }
        }

        // fitting
        cards [0].transform.localPosition = foldPos [0];
        cards [1].transform.localPosition = foldPos [1];
        cards [2].transform.localPosition = foldPos [2];

        // rotation fitting
        if(!isPlayerHand)
        {
            cards[0].transform.localEulerAngles = TableHandRotation[1];
            cards[1].transform.localEulerAngles = TableHandRotation[1];
            cards[2].transform.localEulerAngles = TableHandRotation[1];
        }
        else
        {
            // The user's hand turns edge-on, is swapped for back cards, and turns flat again
            // before the sweep.
            cards[0].transform.localEulerAngles = Vector3.zero;
            cards[1].transform.localEulerAngles = Vector3.zero;
            cards[2].transform.localEulerAngles = Vector3.zero;

            // back flip animation
            Vector3[] scales = new Vector3[3];
            scales[0] = cards[0].transform.localScale;
            scales[1] = cards[0].transform.localScale;
            scales[2] = cards[0].transform.localScale;

            bool isDone = false;

            // flip animation with one time.
            Vector3 backFlipEuler = new Vector3(0, 90, 0);
            // Each pass covers three quarters of the remaining angle. Toward y = 90 the face cards
            // reach 67.5, 84.4 and then 88.6 degrees, which is inside the 3-degree window, so they
            // are replaced on the third pass. The back cards then go from 90 to 22.5, 5.6 and 1.4,
            // and finish on the third pass.
            while(!isDone)
            {
                // The branch is chosen by card 0's name alone, so all three cards always move in
                // the same phase.
                if (!cards[0].name.Contains("Back"))
                {   // not back card,
                    foreach (GameObject card in cards)
                    {
                        Vector3 tmpCurEuler = filter_euler_data(card.transform.localEulerAngles);
                        card.transform.localEulerAngles = Vector3.Lerp(tmpCurEuler, backFlipEuler, 0.75f);
                    }
                }
                else
                {   // back card, restore to normal state
                    foreach (GameObject card in cards)
                    {
                        Vector3 tmpCurEuler = filter_euler_data(card.transform.localEulerAngles);
                        card.transform.localEulerAngles = Vector3.Lerp(tmpCurEuler, Vector3.zero, 0.75f);
                        tmpCurEuler = filter_euler_data(card.transform.localEulerAngles);
                        // isDone goes true when any card comes within 3 degrees of flat. All three
                        // cards start each phase at the same angles and move identically, so they
                        // finish together.
                        if (Vector3.Distance(tmpCurEuler, Vector3.zero) <= 3.0f)
                        {
                            card.transform.localEulerAngles = Vector3.zero;
                            isDone = true;
                        }
                    }

                }

                
                // changed to back card, replace cards back to original state
                if (!cards[0].name.Contains("Back"))
                {
                    // Once card 0 is within 3 degrees of edge-on, every card is recorded,
                    // destroyed and replaced by a new Card_Back prefab instance at the same
                    // position and scale, already turned to 90 degrees. The instances' names
                    // contain Back, which sends the next pass into the restore branch.
                    Vector3 tmpCurEuler = filter_euler_data(cards[0].transform.localEulerAngles);
                    if (Vector3.Distance(tmpCurEuler, backFlipEuler) <= 3.0f)
                    {
                        List<GameObject> toDestroy = new List<GameObject>();
                        List<Vector3> localPos = new List<Vector3>();
                        List<Vector3> localScale = new List<Vector3>();
                        foreach (GameObject card in cards)
                        {
                            localPos.Add(card.transform.localPosition);
                            localScale.Add(card.transform.localScale);
                            toDestroy.Add(card);
                        }
                        // cards is cleared before the destroys and refilled in the same order, so
                        // the slot indices keep their meaning.
                        cards.Clear();
                        foreach (GameObject card in toDestroy)
                        {
                            Destroy(card);
                        }
                        for (int i = 0; i < 3; i++)
                        {
                            // back flip animation
                            GameObject newCard = Instantiate(Resources.Load("card_templates/WorldCards/Card_Back")) as GameObject;
                            newCard.transform.SetParent(transform, false);
                            newCard.transform.localPosition = localPos[i];
                            newCard.transform.localScale = localScale[i];
                            newCard.transform.localEulerAngles = backFlipEuler;
                            newCard.SetActive(true);
                            cards.Add(newCard);
                        }
                    }
                }

                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }
        }

        // dist from card position to dealer position
        float dist1 = Vector3.Distance(cards[0].transform.localPosition, endDealerPos);
        float dist2 = Vector3.Distance(cards[1].transform.localPosition, endDealerPos);
        float dist3 = Vector3.Distance(cards[2].transform.localPosition, endDealerPos);

        float avgDist = (dist1 + dist2 + dist3) / 3.0f;

        // destination size and rotation
        Vector3 endScale = new Vector3(0.25f, 0.25f, 1);
        // The user's cards shrink further than an opponent's: 0.15 against 0.25.
        if(isPlayerHand)
            endScale = new Vector3(0.15f, 0.15f, 1);
        Vector3 endRotation = new Vector3(30, 0, 90);

        // Each step closes 40 percent of the gap in position, scale and rotation until the average
        // distance is 5 units or less. Starting from 200 units, that takes 8 steps.
        while (avgDist > 5.0f)
        {
            avgDist = 0.0f;
            // change position to dealer's position
            foreach (GameObject card in cards)
            {
                card.transform.localPosition = Vector3.Lerp(card.transform.localPosition, endDealerPos, 0.4f);
                card.transform.localScale = Vector3.Lerp(card.transform.localScale, endScale, 0.4f);
                card.transform.localEulerAngles = Vector3.Lerp(card.transform.localEulerAngles, endRotation, 0.4f);

                avgDist += Vector3.Distance(card.transform.localPosition, endDealerPos);
            }
            avgDist /= 3.0f;

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // The cards are left near the dealer point without a final snap.
        isFoldingHand = false;

        yield return null;
    }

    /// <summary>
    /// Arranges card at end of dealing.
    /// </summary>
    /// <returns>The cards.</returns>
    IEnumerator ArrangeCards()
    {
        // until position is not changed
        while (cards.Count >= 3 &&
               (Vector3.Distance(cards[0].transform.localPosition, TableCardPosition[0]) > 2.0f ||
               Vector3.Distance(cards[1].transform.localPosition, TableCardPosition[1]) > 2.0f ||
               Vector3.Distance(cards[2].transform.localPosition, TableCardPosition[2]) > 2.0f))
        {
            // change position to orgin position
            cards[0].transform.localPosition = Vector3.Lerp(cards[0].transform.localPosition, TableCardPosition[0], 0.5f);
            // Each step halves every card's distance to its own table slot and its rotation gap.
            // The loop ends when all three cards are within 2 units.
            cards[1].transform.localPosition = Vector3.Lerp(cards[1].transform.localPosition, TableCardPosition[1], 0.5f);
            cards[2].transform.localPosition = Vector3.Lerp(cards[2].transform.localPosition, TableCardPosition[2], 0.5f);

            // change euler to orgin euler
            Vector3 tmpEuler = filter_euler_data(cards[0].transform.localEulerAngles);
            // Each current angle goes through filter_euler_data so a z near 360 eases toward the
            // target the short way.
            cards[0].transform.localEulerAngles = Vector3.Lerp(tmpEuler, TableHandRotation[0], 0.5f);
            tmpEuler = filter_euler_data(cards[1].transform.localEulerAngles);
            cards[1].transform.localEulerAngles = Vector3.Lerp(tmpEuler, TableHandRotation[1], 0.5f);
            tmpEuler = filter_euler_data(cards[2].transform.localEulerAngles);
            cards[2].transform.localEulerAngles = Vector3.Lerp(tmpEuler, TableHandRotation[2], 0.5f);

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        // If the list shrank below three while waiting, the arrangement stops before indexing it.
        if(cards.Count < 3)
        {
            yield break;
        }

        // fit location
        cards[0].transform.localPosition = TableCardPosition[0];
        // The positions are snapped exactly, and only rotation keeps easing after this point.
        cards[1].transform.localPosition = TableCardPosition[1];
        cards[2].transform.localPosition = TableCardPosition[2];


        // until position is not changed
        while (cards.Count >= 3 &&
            (Vector3.Distance(cards[0].transform.localEulerAngles, TableHandRotation[0]) > 5.0f ||
            Vector3.Distance(cards[1].transform.localEulerAngles, TableHandRotation[1]) > 5.0f))
        {
            // change euler to orgin euler
            Vector3 tmpEuler = filter_euler_data(cards[0].transform.localEulerAngles);
            // Rotations keep easing until cards 0 and 1 are within 5 of their targets. Card 2
            // eases as well but is not tested.
            cards[0].transform.localEulerAngles = Vector3.Lerp(tmpEuler, TableHandRotation[0], 0.5f);
            tmpEuler = filter_euler_data(cards[1].transform.localEulerAngles);
            cards[1].transform.localEulerAngles = Vector3.Lerp(tmpEuler, TableHandRotation[1], 0.5f);
            tmpEuler = filter_euler_data(cards[2].transform.localEulerAngles);
            cards[2].transform.localEulerAngles = Vector3.Lerp(tmpEuler, TableHandRotation[2], 0.5f);

            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        if (cards.Count < 3)
        {
            yield break;
        }

        // rotation fitting
        cards[0].transform.localEulerAngles = TableHandRotation[0];
        // The rotations are snapped to the exact table angles.
        cards[1].transform.localEulerAngles = TableHandRotation[1];
        cards[2].transform.localEulerAngles = TableHandRotation[2];

        // if bj, no need to show, if folded, no need to show
        if (RoomData.GetInstance().forceBlindState != 1 &&
            RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).isCardGiven &&
            !RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).isFolded &&
            !RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).isCardSeen)
        {
            // This runs for whichever seat's hand finished arranging, but the checks read only the
            // user seat, so an opponent's arrange can also enable the button.
            IngameController.GetInstance().ingameHUD.SetEnableSeeButton(true);
        }

        yield return null;
    }

    /// <summary>
    /// Reveal hand card on table, called when see button pressed.
    /// </summary>
    /// <param name="openedCards">opened cards are only used in opening user's hand.</param>
    public void ShowHandCards(GameObject[] openCardList, int seatId, int winner)
    {
        // no cards active
        if (cards.Count < 3)
            return;

        // The user's hand is not animated here. It may get its third card swapped, and then relies
        // on ForceOpenUserHand.
        if (isPlayerHand)
        {
            // that special case needs change card set/replace card object to opened card
            if (GameData.GetInstance().CurGameType == GameData._GAME_TYPE.JOKERS_CLUB)
            {
                // For Jokers Club, openCardList[2] takes the parent and transform of the old slot
                // 2 card and replaces it.
                GameObject oldCard = cards[2];
                openCardList[2].transform.SetParent(oldCard.transform.parent, false);
                openCardList[2].transform.localPosition = oldCard.transform.localPosition;
                openCardList[2].transform.localScale = oldCard.transform.localScale;
                openCardList[2].transform.localEulerAngles = oldCard.transform.localEulerAngles;
                openCardList[2].gameObject.SetActive(true);

                // Remove and then Add puts the new card at the end, which is slot 2 again because
                // the removed card was the last of three.
                cards.Remove(oldCard);
                cards.Add(openCardList[2]);
                Destroy(oldCard);
            }

            // The user's hand is force-opened only if it has not been seen yet and more than one
            // seat is active.
            if (!RoomData.GetInstance().GetSitData(2/*SEAT_ID.USER*/).isCardSeen &&
                RoomData.GetInstance().GetActiveSeatCount() > 1)
            {
                // not seen yet, open user's hand
                IngameController.GetInstance().ForceOpenUserHand();
            }

            // only hand user
            return;
        }
        else
        {
            // opponent user
            if (SFServerHelper.GetInstance().isInFront)
                StartCoroutine(RevealHand(openCardList, seatId, winner));
        }
    }

    /// <summary>
    /// Reveals the hand, showdown animation
    /// </summary>
    /// <returns>The hand.</returns>
    /// <param name="openCardList">Open card list.</param>
    /// <param name="seatId">Seat identifier.</param>
    /// <param name="winner">Winner.</param>
    IEnumerator RevealHand(GameObject[] openCardList, int seatId, int winner)
    {
        // base animation
        Vector3 targetScale = new Vector3(ScaleFactorOpen, ScaleFactorOpen, 1f);
        // All three cards halve their distance to the centre open slot each step, levelling out
        // and scaling toward targetScale (Vector3.one for the user's hand), until card 0 is within
        // 2 units. They are then snapped.
        while(cards.Count == 3 &&
                Vector3.Distance(cards[0].transform.localPosition, OpenHandPos[1]) > 2.0f)
        {
            // to be closed cards
            cards [0].transform.localPosition = Vector3.Lerp(cards[0].transform.localPosition, OpenHandPos[1], 0.5f);
            cards [1].transform.localPosition = Vector3.Lerp(cards[1].transform.localPosition, OpenHandPos[1], 0.5f);
            cards [2].transform.localPosition = Vector3.Lerp(cards[2].transform.localPosition, OpenHandPos[1], 0.5f);

            Vector3 tmpEuler = filter_euler_data (cards [0].transform.localEulerAngles);
            cards [0].transform.localEulerAngles = Vector3.Lerp (tmpEuler, Vector3.zero, 0.5f);
            tmpEuler = filter_euler_data (cards [1].transform.localEulerAngles);
            cards [1].transform.localEulerAngles = Vector3.Lerp (tmpEuler, Vector3.zero, 0.5f);
            tmpEuler = filter_euler_data (cards [2].transform.localEulerAngles);
            cards [2].transform.localEulerAngles = Vector3.Lerp (tmpEuler, Vector3.zero, 0.5f);

            if (isPlayerHand)
            {
                cards [0].transform.localScale = Vector3.Lerp (cards [0].transform.localScale, Vector3.one, 0.5f);
                cards [1].transform.localScale = Vector3.Lerp (cards [1].transform.localScale, Vector3.one, 0.5f);
                cards [2].transform.localScale = Vector3.Lerp (cards [2].transform.localScale, Vector3.one, 0.5f);
            }
            else
            {
                cards [0].transform.localScale = Vector3.Lerp (cards [0].transform.localScale, targetScale, 0.5f);
                cards [1].transform.localScale = Vector3.Lerp (cards [1].transform.localScale, targetScale, 0.5f);
                cards [2].transform.localScale = Vector3.Lerp (cards [2].transform.localScale, targetScale, 0.5f);
            }
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // fit position
        cards[0].transform.localPosition = OpenHandPos[1];
        cards[1].transform.localPosition = OpenHandPos[1];
        cards[2].transform.localPosition = OpenHandPos[1];

        // fit orientation
        cards[0].transform.localEulerAngles = Vector3.zero;
        cards[1].transform.localEulerAngles = Vector3.zero;
        cards[2].transform.localEulerAngles = Vector3.zero;

        if (isPlayerHand)
        {
            cards[0].transform.localScale = Vector3.one;
            cards[1].transform.localScale = Vector3.one;
            cards[2].transform.localScale = Vector3.one;
        }
        else
        {
            cards[0].transform.localScale = targetScale;
            cards[1].transform.localScale = targetScale;
            cards[2].transform.localScale = targetScale;
        }

        // flip animation
        // only for other user
        if (!isPlayerHand)
        {
            // reduce size to zero
            while (cards[0].transform.localScale.x >= 0.05f)
            {
                // For an opponent, the width shrinks by 0.05 per step until it falls under 0.05
                // and is then set to zero, so the backs appear to turn edge-on. From a width of 1,
                // that takes about 20 steps.
                Vector3 tmpScale = cards [0].transform.localScale;
                tmpScale.x -= 0.05f;
                cards [0].transform.localScale = tmpScale;
                tmpScale = cards [1].transform.localScale;
                tmpScale.x -= 0.05f;
                cards [1].transform.localScale = tmpScale;
                tmpScale = cards [2].transform.localScale;
                tmpScale.x -= 0.05f;
                cards [2].transform.localScale = tmpScale;   
                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }
            Vector3 tmpScale1 = cards [0].transform.localScale;
            tmpScale1.x = 0.0f;
            cards [0].transform.localScale = tmpScale1;

            tmpScale1 = cards [1].transform.localScale;
            tmpScale1.x = 0.0f;
            cards [1].transform.localScale = tmpScale1;

            tmpScale1 = cards [2].transform.localScale;
            tmpScale1.x = 0.0f;
            cards [2].transform.localScale = tmpScale1;
        }

        // remove back card and replace it to front card
        int index = 0;
        // Each back card's position and scale are kept by slot, so the face card at the same index
        // of openCardList can take them over.
        Vector3[] backCardPos = new Vector3[3];
        Vector3[] backCardScale = new Vector3[3];
        List<GameObject> toDestroy = new List<GameObject>();
        foreach (GameObject card in cards)
        {
            // position, scale
            backCardPos[index] = card.transform.localPosition;
            backCardScale[index] = card.transform.localScale;
            // disable back card
            card.SetActive(false);
            
            toDestroy.Add(card);
            index++;
        }
        // The back cards are disabled at once and destroyed afterward. cards is emptied so it can
        // be refilled with the face cards in openCardList order.
        cards.Clear();

        // destroy actually
        foreach (GameObject card in toDestroy)
            Destroy(card);

        // replace back card to front card
        index = 0;
        // Each face card is reparented here and placed on its saved slot. For an opponent it
        // inherits zero width from the backs, so the growth below reads as the second half of the
        // flip.
        foreach (GameObject openCard in openCardList)
        {
            // enable to visible
            openCard.SetActive(true);
            openCard.transform.SetParent(transform, false);
            // rearrange transform data
            openCard.transform.localPosition = backCardPos[index];
            openCard.transform.localScale = backCardScale[index];
            openCard.transform.localEulerAngles = Vector3.zero;
            // load card
            cards.Add(openCard);
            index++;
        }

        // enlarge card to result panel
        if (!isPlayerHand)
        {
            // Scale and position close 40 percent of the gap each step until card 0 is within 1
            // unit of its reveal slot, and then all three cards are snapped. Cards 1 and 2 are not
            // tested.
            while(Vector3.Distance(cards[0].transform.localPosition, RevealHandPosition[0]) > 1.0f)
            {
                // scale animation
                cards[0].transform.localScale = Vector3.Lerp (cards [0].transform.localScale, RevealHandScale [0], 0.4f);
                cards[1].transform.localScale = Vector3.Lerp (cards [1].transform.localScale, RevealHandScale [1], 0.4f);
                cards[2].transform.localScale = Vector3.Lerp (cards [2].transform.localScale, RevealHandScale [2], 0.4f);

                // position animation
                cards[0].transform.localPosition = Vector3.Lerp (cards [0].transform.localPosition, RevealHandPosition [0], 0.4f);
                cards[1].transform.localPosition = Vector3.Lerp (cards [1].transform.localPosition, RevealHandPosition [1], 0.4f);
                cards[2].transform.localPosition = Vector3.Lerp (cards [2].transform.localPosition, RevealHandPosition [2], 0.4f);

                yield return new WaitForSeconds(Time.fixedDeltaTime);
            }

            // fitting
            cards[0].transform.localScale = RevealHandScale[0];
            cards[1].transform.localScale = RevealHandScale[1];
            cards[2].transform.localScale = RevealHandScale[2];

            cards[0].transform.localPosition = RevealHandPosition[0];
            cards[1].transform.localPosition = RevealHandPosition[1];
            cards[2].transform.localPosition = RevealHandPosition[2];
        }

        // finish
        // function for playing win sfx and show effect
        OnCardReveled(false, winner, new int[,] {{3, 2}, {3, 3}, {2 , 2}});

        yield return null;
    }

    /// <summary>
    /// Plays the win sound and asks IngameController to show the win effect for winner.
    /// </summary>
    public void OnCardReveled(bool playerHand, int winner, int[,] cardData)
    {
        SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_WIN_02);
        IngameController.GetInstance().ShowWinEffect(winner);
    }

    /// <summary>
    /// Returns 0 while cards is still null before Awake, and otherwise the number of loaded card
    /// objects: 3 after a load and 0 after ResetHand.
    /// </summary>
    public int GetLoadedCardCount()
    {
        if (cards == null)
            return 0;

        return cards.Count;
    }
}
