/*
 * Builds a vertical list of friend rows from the shared UserAccount friend list when the menu
 * starts, stacking one row prefab per friend and resizing and re-centring the parent so the list
 * scrolls.
 */
using UnityEngine;

public class AddFriendsMenu : MonoBehaviour {
	public GameObject RowPF;
	public RectTransform parent;
	public _FriendInfo[] friendList;

	void Start()
	{
		LoadRows ();
	}

	private void LoadRows()
	{
		int count = UserAccount.GetInstance ().friendList.Count ;
		// Integer division centres the stack: for 4 friends rows sit at y = 360, 180, 0, -180,
		// stepping down 180 per row.
		float Posy = (count / 2) * 180;
		ItemRow_Add itemPanel;
		Vector2 sizeDelta= parent.sizeDelta;
		// The parent always grows by one row height, then by one more for each row from index 5
		// on.
		sizeDelta.y += 180;
		for(int i = 0; i < count;i++)
		{
			itemPanel = Instantiate (RowPF).GetComponent<ItemRow_Add>();
			itemPanel.transform.SetParent (parent.transform);
			Vector3 pos = Vector3.zero;
			pos.y = Posy;
			itemPanel.transform.localPosition = pos;
			itemPanel.transform.localScale = Vector3.one;
			Posy -= 180;
			itemPanel.SetInfo (i, UserAccount.GetInstance ().friendList [i].displayPic, UserAccount.GetInstance().friendList[i].first_name, this);
			if (i >= 5) {
				sizeDelta.y += 180;
			}
		}
		parent.sizeDelta = sizeDelta;
		// Shifts the parent down by half of how far its height exceeds 1040, so a taller list
		// starts at its top.
		float diff = (parent.sizeDelta.y - 1040);
		Vector3 parentPos = parent.transform.localPosition;
		parentPos.y = -(diff / 2);
		parent.transform.localPosition = parentPos;
	}

	public void OnAddAllFriend()
	{
	}

	public void OnAddFriendItem(int index)
	{
	}

	public void OnCloseButton()
	{
	}
		
	public struct _FriendInfo
	{
		public string name;
		public Sprite dp;
	}
}
