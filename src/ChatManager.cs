using System.Collections;
using UnityEngine;

public class ChatManager : MonoBehaviour
{
	public GameObject ChatRowPF;	// a ChatMsgBundle row
	public GameObject container;
	public string[] chatLines = { "Hi!", "Good luck!", "Well played!", "Nice cards!", "Bye!" };

	private float listHeight = 0;

	// a line button of the panel
	public void OnLineSelect(int index)
	{
		OnTextSelect(chatLines[index], false, GameData.GetInstance().userMetaData.id);
	}

	public void OnCloseClick()
	{
		gameObject.SetActive(false);
	}

	// lists the line; the user's own line is also sent to the table (rae16), whose echo shows it in the seat's bubble
	public void OnTextSelect(string message, bool isFromOtherUser, string senderUserId)
	{
		string senderName = GameData.GetInstance().userMetaData.name;
		if (isFromOtherUser)
		{
			int sit = RoomData.GetInstance().GetSitIndex(senderUserId);
			senderName = sit < 0 ? senderUserId : RoomData.GetInstance().GetSitData(sit).fname;
		}
		else
		{
			Hashtable param = new Hashtable();
			param["message"] = message;
			SFServerHelper.GetInstance().SendExtMsg("rae16", param, RoomData.GetInstance().xt_name);
			gameObject.SetActive(false);
		}

		ChatMsgBundle row = Instantiate(ChatRowPF).GetComponent<ChatMsgBundle>();
		row.transform.SetParent(container.transform, false);
		row.SetData(senderName, message);
		row.transform.localPosition = new Vector3(0, -listHeight, 0);
		listHeight += row.height;

		RectTransform rect = container.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, listHeight);
	}
}
