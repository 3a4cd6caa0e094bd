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
		int prevLevel = level;
		foreach (DictionaryEntry item in (Hashtable)amfUserInfo)
		{
			string val = string.Empty + item.Value;
			switch ((string)item.Key)
			{
				case "id": id = val; break;
				case "name": name = val; break;
				case "chips": long.TryParse(val, out chips); break;
				case "xp": int.TryParse(val, out xp); break;
				case "level": int.TryParse(val, out level); break;
				case "tickets": int.TryParse(val, out tickets); break;
				case "bonus_time_left": int.TryParse(val, out bonus_time_left); break;
				case "fspin_time_left": int.TryParse(val, out fspin_time_left); break;
				case "gift_limit": int.TryParse(val, out gift_limit); break;
				case "gift_accept_count": int.TryParse(val, out gift_accept_count); break;
				case "base_bonus": int.TryParse(val, out base_bonus); break;
				case "lgn_bonus": int.TryParse(val, out lgn_bonus); break;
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
		if (IngameController.GetInstance() != null && level > prevLevel)
		{
			IngameController.GetInstance().ShowLevelUp();
		}
	}
}
