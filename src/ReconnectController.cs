/*
 * Rejoins a game after a reconnect. It sends one join request for the last active room, then loads
 * the Ingame scene once RoomData reports the room is ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ReconnectController : MonoBehaviour {

    public LoadingPanelManager LoadingPanel;
    public bool isRoomRequested;

    void Start(){
        isRoomRequested = false;
        LoadingPanel.SetMsg("Reloading Game ...", true);
    }
	
	// Update is called once per frame
	void Update () {
        if (RoomData.GetInstance().isRoomReady)
        {
            SceneManager.LoadScene("Ingame");
        }
        // The flag makes the request go out only once per component, although Update keeps
        // running.
        if (!isRoomRequested)
        {
            isRoomRequested = true;
            Hashtable parameters = new Hashtable();
            parameters["room_name"] = LobbyData.GetInstance().LastActiveRoomName;
            parameters["chip_balence"] = GameData.GetInstance().userMetaData.chips;
            parameters["prev_room_id"] = RoomData.GetInstance().room_id;
            parameters["skip_room"] = -1;
            SFServerHelper.GetInstance().SendExtMsg("zae03", parameters, string.Empty);
            LoadingPanel.SetMsg("Joining New Table", true);
        }
	}
}
