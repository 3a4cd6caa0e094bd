/*
 * Fills a profile popup either for a player at a table seat or for the local user, and routes the
 * popup's buttons. LoadProfileData picks the data source by sitId and remembers that seat in
 * curSitId. OnSendGift later uses curSitId to send a gift to that seat. Gift and message actions
 * go through IngameController and close the popup when a PopupTransform is attached. The invite
 * action only logs an event and calls the Facebook helper.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileDisplayManager : MonoBehaviour 
{
	public Text Name;
	public Image Picture;
	public Text Level;
	public Text XP;
	public Text Coins;
	public GameObject Message;
	public GameObject AddFriend;
	public GameObject SendGift;
	public GameObject Block;
	public Text TotalWinCount;
	public Text TotalWinCoins;
	public Text WinCount;
	public Text WinCoins;
	public AddFriendsMenu invitePanelMenu;
	
	private InviteFriendTable invitePanelTable;
	private int curSitId;

	void Awake()
	{
		// -1 means the shown profile is the local user, not a seated player.
		curSitId = -1;
		invitePanelTable = GameObject.FindObjectOfType<InviteFriendTable>();
	}

	public void LoadProfileData(int sitId = -1)
	{
		if(sitId != -1)
		{
			SitData sitData = RoomData.GetInstance().GetSitData(sitId);
			Name.text = sitData.fname;
			Level.text = "" + sitData.level;
			XP.text = "" + sitData.xp;
			Coins.text = "" + sitData.chip_count;
			TotalWinCount.text = "" + sitData.OverallStatusData.total_win;
			TotalWinCoins.text = "" + sitData.OverallStatusData.total_chips_won;
			WinCount.text = "" + sitData.TableStatusData.total_win;
			WinCoins.text = "" + sitData.TableStatusData.total_chips_won;
			Picture.sprite = sitData.profilePic;
		}
		else
		{
			// This branch does not set WinCount or WinCoins, so they keep whatever values were
			// shown before.
			UserMetaData userMeta = GameData.GetInstance().userMetaData;
			GameData._UserStat userStat = GameData.GetInstance().userGameStat;
			Name.text = userMeta.name;
			Level.text = "" + userMeta.level;
			XP.text = "" + userMeta.xp;
			Coins.text = "" + userMeta.chips;
			TotalWinCount.text = "" + userStat.total_won;
			TotalWinCoins.text = "" + userStat.chips_won;
			Picture.sprite = UserAccount.GetInstance().profilePic;
		}
		// Stored so OnSendGift knows which seat to gift.
		curSitId = sitId;
	}

	public void OnCloseButton()
	{

	}

	public void OnAddFriend()
	{
		AnalyticHelper.FireEvent("invite_clicked_lobby");
		if(!FbHelper.GetInstance().Invite())	
		{
			
		}
	}

	public void OnBlockFriend()
	{
	}

	public void OnSendGift()
	{
		// Gifting needs a game in progress and a seated player, so it does nothing for the local
		// user's profile.
		if(IngameController.GetInstance() != null && curSitId != -1)
		{
			IngameController.GetInstance().OnGiftClick(curSitId);
			if(GetComponent<PopupTransform>() != null)
			{
				GetComponent<PopupTransform>().OnClosePopUp();
			}
		}
	}

	public void OnMessage()
	{
		if(IngameController.GetInstance() != null)
		{
			IngameController.GetInstance().OnChatButtonClick();
			if(GetComponent<PopupTransform>() != null)
			{
				GetComponent<PopupTransform>().OnClosePopUp();
			}
		}
	}
}
