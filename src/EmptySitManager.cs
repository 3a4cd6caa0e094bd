/*
 * Switches an empty seat between an arrow and an add-friend image, and asks the server to move the
 * user to a clicked seat.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EmptySitManager : MonoBehaviour 
{
    public Image AddFriend;
    public Image Arrow;

    public void SetEnableArrow(bool enable)
    {
        Arrow.gameObject.SetActive(enable);
        AddFriend.gameObject.SetActive(!enable);
    }

    public void OnSitArrowClick(int index)
    {
        // Result is 1 to 5, relative to the last seat, e.g. index 0 with last seat 3 gives
        // (0+1+5)%5=1, then 2.
        int seat = (index + (IngameController.GetInstance().ingameMenu.userLastSeat - 2) + 5) % 5;
        seat++;

        Hashtable _params = new Hashtable();
		_params["new_seat"] = seat;

		SFServerHelper.GetInstance().SendExtMsg("rae27", _params, RoomData.GetInstance().xt_name);
    }

    public void OnInviteFriend()
    {
    }
}
