/*
 * Builds the gift message list: one row per pending gift, stacked 200 units apart from y = 840,
 * with vertical scrolling turned on once there are more than four. Accepting a single gift or all
 * of them removes the rows, re-lays out the rest and sends the ids to the server.
 * GiftAcceptSuccess then unpacks the reply recursively and updates the received count from the new
 * ticket total. With no gifts, the panel offers a login or an invite button, depending on login
 * state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessageTabManager : MonoBehaviour 
{
	public GameObject ItemPF;
	public GameObject container;
	public ScrollRect scrollRect;
	public Text GiftLimitMsg;
	public GameObject FBLogIn;
	public GameObject AddMoreFriends;

	private List<GiftMassegeContent> giftMsgList;
	/// <summary>
	/// Gifts accepted today, starting from the server's count and raised as the ticket total grows.
	/// </summary>
	private int acceptedGift;
	/// <summary>
	/// Container size before growth; it is recorded only when Awake finds more than four messages.
	/// Rows are only ever removed, so it is set whenever ArrangeMsgList grows the container again.
	/// </summary>
	private Vector3 baseScrollSize;

	void Awake()
	{
		giftMsgList = new List<GiftMassegeContent>();
		acceptedGift = GameData.GetInstance().userMetaData.gift_accept_count;
		int msgCount = UserAccount.GetInstance().giftItemList.Count;
		FBLogIn.SetActive(false);
		AddMoreFriends.SetActive(false);
		if(msgCount > 0)
		{
			GiftLimitMsg.text = "Received " + acceptedGift + " / " + GameData.GetInstance().userMetaData.gift_limit + " today";
			float yPos = 840;
			if(msgCount > 4)
			{
				scrollRect.vertical = true;
				Vector2 conSize = container.gameObject.GetComponent<RectTransform>().sizeDelta;
				baseScrollSize = conSize;
				// The container grows by (count-1)*200 over its base height; 6 messages add 1000.
				conSize.y += (msgCount-1)*200;
				container.gameObject.GetComponent<RectTransform>().sizeDelta = conSize;
				container.transform.localPosition = Vector3.zero;
			}
			else
			{
				scrollRect.vertical = false;
			}
			for(int countIndex = 0; countIndex < msgCount; countIndex++)
			{
				GiftMassegeContent gift = Instantiate(ItemPF).GetComponent<GiftMassegeContent>();
				gift.transform.SetParent(container.transform);
				// The row takes its x from this object's local position, and its y from its index:
				// the third row sits at 840 - 400 = 440.
				Vector3 itemPos = this.transform.localPosition;
				itemPos.y = yPos - countIndex * 200;
				itemPos.z = 0;
				gift.transform.localPosition = itemPos;
				gift.SetData(countIndex,UserAccount.GetInstance().giftItemList[countIndex],OnGiftMsgClick);
				giftMsgList.Add(gift);
			}
		}
		else
		{
			if(!FbHelper.GetInstance().isLoggedIn)
			{
				FBLogIn.SetActive(true);
			}
			else
			{
				AddMoreFriends.SetActive(true);
			}
		}
	}
		
	/// <summary>
	/// Re-lays out the remaining rows with the same spacing and scroll rule as Awake, sizing from
	/// baseScrollSize so repeated calls do not keep adding height.
	/// </summary>
	void ArrangeMsgList()
	{
		int msgCount = giftMsgList.Count;
		float yPos = 840;
		if(msgCount > 4)
		{
			scrollRect.vertical = true;
			Vector2 conSize = baseScrollSize;
			conSize.y += (msgCount-1)*200;
			container.gameObject.GetComponent<RectTransform>().sizeDelta = conSize;
			container.transform.localPosition = Vector3.zero;
		}
		else
		{
			scrollRect.vertical = false;
		}
		for(int countIndex = 0; countIndex < msgCount; countIndex++)
		{
			Vector3 itemPos = this.transform.localPosition;
			itemPos.y = yPos - countIndex * 200;
			itemPos.z = 0;
			giftMsgList[countIndex].transform.localPosition = itemPos;
		}
	}

	internal void OnGiftMsgClick(string id , int index)
	{
		// The row is found by message id, so the index passed in by the caller is replaced.
		index = giftMsgList.FindIndex(gift => gift.msgId == id);
		GameObject selectGift = giftMsgList[index].gameObject;
		giftMsgList.Remove (giftMsgList[index]);
		Destroy(selectGift);
		ArrangeMsgList();
		AMFHelper.GetInstance().CallAMF("Request.acceptReq",
			"{\"req_id\":" + id + ", \"action\":\"accept\"}", 
			GiftAcceptSuccess);
	}

	/// <summary>
	/// Recursive reply handler like the bonus panel's. Under "tickets" the server's total replaces
	/// the local one, and the increase is counted as accepted gifts. A total that fails to parse
	/// becomes 0 and changes nothing.
	/// </summary>
	internal void GiftAcceptSuccess(object resObject, string key)
	{
		if(key.Equals("tickets"))
		{
			int totalTicket;
			int.TryParse(resObject.ToString(),out totalTicket);

			if(GameData.GetInstance().userMetaData.tickets < totalTicket)
			{
				int addedTicket = totalTicket - GameData.GetInstance().userMetaData.tickets;
				acceptedGift += addedTicket;
				GiftLimitMsg.text = "Received " + acceptedGift 
					+ " / " + GameData.GetInstance().userMetaData.gift_limit + " today";
		
				GameData.GetInstance().userMetaData.tickets = totalTicket;
			}
		}
		else if(resObject != null && resObject.ToString().Equals("AMF.AMFObject"))
		{
			AMFHelper.GetInstance().ParseAMFObject(resObject,GiftAcceptSuccess);
		}
		else if(resObject != null && resObject.ToString().Contains("Object[]"))
		{
			AMFHelper.GetInstance().ParseSystemObjectArray(resObject,GiftAcceptSuccess);
		}
	}

	/// <summary>
	/// Tears down sound, in-game state, room data and the server connection before switching to the
	/// login scene, flagged to log in on load.
	/// </summary>
	public void OnFbLogInClick()
	{
		SoundHelper.GetInstance().StopAllSound();
		if(IngameController.GetInstance() != null)
		{
			IngameController.GetInstance().Purge();
		}
		if(RoomData.GetInstance() != null)
		{
			RoomData.GetInstance().PurgeData();
		}
		SFServerHelper.GetInstance().EndConnection();
		FbHelper.GetInstance().logInOnSceneLoad = true;
		SceneManager.LoadScene("LogIn");
	}

	public void OnReceiveAllClick()
	{
		int sizeOfGiftMsgList = giftMsgList.Count;
		if(sizeOfGiftMsgList <= 0)
		{
			return ;
		}
		// The batch is capped at the remaining daily allowance, taken from the front of the list:
		// limit 10, accepted 7 and 5 messages send 3.
		if(sizeOfGiftMsgList > GameData.GetInstance().userMetaData.gift_limit - acceptedGift)
		{
			sizeOfGiftMsgList = GameData.GetInstance().userMetaData.gift_limit - acceptedGift;
		}
		string reqIds = "";
		List<GiftMassegeContent> giftToDestroy = new List<GiftMassegeContent>();
		for(int count = 0; count < sizeOfGiftMsgList; count++)
		{
			// Ids are comma-joined with no trailing comma, such as "12,15,18".
			reqIds += "" + giftMsgList[count].msgId;
			if(count < sizeOfGiftMsgList - 1)
			{
				reqIds += ",";
			}
			giftToDestroy.Add(giftMsgList[count]);
		}
		AMFHelper.GetInstance().CallAMF("Request.acceptAll",
			"{\"req_ids\":\"" + reqIds + "\", \"action\":\"accept\"}", 
			GiftAcceptSuccess);

		// Rows are removed only after the request is built, so the loop above reads a stable list.
		foreach( GiftMassegeContent message in giftToDestroy)
		{
			giftMsgList.Remove(message);
			Destroy(message.gameObject);
		}
		giftToDestroy.Clear();
		ArrangeMsgList();
		AddMoreFriends.SetActive(true);
	}

	public void OnAddMoreFriends()
	{
		AnalyticHelper.FireEvent("invite_clicked_lobby");
		FbHelper.GetInstance().Invite();	
	}
}
