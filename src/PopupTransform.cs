/*
 * Animates a popup panel up from one screen height below its placed position along a per-step
 * parabola, and fades a background patch in and out alongside it. Enabling the object calls
 * ShowPopup, which resets the panel and starts the fade-in, and FixedUpdate then raises the panel
 * until it lands. OnClosePopUp, called directly or after CloseDelay when AutoClose is set, sets
 * isPopupHidden so FixedUpdate drops the panel back and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupTransform : MonoBehaviour {

	public GameObject ContentPanel;
	public Image BgPatch;
	public bool AutoClose;
	public float CloseDelay;
	float effectTime = 0.8f;
	Vector3 TargetPos;
	Vector3 StartPosContent;
	bool isTransformDone;
	bool isPopupHidden;

	float gravity;
	float upSpeed;
	float downSpeed;
	float timeDisplaced;

	void Awake () {
		TargetPos = ContentPanel.transform.localPosition;
		isTransformDone = false;
		isPopupHidden = true;
		StartPosContent = ContentPanel.transform.localPosition;
		// Awake runs before OnEnable, so this start position exists before ShowPopup first uses
		// it.
		StartPosContent.y -= Screen.height;
		gravity = 30f;
		timeDisplaced = 0;
		effectTime = 0.25f;
		float effectSteps = effectTime / Time.fixedDeltaTime;
		// Chosen so that after effectSteps steps the offset upSpeed*n - 0.5*gravity*n² equals 1.05
		// screen heights, overshooting the target by 5% of the screen before falling back.
		upSpeed = (Screen.height + Screen.height * 0.05f + 0.5f * gravity * (effectSteps * effectSteps)) / effectSteps;
		downSpeed = -(upSpeed - gravity * effectSteps) * 2.5f;
	}

	void OnEnable(){
		ShowPopup ();
	}
	
	public void ShowPopup () {
		ContentPanel.transform.localPosition = StartPosContent;
		isTransformDone = false;
		Color tempCol = BgPatch.color;
		tempCol.a = 0;
		BgPatch.color = tempCol;
		timeDisplaced = 0;
		SoundHelper.GetInstance ().PlaySFX (SoundHelper.SOUND_FILE_ID.SFX_POPUP);
		StartCoroutine (AppearBg());
	}

	public void OnClosePopUp () {
		isPopupHidden = true;
		SoundHelper.GetInstance ().PlaySFX (SoundHelper.SOUND_FILE_ID.SFX_POPUP);
		StartCoroutine (HideBg());
	}

	void FixedUpdate () {
		if(!gameObject.activeInHierarchy)	return;
		Vector3 tempPos = ContentPanel.transform.localPosition;
		if(!isTransformDone){
			// Time is counted in fixed steps, not seconds, to match the step-based speeds set in
			// Awake.
			timeDisplaced += 1.0f;
			float delY = (upSpeed * timeDisplaced - 0.5f * gravity * (timeDisplaced * timeDisplaced));
			tempPos.y = StartPosContent.y + delY;
			// Lands only once the panel is moving down and at or below the target, so the upward
			// pass through the target is not taken as the end.
			if(upSpeed - (gravity * timeDisplaced) < 0 && tempPos.y <= TargetPos.y){
				tempPos = TargetPos;
				isTransformDone = true;
				isPopupHidden = false;
				timeDisplaced = 0;
			}
			ContentPanel.transform.localPosition = tempPos;
		}else if(isPopupHidden){
			timeDisplaced += 1.0f;
			float delY = (downSpeed * timeDisplaced - 0.5f * gravity * (timeDisplaced * timeDisplaced));
			tempPos.y = TargetPos.y + delY;
			if(downSpeed - (gravity * timeDisplaced) < 0 && tempPos.y <= StartPosContent.y){
				tempPos = StartPosContent;
				isTransformDone = false;
				timeDisplaced = 0;
				gameObject.SetActive(false);
			}
			ContentPanel.transform.localPosition = tempPos;
		}
	}

	IEnumerator AppearBg(){
		Color col = BgPatch.color;
		// Alpha rises 0.06 per wait; from zero it passes 199.4/255 after 14 steps and is then
		// clamped to 200/255.
		while(col.a*255.0f <= 200.0f-0.6f){
			col.a += 0.06f;
			BgPatch.color = col;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}
		col.a = 200.0f/255.0f;
		BgPatch.color = col;

		if(AutoClose){
			yield return new WaitForSeconds (CloseDelay);
			OnClosePopUp();
		}
		yield return null;
	}

	IEnumerator HideBg(){
		Color col = BgPatch.color;
		while(col.a*255.0f > 0.0f){
			col.a -= 0.06f;
			BgPatch.color = col;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}
		col.a = 0.0f;
		BgPatch.color = col;
		yield return null;
	}
}
