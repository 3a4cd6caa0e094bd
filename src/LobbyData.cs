/*
 * Keeps the single shared lobby list, rebuilt from the AMF lobby_data array: each entry's type
 * integer becomes a game type and its room name is kept as text.
 */
using System.Collections;
using System.Collections.Generic;

public class LobbyData
{
	public class _LobbyItem
	{
		public GameData._GAME_TYPE type;
		public string sfs_rm_name;
	}

	private static LobbyData _instance = null;
	private List<_LobbyItem> lobbyList = new List<_LobbyItem>();

	public string LastActiveRoomName { get; set; } = string.Empty;

	public static LobbyData GetInstance()
	{
		if (_instance == null)
		{
			_instance = new LobbyData();
		}
		return _instance;
	}

	// AMF lobby_data: [{type, sfs_rm_name}]
	public void SetLobbyData(object amfValue)
	{
		// Clearing first makes each call replace the list rather than append to it.
		lobbyList.Clear();
		foreach (object o in (object[])amfValue)
		{
			Hashtable item = (Hashtable)o;
			_LobbyItem lobby = new _LobbyItem();
			lobby.type = (GameData._GAME_TYPE)GameData.ToInt(item["type"]);
			lobby.sfs_rm_name = string.Empty + item["sfs_rm_name"];
			lobbyList.Add(lobby);
		}
	}

	public _LobbyItem GetLobbyItem(int index)
	{
		return lobbyList[index];
	}

	public int GetIdOfType(GameData._GAME_TYPE type)
	{
		// Returns the position of the first entry of that type, or -1 when there is none;
		// GetLobbyItem takes this position.
		return lobbyList.FindIndex(item => item.type == type);
	}
}
