/*
 * Animates a popup in two stages: two side bars slide apart from mirrored positions, then the
 * content panel moves vertically into place, and closing runs the same stages in reverse before
 * deactivating the object. Awake must run before either coroutine, since it computes both
 * accelerations and places the bars at their hidden positions. isEffectAnimating is set when
 * OpenPopUp or ClosePopUp starts a coroutine and cleared when that coroutine finishes. The tab
 * handlers show one of the invite or message panels together with its tab and hide the other pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AddFrndPopupManager : MonoBehaviour {

	public GameObject LeftBar;
	public GameObject RightBar;
	public RectTransform ContentPanel;

	public GameObject PF_InviteBlock, PF_MessageBlock;
	public GameObject InviteTab, MessageTab, InvitePanel, MessagePanel;
	public GameObject InviteScrollParent, MessageScrollParent;

	public float BarOpenTime;
	public float DropDownTime;
	public float barPosHidden;
	public float barPosFinal;
	private float popUpPosHidden;
	private float popUpPosFinal;

	private float barAcceleration;
	private float dropDownAcceleration;

	/// <summary>
	/// True from the start of an open or close effect until its coroutine finishes.
	/// </summary>
	public bool isEffectAnimating;

	void Awake()
	{
		Vector3 leftPos = LeftBar.transform.localPosition;
		Vector3 rightPos = RightBar.transform.localPosition;
		float dist = barPosFinal - barPosHidden;
		// From distance = acceleration × time² / 2, so the bars would cover the hidden-to-final
		// gap in BarOpenTime under constant acceleration.
		barAcceleration = (2 * dist) / (BarOpenTime * BarOpenTime);
		leftPos.x = -barPosHidden;
		rightPos.x = barPosHidden;
		LeftBar.transform.localPosition = leftPos;
		RightBar.transform.localPosition = rightPos;

		popUpPosHidden = ContentPanel.rect.y;
		// Final position lies one panel height below the hidden one, so dist2 and
		// dropDownAcceleration are negative for a panel with height.
		popUpPosFinal = popUpPosHidden - ContentPanel.rect.height;
		float dist2 = popUpPosFinal - popUpPosHidden;
		dropDownAcceleration = (2 * dist2) / (DropDownTime * DropDownTime);
		// Scaled by the fixed timestep so the coroutine multiplies it by elapsed seconds each
		// step.
		dropDownAcceleration *= Time.fixedDeltaTime;

		isEffectAnimating = false;
	}

	public void OpenPopUp()
	{
		Rect ContPanel = ContentPanel.rect;
		ContPanel.y = popUpPosHidden;
		ContentPanel.rect.position.Set (ContPanel.x,ContPanel.y);

		isEffectAnimating = true;
		StartCoroutine (OpenPopUpEffect ());
	}

	IEnumerator OpenPopUpEffect()
	{
		float elapsedTime = 0;

		// Each step adds acceleration × elapsed time to the bar offsets, so movement speeds up;
		// elapsed time and the wait both advance by BarOpenTime / 1000 per step.
		while (RightBar.transform.localPosition.x <= barPosFinal) {

			Vector3 leftPos = LeftBar.transform.localPosition;
			Vector3 rightPos = RightBar.transform.localPosition;
			elapsedTime += BarOpenTime * 0.001f;
			float speed = barAcceleration * elapsedTime;
			leftPos.x -= speed;
			rightPos.x += speed;
			LeftBar.transform.localPosition = leftPos;
			RightBar.transform.localPosition = rightPos;
			yield return new WaitForSeconds (BarOpenTime * 0.001f);
		}

		// The last step overshoots barPosFinal, so both bars are snapped to exact mirrored final
		// positions.
		Vector3 leftPosLast = LeftBar.transform.localPosition;
		Vector3 rightPosLast = RightBar.transform.localPosition;
		leftPosLast.x = -barPosFinal;
		rightPosLast.x = barPosFinal;
		LeftBar.transform.localPosition = leftPosLast;
		RightBar.transform.localPosition = rightPosLast;

		elapsedTime = 0;

		// Because dropDownAcceleration is negative, adding speed moves the panel down until its y
		// reaches the panel height.
		while (ContentPanel.transform.localPosition.y > ContentPanel.rect.height) {

			elapsedTime += Time.fixedDeltaTime;
			float speed = dropDownAcceleration * elapsedTime;
			Vector3 Pos = ContentPanel.transform.localPosition;
			Pos.y +=  speed;
			ContentPanel.transform.localPosition = Pos;

			// Clamps an overshoot inside the step.
			if (ContentPanel.transform.localPosition.y < ContentPanel.rect.height) {
				Pos = ContentPanel.transform.localPosition;
				Pos.y = ContentPanel.rect.height;
				ContentPanel.transform.localPosition = Pos;
			}

			yield return new WaitForSeconds (DropDownTime * 0.001f);
		}

		Vector3 PosLast = ContentPanel.transform.localPosition;
		PosLast.y = ContentPanel.rect.height;
		ContentPanel.transform.localPosition = PosLast;

		isEffectAnimating = false;

		yield return null;

	}

	IEnumerator ClosePopUpEffect()
	{
		float elapsedTime = 0;

		// Subtracting the negative speed moves the panel up until y passes twice the panel height.
		while (ContentPanel.transform.localPosition.y <= ContentPanel.rect.height*2) {
			elapsedTime += Time.fixedDeltaTime;
			float speed = dropDownAcceleration * elapsedTime;
			Vector3 Pos = ContentPanel.transform.localPosition;
			Pos.y -= speed;
			ContentPanel.transform.localPosition = Pos;

			yield return new WaitForSeconds (DropDownTime * 0.001f);
		}

		Vector3 PosLast = ContentPanel.transform.localPosition;
		PosLast.y = ContentPanel.rect.height*2;
		ContentPanel.transform.localPosition = PosLast;

		elapsedTime = 0;

		// Bars move back inward with the same growing step until the right bar passes
		// barPosHidden, then both are snapped to the hidden positions.
		while (RightBar.transform.localPosition.x >= barPosHidden) {

			Vector3 leftPos = LeftBar.transform.localPosition;
			Vector3 rightPos = RightBar.transform.localPosition;
			elapsedTime += BarOpenTime * 0.001f;
			float speed = barAcceleration * elapsedTime;
			leftPos.x += speed;
			rightPos.x -= speed;
			LeftBar.transform.localPosition = leftPos;
			RightBar.transform.localPosition = rightPos;
			yield return new WaitForSeconds (BarOpenTime * 0.001f);
		}

		Vector3 leftPosLast = LeftBar.transform.localPosition;
		Vector3 rightPosLast = RightBar.transform.localPosition;
		leftPosLast.x = -barPosHidden;
		rightPosLast.x = barPosHidden;
		LeftBar.transform.localPosition = leftPosLast;
		RightBar.transform.localPosition = rightPosLast;


		// Deactivating the object ends the popup, so opening again needs it reactivated first.
		gameObject.SetActive (false);
		isEffectAnimating = false;
		yield return null;

	}

	public void ClosePopUp()
	{
		isEffectAnimating = true;
		StartCoroutine (ClosePopUpEffect ());
	}

	public void OnInviteTabClick()
	{
		InvitePanel.SetActive (true);
		MessagePanel.SetActive (false);
		InviteTab.SetActive (true);
		MessageTab.SetActive (false);
	}

	public void OnMessageTabClick()
	{
		InvitePanel.SetActive (false);
		MessagePanel.SetActive (true);
		InviteTab.SetActive (false);
		MessageTab.SetActive (true);
	}
}
