/*
 * Places this object on a circle of radius radious at the angle matching how much of lead's fill
 * has drained, once StartEffect has shown it and started its particles.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircularRotation : MonoBehaviour {

	public Image lead;
	public ParticleSystem particles;
	public float radious;

	private float angle;
	private bool isEmitting;
	// Use this for initialization
	void Start () {
		angle = 0.0f;
		isEmitting = false;
	}

	public void StartEffect(){
		isEmitting = true;
		gameObject.SetActive (true);
		particles.Play ();
	}

	// Update is called once per frame
	void Update () {

		if (!isEmitting) {
			return;
		}

		if (lead != null) {
			// Fill 0.75 gives 90 degrees, so sin and cos put it at (radious, 0); a full fill puts
			// it at the top.
			angle = 360 * (1 - lead.fillAmount);
		} else {
			return;
		}

		if(angle <= -360){
			angle += 360;
		}

		float posX = radious * Mathf.Sin (angle * Mathf.Deg2Rad);
		float posY = radious * Mathf.Cos (angle * Mathf.Deg2Rad);

		Vector3 curPos = transform.localPosition;

		curPos.x = posX;
		curPos.y = posY;

		transform.localPosition = curPos;
	}
}
