/*
 * On enable, spins this object and each UIObject about Y, starting at 60 degrees per frame and
 * slowing by 0.5 each frame. At frame 119 it zeroes their rotations and disables itself.
 */
using UnityEngine;

public class SpinObject : MonoBehaviour {

	public GameObject[] UIObjects;
	Vector3 spinSpeed;
	float speedDcr;

	void OnEnable () {
		speedDcr = 0.5f;
		spinSpeed = new Vector3(0, 60, 0);
	}

	void Update () {
		if(spinSpeed.y > speedDcr){
			spinSpeed.y -= speedDcr;
		}
		transform.Rotate(spinSpeed * -1);
		foreach(GameObject ui in UIObjects){
			ui.transform.Rotate(spinSpeed * -1);
		}
		if(spinSpeed.y <= speedDcr){
			transform.localEulerAngles = Vector3.zero;
			foreach(GameObject ui in UIObjects){
				ui.transform.localEulerAngles = Vector3.zero;
			}
			enabled = false;
		}
	}
}
