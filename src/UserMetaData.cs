/*
 * Holds the user's profile fields and refreshes them from an AMF user_info table. It then tells
 * whichever profile updater, progress bar and in-game controller exist to redraw. Keys absent from
 * the table leave their fields untouched, and unknown keys are ignored.
 */
using System;
using System.Collections;
using UnityEngine;

public class UserMetaData
{
	public string id;
	public string name;
	public long chips;
	public int xp;
	public int level;
	public int tickets;
	public int bonus_time_left;
	public int fspin_time_left;
	public int gift_limit;
	public int gift_accept_count;
	public int base_bonus;
	public int lgn_bonus;
	public DateTime bonus_startTime;
	public DateTime free_spin_startTime;

	// AMF user_info; any key present updates its field
	public void UpdateMeta(object amfUserInfo)
	{
		// Saved before the loop, so a level rise in this message can be detected after it.
		int prevLevel = level;
		foreach (DictionaryEntry item in (Hashtable)amfUserInfo)
		{
			string val = string.Empty + item.Value;
			switch ((string)item.Key)
			{
				case "id": id = val; break;
				case "name": name = val; break;
				// chips is parsed as long rather than through ToInt, so values beyond int range
				// survive; a failed parse sets it to 0.
				case "chips": long.TryParse(val, out chips); break;
				case "xp": xp = GameData.ToInt(item.Value); break;
				case "level": level = GameData.ToInt(item.Value); break;
				case "tickets": tickets = GameData.ToInt(item.Value); break;
				case "bonus_time_left": bonus_time_left = GameData.ToInt(item.Value); break;
				case "fspin_time_left": fspin_time_left = GameData.ToInt(item.Value); break;
				case "gift_limit": gift_limit = GameData.ToInt(item.Value); break;
				case "gift_accept_count": gift_accept_count = GameData.ToInt(item.Value); break;
				case "base_bonus": base_bonus = GameData.ToInt(item.Value); break;
				case "lgn_bonus": lgn_bonus = GameData.ToInt(item.Value); break;
			}
		}

		if (ProfileDataUpdater.GetInstance() != null)
		{
			ProfileDataUpdater.GetInstance().UpdateProfileData();
		}
		ProgressBar progressBar = UnityEngine.Object.FindObjectOfType<ProgressBar>();
		if (progressBar != null)
		{
			progressBar.updateBar();
		}
		// Level-up shows only when the controller exists and level rose during this call; a
		// message that lowers or omits the level shows nothing.
		if (IngameController.GetInstance() != null && level > prevLevel)
		{
			IngameController.GetInstance().ShowLevelUp();
		}
	}
}
