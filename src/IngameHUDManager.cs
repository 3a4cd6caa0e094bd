/*
 * Drives the in-game betting HUD: it slides the footer and the two side button sets off and on
 * screen, and it fills the chaal, side-show and pot displays from the RoomData singleton.
 * EnableUserControls refreshes the amounts and button states from seat 2's data, then starts
 * MoveInObjects. DisableUserControls starts MoveOutObjects. The isMovingInObjects and
 * isMovingOutObjects flags are shared by both coroutines: a slide-out cuts short any slide-in, and
 * no slide-in can start while either slide is running. The pot text is set at once, or 1.5 seconds
 * later through UpdatePotWithDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngameHUDManager : MonoBehaviour {
	public GameObject FooterPanel;
	public GameObject LeftSet;
	public GameObject RightSet;
	public Button Btn_Increase;
	public Button Btn_Decrease;
	public Text ChaalAmountText;
	public Text ChaalButtonText;
	public Button Btn_SideShow;
	public Text SSAmountText;
	public Text SShowText;
	/// <summary>
	/// Fetched in Awake from SShowText. It is recoloured together with the text whenever the
	/// side-show button is enabled or disabled.
	/// </summary>
	private Shadow SShowTextShadow;
	public Color SSTextColor;
	public Color SSShadowColor;
	/// <summary>
	/// The text and shadow colours captured in Awake serve as the enabled look. SSTextColor and
	/// SSShadowColor give the disabled look.
	/// </summary>
	private Color SideShowTextColor;
	private Color SideShowShadowColor;
	public Button Btn_See;
	public Sprite iconRaise;
	public Sprite iconChaal;
	public Sprite iconBlind;
	public Sprite iconChip;
	public GameObject PotHUD;
	public Text PotValueText;

	/// <summary>
	/// Offsets in local units that Awake subtracts from or adds to the shown positions to get the
	/// hidden ones.
	/// </summary>
	public float HorizontalHideRange;
	public float VerticalHideRange;
	/// <summary>
	/// Fraction of the remaining distance covered per Lerp step, so each step slows as the panel
	/// nears its target. For example, at 0.2 a gap of 100 becomes 80, then 64.
	/// </summary>
	public float TransactionSpeed;

	private bool isMovingInObjects;
	private bool isMovingOutObjects;

	private Vector3 FooterShowPos;
	private Vector3 LeftShowPos;
	private Vector3 RightShowPos;
	private Vector3 FooterHidePos;
	private Vector3 LeftHidePos;
	private Vector3 RightHidePos;

	/// <summary>
	/// The current layout positions become the shown positions. The footer hides below by
	/// VerticalHideRange, the left set hides to the left and the right set to the right. All three
	/// then start in their hidden positions.
	/// </summary>
	void Awake () {
		FooterShowPos = FooterPanel.transform.localPosition;
		LeftShowPos = LeftSet.transform.localPosition;
		RightShowPos = RightSet.transform.localPosition;

		FooterHidePos = FooterShowPos;
		LeftHidePos = LeftShowPos;
		RightHidePos = RightShowPos;
		FooterHidePos.y -= VerticalHideRange;
		LeftHidePos.x -= HorizontalHideRange;
		RightHidePos.x += HorizontalHideRange;

		Btn_Decrease.interactable = false;
		Btn_Increase.interactable = true;

		FooterPanel.transform.localPosition = FooterHidePos;
		LeftSet.transform.localPosition = LeftHidePos;
		RightSet.transform.localPosition = RightHidePos;

		SShowTextShadow = SShowText.GetComponent<Shadow>();
		SideShowTextColor = SShowText.color;
		SideShowShadowColor = SShowTextShadow.effectColor;

		isMovingInObjects = false;
		isMovingOutObjects = false;
	}

	public void DisableUserControls() {
		// Ignores repeat calls while a slide-out is already running.
		if(isMovingOutObjects==true) {
			return;
		}
		SoundHelper.GetInstance().StopSound(SoundHelper.SOUND_FILE_ID.SFX_CLOCK,false);
		isMovingOutObjects = true;
		StartCoroutine(MoveOutObjects());
	}

	IEnumerator MoveOutObjects () {
		// The loop tests only the footer's distance. All three panels step with the same factor,
		// and the snap after the loop fixes any gap left under 5 units.
		while( Vector3.Distance(FooterPanel.transform.localPosition, FooterHidePos) >= 5.0f) {  
			FooterPanel.transform.localPosition = Vector3.Lerp(FooterPanel.transform.localPosition,
				FooterHidePos, TransactionSpeed);
			LeftSet.transform.localPosition = Vector3.Lerp(LeftSet.transform.localPosition, 
				LeftHidePos, TransactionSpeed);
			RightSet.transform.localPosition = Vector3.Lerp(RightSet.transform.localPosition, 
				RightHidePos, TransactionSpeed);
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		FooterPanel.transform.localPosition = FooterHidePos;
		LeftSet.transform.localPosition = LeftHidePos;
		RightSet.transform.localPosition = RightHidePos;
		// Clearing this flag lets EnableUserControls start a new slide-in.
		isMovingOutObjects = false;
		yield return null;
	}

	public void EnableUserControls() {
		// The call is dropped while either slide runs, so the sound, button refresh and slide-in
		// are all skipped.
		if(isMovingInObjects==true || isMovingOutObjects==true) {
			return;
		}
		SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_TURN_ALERT);
		// This must run before the side-show rules below, because SetRoomDataHUD applies its own,
		// looser side-show rule, which is then overwritten here.
		SetRoomDataHUD(RoomData.GetInstance().GetSitData(2).chip_count , 
			RoomData.GetInstance().chaal_chips);
		Btn_Decrease.interactable = false;
		if(RoomData.GetInstance().GetSitData(2).isCardSeen==true) {
			if(RoomData.GetInstance().chaal_chips < RoomData.GetInstance().chaal_limit) {
				Btn_Increase.interactable = true;
			}else {
				Btn_Increase.interactable = false;
			}
		}else {
			// While blind, half of chaal_chips is compared with the limit minus that half. For
			// example, 100 chips with a limit of 150 gives 50 < 100, so raising is allowed.
			if((RoomData.GetInstance().chaal_chips/2) < 
				RoomData.GetInstance().chaal_limit - (RoomData.GetInstance().chaal_chips/2)) {
				Btn_Increase.interactable = true;
			}else {
				Btn_Increase.interactable = false;
			}
		}
		
		SitData lastActiveSit = RoomData.GetInstance().GetLastActiveSit();
		// Side show stays disabled unless seat 2 has seen its cards and the last active seat
		// exists, has not folded and has cards. That seat must also have seen its cards, unless
		// only two seats are active.
		if( RoomData.GetInstance().GetSitData(2).isCardSeen==false || lastActiveSit==null ||
			lastActiveSit.isFolded==true || 
			(
				(lastActiveSit.isCardSeen==false && RoomData.GetInstance().GetActiveSeatCount() > 2) ||
				lastActiveSit.isCardGiven == false
			) ) {
			Btn_SideShow.interactable = false;
			SShowText.color = SSTextColor;
			SShowTextShadow.effectColor = SSShadowColor;
		}else {
			SShowText.color = SideShowTextColor;
			SShowTextShadow.effectColor = SideShowShadowColor;
			Btn_SideShow.interactable = true;
		}

		if(RoomData.GetInstance().GetActiveSeatCount() == 2) {
			SShowText.text = "Show";
		}else {
			SShowText.text = "Side Show";
		}
		StartCoroutine(MoveInObjects());
	}

	IEnumerator MoveInObjects () {
		isMovingInObjects = true;
		// The loop exits early if a slide-out begins, and the panels are then left to
		// MoveOutObjects instead of being snapped to the shown positions.
		while( isMovingOutObjects==false && 
			Vector3.Distance(FooterPanel.transform.localPosition, FooterShowPos) >= 5.0f) {  
			FooterPanel.transform.localPosition = Vector3.Lerp(FooterPanel.transform.localPosition,
				FooterShowPos, TransactionSpeed);
			LeftSet.transform.localPosition = Vector3.Lerp(LeftSet.transform.localPosition, 
				LeftShowPos, TransactionSpeed);
			RightSet.transform.localPosition = Vector3.Lerp(RightSet.transform.localPosition, 
				RightShowPos, TransactionSpeed);
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		if(isMovingOutObjects==false) {
			FooterPanel.transform.localPosition = FooterShowPos;
			LeftSet.transform.localPosition = LeftShowPos;
			RightSet.transform.localPosition = RightShowPos;
		}
		isMovingInObjects = false;
		yield return null;
	}

	public void SetEnableSeeButton (bool enable) {
		Btn_See.gameObject.SetActive(enable);
	}

	/// <summary>
	/// A raise shows chaal_chips doubled when seen, or unchanged when blind. Lowering shows
	/// chaal_chips when seen, or half of it when blind. Both results are capped at chaal_limit, and
	/// the two buttons toggle so that only one step away from the base amount is possible.
	/// </summary>
	public void OnIncreaseDecreaseButton (bool isRaised) {
		
		if(isRaised == true) {
			Btn_Decrease.interactable = true;
			Btn_Increase.interactable = false;
			int temp = RoomData.GetInstance().chaal_chips;
			if(RoomData.GetInstance().GetSitData(2).isCardSeen==true) {
				temp = RoomData.GetInstance().chaal_chips*2;
			}
			if(temp > RoomData.GetInstance().chaal_limit) {
				temp = RoomData.GetInstance().chaal_limit;
			}
			ChaalAmountText.text = string.Empty + temp;
		}else {
			Btn_Decrease.interactable = false;
			Btn_Increase.interactable = true;
			int temp = RoomData.GetInstance().chaal_chips/2;
			if(RoomData.GetInstance().GetSitData(2).isCardSeen==true) {
				temp = RoomData.GetInstance().chaal_chips;
			}
			if(temp > RoomData.GetInstance().chaal_limit) {
				temp = RoomData.GetInstance().chaal_limit;
			}
			ChaalAmountText.text = string.Empty + temp;
		}
	}

	public void SetRoomDataHUD(int walletAmount,int chaalAmount) {
		// Blind play halves the displayed amount. For example, 200 chaal chips show as 100 under
		// "Blind".
		if(RoomData.GetInstance().GetSitData(2).isCardSeen == false) {
			chaalAmount = chaalAmount/2;
			ChaalButtonText.text = "Blind";
		}else {
			ChaalButtonText.text = "Chaal";
		}
		if(chaalAmount > RoomData.GetInstance().chaal_limit) {
			chaalAmount = RoomData.GetInstance().chaal_limit;
			// Sets the buttons to decrease-disabled and increase-enabled once the amount is
			// clamped.
			OnIncreaseDecreaseButton(false);
		}
		SitData tempSit = RoomData.GetInstance().GetLastActiveSit();
		// && binds tighter than ||, so any two-seat table enables the button regardless of the
		// card checks.
		if(tempSit!=null && tempSit.isCardGiven && tempSit.isCardSeen && 
			RoomData.GetInstance().GetSitData(2).isCardSeen ||
			RoomData.GetInstance().GetActiveSeatCount() == 2 ) {
			Btn_SideShow.interactable = true;
			SShowText.color = SideShowTextColor;
			SShowTextShadow.effectColor = SideShowShadowColor;
		}else {
			Btn_SideShow.interactable = false;
			SShowText.color = SSTextColor;
			SShowTextShadow.effectColor = SSShadowColor;
		}
		string temp = string.Empty + chaalAmount;
		ChaalAmountText.text = temp;
		float amt=0.0f;
		// Amounts below 10000 are shown in full. Otherwise 25000 becomes "25K", 2500000 becomes
		// "25L" (divided by 100000) and 150000000 becomes "15Cr".
		if (chaalAmount < 10000) {
			amt = chaalAmount;
		} else if (chaalAmount < 1000000) {
			amt = chaalAmount / 1000.0f;
			temp = string.Empty + amt + "K";
		} else if (chaalAmount < 100000000) {
			amt = chaalAmount / 100000.0f;
			temp = string.Empty + amt + "L";
		} else {
			amt = chaalAmount / 10000000.0f;
			temp = string.Empty + amt + "Cr";
		}

		SSAmountText.text = temp;

		if(RoomData.GetInstance().GetActiveSeatCount() == 2) {
			SShowText.text = "Show";
		}else {
			SShowText.text = "Side Show";
		}
	}

	public void SetPotValue (int value, bool delay = false) {
		// Only 0 hides the pot. A value of -1 keeps it visible with empty text.
		if(value == 0) {
			PotHUD.gameObject.SetActive(false);
		}else {
			PotHUD.gameObject.SetActive(true);
		}
		if(delay==false) {
			string res = StaticUtil.GetformatAmount(value,"Cr",10000000,2);
			if(value == -1) {
				PotValueText.text = string.Empty;
			}else {
				PotValueText.text = string.Empty + res;
			}
		}else {
			// When delayed, the text is updated only if this object is active and SFServerHelper
			// reports isInFront. Otherwise the update is not made.
			if(gameObject.activeInHierarchy && SFServerHelper.GetInstance().isInFront) {
				StartCoroutine(UpdatePotWithDelay (value,1.5f));
			}
		}	
	}

	IEnumerator UpdatePotWithDelay (int val, float delay) {
		yield return new WaitForSeconds(delay);
		string res = StaticUtil.GetformatAmount(val,"Cr",10000000,2);
		if(val == -1) {
			PotValueText.text = string.Empty;
		}else {
			PotValueText.text = string.Empty + res;
		}
		yield return null;
	}
}
