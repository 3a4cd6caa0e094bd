/*
 * Tracks an on/off value and shows exactly one of two button objects to match it; SetState sets
 * the value directly, and OnClick flips it.
 */
using UnityEngine;

public class OnOffSwitch : MonoBehaviour {

	private bool state;
	public GameObject OnButton;
	public GameObject OffButton;

	public bool isStateOn { get { return state; } }

	void Start () {
	}

	public void SetState(bool enable){
		state = enable;
		OnButton.SetActive (state);
		OffButton.SetActive (!state);
	}

	public void OnClick(){
		state = !state;
		if(state){
			OnButton.SetActive(true);
			OffButton.SetActive(false);
		}else{
			OnButton.SetActive(false);
			OffButton.SetActive(true);
		}
	}
}
