/*
 * Builds the in-table invite list when the Facebook helper reports a login, and otherwise shows
 * only a login button that tears down game state and loads the LogIn scene. Start picks which
 * panels show; LoadRows stacks one instantiated row per friend, then resizes and recenters the
 * scroll content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InviteFriendTable : MonoBehaviour {

	public GameObject RowPF;
	public RectTransform parent;
	public GameObject AddMoreAFriend;
	public GameObject FriendListPanel;

	public GameObject FbLogIn;
	public GameObject FbInviteMore;

	public struct _FriendInfo {
		public string name;
		public Sprite dp;
		public int coins;
	}


	void Start () {
		if(FbHelper.GetInstance().isLoggedIn) {
			FriendListPanel.SetActive(true);
			LoadRows();

			FbLogIn.SetActive(false);
			FbInviteMore.SetActive(false);
			AddMoreAFriend.gameObject.SetActive(true);
		}else {
			FbLogIn.SetActive(true);
			FriendListPanel.SetActive(false);
			FbInviteMore.SetActive(false);
			AddMoreAFriend.gameObject.SetActive(false);
		}
	}

	public void OnInviteFriendTableItem (int index) {
		gameObject.GetComponent<PopupTransform>().OnClosePopUp();
	}

	/// <summary>
	/// Loads the rows.
	/// </summary>
	void LoadRows () {
		List<UserAccount._FRIEND_DATA> tempFrndlist = UserAccount.GetInstance().friendList;
		int friendCount = tempFrndlist.Count;
		if(friendCount<=0) {
			FbInviteMore.SetActive(true);
			FriendListPanel.SetActive(false);
			return;
		}
		// Rows go 180 apart downward from (friendCount/2)*180 with integer division; 5 friends
		// give 360, 180, 0, -180, -360.
		float y_pos = (friendCount/2)*180;
		ItemRow_Invite row;
		Vector2 size = parent.sizeDelta;
		// Content grows 180 once plus 180 for each row from index 5 on; 7 friends add 540.
		size.y += 180;
		for(int i=0;i<friendCount;i++) {
			row = GameObject.Instantiate(RowPF).GetComponent<ItemRow_Invite>();
			row.transform.SetParent(parent.transform);
			Vector3 pos = Vector3.zero;
			pos.y = y_pos;
			row.transform.localPosition = pos;
			row.transform.localScale = Vector3.one;
			y_pos -= 180;
			row.SetInfo(i,tempFrndlist[i].displayPic,tempFrndlist[i].first_name,(i+1)*1000,this);
			if(i>=5)
				size.y += 180;
		}
		parent.sizeDelta = size;
		//To shift in center
		float diff_y = parent.sizeDelta.y - 1040;
		Vector3 temppos = parent.transform.localPosition;
		temppos.y = -diff_y/2;
		parent.transform.localPosition = temppos;
	}

	public void OnCloseButton () {
	}

	public void OnAddFriend () {
		FbHelper.GetInstance().Invite();
	}

	public void OnFbLogin () {
		FbHelper.GetInstance().logInOnSceneLoad = true;
		SoundHelper.GetInstance().StopAllSound();
		// Each singleton is null-checked before purging, and the server connection ends before the
		// scene change.
		if(IngameController.GetInstance()!=null) {
			IngameController.GetInstance().Purge();
		}
		if(RoomData.GetInstance()!=null) {
			RoomData.GetInstance().PurgeData();
		}
		SFServerHelper.GetInstance().EndConnection();
		SceneManager.LoadScene("LogIn");
	}

}
