/*
 * Plays the chosen SoundHelper sound on TriggerSound; for the tap sound, Awake also hooks this to
 * a Button click on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DirectAudioPlay : MonoBehaviour {

	public SoundHelper.SOUND_FILE_ID SoundFile;
	public bool isLoop;

	void Awake () {
		if (SoundFile == SoundHelper.SOUND_FILE_ID.SFX_TAP_BUTTON) {
			Button tempBtn = this.gameObject.GetComponent<Button> ();
			if (tempBtn != null) {
				tempBtn.onClick.AddListener(delegate {TriggerSound();});
			}
		}
	}

    public void TriggerSound() {
		SoundHelper.GetInstance ().PlaySFX (SoundFile);
	}
}
