/***************************************************************
* file: GiftItem.cs
* purpose:  store info for a single gift item
***************************************************************/

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One selectable gift entry in a list, with its picture, price label and a highlight that begins
/// hidden.
/// </summary>
public class GiftItem : MonoBehaviour
{
    public Image image;
    public Text value;
    public Image selection;

    Sprite iconSprite;

    private void Awake()
    {
        iconSprite = image.sprite;
        selection.gameObject.SetActive(false);
    }

    public void SelectGift(bool isSelect)
    {
        selection.gameObject.SetActive(isSelect);
    }

    public void SetItem(Sprite giftImage, int price, float scaleFactor)
    {
        image.sprite = giftImage;
        // The sprite is sized to its native pixels first, so the scale factor multiplies that
        // native size.
        image.SetNativeSize();
        image.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
        // Concatenating with an empty string turns the integer price into its text.
        value.text = "" + price;
    }

    /// <summary>
    /// This overload keeps the image's current size and scale and only swaps the sprite and price.
    /// </summary>
    public void SetItem(Sprite giftImage, int price)
    {
        value.text = "" + price;
        image.sprite = giftImage;
    }
}
