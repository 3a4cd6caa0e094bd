/*
 * Fades out a yellow sprite that it adds at Start while shrinking X and Y scale by the same step,
 * then destroys the object.
 */
using UnityEngine;

public class TrailNode : MonoBehaviour {

	public Sprite TrailParticle;
	SpriteRenderer particleRenderer;
	float fadeSpeed;
	public float FadeOutTime = 0.5f;
	// Use this for initialization
	void Start () {
		particleRenderer = gameObject.AddComponent<SpriteRenderer> ();
		// With a fixed step of 0.02 and a FadeOutTime of 0.5, this gives 0.04 per step, so alpha
		// goes from 1 to zero in 25 steps.
		fadeSpeed = Time.fixedDeltaTime/FadeOutTime;
		particleRenderer.color = Color.yellow;
	}
	
	void FixedUpdate () {
		if(particleRenderer.color.a > 0){
			Color tempCol = particleRenderer.color;
			tempCol.a -= fadeSpeed;
			particleRenderer.color = tempCol;
			Vector3 tempScale = transform.localScale;
			tempScale.x -= fadeSpeed;
			tempScale.y -= fadeSpeed;
			transform.localScale = tempScale;
		}else{
			Destroy(particleRenderer.gameObject);
		}
	}
}
