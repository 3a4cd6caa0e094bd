/*
 * Plays a level-up popup animation. ShowLevelUp starts a coroutine that grows FullContent from
 * zero to full size. It then pops LevelNo up to triple size, swaps in the player's current level
 * and shrinks it back. After holding for StayTime, it shrinks FullContent to zero and deactivates
 * the object. Meanwhile FixedUpdate keeps spinning BgGlow, and Start zeroes the scale so the first
 * growth starts from nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelUpManager : MonoBehaviour 
{
	public GameObject FullContent;
	public GameObject BgGlow;
	public Text CoinCount;
	public Text LevelNo;

	public float RotateSpeed;
	public float AppearTime;
	public float ChangeTime;
	public float StayTime;
	public float CloseTime;

	void Start()
	{
		FullContent.transform.localScale = Vector2.zero;
	}

	public void ShowLevelUp()
	{
		StartCoroutine(LevelShow());
	}

	IEnumerator LevelShow()
	{
		float timeFrame = AppearTime/Time.fixedDeltaTime;
		// The step size grows by appearAccr each tick, so after n ticks the scale has risen by
		// about appearAccr*n*n/2, and this value makes that rise reach 1 after timeFrame ticks;
		// e.g. AppearTime 0.5 and fixedDeltaTime 0.02 give timeFrame 25 and appearAccr 0.0032, so
		// 24 ticks reach 0.96 and the 25th reaches 1.04.
		float appearAccr = 2.0f / (timeFrame*timeFrame);
		Vector3 curScale = FullContent.transform.localScale;
		float timer = 0;
		while(curScale.x <= 1.0f)
		{
			timer ++;
			float cal = appearAccr*timer;
			curScale += Vector3.one*cal;
			FullContent.transform.localScale = curScale;
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		// The last tick overshoots past 1, so the scale is snapped back to exactly 1.
		FullContent.transform.localScale = Vector3.one;
		yield return new WaitForSeconds(1.0f);
		timeFrame = ChangeTime/Time.fixedDeltaTime;
		appearAccr = 2.00f/(timeFrame*timeFrame);
		timer = 0;
		curScale = LevelNo.transform.localScale;
		while(curScale.x <= 3)
		{
			timer ++;
			float cal = appearAccr*timer;
			curScale += Vector3.one*cal;
			LevelNo.transform.localScale = curScale;
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		LevelNo.text = "" + GameData.GetInstance().userMetaData.level;
		yield return new WaitForSeconds(0.2f);
		// appearAccr is kept from the grow phase, so the shrink also starts slow and speeds up.
		timer = 0;
		curScale = LevelNo.transform.localScale;
		while(curScale.x > 1)
		{
			timer ++;
			float cal = appearAccr*timer;
			curScale -= Vector3.one*cal;
			LevelNo.transform.localScale = curScale;
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		LevelNo.transform.localScale = Vector3.one;
		yield return new WaitForSeconds(StayTime);

		timeFrame = CloseTime/Time.fixedDeltaTime;
		appearAccr = 2.0f / (timeFrame*timeFrame);
		timer = 0;
		curScale = FullContent.transform.localScale;
		while(curScale.x > 0)
		{
			timer ++;
			float cal = appearAccr*timer;
			curScale -= Vector3.one*cal;
			FullContent.transform.localScale = curScale;
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		// The last tick leaves the scale below zero, so it is clamped to zero.
		FullContent.transform.localScale = Vector3.zero;

		gameObject.SetActive(false);

		yield return null;
	}

	void FixedUpdate()
	{
		if(gameObject.activeInHierarchy)
		{
			Vector3 angle = BgGlow.transform.localEulerAngles;
			// RotateSpeed is in degrees per fixed step, not per second.
			angle.z += RotateSpeed;
			BgGlow.transform.localEulerAngles = angle;
		}
	}
}
