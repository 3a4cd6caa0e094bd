/*
 * Holds the single shared account state: names, avatar, profile picture, Facebook friends,
 * received gifts and excluded ids. Each parse method replaces its list wholesale from an AMF
 * array. SetPlayerStat writes the parsed stats into GameData's userGameStat rather than into this
 * class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserAccount
{
	public struct _FRIEND_DATA
	{
		public string fb_id;
		public string first_name;
		public Sprite displayPic;
	}

	public struct _GIFT_DATA
	{
		public string gift_id;
		public GiftDataJson jsonGift;
	}

	private static UserAccount _instance = null;

	public string firstName;
	public string lastName;
	public int avatarId;
	public Sprite profilePic;
	public List<_FRIEND_DATA> friendList = new List<_FRIEND_DATA>();
	public List<_GIFT_DATA> giftItemList = new List<_GIFT_DATA>();
	public List<string> excludeList = new List<string>();

	public static UserAccount GetInstance()
	{
		if (_instance == null)
		{
			_instance = new UserAccount();
		}
		return _instance;
	}

	// AMF usr_game_stats: chips_won, total_won
	public void SetPlayerStat(object amfValue)
	{
		foreach (DictionaryEntry item in (Hashtable)amfValue)
		{
			if (item.Key.Equals("chips_won"))
				GameData.GetInstance().userGameStat.chips_won = GameData.ToInt(item.Value);
			else if (item.Key.Equals("total_won"))
				GameData.GetInstance().userGameStat.total_won = GameData.ToInt(item.Value);
		}
	}

	// AMF gifts_info: [{gift_id, gift_data (GiftDataJson as JSON text)}]
	public void ParseGiftData(object amfValue)
	{
		giftItemList.Clear();
		foreach (object o in (object[])amfValue)
		{
			Hashtable gift = (Hashtable)o;
			_GIFT_DATA data = new _GIFT_DATA();
			data.gift_id = string.Empty + gift["gift_id"];
			data.jsonGift = JsonUtility.FromJson<GiftDataJson>(string.Empty + gift["gift_data"]);
			// Gifts whose JSON yields no object or no from value are dropped, so giftItemList
			// holds only gifts that have a from value.
			if (data.jsonGift != null && data.jsonGift.from != null)
			{
				giftItemList.Add(data);
			}
		}
	}

	// AMF exclude_ids: [fb id, ...]
	public void ParseExcludeIds(object amfValue)
	{
		excludeList.Clear();
		foreach (object o in (object[])amfValue)
		{
			// Each id is kept as its string form, so a null element becomes an empty string.
			excludeList.Add(string.Empty + o);
		}
	}

	public Sprite GetFbUserPic(string fbId)
	{
		// Linear search by Facebook id. Returns the first match's picture, or null when the id is
		// not in friendList; the stored picture may itself be null.
		foreach (_FRIEND_DATA friend in friendList)
		{
			if (friend.fb_id == fbId)
			{
				return friend.displayPic;
			}
		}
		return null;
	}
}
