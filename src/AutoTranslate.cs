/*
 * Slides the object in a straight line from StartPos to EndPos over timeElapse seconds by adding a
 * fixed offset on every physics step. At the end it either deactivates the object or, when isLoop
 * is set, jumps back to StartPos and waits timeDelay before repeating.
 */
using UnityEngine;

public class AutoTranslate : MonoBehaviour {

	public Vector3 StartPos;
	public Vector3 EndPos;

	public float timeElapse;
	public bool isLoop;
	public float timeDelay;

	private float speedX;
	private float speedY;
	private float speedZ;
	private float timerDelay;

	// Use this for initialization
	void Start () {

		// Per-step offset. For example, a 100-unit span with timeElapse 2 and fixedDeltaTime 0.02
		// gives 1 unit per step, or 100 steps.
		speedX = (EndPos.x - StartPos.x) * Time.fixedDeltaTime / timeElapse;
		speedY = (EndPos.y - StartPos.y) * Time.fixedDeltaTime / timeElapse;
		speedZ = (EndPos.z - StartPos.z) * Time.fixedDeltaTime / timeElapse;
		if (isLoop) {
			timerDelay = timeDelay;
		} else {
			// A non-looping run starts at once; the delay applies only when looping.
			timerDelay = 0;
		}
		transform.localPosition = StartPos;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (timerDelay <= 0) {
			Vector3 temp = transform.localPosition;

			temp.x += speedX;
			temp.y += speedY;
			temp.z += speedZ;

			transform.localPosition = temp;

			// The second test catches a step that jumps past EndPos by measuring whether the
			// travel from StartPos already covers the whole span.
			if (Vector3.Distance (transform.localPosition, EndPos) <= 1.0f || Vector3.Distance (transform.localPosition, StartPos) >= Vector3.Distance (EndPos, StartPos)) {
				if (isLoop) {
					transform.localPosition = StartPos;
					timerDelay = timeDelay;
				} else {
					gameObject.SetActive (false);
				}
			}
		} else {
			if (isLoop) {
				timerDelay -= Time.fixedDeltaTime;
			}
		}
	}
}
