/*
 * Lays out the lobby's friend tiles in a three-column grid, sends gifts to selected or all
 * friends, and accepts gift requests. Start instantiates a tile for each friend not on the exclude
 * list. It then calls ArrangeItems, which repositions the kept tiles by their place in friendSet
 * and sizes the scroll content. Sending to selected friends destroys those tiles and arranges
 * again. OnGiftSend sends through the Facebook helper and also reports the ids to the server over
 * AMF.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InviteTabManager : MonoBehaviour {

	public GameObject ItemPF;
	public GameObject container;
	private List<InviteFrndItemManager> friendSet;
	public ScrollRect scrollRect;
	private Vector3 baseScrollSize;
	public GameObject FBLogIn;
	public GameObject AddMoreFriends;

	void Start () {
		friendSet = new List<InviteFrndItemManager>();
		int count = UserAccount.GetInstance().friendList.Count;
		FBLogIn.SetActive(false);
		AddMoreFriends.SetActive(false);
		if(count>0) {
			float base_y_pos = 780;
			if(count>9) {
				scrollRect.vertical = true;
				Vector2 tempSize = container.GetComponent<RectTransform>().sizeDelta;
				// baseScrollSize is only captured here, when Start sees more than 9 friends;
				// ArrangeItems grows the content from it.
				baseScrollSize = tempSize;
				if(count%3 != 0) {
					// Adds (count/3-1)*335 when the last row is partial, else (count/3-2)*335; 10
					// or 12 friends both add 670.
					tempSize.y += (count/3-1)*335;
				}else {
					tempSize.y += (count/3-2)*335;
				}

				container.GetComponent<RectTransform>().sizeDelta = tempSize;
				container.transform.localPosition = Vector3.zero;
			}else {
				scrollRect.vertical = false;
			}
			
			for(int i=0;i<count;i++) {
				if(!UserAccount.GetInstance().excludeList.Contains(UserAccount.GetInstance().friendList[i].fb_id)) {
					InviteFrndItemManager item = Instantiate(ItemPF).GetComponent<InviteFrndItemManager>();
					item.transform.SetParent (container.transform);
					// Tiles start from this manager's own local position, so the middle column
					// (i%3 == 1) keeps that x; outer columns sit at -275 and 275, with rows 330
					// apart from y 780.
					Vector3 pos = transform.localPosition;
					if(i%3 == 0) {
						pos.x = -275;
					}else if(i%3 == 2) {
						pos.x = 275;
					}
					pos.y = base_y_pos - (i/3)*330 ;
					pos.z = 0 ;
					// Positions here use the friend list index, so excluded friends leave gaps
					// that the ArrangeItems call below closes.
					item.LoadData(i,UserAccount.GetInstance().friendList[i],pos,this);
					friendSet.Add(item);
				}
			}
			ArrangeItems();
		}else {
			if(!FbHelper.GetInstance().isLoggedIn) {
				FBLogIn.SetActive(true);
			}else {
				AddMoreFriends.SetActive(true);
			}
		}
	}
	
	private void ArrangeItems () {
		int count = friendSet.Count;
		FBLogIn.SetActive(false);
		AddMoreFriends.SetActive(false);
		if(count>0) {
			float base_y_pos = 780;
			if(count>9) {
				scrollRect.vertical = true;
				Vector2 tempSize = baseScrollSize;
				if(count%3 != 0) {
					tempSize.y += (count/3-1)*335;
				}else {
					tempSize.y += (count/3-2)*335;
				}
				
				container.GetComponent<RectTransform>().sizeDelta = tempSize;
				container.transform.localPosition = Vector3.zero;
			}else {
				scrollRect.vertical = false;
			}
			
			for(int i=0;i<count;i++) {
				Vector3 pos = transform.localPosition;
				if(i%3 == 0) {
					pos.x = -275;
				}else if(i%3 == 2) {
					pos.x = 275;
				}
				pos.y = base_y_pos - (i/3)*330 ;
				pos.z = 0 ;
				friendSet[i].gameObject.transform.localPosition = pos;
			}
		}else {
			if(!FbHelper.GetInstance().isLoggedIn) {
				FBLogIn.SetActive(true);
			}else {
				AddMoreFriends.SetActive(true);
			}
		}
	}

	public void OnFBButton () {
		SoundHelper.GetInstance().StopAllSound();
		if(IngameController.GetInstance()!=null) {
			IngameController.GetInstance().Purge();
		}
		if(RoomData.GetInstance()!=null) {
			RoomData.GetInstance().PurgeData();
		}
		SFServerHelper.GetInstance().EndConnection();
		FbHelper.GetInstance().logInOnSceneLoad = true;
		SceneManager.LoadScene("LogIn");
	}

	public void OnAddMoreFriends () {
		AnalyticHelper.FireEvent("invite_clicked_lobby");
		FbHelper.GetInstance().Invite();
	}

	public void OnSendButton () {
		if(!FbHelper.GetInstance().isLoggedIn){
			return;
		}
		List<string> selectedItems = new List<string>();
		List<InviteFrndItemManager> remSelcItems = new List<InviteFrndItemManager>();
		foreach(InviteFrndItemManager temp  in friendSet) {
			if(temp.isSelected == true) {
				selectedItems.Add(temp.fb_id);
				remSelcItems.Add(temp);
			}
		}
		OnGiftSend(selectedItems);
		// Removal runs over a second list because changing friendSet inside its own foreach would
		// throw.
		foreach(InviteFrndItemManager temp in remSelcItems) {
			friendSet.Remove(temp);
			Destroy (temp.gameObject);
		}
		ArrangeItems();
		AnalyticHelper.FireEvent("send_gift_individual_lobby");
	}

	public void OnSendAllButton () {
		if(!FbHelper.GetInstance().isLoggedIn){
			return;
		}
		List<string> selectedItems = new List<string>();
		// Unlike OnSendButton, tiles stay in place after sending to everyone.
		foreach(InviteFrndItemManager temp  in friendSet) {
				selectedItems.Add(temp.fb_id);
		}
		OnGiftSend(selectedItems);
		AnalyticHelper.FireEvent("send_gift_all_lobby");
	}

	private void OnGiftSend (List<string> friendIdList) {
		string data;
		// Builds {"friends_id":"a,b,c"} with the ids joined by commas inside one string value; an
		// empty list gives an empty value.
		data = "{\"friends_id\":\"";
		for(int i=0;i<friendIdList.Count;i++) {
			data += string.Empty + friendIdList[i];
			if (i != friendIdList.Count - 1)
				data += ",";
		}

		FbHelper.GetInstance().SendGiftFriends(friendIdList,OnSendGiftFBSuccess);

		data += "\"}";
		AMFHelper.GetInstance().CallAMF("Gifts.setUserCache", data, OnGiftSendSuccess);
	}

	public void OnGiftSendSuccess (object resObject,string transID) {
		// Only a response whose ToString is AMF.AMFObject is parsed; anything else is ignored.
		if(resObject.ToString() == "AMF.AMFObject") {
			AMFHelper.GetInstance().ParseAMFObject(resObject, GiftSuccesCallParse, false);
		}
	}

	private void OnSendGiftFBSuccess (object result) {
		Dictionary<string, object> dict = (Dictionary<string, object>)result;
	}

	public void GiftSuccesCallParse (object value,string key) {
	}

	public void OnGiftAccept (string reqID) {
		// reqID goes in unquoted, so it must be numeric text for the body to be valid JSON.
		AMFHelper.GetInstance().CallAMF ("Request.acceptReq", "{\"req_id\":" + reqID + ",\"action\":\"accept\"}", OnAcceptSuccess);
	}

	public void OnAcceptSuccess (object resObject,string transID) {
		if(resObject.ToString() == "AMF.AMFObject") {
			AMFHelper.GetInstance().ParseAMFObject(resObject, GiftSuccesCallParse, false);
		}
	}
}
