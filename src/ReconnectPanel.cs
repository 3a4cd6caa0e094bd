/*
 * Registers itself with the server helper in Awake, then starts hidden along with its three child
 * panels. Both actions clear room data first, then either reconnect or load the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReconnectPanel : MonoBehaviour {

	public GameObject Reconnect;
	public GameObject AutoConnect;
	public GameObject NoInternet;

	void Awake () {
		SFServerHelper.GetInstance ().Reconnect = this;
		Reconnect.SetActive (false);
		AutoConnect.SetActive (false);
		NoInternet.SetActive (false);
		gameObject.SetActive (false);
	}

	public void OnReconnect(){
		RoomData.GetInstance ().PurgeData ();
		SFServerHelper.GetInstance ().DirectConnect (true);

	}

	public void OnQuit(){
		RoomData.GetInstance().PurgeData();
		SceneManager.LoadScene("Menu");
	}
}
