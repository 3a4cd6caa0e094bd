/*
 * Spins the object about its local Z by speed degrees each physics step, clockwise unless CCW
 * negates speed.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {

	public float speed;
	public bool CCW;
	// Use this for initialization
	void Start () {
		if(CCW){
			speed *= -1;
		}
	}
	
	void FixedUpdate () {
		Vector3 rot = transform.localEulerAngles;
		rot.z -= speed;
		transform.localEulerAngles = rot;
	}
}
