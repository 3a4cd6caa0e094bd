/*
 * Serializable shapes for the boot-configuration and login responses, plus two parsers that fill
 * them through Unity's JsonUtility. Each parser drops everything before the first opening brace
 * and puts that brace back, so a payload with some prefix still parses. JsonUtility maps by field
 * name, so field names must match the JSON keys exactly, and the nested device_check object fills
 * a BootStatus.
 */
using UnityEngine;

public class GameConfigData
{
	[System.Serializable]
	public class BootData
	{
		public string fbook_appId;
		public string fbook_appUrl;
		public string fbook_appHandle;
		public string fbook_appName;
		public string fbook_perms;
		
		public string protocol;
		public string base_res_url;
		public string backup_res_url;
		public string base_callback_url;
		public string amf_smartGate_url;
		public string support_url;
		
		public string sfs_url;
		public string login_url;
		public int amf_dfault_delay;
		public int amf_pstore_delay;
		
		public string error_log_url;
		public int log_enabled;
		public int error_log_detail;
		public int is_server_down;
		public string server_down_msg;
		public int fb_join_bonus;
		public string flash_full_log;
		
		public string page_fan;
		public string page_privacy;
		public string page_tos;
		public string page_faq;
		
		public int current_build;
		public int min_supp_build;
		public bool update_suggested;
		public string store_link;
		public string upgrade_popup;
		public string game_setup_url;
		public string locale_url;
		public string local_notification;
		public BootStatus device_check;
	};
	
	[System.Serializable]
	public class LogInData
	{
		public string user_id;
		public string user_sig;
	}

	[System.Serializable]
	public class BootStatus
	{
		public int existing_user;
		public string name;
		public int profile_pic;
		
	}
	
	public static BootData InitBootConfig(string jsonData)
	{
		// Splitting with a limit of 2 cuts only at the first brace; for input x{"a":1} the parts
		// are x and "a":1}, and the brace is re-added below.
		string[] sVal = jsonData.Split("{".ToCharArray(), 2);
		// With no brace in the text, it is kept whole and a brace is still prepended.
		if (sVal.Length > 1)
		{
			jsonData = sVal [1];
		}
		return JsonUtility.FromJson<BootData>("{"+jsonData);
	}

	public static LogInData InitLoginConfig(string jsonData)
	{
		// Same prefix stripping as InitBootConfig, here feeding a LogInData.
		string[] sVal = jsonData.Split("{".ToCharArray(), 2);
		if (sVal.Length > 1)
		{
			jsonData = sVal [1];
		}
		return JsonUtility.FromJson<LogInData>("{"+jsonData);
	}
};
