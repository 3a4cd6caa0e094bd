/*
 * Shows the room's boot, blind, chaal and pot limits from RoomData in a popup. ShowInfo resets and
 * opens the panel. OnOkButton starts the close by enabling ContentSet, and AfterShrink, registered
 * as ContentSet's completion callback, hides the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BootInfo : MonoBehaviour 
{
	public AtoB_Lerp ContentSet;
	public Text Heading, BootAmount, BlindLimit, ChaalLimit, PotLimit;
	private bool isOpen;

	void Awake()
	{
		ContentSet.AddCompleteListener (AfterShrink);
	}

	void Start()
	{
		isOpen = true;
		BootAmount.text = "" + RoomData.GetInstance ().boot_chips;
		BlindLimit.text = "" + RoomData.GetInstance ().blind_limit;
		ChaalLimit.text = "" + RoomData.GetInstance ().chaal_limit;
		PotLimit.text = "" + RoomData.GetInstance ().pot_max_limit;
	}

	public void ShowInfo(bool AutoClose)
	{
		ContentSet.transform.localScale = Vector3.one;
		ContentSet.transform.localPosition = Vector3.zero;
		isOpen = true;
		// With AutoClose the popup closes itself after two seconds, unless OK was pressed first
		// and set isOpen to false.
		if (AutoClose)
			StartCoroutine (CloseInfo ());
	}

	public void OnOkButton()
	{
		isOpen = false;
		IngameController.GetInstance ().OnRoomInfoClose ();
		ContentSet.enabled = true;
	}

	internal void AfterShrink(GameObject go)
	{
		this.gameObject.SetActive (false);
		StopAllCoroutines ();
	}

	IEnumerator CloseInfo()
	{
		yield return new WaitForSeconds (2f);
		if (isOpen)
			OnOkButton ();
		yield return null;
	}
}
