/*
 * Keeps the single shared sticker list, rebuilt from the AMF Stickers array, with id and price
 * parsed through GameData.ToInt and the asset id kept as text.
 */
using System.Collections;
using System.Collections.Generic;

public class StickerData
{
	public class _StickerItem
	{
		public int id;
		public string ast_id;
		public int buy_chips;
	}

	private static StickerData _instance = null;
	private List<_StickerItem> stickerList = new List<_StickerItem>();

	public static StickerData GetInstance()
	{
		if (_instance == null)
		{
			_instance = new StickerData();
		}
		return _instance;
	}

	// AMF Stickers: [{id, ast_id, buy_chips}]
	public void SetStickerData(object amfValue)
	{
		// Clearing first makes each call replace the list rather than append to it.
		stickerList.Clear();
		foreach (object o in (object[])amfValue)
		{
			Hashtable item = (Hashtable)o;
			_StickerItem sticker = new _StickerItem();
			sticker.id = GameData.ToInt(item["id"]);
			sticker.ast_id = string.Empty + item["ast_id"];
			sticker.buy_chips = GameData.ToInt(item["buy_chips"]);
			stickerList.Add(sticker);
		}
	}

	public List<_StickerItem> GetAllData()
	{
		// Returns the list itself, so changes a caller makes show up in later lookups.
		return stickerList;
	}

	public int GetStickerIndex(int giftId)
	{
		// Returns the first index whose id matches, or -1; with duplicate ids the earliest entry
		// wins.
		return stickerList.FindIndex(item => item.id == giftId);
	}
}
