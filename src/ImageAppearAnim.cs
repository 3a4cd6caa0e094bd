/*
 * Plays a one-shot grow-and-fade animation on a UI Image. StartAppear activates the object and
 * zeroes the alpha; each FixedUpdate then picks a phase by comparing the current x scale with the
 * second, third and fourth scale states. The first phase fades in while scaling, the second only
 * scales, and the third fades out. Once x reaches the fourth state, Reset hides the image and
 * restores the first scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAppearAnim : MonoBehaviour {

	bool isResponseAnimating;
	public Image RequestFeedback;
	public Vector3 FirstScaleState;
	public Vector3 SecondScaleState;
	public Vector3 ThirdScaleState;
	public Vector3 ForthScaleState;
	float numFirstScaleSpeed;
	float numSecondScaleSpeed;
	float numThirdScaleSpeed;

	float fadeSpeed;
	public float FadingTime;
	public float StayTime;

	void Awake () {
		isResponseAnimating = false;
		// Rates are per fixed step and are subtracted later, so a larger next state gives a
		// negative rate that grows the scale; e.g. First.x 0.5, Second.x 1, FadingTime 0.5 and a
		// 0.02 step give -0.02, reaching 1 in 25 steps.
		numFirstScaleSpeed = (FirstScaleState.x - SecondScaleState.x)/FadingTime * Time.fixedDeltaTime;
		numSecondScaleSpeed = (SecondScaleState.x - ThirdScaleState.x)/StayTime * Time.fixedDeltaTime;
		numThirdScaleSpeed = (ThirdScaleState.x - ForthScaleState.x)/FadingTime * Time.fixedDeltaTime;
		// Alpha change per fixed step, so a full fade spans FadingTime; with a 0.02 step and
		// FadingTime 0.5 this is 0.04.
		fadeSpeed = Time.fixedDeltaTime / FadingTime;
		gameObject.SetActive (false);
	}

	void FixedUpdate () {
		if (isResponseAnimating) {
			Vector3 tempScale = RequestFeedback.transform.localScale;
			Color tempColor = RequestFeedback.color;
			if (tempScale.x < SecondScaleState.x) {
				tempScale.x -= numFirstScaleSpeed;
				tempScale.y -= numFirstScaleSpeed;
				RequestFeedback.transform.localScale = tempScale;
				tempColor.a += fadeSpeed;
				RequestFeedback.color = tempColor;
				// Snaps to the exact second state and full alpha so overshoot from the last step
				// does not carry into the next phase.
				if (tempScale.x >= SecondScaleState.x){
					RequestFeedback.transform.localScale = SecondScaleState;
					tempColor.a = 1.0f;
					RequestFeedback.color = tempColor;
				}
			}else if (tempScale.x < ThirdScaleState.x){
				tempScale.x -= numSecondScaleSpeed;
				tempScale.y -= numSecondScaleSpeed;
				RequestFeedback.transform.localScale = tempScale;
				if (tempScale.x >= ThirdScaleState.x){
					RequestFeedback.transform.localScale = ThirdScaleState;
				}
			}else if (tempScale.x < ForthScaleState.x){
				tempScale.x -= numThirdScaleSpeed;
				tempScale.y -= numThirdScaleSpeed;
				RequestFeedback.transform.localScale = tempScale;
				tempColor.a -= fadeSpeed;
				RequestFeedback.color = tempColor;
				
			}else{
				Reset();
			}
		}
	}

	/// <summary>
	/// Also runs when the fourth threshold is passed, leaving the image invisible at the first
	/// scale and the object inactive.
	/// </summary>
	void Reset(){
		Color tempColor = RequestFeedback.color;
		tempColor.a = 0;
		RequestFeedback.color = tempColor;
		isResponseAnimating = false;
		RequestFeedback.transform.localScale = FirstScaleState;
		gameObject.SetActive (false);
	}

	public void StartAppear () {
		gameObject.SetActive (true);
		RequestFeedback.gameObject.SetActive (true);
		Color tempColor = RequestFeedback.color;
		tempColor.a = 0;
		RequestFeedback.color = tempColor;
		isResponseAnimating = true;
	}
}
