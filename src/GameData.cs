/*
 * Holds the single shared game state: the user's meta data, stats, level range, wheel settings and
 * result, game type and active room. Each update method takes an AMF value decoded as a Hashtable
 * and copies each known key through ToInt or ToIntList. Unknown keys are ignored, and a key that
 * is absent leaves its field as it was. Vibration on or off is kept in PlayerPrefs rather than in
 * the instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
	/// <summary>
	/// The numbers are the wire values: LobbyData casts the parsed type integer straight to this
	/// enum.
	/// </summary>
	public enum _GAME_TYPE
	{
		CLASSIC = 0,
		JO_HUKUM = 1,
		JOKERS_CLUB = 2,
		BLIND = 3,
		PRIVATE = 4,
		ELITE = 5
	}

	public class _UserStat
	{
		public int chips_won;
		public int total_won;
	}

	public class _LevelData
	{
		public int min_range;
		public int max_range;
		public int level_rwd_amount;
	}

	public class _WheelData
	{
		public int tickets_per_spin;
		public int max_win_amount;
		public List<int> innner_wheel = new List<int>();
		public List<int> outer_wheel = new List<int>();
		public int wheel_stop_pos_inner;
		public int wheel_stop_pos_outer;
		public long chip_win_amount;
	}

	private const string PREF_KEY_VIBRATION = "PREFS_VIBRATION_STATE";
	private static GameData _instance = null;

	public GameConfigData.BootData gameBootConfig;
	public GameConfigData.LogInData gameLoginConfig;
	public UserMetaData userMetaData = new UserMetaData();
	public _UserStat userGameStat = new _UserStat();
	public _LevelData levelData = new _LevelData();
	public _WheelData wheelData = new _WheelData();
	public _GAME_TYPE CurGameType;
	public int curActiveRoomId = -1;

	public static GameData GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GameData();
		}
		return _instance;
	}

	public bool VibrationEnable
	{
		get
		{
			// When the key has never been set, the default 1 leaves vibration on.
			return PlayerPrefs.GetInt(PREF_KEY_VIBRATION, 1) == 1;
		}
	}

	public void SetVibrationState(bool enable)
	{
		PlayerPrefs.SetInt(PREF_KEY_VIBRATION, enable ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void VibrateDevice()
	{
		if (VibrationEnable)
		{
			Handheld.Vibrate();
		}
	}

	// AMF level_range: min_range, max_range, level_rwd_amount
	public void updateLevelData(object amfValue)
	{
		foreach (DictionaryEntry item in (Hashtable)amfValue)
		{
			switch ((string)item.Key)
			{
				case "min_range": levelData.min_range = ToInt(item.Value); break;
				case "max_range": levelData.max_range = ToInt(item.Value); break;
				case "level_rwd_amount": levelData.level_rwd_amount = ToInt(item.Value); break;
			}
		}
	}

	// AMF wheel_data: tickets_per_spin, max_win_amount, innner_wheel, outer_wheel
	public void updateWheelData(object amfValue)
	{
		foreach (DictionaryEntry item in (Hashtable)amfValue)
		{
			switch ((string)item.Key)
			{
				case "tickets_per_spin": wheelData.tickets_per_spin = ToInt(item.Value); break;
				case "max_win_amount": wheelData.max_win_amount = ToInt(item.Value); break;
				case "innner_wheel": wheelData.innner_wheel = ToIntList(item.Value); break;
				case "outer_wheel": wheelData.outer_wheel = ToIntList(item.Value); break;
			}
		}
	}

	// AMF wheel_stop_pos: wheel_stop_pos_inner, wheel_stop_pos_outer
	public void updateWheelResult(object amfValue)
	{
		foreach (DictionaryEntry item in (Hashtable)amfValue)
		{
			if (item.Key.Equals("wheel_stop_pos_inner"))
				wheelData.wheel_stop_pos_inner = ToInt(item.Value);
			else if (item.Key.Equals("wheel_stop_pos_outer"))
				wheelData.wheel_stop_pos_outer = ToInt(item.Value);
		}
		// The win is computed only when both stop positions index into their lists; otherwise
		// chip_win_amount keeps its previous value. Stop positions missing from this message also
		// keep earlier values.
		if (wheelData.wheel_stop_pos_inner < wheelData.innner_wheel.Count && wheelData.wheel_stop_pos_outer < wheelData.outer_wheel.Count)
		{
			// The cast to long keeps the product from overflowing int; e.g. inner [10, 20, 50],
			// outer [1, 2, 5] and stops 2 and 1 give 50 * 2 = 100.
			wheelData.chip_win_amount = (long)wheelData.innner_wheel[wheelData.wheel_stop_pos_inner] * wheelData.outer_wheel[wheelData.wheel_stop_pos_outer];
		}
	}

	internal static int ToInt(object value)
	{
		int result;
		// Goes through the value's string form, so null gives 0, as does anything TryParse
		// rejects, such as "12.5" from a double or a number beyond int range.
		int.TryParse(string.Empty + value, out result);
		return result;
	}

	static List<int> ToIntList(object value)
	{
		List<int> list = new List<int>();
		// The value must be an object[]; any other type throws InvalidCastException.
		foreach (object o in (object[])value)
		{
			list.Add(ToInt(o));
		}
		return list;
	}
}
