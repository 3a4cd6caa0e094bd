/*
 * Plays game audio through a singleton that owns four looping music sources and fifteen one-shot
 * SFX sources, all created as children in Awake. Clips are loaded from Resources into allClips by
 * enum index. Play methods pick an idle source or take over source 0. Stop, volume and fade
 * methods find sources by comparing their clip with allClips. Music and SFX on/off states persist
 * in PlayerPrefs and are applied as mute flags on each pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundHelper : MonoBehaviour {

	//Public enums

	public enum SOUND_FILE_ID
	{
		BG_MUSIC_LOBBY,
		SFX_CARD_TURN,
		SFX_CLOCK,
		SFX_DOOR_OPEN,
		SFX_LEVEL_UP,
		SFX_POPUP,
		SFX_SUFFLE_CARD,
		SFX_TAP_BUTTON,
		SFX_TURN_ALERT,
		SFX_WHEEL_SPIN,
		BG_MUSIC_CLASSIC,
		BG_MUSIC_JOHUKUM,
		BG_MUSIC_JOKAR,
		BG_MUSIC_BLIND,
		BG_MUSIC_LOGIN,
		SFX_BONUS_BTN,
		SFX_CHAAL_01,
		SFX_CHAAL_02,
		SFX_CHAAL_03,
		SFX_CHIP_01,
		SFX_CHIP_02,
		SFX_CHIP_03,
		SFX_CHIP_04,
		SFX_FOLD,
		SFX_WHEEL_WIN,
		SFX_WIN_01,
		SFX_WIN_02,
		SFX_SS_APPEAR,
		SFX_SS_WIN,
		SFX_CHIPS_COLLECTION,
		TOTAL_COUNT
	}
	private const string PREF_KEY_SFX = "PREFS_SFX_STATE";
	private const string PREF_KEY_MUSIC = "PREFS_MUSIC_STATE";

	private const int MAX_MUSIC = 4, MAX_SFX = 15;
	private const string BASE_PATH = "Sounds/";

	private static SoundHelper _instance = null;
	private bool isSFXOn = false, isMusicOn = false;

	/// <summary>
	/// Entry i is the Resources file name for SOUND_FILE_ID value i, so both must keep the same
	/// order; each holds thirty entries.
	/// </summary>
	private string[] SoundFileList = new string[]  {
		"Background_Music_Lobby",
		"SFX_Card_Turn",
		"SFX_Clock",
		"SFX_DoorOpen",
		"SFX_LevelUp",
		"SFX_PopUp",
		"SFX_Shuffling_Cards",
		"SFX_Tap_Button",
		"SFX_TurnAlert",
		"SFX_WheelSpin",
		"Background_Music_Classic",
		"Background_Music_JoHukum",
		"Background_Music_Joker",
		"Background_Music_Blind",
		"Background_Music_LogIn",
		"SFX_Bonus_BTN",
		"SFX_Chaal01",
		"SFX_Chaal02",
		"SFX_Chaal03",
		"SFX_Chips01",
		"SFX_Chips02",
		"SFX_Chips03",
		"SFX_Chips04",
		"SFX_Fold",
		"SFX_WheelWin",
		"SFX_Win_01", "SFX_Win_02", "SFX_SideShow_appear", "SFX_SideShow_Win", "SFX_Chips_Collection"
	};

	private AudioClip[] allClips;
	private List<AudioSource> listMusicSource, listSFXSource;

	public bool SFXEnabled {
		get {
			return isSFXOn;
		}
	}
	public bool MusicEnabled {
		get {
			return isMusicOn;
		}
	}

	#region BUILT_IN_FUNCS

	void Awake(){
		if (_instance != null && _instance != this) {
			Destroy (gameObject);
			return;
		}

		//Source init
		listMusicSource = new List<AudioSource> ();
		listSFXSource = new List<AudioSource> ();

		for (int i = 0; i < MAX_MUSIC; i++) {
			GameObject newsSrc = new GameObject ("Source_Music_" + i);
			newsSrc.transform.SetParent (transform, false);
			AudioSource csrc = newsSrc.AddComponent<AudioSource> ();
			csrc.loop = true;
			csrc.playOnAwake = false;
			listMusicSource.Add (csrc);
		}

		for (int i = 0; i < MAX_SFX; i++) {
			GameObject newsSrc = new GameObject ("Source_SFX_" + i);
			newsSrc.transform.SetParent (transform, false);
			AudioSource csrc = newsSrc.AddComponent<AudioSource> ();
			csrc.loop = false;
			csrc.playOnAwake = false;
			listSFXSource.Add (csrc);
		}

		// A missing key reads as 1, so both sound types start enabled; the setters then write the
		// values back and mute the new sources to match.
		isSFXOn   = (PlayerPrefs.GetInt (PREF_KEY_SFX, 1) == 0) ? false : true;
		isMusicOn = (PlayerPrefs.GetInt (PREF_KEY_MUSIC, 1) == 0) ? false : true;
		SetEnableBgMusic (isMusicOn);
		SetEnableSFX (isSFXOn);
		StartCoroutine (LoadAudio ());
	}

	#endregion

	IEnumerator LoadAudio ()
	{
		// The loop runs before the first yield, so StartCoroutine from Awake loads every clip
		// before Awake returns; a missing file leaves a null slot that the play methods skip.
		allClips = new AudioClip[(int)SOUND_FILE_ID.TOTAL_COUNT];

		for (int i = 0; i < (int)SOUND_FILE_ID.TOTAL_COUNT; i++) {
			allClips [i] = (AudioClip)Resources.Load (BASE_PATH + SoundFileList [i]);
		}
		yield return null;
	}

	public static SoundHelper GetInstance()
	{
		if (_instance == null) {
			GameObject newInst = new GameObject ("SoundManager");
			_instance = newInst.AddComponent<SoundHelper> ();
		}
		return _instance;
	}

	public void PlayLoopSound(SOUND_FILE_ID soundFile, bool isFadeIn = false)
	{
		//Check if file is not loaded
		if (allClips[(int)soundFile] == null){
			return;
		}

		//Check if already playing
		int idx = 0;
		// The scan stops at the first idle source, or at a playing source that already holds this
		// clip, which is stopped and reused instead of starting a second copy.
		for (; idx < MAX_MUSIC && listMusicSource[idx].isPlaying; idx++) {
			if (listMusicSource [idx].clip == allClips [(int)soundFile]) {
				listMusicSource [idx].Stop ();
				break;
			}
		}

		// All four sources are busy with other clips, so source 0 is cut off and reused.
		if (idx == MAX_MUSIC) {
			listMusicSource [0].Stop ();
			idx = 0;
		}

		//Play new sound
		listMusicSource[idx].clip = allClips[(int)soundFile];
		listMusicSource [idx].volume = 1f;
		listMusicSource [idx].Play ();

		// Volume drops to 0 right after Play, so the fade-in starts silent and climbs 0.015 per
		// step, about 67 steps of Time.fixedDeltaTime each.
		if (isFadeIn) {
			listMusicSource [idx].volume = 0f;
			StartCoroutine (FadeInSound (listMusicSource [idx]));
		}
	}

	IEnumerator FadeInSound(AudioSource asrc)
	{
		while (asrc.volume < 1f) {
			asrc.volume += 0.015f;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}
		asrc.volume = 1f;
		yield return null;
	}

	public void PlaySFX(SOUND_FILE_ID soundFile)
	{
		//Check if file is not loaded
		if (allClips[(int)soundFile] == null){
			return;
		}

		//Find a free source
		int idx = 0;
		// Empty body: idx ends at the first source that is not playing, or at MAX_SFX when all
		// fifteen are busy, and then source 0 is stopped and reused.
		for (; idx < MAX_SFX && listSFXSource[idx].isPlaying; idx++) {
		}

		if (idx == MAX_SFX) {
			listSFXSource [0].Stop ();
			idx = 0;
		}

		//play new sound
		listSFXSource[idx].clip = allClips[(int)soundFile];
		listSFXSource[idx].Play();
	} 

	public void StopSound(SOUND_FILE_ID soundFile, bool isFadeOut = false)
	{
		foreach (AudioSource asrc in listMusicSource) {
			// Every music source with this clip is stopped or faded, while only the first matching
			// SFX source is stopped.
			if (asrc.isPlaying && asrc.clip == allClips [(int)soundFile]) {
				if (isFadeOut) {
					StartCoroutine (FadeOutSound (asrc));
				} else
					asrc.Stop ();
			}
		}

		foreach (AudioSource asrc in listSFXSource) {
			if (asrc.isPlaying && asrc.clip == allClips [(int)soundFile]) {
				asrc.Stop ();
				break;
			}
		}
	}

	public void StopAllSound()
	{
		foreach (AudioSource asrc in listMusicSource) {
			if (asrc.isPlaying) {
				asrc.Stop ();
			}
		}

		foreach (AudioSource asrc in listSFXSource) {
			if (asrc.isPlaying) {
				asrc.Stop ();
			}
		}
	}

	IEnumerator FadeOutSound(AudioSource asrc)
	{
		// Each step lowers volume by 0.02, so a source at full volume takes 50 steps before it is
		// stopped.
		while (asrc.volume > 0f) {
			asrc.volume -= 0.02f;
			yield return new WaitForSeconds (Time.fixedDeltaTime);
		}
		asrc.volume = 0f;
		asrc.Stop ();
		yield return null;
	}

	public void SetEnableBgMusic(bool enable)
	{
		PlayerPrefs.SetInt (PREF_KEY_MUSIC, enable ? 1 : 0);
		PlayerPrefs.Save ();

		isMusicOn = enable;
		foreach (AudioSource asrc in listMusicSource) {
			asrc.mute = !enable;
		}
	}

	public void SetEnableSFX(bool enable)
	{
		PlayerPrefs.SetInt (PREF_KEY_SFX, enable ? 1 : 0);
		PlayerPrefs.Save ();

		isSFXOn = enable;
		foreach (AudioSource asrc in listSFXSource) {
			asrc.mute = !enable;
		}
	}

	public void SetVolume(SOUND_FILE_ID soundFile, float vol)
	{
		// Only the first source holding the clip is changed, music sources before SFX, whether or
		// not it is playing.
		foreach (AudioSource asrc in listMusicSource) {
			if (asrc.clip == allClips [(int)soundFile]) {
				asrc.volume = vol;
				return;
			}
		}

		foreach (AudioSource asrc in listSFXSource) {
			if (asrc.clip == allClips [(int)soundFile]) {
				asrc.volume = vol;
				return;
			}
		}
	}

}
