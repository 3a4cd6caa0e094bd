/*
 * Runs a two-ring prize wheel. A spin click charges tickets when no free spin is available, sends
 * a WheelSpin.spin request and sets each ring turning with a speed and a constant deceleration
 * chosen to stop it at the stop positions already stored in GameData. FixedUpdate turns and slows
 * both rings; when both have stopped, it shows the win and launches coins animated by AtoB_Lerp.
 * Server replies reach OnSpinSuccess and are held in coroutines until isReadyToUpdateMeta is set
 * after the last coin launches. A countdown coroutine shows the time left until the next free
 * spin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WheelManager : MonoBehaviour {

	private GameObject PF_Coin;

	public GameObject OuterWheel;
	public GameObject InnerWheel;
	public Text WinText;
	/// <summary>
	/// Degrees per wheel segment, used to turn a segment index into a stop angle.
	/// </summary>
	public float AngularDivision;
	public float SpeedInner;
	public float SpeedOuter;
	public int TargetIndexInner;
	public int TargetIndexOuter;
	/// <summary>
	/// Speed lost per physics step. When both values are zero, the rings are idle, and FixedUpdate
	/// treats that as its stop flag.
	/// </summary>
	private float reterdationInner;
	private float reterdationOuter;
    private float SoundTriggerAngle;

    private Text[] textListOuterWheel;
	private Text[] textListInnerWheel;
	public Text[] TicketToSpin;
	public Button SpinButton;
	public GameObject SpinButtonFreeText;
	public GameObject SpinButtonPaidText;
	public Text timerText;
	public Text TicketLeft;
	public PopupTransform Wrning;
	private int hour,min, sec;
	/// <summary>
	/// Stays false from spin start until the coin animation has launched, so queued server data
	/// waits for the displayed result.
	/// </summary>
	private bool isReadyToUpdateMeta;

	void Awake(){
		textListOuterWheel = OuterWheel.GetComponentsInChildren<Text> ();
		textListInnerWheel = InnerWheel.GetComponentsInChildren<Text> ();
		isReadyToUpdateMeta = false;
		WinText.text = "Win Up to " + GameData.GetInstance ().wheelData.max_win_amount + " Chips!";
		PF_Coin = Resources.Load<GameObject> ("Prefabs/SingleUICoin");
	}
		
	public void OnSpinClick(){

		// While the free-spin timer runs, a spin costs tickets; without enough tickets the warning
		// shows and nothing spins.
		if (GameData.GetInstance ().userMetaData.fspin_time_left > 0 && GameData.GetInstance().userMetaData.tickets < GameData.GetInstance().wheelData.tickets_per_spin) {
			OnWarning ();
			return;
		}
		
		WinText.text = "Win Up to " + GameData.GetInstance ().wheelData.max_win_amount + " Chips!";
		SoundTriggerAngle = 0;
		isReadyToUpdateMeta = false;

		// Starting speeds are in degrees per physics step; the outer ring differs from the inner
		// by up to 2.
		SpeedInner = Random.Range (6.0f, 15.0f);
		SpeedOuter = SpeedInner + Random.Range (-2.0f, 2.0f);

		// Both rings restart from zero, so the target angles below are absolute.
		Vector3 rot = OuterWheel.transform.localEulerAngles;
		rot.z = 0;
		OuterWheel.transform.localEulerAngles = rot;

		rot = InnerWheel.transform.localEulerAngles;
		rot.z = 0;
		InnerWheel.transform.localEulerAngles = rot;

		// A stop position below 18 gives a negative index, which gains 18 and spins in reverse; 18
		// or more spins forward. For example, position 5 becomes index 5 in reverse, and position
		// 23 becomes index 5 forward.
		TargetIndexInner = GameData.GetInstance ().wheelData.wheel_stop_pos_inner - 18;
		TargetIndexOuter = GameData.GetInstance ().wheelData.wheel_stop_pos_outer - 18;

		float TargetAngleInner;

		if (TargetIndexInner < 0) {
			TargetIndexInner += 18;
			// With AngularDivision 20 and index 5, this gives -540 + 15 + 100 = -425, which is
			// above -540, so it becomes -785.
			TargetAngleInner = -360 * 1.5f + AngularDivision*3.0f/4 + TargetIndexInner * AngularDivision;
			if (TargetAngleInner > -360 * 1.5f) {
				TargetAngleInner -= 360;
			}

			SpeedInner = SpeedInner * -1.0f;
			// a = v²/(2d) is the constant deceleration that brings speed v to zero after about d
			// degrees. Here both v and d are negative, so a is negative and the reverse speed
			// rises toward zero.
			reterdationInner 	= SpeedInner * SpeedInner / (TargetAngleInner * 2);
		} else {
			// With AngularDivision 20 and index 5, this gives 540 + 5 + 100 = 645. For v = 10,
			// that makes a = 100/1290, about 0.078 per step.
			TargetAngleInner = (360 * 1.5f + AngularDivision*1.0f/4) + TargetIndexInner * AngularDivision;
			if (TargetAngleInner < 360*1.5f) {
				TargetAngleInner += 360;
			}

			reterdationInner 	= SpeedInner * SpeedInner / (TargetAngleInner * 2);
		}

		float TargetAngleOuter;
		if (TargetIndexOuter < 0) {
			TargetIndexOuter += 18;
			TargetAngleOuter = -360 * 1.5f + AngularDivision*3.0f/4 + TargetIndexOuter * AngularDivision;

			//flip outer rotation
			SpeedOuter = SpeedOuter * -1.0f;
			if (TargetAngleOuter > -360 * 1.5f) {
				TargetAngleOuter -= 360;
			}
			reterdationOuter 	= SpeedOuter * SpeedOuter / (TargetAngleOuter * 2);
		} else {
			TargetAngleOuter = (360 * 1.5f + AngularDivision * 1.0f/4) + TargetIndexOuter * AngularDivision;
			if (TargetAngleOuter < 360 * 1.5f) {
				TargetAngleOuter += 360;
			}
			reterdationOuter 	= SpeedOuter * SpeedOuter / (TargetAngleOuter * 2);
		}

		// Paid spins take tickets locally at once; the error path adds them back.
		if (GameData.GetInstance ().userMetaData.fspin_time_left > 0) {
			GameData.GetInstance ().userMetaData.tickets -= GameData.GetInstance ().wheelData.tickets_per_spin;
			TicketLeft.text = "" + GameData.GetInstance().userMetaData.tickets;
		}

		// free_spin is 1 when the timer has run out.
		if (GameData.GetInstance().userMetaData.fspin_time_left <= 0) {
			//free spin
			AMFHelper.GetInstance ().CallAMF ("WheelSpin.spin", "{\"free_spin\":1}", OnSpinSuccess);
		} else {
			AMFHelper.GetInstance ().CallAMF ("WheelSpin.spin", "{\"free_spin\":0}", OnSpinSuccess);
		}

		// The button stays off until both rings stop or an error reply calls updateWheelData.
		SpinButton.interactable = false;
	}

	void FixedUpdate(){
		if (reterdationInner == 0 && reterdationOuter == 0) {
			return;
		}

		Vector3 rot = OuterWheel.transform.localEulerAngles;
		rot.z += SpeedOuter;
		OuterWheel.transform.localEulerAngles = rot;

		// The tick sound plays once per 10 degrees of inner-ring travel.
		SoundTriggerAngle += Mathf.Abs (SpeedInner);
		if (SoundTriggerAngle >= 10) {
			SoundTriggerAngle = 0;
			SoundHelper.GetInstance ().PlaySFX (SoundHelper.SOUND_FILE_ID.SFX_WHEEL_SPIN);
		}

		rot = InnerWheel.transform.localEulerAngles;
		rot.z += SpeedInner;
		InnerWheel.transform.localEulerAngles = rot;

		SpeedInner		-= reterdationInner;
		SpeedOuter		-= reterdationOuter;

		// Deceleration has pushed the speed past zero, so its sign has flipped. One last small
		// step is applied, and both values are zeroed, which marks this ring stopped.
		if ((reterdationInner > 0 && SpeedInner < 0) || (reterdationInner < 0 && SpeedInner > 0)) {
			int finalRotation = (int)InnerWheel.transform.localEulerAngles.z;
			finalRotation %= (int)AngularDivision;
			rot = InnerWheel.transform.localEulerAngles;
			rot.z += (SpeedInner - reterdationInner);
			InnerWheel.transform.localEulerAngles = rot;

			SpeedInner		= 0;
			reterdationInner = 0;
		}

		if ((reterdationOuter > 0 && SpeedOuter < 0) || (reterdationOuter < 0 && SpeedOuter > 0)) {
			int finalRotation = (int)OuterWheel.transform.localEulerAngles.z;
			finalRotation %= (int)AngularDivision;
			rot = OuterWheel.transform.localEulerAngles;
			rot.z += (SpeedOuter - reterdationOuter);
			OuterWheel.transform.localEulerAngles = rot;

			SpeedOuter = 0;
			reterdationOuter = 0;
		}

		// Runs once, on the step where the last ring stops, because the next step returns early at
		// the idle check.
		if (reterdationInner == 0 && reterdationOuter == 0) {
			
			SpinButton.interactable = true;
			SpinButtonFreeText.SetActive (false);
			SpinButtonPaidText.SetActive (true);

			StartCoroutine (UpdateCoinWheelManager());
		}
	}

	/// <summary>
	/// Dispatches each reply by key. Any other key holding an array or AMFObject goes back to
	/// AMFHelper with this method as the callback, so nested values return here under their own
	/// keys.
	/// </summary>
	void OnSpinSuccess(object response, string key){
		if (key.Equals ("user_info")) {
			StartCoroutine (QueueMetaUpdate (response));
		} else if (key.Equals ("wheel_stop_pos")) {
			StartCoroutine (QueueNextResultUpdate(response));
		} else if (key.Equals ("fspin_time_left")) {
			StartCoroutine (QueueTimerUpdate (response));
		} else if (key.Equals ("error")) {
			
			if (response.ToString ().Equals ("AMF.AMFObject")) {
				AMF.AMFObject array = (AMF.AMFObject)response;

				foreach (System.Collections.DictionaryEntry item in array) {
					
				}

			} else {
				object[] array = (object[])response;

				foreach (object obj in array) {
					
				}
			}
			// On an error, the rings stop without the completion branch, so no coins fly and the
			// gate stays closed. Tickets are refunded, and updateWheelData redraws the labels and
			// re-enables the button.
			reterdationInner = 0;
			reterdationOuter = 0;
			if (GameData.GetInstance ().userMetaData.fspin_time_left > 0) {
				GameData.GetInstance ().userMetaData.tickets += GameData.GetInstance ().wheelData.tickets_per_spin;
			}
			updateWheelData ();
		} else {
			if (response != null && response.ToString ().Contains ("Object[]")) {
				AMFHelper.GetInstance ().ParseSystemObjectArray (response, OnSpinSuccess, false);
			} else if (response != null && response.ToString ().Equals ("AMF.AMFObject")) {
				AMFHelper.GetInstance ().ParseAMFObject (response, OnSpinSuccess, false);
			}
		}
	}

	IEnumerator QueueMetaUpdate(object metaData){
		// Polls about once per frame until the coin animation opens the gate.
		while(!isReadyToUpdateMeta){
			yield return new WaitForSeconds (Time.deltaTime);
		}
		GameData.GetInstance().userMetaData.UpdateMeta(metaData);
	}
		
	IEnumerator QueueTimerUpdate(object response){
		while(!isReadyToUpdateMeta){
			yield return new WaitForSeconds (Time.deltaTime);
		}

		// The reply is in seconds, so 3725 shows 1h 2m 5s. The start time is stamped for
		// UpdateTimer to measure elapsed time from.
		GameData.GetInstance ().userMetaData.fspin_time_left = (int)response;
		GameData.GetInstance ().userMetaData.free_spin_startTime = System.DateTime.Now;

		int timeInSeconds = GameData.GetInstance ().userMetaData.fspin_time_left;
		 hour = timeInSeconds / 3600;
		timeInSeconds %= 3600;

		min = timeInSeconds / 60;
		sec = timeInSeconds % 60;

		timerText.text = "Next free available in " + hour + "h " + min + "m " + sec + "s";
		timerText.gameObject.SetActive (true);

		StartCoroutine (UpdateTimer ());
	}

	IEnumerator QueueNextResultUpdate(object data){
		while(!isReadyToUpdateMeta){
			yield return new WaitForSeconds (Time.deltaTime);
		}
		GameData.GetInstance().updateWheelResult(data);
	}

	IEnumerator UpdateCoinWheelManager(){
		WinText.text = "Won: " + GameData.GetInstance().wheelData.innner_wheel[GameData.GetInstance().wheelData.wheel_stop_pos_inner] + " x " + GameData.GetInstance().wheelData.outer_wheel[GameData.GetInstance().wheelData.wheel_stop_pos_outer] + " = " + GameData.GetInstance().wheelData.chip_win_amount + " Chips!";
		SoundHelper.GetInstance ().PlaySFX (SoundHelper.SOUND_FILE_ID.SFX_WHEEL_WIN);

		// One coin per 100 chips, clamped to 5–10: 730 gives 7, 50 gives 5 and 2400 gives 10.
		int coinsToFly = (int)(GameData.GetInstance().wheelData.chip_win_amount/100);

		if (coinsToFly < 5) {
			coinsToFly = 5;
		} else if (coinsToFly > 10) {
			coinsToFly = 10;
		}

		Vector3 startPos = SpinButton.transform.position;
		// A fixed destination that AtoB_Lerp compares against the coin's localPosition.
		Vector3 endPos = new Vector3(-271f, 900, startPos.z);

		SoundHelper.GetInstance ().PlaySFX (SoundHelper.SOUND_FILE_ID.SFX_CHIPS_COLLECTION);

		do{
			GameObject flyingcoin = (GameObject)Instantiate (PF_Coin);
            // The coin is parented beside this object; passing false keeps its local transform
            // values unchanged by the reparenting.
            flyingcoin.transform.SetParent(transform.parent, false);
            flyingcoin.transform.position = startPos;

            AtoB_Lerp curLerp = flyingcoin.AddComponent<AtoB_Lerp>();

            curLerp.speed = 0.2f;
            curLerp.destroyOnReach = true;
            curLerp.rotate = false;
            curLerp.ReachOffset = 15.0f;
            curLerp.endPos = endPos;
			coinsToFly--;
			yield return new WaitForSeconds (0.1f);
		}while(coinsToFly > 0);

		// Releases the queued meta, timer and result coroutines.
		isReadyToUpdateMeta = true;
	}

	/// <summary>
	/// Resets both rings to zero and restores the lobby music volume.
	/// </summary>
	public void OnCloseClick(){
		Vector3 rot = OuterWheel.transform.localEulerAngles;
		rot.z = 0;
		OuterWheel.transform.localEulerAngles = rot;

		rot = InnerWheel.transform.localEulerAngles;
		rot.z = 0;
		InnerWheel.transform.localEulerAngles = rot;

		SoundHelper.GetInstance ().SetVolume (SoundHelper.SOUND_FILE_ID.BG_MUSIC_LOBBY, 1.0f);
	}

	public void updateWheelData(){
		int length = textListInnerWheel.Length;

		// Labels are redrawn only when the inner value count matches the label count, and
		// outer_wheel is read with the same index.
		if (GameData.GetInstance ().wheelData.innner_wheel.Count == length) {

			for (int i = 0; i < length; i++) {
				textListInnerWheel [i].text = "" + GameData.GetInstance ().wheelData.innner_wheel [i];
				string temp = "" + GameData.GetInstance ().wheelData.outer_wheel [i] + "x";

				// Pads single digits, so 5 becomes "05x".
				if (GameData.GetInstance ().wheelData.outer_wheel [i] < 10) {
					temp = "0" + temp;
				}

				textListOuterWheel [i].text = temp; 
			}
		}

		foreach (Text item in TicketToSpin) {
			item.text = "" + GameData.GetInstance().wheelData.tickets_per_spin;
			// The cost shows red when the player cannot afford a spin.
			if(GameData.GetInstance().wheelData.tickets_per_spin > GameData.GetInstance().userMetaData.tickets){
				item.color = Color.red;
			}else{
				item.color = Color.white;
			}

		}

		TicketLeft.text = "" + GameData.GetInstance().userMetaData.tickets;

		// A free spin is available, so the timer is hidden and the free label is shown.
		if (GameData.GetInstance().userMetaData.fspin_time_left <= 0) {
			SpinButtonFreeText.SetActive (true);
			SpinButtonPaidText.SetActive (false);
			timerText.gameObject.SetActive (false);
            SpinButton.interactable = true;
			return;
		} else {
            SpinButton.interactable = true;
			SpinButtonFreeText.SetActive (false);
			SpinButtonPaidText.SetActive (true);
			timerText.gameObject.SetActive (true);

			int timeInSeconds = GameData.GetInstance ().userMetaData.fspin_time_left;
			hour = timeInSeconds / 3600;
			timeInSeconds %= 3600;

			min = timeInSeconds / 60;
			sec = timeInSeconds % 60;

			timerText.text = "Next free available in " + hour + "h " + min + "m " + sec + "s";

			StartCoroutine (UpdateTimer ());
		}
	}

	/// <summary>
	/// Counts down using wall-clock differences between passes. Each pass stores the current time
	/// back as free_spin_startTime, so each difference covers only the time since the last pass.
	/// The same seconds are also taken from fspin_time_left.
	/// </summary>
	IEnumerator UpdateTimer(){

		while(hour > 0 || min > 0 || sec > 0){

			System.DateTime curTime = System.DateTime.Now;

			int hrDiff = curTime.Hour - GameData.GetInstance().userMetaData.free_spin_startTime.Hour;
			int minDiff = curTime.Minute - GameData.GetInstance().userMetaData.free_spin_startTime.Minute;
			int secDiff = curTime.Second - GameData.GetInstance().userMetaData.free_spin_startTime.Second;

			// The subtraction borrows across units. From 10:59:58 to 11:00:03, the raw values are
			// 1 h, -59 m and -55 s, which become 5 s, then -60 m, then 0 h 0 m, for a total of 5
			// seconds.
			if (secDiff < 0) {
				minDiff--;
				secDiff += 60;
			}

			if (minDiff < 0) {
				hrDiff--;
				minDiff += 60;
			}

			// Crossing midnight makes the hour difference negative, so adding 24 restores it.
			if (hrDiff < 0) {
				hrDiff += 24;
			}

			GameData.GetInstance ().userMetaData.free_spin_startTime = curTime;
			
			sec -= secDiff;
			min -= minDiff;
			hour -= hrDiff;

			int totalSeconds = hrDiff * 3600 + minDiff * 60 + secDiff;
			GameData.GetInstance ().userMetaData.fspin_time_left -= totalSeconds;

			// The displayed seconds borrow a minute, and the minutes borrow an hour when needed.
			if (sec < 0) {
				if (min > 0 || hour > 0) {
					sec += 60;
					min -= 1;

					if (min < 0 && hour > 0) {
						min += 60;
						if (hour > 0) {
							hour -= 1;
						}
					}
				}
			}

			string strTimeStamo;

			// Each field is zero-padded to two digits.
			if (hour < 10) {
				strTimeStamo = "0" + hour + "h ";
			} else {
				strTimeStamo = "" + hour + "h ";
			}

			if (min < 10) {
				strTimeStamo += "0" + min + "m ";
			} else {
				strTimeStamo += "" + min + "m ";
			}

			if (sec < 10) {
				strTimeStamo += "0" + sec + "s";
			} else {
				strTimeStamo += "" + sec + "s";
			}

			timerText.text = "Next free available in " + strTimeStamo;
			yield return new WaitForSeconds (1.0f);
		}

		// Reached once hour, min and sec are all zero or less. This switches to the free-spin
		// label but leaves the button state unchanged.
		SpinButtonFreeText.SetActive (true);
		SpinButtonPaidText.SetActive (false);
		timerText.gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows the warning popup and enables its PopupTransform component.
	/// </summary>
	public void OnWarning(){
		Wrning.gameObject.SetActive (true);
		Wrning.enabled = true;
	}

}
