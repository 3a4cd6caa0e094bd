/*
 * Runs the lobby's timed bonus panel: a countdown until the bonus can be collected, a bonus amount
 * label, the collect request and a coin fly-out animation, plus the button that opens the wheel.
 * Start splits the stored seconds left into hour, min and sec, and UpdateTimer then counts those
 * fields down once per second against the wall clock. When they reach zero, the collect button
 * replaces the timer. Collecting calls the server. The reply is unpacked recursively through
 * parseResponseOnReceive, which animates the chip gain and restarts the countdown from the new
 * seconds left.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class LeftHangerManager : MonoBehaviour 
{
	public MenuController curMenuController;

	public GameObject PF_Coin;
	public Text timerText;
	public Text BonusAmount;
	public GameObject hrButton;
	public WheelManager wheelManager;

	/// <summary>
	/// Countdown fields shared by Start, UpdateTimer and collectHrBonusSucess, which each reset or
	/// decrement them.
	/// </summary>
	private int hour;
	private int min;
	private int sec;

	// Use this for initialization
	void Start () 
	{
		PF_Coin =  Resources.Load<GameObject>("Prefabs/SingleUICoin");

		hrButton.SetActive(false);
		timerText.gameObject.SetActive(true);
		
		int secs = GameData.GetInstance().userMetaData.bonus_time_left;
		// Example: 3725 seconds gives hour 1, then 125 left, so min 2 and sec 5.
		hour = secs/3600;
		secs %= 3600;
		min = secs/60;
		sec = secs%60;
		
		// This first label is not zero-padded ("1:2:5"); UpdateTimer's later labels pad minutes
		// and seconds ("1:02:05").
		timerText.text = "" + hour + ":" + min + ":" + sec;
		
		int bonusAmount = GameData.GetInstance().userMetaData.base_bonus + GameData.GetInstance().userMetaData.lgn_bonus;
		int tempVal = bonusAmount;
		int tempVal2 = 0;
		// Amounts above 9999 are shown in thousands with one truncated decimal: 12345 gives 12 and
		// 345/100 = 3, so "12.3k Chips"; 10000 gives "10k Chips"; 9999 stays "9999 Chips".
		if(bonusAmount > 9999)
		{
			tempVal = bonusAmount / 1000;
			tempVal2 = bonusAmount % 1000;
			tempVal2 /= 100;

			if(tempVal2 > 0)
			{
				BonusAmount.text = "" + tempVal + "." + tempVal2 + "k Chips";
			}
			else
			{
				BonusAmount.text = "" + tempVal + "k Chips"; 
			}
		} 
		else
		{
			BonusAmount.text = "" + tempVal + " Chips";
		}
		StartCoroutine(UpdateTimer());
	}

	IEnumerator UpdateTimer()
	{
		while(hour > 0 || min > 0 || sec > 0)
		{
			// Elapsed time since bonus_startTime is built from the hour, minute and second fields
			// alone, borrowing between them. Example: start 23:59:50, now 00:00:05 gives secDiff
			// -45 → 15 with minDiff -60 → 0, and hrDiff -24 → 0, so 15 seconds.
			DateTime curTime = DateTime.Now;
			int hrDiff = curTime.Hour - GameData.GetInstance().userMetaData.bonus_startTime.Hour;
			int minDiff = curTime.Minute - GameData.GetInstance().userMetaData.bonus_startTime.Minute;
			int secDiff = curTime.Second - GameData.GetInstance().userMetaData.bonus_startTime.Second;
			if(secDiff < 0)
			{
				minDiff--;
				secDiff += 60;
			}
			if(minDiff < 0)
			{
				hrDiff--;
				minDiff +=60;
			}
			if(hrDiff < 0)
			{
				hrDiff += 24;
			}
			// Moving the start time to now makes the next pass measure only the time since this
			// tick, so elapsed time is never subtracted twice.
			GameData.GetInstance().userMetaData.bonus_startTime = curTime;

			sec -= secDiff;
			min -= minDiff;
			hour -= hrDiff;
			if(min < 0 && hour > 0)
			{
				min += 60;
				hour--;
			}

			int totalSeconds = hrDiff*3600+minDiff*60+secDiff;
			// The stored seconds left shrink by the same elapsed amount, keeping them in step with
			// the displayed fields.
			GameData.GetInstance().userMetaData.bonus_time_left -= totalSeconds;

			if(sec < 0)
			{
				if(min > 0 || hour > 0)
				{
					sec += 60;
					min--;
					if(min < 0)
					{
						if(hour>0)
						{
							min += 60;
							hour--;
						}
					}
				}
			}

			string strTimeStamo = "" + hour;
			if(min < 10)
			{
				strTimeStamo = strTimeStamo + ":0" + min; 
			}
			else 
			{
				strTimeStamo = strTimeStamo + ":" + min;
			}
			if(sec < 10)
			{
				strTimeStamo = strTimeStamo + ":0" + sec;
			}
			else 
			{
				strTimeStamo = strTimeStamo + ":" + sec;
			}
			timerText.text = strTimeStamo;
			yield return new WaitForSeconds(1);
		}
		// Reached only once hour, min and sec are all zero or below.
		hrButton.SetActive(true);
		timerText.gameObject.SetActive(false);
		yield return null;
	}

	public void OnCullectHrBonus()
	{
		hrButton.SetActive(false);
		timerText.text = "Collecting ...";
		timerText.gameObject.SetActive(true);

		AnalyticHelper.FireEvent("4_hr_bonus_lobby");

		// The reply comes back through parseResponseOnReceive, possibly in several nested calls.
		AMFHelper.GetInstance().CallAMF("Progress.rwdBonus","[]",parseResponseOnReceive);
	}

	/// <summary>
	/// Recursive dispatcher: nested arrays and AMF objects go back to AMFHelper with this method as
	/// the callback, which re-enters with a key per entry. "user_info" drives the coin animation,
	/// and "bonus_time_left" under "response" restarts the countdown.
	/// </summary>
	void parseResponseOnReceive(object response, string key)
	{
		if(key.Equals("user_info"))
		{
			long prevChip = GameData.GetInstance().userMetaData.chips;
			GameData.GetInstance().userMetaData.UpdateMeta (response);

			// The chip gain is the balance after UpdateMeta minus the balance before it.
			int coinAmount = (int)(GameData.GetInstance().userMetaData.chips - prevChip);		

			StartCoroutine(UpdateCoin(coinAmount));
		}
		else if(key.Equals("response"))
		{
			object[] userInforesData = (object[])response;
			foreach(object mObj in userInforesData)
			{
				AMF.AMFObject userInforesObj = (AMF.AMFObject)mObj;
				foreach (DictionaryEntry Item in (System.Collections.Hashtable)userInforesObj) 
				{
					if(Item.Key.Equals("bonus_time_left"))
					{
						GameData.GetInstance().userMetaData.bonus_time_left = (int)(Item.Value);
						collectHrBonusSucess();
					}
				}
			}
		}
		else if(response != null && response.ToString().Contains("Object[]"))
		{
			AMFHelper.GetInstance().ParseSystemObjectArray(response,parseResponseOnReceive);
		}
		else if(response != null && response.ToString().Equals("AMF.AMFObject"))
		{
			AMFHelper.GetInstance().ParseAMFObject(response,parseResponseOnReceive);
		}
	}


	/// <summary>
	/// Resets the countdown from the server's new bonus_time_left and stamps the start time so
	/// UpdateTimer measures from now.
	/// </summary>
	void collectHrBonusSucess()
	{
		SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_BONUS_BTN);
		int secs = GameData.GetInstance().userMetaData.bonus_time_left;
		hour = secs/3600;
		secs %= 3600;
		min = secs/60;
		sec = secs%60;
		
		string timeStatus = "" + hour;
		if(min < 10)
		{
			timeStatus = timeStatus + ":0" + min; 
		}
		else 
		{
			timeStatus = timeStatus + ":" + min;
		}
		
		if(sec < 10)
		{
			timeStatus = timeStatus + ":0" + sec;
		}
		else 
		{
			timeStatus = timeStatus + ":" + sec;
		}
		timerText.text = timeStatus;

		GameData.GetInstance().userMetaData.bonus_startTime = DateTime.Now;

		StartCoroutine(UpdateTimer());
	}

	public void OnPlaySpinButton()
	{
		FTUEHelper.GetInstance().CheckFTUEStep(FTUEData.FTUE_STEPS.FTUE_FIRST);

		// The wheel text is set before the wheel is activated and refreshed.
		wheelManager.WinText.text = "Win Up to " + GameData.GetInstance().wheelData.max_win_amount + " Chips!";

		wheelManager.gameObject.SetActive(true);
		wheelManager.updateWheelData();

		AnalyticHelper.FireEvent("wheel_clicked_lobby");
		SoundHelper.GetInstance().SetVolume(SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOBBY,0.3f);
	}

	IEnumerator UpdateCoin(int amount)
	{
		SoundHelper.GetInstance().PlaySFX(SoundHelper.SOUND_FILE_ID.SFX_CHIPS_COLLECTION);

		// One coin per 100 chips, clamped to 10–20: 500 chips give 10 coins, 1500 give 15 and 5000
		// give 20.
		int coinsToFly = amount / 100;
		if(coinsToFly < 10)
		{
			coinsToFly = 10;
		}
		else if(coinsToFly > 20)
		{
			coinsToFly = 20;
		}


		// bonusbtn end 
		Vector3 startPos = hrButton.transform.position;

		// target end
		Vector3 endPos = new Vector3(-271,900,startPos.z);

		// One coin per 0.1 s flies from the bonus button to a fixed position and destroys itself
		// within 15 units of it.
		do
		{			
			GameObject coin = Instantiate(PF_Coin) as GameObject;
			coin.transform.SetParent(curMenuController.UiCanvas.transform,false);
			coin.transform.position = startPos;

			AtoB_Lerp lerpComp = coin.AddComponent<AtoB_Lerp>();
			lerpComp.speed = 0.15f;
			lerpComp.destroyOnReach = true;
			lerpComp.ReachOffset = 15;
				
			lerpComp.endPos = endPos;

			coinsToFly--;
			yield return new WaitForSeconds(0.1f);
		}
		while(coinsToFly > 0);
	}
}
