/*
 * Runs a settings panel. Start shows the login state on the button label, six toggle switches and
 * the player ID. Public handlers flip sound and vibration settings and open store, web and mail
 * links. Login tears down room and server state and loads the LogIn scene. Logout calls
 * FbHelper.Logout, and AMFHelper passes the reply to SetLogoutSuccessData, which works through
 * nested containers until it gets the "response" key.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class SettingsPanelManager : MonoBehaviour {

	public Text FBButtonText;
    public Text PlayerID;
	public OnOffSwitch[] allToggleSwitch;

    private void Start () 
	{
        // Setting the toggles states to match the user accepted state
        if (FbHelper.GetInstance().isLoggedIn) {
			this.FBButtonText.text = "Logout";
		} else {
			this.FBButtonText.text = "Login";
		}
		// The indices are positional: 0 is music, 1 is sound effects and 3 is vibration, while 2,
		// 4 and 5 are always set on. The array needs at least six entries, or this throws.
		allToggleSwitch [0].SetState(SoundHelper.GetInstance().MusicEnabled);
		allToggleSwitch [1].SetState(SoundHelper.GetInstance().SFXEnabled);
		allToggleSwitch [2].SetState(true);
		allToggleSwitch [3].SetState(GameData.GetInstance().VibrationEnable);
		allToggleSwitch [4].SetState(true);
		allToggleSwitch [5].SetState(true);
        PlayerID.text = "Player ID : " + GameData.GetInstance().gameLoginConfig.user_id;
    }

	public void EnableSettings() {
		gameObject.SetActive (true);
	}

	public void OnCloseButton() {
	}
	
	public void OnFBButton()
	{
		// Sound is stopped before either branch, so it stops on both login and logout.
		SoundHelper.GetInstance().StopAllSound ();
		// Logged In user wants to logout
		if (FbHelper.GetInstance ().isLoggedIn) {
			FbHelper.GetInstance ().Logout (new AMFHelper.response (OnLogOutSuccess));
		} else {
			// Clearing up any remaining listener
			if (IngameController.GetInstance() != null) {
				IngameController.GetInstance().Purge();
			}
			if (RoomData.GetInstance () != null) {
				RoomData.GetInstance().PurgeData();
			}
			// The last room name, the room data and the server connection are all cleared before
			// the scene changes.
			LobbyData.GetInstance().LastActiveRoomName = string.Empty;
			SFServerHelper.GetInstance().EndConnection();
			// User who is not loggedIn to FB wants to get logged with FB credentials
			FbHelper.GetInstance ().logInOnSceneLoad = true;
			SceneManager.LoadScene ("LogIn");
		}
	}

	public void OnLogOutSuccess(object response, string key)
	{
		// SetLogoutSuccessData is the parse callback. The token refresh below is requested right
		// after the parse call.
		AMFHelper.GetInstance().ParseAMFObject(response, new AMFHelper.response(SetLogoutSuccessData), false);

		// After the user has log out from 3rd party login. This does not mean the person is logged out from FB, but from the app.
		// Refresh current access token
		FB.Mobile.RefreshCurrentAccessToken (AccessTokenRefreshResponse);
	}

	private void AccessTokenRefreshResponse(IAccessTokenRefreshResult result){
	}

	public void SetLogoutSuccessData(object data, string key)
	{
		// Each item is parsed as an int, and a failed TryParse leaves 0. The first item equal to 1
		// purges state, loads LogIn and returns. For example, {"0","1"} triggers on the second
		// item. If no item is 1, only the flag is cleared.
		if (key.Equals ("response")) {
			FbHelper.GetInstance ().logInOnSceneLoad = false;
			object[] dataObject = (object[])data;

			foreach (var item in dataObject) {
				int type;
				int.TryParse (item.ToString (), out type);
				if (type == 1) {
					if (IngameController.GetInstance () != null) {
						IngameController.GetInstance().Purge();
					}
					if (RoomData.GetInstance () != null) {
						RoomData.GetInstance().PurgeData();
					}
					SFServerHelper.GetInstance().EndConnection();
					SceneManager.LoadScene ("LogIn");
					return;
				}
			}
		} else if (data != null && data.ToString().Contains ("Object[]")) {
			// Nested arrays and AMF objects are parsed again with this same method as the
			// callback, so wrapped data is unwrapped until the "response" key arrives.
			AMFHelper.GetInstance().ParseSystemObjectArray(data, new AMFHelper.response(SetLogoutSuccessData), false);
		} else if (data != null && data.ToString().Equals ("AMF.AMFObject")) {
			AMFHelper.GetInstance().ParseAMFObject(data, new AMFHelper.response(SetLogoutSuccessData), false);
		}
        return;
	}

	public void OnMusicOnOff()
	{
		SoundHelper.GetInstance ().SetEnableBgMusic (!SoundHelper.GetInstance ().MusicEnabled);		
	}

	public void OnSFXOnOff()
	{
		SoundHelper.GetInstance ().SetEnableSFX (!SoundHelper.GetInstance ().SFXEnabled);
	}

	public void OnVibrationOnOff()
	{
		GameData.GetInstance ().SetVibrationState (!GameData.GetInstance ().VibrationEnable);
        // The device vibrates after the setting is toggled.
        GameData.GetInstance().VibrateDevice();
    }

    public void OnRateUsClick()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void OnPrivacyPolicy()
    {
        Application.OpenURL("http://cardgame.example/privacypolicy/");
    }

    public void OnSupport()
    {
        string subject = "App query from " + GameData.GetInstance().userMetaData.name + "(UID:" + GameData.GetInstance().userMetaData.id + ")";
        // The subject is escaped so the spaces and parentheses survive in the mailto query.
        Application.OpenURL("mailto:support@cardgame.example?subject=" + System.Uri.EscapeDataString(subject));
    }
}
