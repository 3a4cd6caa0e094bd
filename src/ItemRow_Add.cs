/*
 * A row that shows a user's picture and name and reports its index to the owning AddFriendsMenu
 * when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRow_Add : MonoBehaviour {

	public Image DP;
	public Text Name;
	private int id;
	private AddFriendsMenu container;

	public void SetInfo (int index,Sprite user_pic,string user_name,AddFriendsMenu parent) {

		id = index;
		container = parent;
		DP.sprite = user_pic;
		Name.text = user_name;
	}

	public void OnButtonClick () {
		// SetInfo must run first, because container is only assigned there.
		container.OnAddFriendItem(id);
	}
}
