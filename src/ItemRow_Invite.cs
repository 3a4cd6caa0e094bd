/*
 * A row that shows a user's picture, name and chip count and passes its index to the owning
 * InviteFriendTable when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRow_Invite : MonoBehaviour {

	public Image DP;
	public Text Name;
	public Text ChipCount;
	private int id;
	private InviteFriendTable container;

	public void SetInfo (int index,Sprite user_pic,string user_name,int chipCount,InviteFriendTable parent) {

		id = index;
		container = parent;
		DP.sprite = user_pic;
		Name.text = user_name;
		ChipCount.text = chipCount.ToString();
	}

	public void OnButtonClick () {
		// Relies on SetInfo having set container and id beforehand.
		container.OnInviteFriendTableItem(id);
	}
}
