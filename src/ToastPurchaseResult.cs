/*
 * Fills a purchase result toast's message, count text and icon, sizing the icon to its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastPurchaseResult : MonoBehaviour {

	public Text Message;
	public Text Amount;
	public Image Icon;

	public void SetToastContent(string resultMsg, Sprite iconSprite, string count){
		Message.text = resultMsg;
		Amount.text = count;
		Icon.sprite = iconSprite;
		Icon.SetNativeSize ();
	}
}
