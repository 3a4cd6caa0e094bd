/*
 * Backs one selectable friend entry in an invite list: LoadData fills its picture, name, id and
 * position, and OnClick toggles a tick that isSelected reports. Only the item loaded at index 0
 * starts ticked.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteFrndItemManager : MonoBehaviour {

	private int itemIndex;
	public Image DP;
	public Text Name;
	public GameObject Tick;
	public string fb_id;

	private bool selected;

	public bool isSelected {
		get {
			return selected;
		}
	}

	public void LoadData (int index,UserAccount._FRIEND_DATA data,Vector3 position,
		InviteTabManager manager) {
		itemIndex = index;
		DP.sprite = data.displayPic;
		Name.text = data.first_name;
		fb_id = data.fb_id;
		selected = false;
		if(index == 0) {
			Tick.SetActive(true);
			selected = true;
		}else {
			Tick.SetActive(false);
		}
		transform.localPosition = position;

	}

	public void OnClick () {
		Tick.SetActive(!Tick.activeInHierarchy);
		// The selection is read back from the tick's active state, so the two cannot drift apart.
		selected = Tick.activeInHierarchy;
	}
}
