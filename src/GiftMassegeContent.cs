/*
 * Binds one received gift to a list row showing the sender's picture and name. SetData stores the
 * row index, gift id and a callback, and OnButtonClick hands the gift id and index back through
 * that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftMassegeContent : MonoBehaviour
{
    public delegate void ButtonClickAction(string id, int index);
    public Image DP;
    public Text Name;
    public Button btnContent;

    private GiftMassegeContent.ButtonClickAction curClickAction;

    private int index;
    private string fbId;
    public string msgId;

    public void SetData(int id, UserAccount._GIFT_DATA data, GiftMassegeContent.ButtonClickAction clickCallBack)
    {
        index = id;
        fbId = data.jsonGift.from.id;
        msgId = data.gift_id;
        this.DP.sprite = UserAccount.GetInstance().GetFbUserPic(fbId);
        this.Name.text = data.jsonGift.from.name;
        curClickAction = clickCallBack;
    }

    public void OnButtonClick()
    {
        // Throws if SetData has not run, because the callback is only assigned there.
        curClickAction(msgId, index);
    }
}
