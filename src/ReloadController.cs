/*
 * Per-frame state machine for switching tables. It waits until the room data reports the lobby,
 * then sends one join request for the last active room, and loads the Ingame scene once a room is
 * ready. The two flags make each stage run once and in order, and the loading message is updated
 * at each stage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ReloadController : MonoBehaviour
{
    public LoadingPanelManager LoadingPanel;

    public bool isReloadReady, isRoomRequested;


    void Start()
    {
        isReloadReady = false;
        isRoomRequested = false;
        LoadingPanel.SetMsg ("Switching Table", true);
    }

    void Update()
    {
        // Checked first, so a ready room takes precedence over any pending stage.
        if (RoomData.GetInstance ().isRoomReady) {
            SceneManager.LoadScene ("Ingame");

        } else if (!isReloadReady) {
            if (RoomData.GetInstance ().room_name == "teenpatti_lobby") {
                isReloadReady = true;
                LoadingPanel.SetMsg ("Searching Table", true);
            }

        } else if (!isRoomRequested) {

            // The flag is set before sending, so the request goes out on one frame only.
            isRoomRequested = true;
            var data = new System.Collections.Hashtable ();
            data ["room_name"] = LobbyData.GetInstance ().LastActiveRoomName;
            data ["chip_balence"] = GameData.GetInstance ().userMetaData.chips;
            data ["prev_room_id"] = RoomData.GetInstance ().room_id;
            data ["skip_room"] = GameData.GetInstance ().curActiveRoomId;
            SFServerHelper.GetInstance ().SendExtMsg ("zae03", data, "");
            LoadingPanel.SetMsg ("Joining New Table", true);
        }
    }


}
