/*
 * Runs a gift picker. On Awake it loads one sprite per sticker record. On Start it fills the gift
 * slots with those sprites and chip prices when there are enough records, then selects the first
 * slot. Each send subtracts the price from seat 2's chips, once per other occupied seat for
 * send-all. If that would go negative, it shows the low-chip popup and closes. Otherwise it
 * messages the server, writes the new count to room data and the seat display, and fires an
 * analytics event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GiftPanel : MonoBehaviour
{
    /// <summary>
    /// The same index picks a slot in gifts and a record in StickerData's list, because UpdateData
    /// fills slot i from record i.
    /// </summary>
    private int curSelectedGiftIndex;
    public int selectedTo;

    public Sprite[] StickerSprites;
    public GiftItem[] gifts;
    private void Awake()
    {
        // Awake runs before Start, so StickerSprites is filled by the time UpdateData reads it.
        LoadStickerSprites();
    }

    public void LoadStickerSprites()
    {
        List<StickerData._StickerItem> giftData = StickerData.GetInstance().GetAllData();
        StickerSprites = new Sprite[giftData.Count];
        for (int index = 0; index < giftData.Count; index++)
        {
			// Resources.Load returns null when no sprite matches this ast_id, leaving an empty
			// entry.
			string imgName = "Gift_Assets_Edited/" + giftData[index].ast_id;
            StickerSprites[index] = Resources.Load<Sprite>(imgName);
        }
    }

    void Start()
    {

        UpdateData();

        curSelectedGiftIndex = 0;
        gifts[curSelectedGiftIndex].SelectGift(true);

    }

    void UpdateData()
    {
        List<StickerData._StickerItem> giftData = StickerData.GetInstance().GetAllData();
        // Fewer records than slots would index past the data, so the slots are left unfilled.
        if (gifts.Length > giftData.Count)
            return;

        for (int index = 0; index < gifts.Length; index++)
        {
            gifts[index].SetItem(StickerSprites[index], giftData[index].buy_chips, 1);
        }
    }

    public void OnGiftItemSelect(int index)
    {
        // The old slot is cleared before the new one is marked, so only one shows as selected.
        gifts[curSelectedGiftIndex].SelectGift(false);
        curSelectedGiftIndex = index;
        gifts[curSelectedGiftIndex].SelectGift(true);
    }

    public void OnSendTarget()
    {
        // Seat 2 is treated as the local player; with 500 chips and a 200-chip gift, 300 remain,
        // while a 600-chip gift gives -100 and opens the popup.
        int myChips = RoomData.GetInstance().GetSitData(2).chip_count - StickerData.GetInstance().GetAllData()[curSelectedGiftIndex].buy_chips;
        if (myChips < 0)
        {
            IngameController.GetInstance().LowChipBuyPopup.gameObject.SetActive(true);
            OnClose();
            return;
        }
        int targetSit = IngameController.GetInstance().giftPanel.selectedTo;
        string to_user = RoomData.GetInstance().GetSitData(targetSit).user_id;
        Hashtable packet = new Hashtable();
        packet["gift_id"] = StickerData.GetInstance().GetAllData()[curSelectedGiftIndex].id;
        packet["to_user"] = to_user;

        // The deduction is applied locally without waiting for a server reply, and xp and level
        // pass through unchanged.
        RoomData.GetInstance().UpdateSitData(RoomData.GetInstance().GetSitData(2).user_id, myChips, RoomData.GetInstance().GetSitData(2).xp, RoomData.GetInstance().GetSitData(2).level);
        IngameController.GetInstance().UpdateSitData(2, RoomData.GetInstance().GetSitData(2));
        SFServerHelper.GetInstance().SendExtMsg("rae39", packet, RoomData.GetInstance().xt_name);

        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_" + StickerData.GetInstance().GetAllData()[curSelectedGiftIndex].id+"_send");

        OnClose();
    }
    public void OnSendAll()
    {
        bool[] mainSitStatus = RoomData.GetInstance().GetSitStatusList();
        int sitCount = 0;
        // Only the first five seats are checked, and seat 2 is skipped. If seats 0, 2 and 3 are
        // occupied, sitCount is 2, so a 100-chip gift costs 200. With nobody else seated the cost
        // is 0 and the message still goes out.
        for (int i = 0; i < 5; i++)
        {
            if (mainSitStatus[i] && i != 2)
            {
                sitCount++;
            }
        }
        int myChips = RoomData.GetInstance().GetSitData(2).chip_count - StickerData.GetInstance().GetAllData()[curSelectedGiftIndex].buy_chips * sitCount;
        if (myChips < 0)
        {
            IngameController.GetInstance().LowChipBuyPopup.gameObject.SetActive(true);
            OnClose();
            return;
        }
        Hashtable packet = new Hashtable();
        packet["gift_id"] = StickerData.GetInstance().GetAllData()[curSelectedGiftIndex].id;
        SFServerHelper.GetInstance().SendExtMsg("rae40", packet, RoomData.GetInstance().xt_name);

        RoomData.GetInstance().UpdateSitData(RoomData.GetInstance().GetSitData(2).user_id, myChips, RoomData.GetInstance().GetSitData(2).xp, RoomData.GetInstance().GetSitData(2).level);
        IngameController.GetInstance().UpdateSitData(2, RoomData.GetInstance().GetSitData(2));

        AnalyticHelper.FireEvent(RoomData.GetInstance().room_name + "_" + StickerData.GetInstance().GetAllData()[curSelectedGiftIndex].id + "_sendall");

        OnClose();
    }

    public void OnClose()
    {

    }
}
