/*
 * Shows and hides a settings panel and handles the exit button, with Start hiding the backdrop and
 * writing the build version.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsManagerOld : MonoBehaviour {

	public Animator SettingsAnim;
	public Image backPatch;
    public Text version;
    void Start () {
		backPatch.enabled = false;
		SettingsAnim.enabled = false;
        version.text = "Build Version: v" + Application.version;
    }
	
	public void EnableSettings() {
		backPatch.enabled = true;
		SettingsAnim.enabled = true;
	}

	public void DisableSettings()
	{
		backPatch.enabled = false;
		// The animator stays enabled here so the hide trigger can play its animation.
		SettingsAnim.SetTrigger ("SettingsHideTrigger");
	}

	public void OnExitClick() {
        // Quits from the Menu scene, otherwise returns to it.
        if (SceneManager.GetActiveScene().name.Equals("Menu")) {
            Application.Quit();
        } else {
            SceneManager.LoadScene("Menu");
        }
	}
}
