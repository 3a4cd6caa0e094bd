/*
 * Store popup that fades in its header and then builds six purchasable rows one by one from
 * IAPHelper's item list. Enabling the object starts the fade-in, which ends by calling LoadStore.
 * Closing unloads the rows in reverse, notifies PopupTransform and fades the header out. Purchase
 * results arrive through the callback set in Start, which shows a toast. The toast then either
 * flies coins before applying the updated meta, or hides itself after a delay. Icons go into
 * iconList in row order, so a result's item index finds its icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StoreController : MonoBehaviour
{
    public GameObject ItemPF, ItemPF_Free;
    public GameObject container;
	public Image Header;
    public ScrollRect scrollRect;
	
	private List<Sprite> iconList;
	private GameObject coinPF;
    
    public struct ItemDetail
    {
        public string header;
        public float price;
        public string itemImageName;
    };

    public ToastPurchaseResult toastObject;

    private List<StoreContentManager> storeItemList;

    void Awake()
    {
        storeItemList = new List<StoreContentManager>();
		iconList = new List<Sprite> ();
		coinPF = Resources.Load ("Prefabs/SingleUICoin") as GameObject;
		toastObject.gameObject.SetActive (false);
    }

    public void LoadStore()
    {
        StartCoroutine(ShowItems());
    }

    IEnumerator ShowItems()
    {
        // The row count is fixed at six, matching the index check in OnBuyButton, so StoreItemList
        // must hold at least six entries.
        int TotalItems = 6;
        float startY = -102.0f;
        for (int i = 0; i < TotalItems; i++)
        {
            StoreContentManager item = Instantiate(ItemPF).GetComponent<StoreContentManager>();
            item.transform.SetParent(container.transform);
            Vector3 pos = Vector3.zero;
            pos.y += startY;
            // Rows step down by 210 units from -102: row 0 sits at -102, row 1 at -312 and row 5
            // at -1152.
            startY -= 210.0f;

            Vector2 size = container.GetComponent<RectTransform>().sizeDelta;
            // The content height grows with each row so the scroll view covers it: 210 after the
            // first row and 1260 after all six.
            size.y = (i + 1) * 210;
            container.GetComponent<RectTransform>().sizeDelta = size;

            Sprite itemIcon = Resources.Load<Sprite>("StorePopup/Chips_Stack_" + IAPHelper.GetInstance().StoreItemList[i].BannerType);
            item.loadItemDetail(i, IAPHelper.GetInstance().StoreItemList[i].header, IAPHelper.GetInstance().StoreItemList[i].Price.ToString(),
                                itemIcon, pos, this, IAPHelper.GetInstance().StoreItemList[i].BannerText);

            iconList.Add(itemIcon);

            storeItemList.Add(item);
            yield return new WaitForSeconds(0.15f);
        }
        yield return null;
    }

    void Start()
    {
        IAPHelper.GetInstance().PurchaseResultCallBack = OnPurchaseComplete;
    }

    void OnEnable()
    {
        StartCoroutine(AppearContainer());
    }

    IEnumerator AppearContainer()
    {
        var speed = 0.1f;

        var c = Header.color;
        c.a = 0;
        Header.color = c;

        // Alpha rises by 0.1 per step, reaching full in about ten steps, and is then set to
        // exactly 1 because the last step can overshoot.
        while (c.a < 1.0f)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            c.a += speed;
            Header.color = c;
        }
        c.a = 1.0f;
        Header.color = c;

        LoadStore();

        yield return null;
    }

    IEnumerator DisappearContainer()
    {
        int itemCount = storeItemList.Count;
        if (itemCount > 0)
        {
            // Rows are unloaded last to first, 0.15 s apart, which mirrors the order they appeared
            // in; destroyed entries are skipped by the null check.
            for (int i = (itemCount - 1); i >= 0; i--)
            {
                if (storeItemList[i] != null)
                {
                    storeItemList[i].UnloadItem();
                }
                yield return new WaitForSeconds(0.15f);
            }
            storeItemList.Clear();
        }

        PopupTransform pt = this.gameObject.GetComponent<PopupTransform>();
        pt.OnClosePopUp();


        var speed = 0.2f;
        var c = Header.color;
        while (c.a > 0.0f)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            c.a -= speed;
            Header.color = c;
        }
        c.a = 0;
        Header.color = c;
        yield return null;
    }

    public void OnBuyButton(int index)
    {
        // Only the indices of the six shown rows are passed on to the purchase helper.
        if(index < 6)
            IAPHelper.GetInstance().TryPurchaseItem(index);
    }

    public void OnCloseClick()
    {
        StartCoroutine(DisappearContainer());
    }

    public void OnPurchaseComplete(int itemIndex, string resultMsg, System.Object updatedMeta)
    {
        toastObject.SetToastContent(resultMsg,iconList[itemIndex],IAPHelper.GetInstance().StoreItemList[itemIndex].header);
        toastObject.gameObject.SetActive(true);

        // A non-null meta takes the coin-animation path, which applies the meta afterwards; a null
        // meta just shows the toast for 1.5 s.
        if (updatedMeta != null)
        {
            StartCoroutine(UpdateCoin(updatedMeta));
        }
        else
        {
            StartCoroutine(ShowResultOnly());
        }

    }

    IEnumerator UpdateCoin(System.Object metaUpdate)
    {
        var coinsToFly = 10;
        var startPos = toastObject.Icon.transform.position;
        var endPos = new Vector3(-271.0f, 900.0f, startPos.z);
        // The do-while launches exactly ten coins, one every 0.1 s, from the toast icon toward a
        // fixed point, and each coin is set to destroy itself on arrival.
        do
        {
            GameObject coin = Instantiate(coinPF);
            coin.transform.SetParent(this.transform, false);
            coin.transform.position = startPos;

            AtoB_Lerp lerpComp = coin.AddComponent<AtoB_Lerp>();
            lerpComp.speed = 0.15f;
            lerpComp.destroyOnReach = true;
            lerpComp.ReachOffset = 15.0f;
            lerpComp.endPos = endPos;

            coinsToFly--;

            yield return new WaitForSeconds(0.1f);
        } while (coinsToFly > 0);

        // The meta is applied only after the last coin has been launched, about one second after
        // the toast appeared.
        GameData.GetInstance().userMetaData.UpdateMeta(metaUpdate);
        toastObject.gameObject.SetActive(false);
    }

    IEnumerator ShowResultOnly()
    {
        yield return new WaitForSeconds(1.5f);
        toastObject.gameObject.SetActive(false);
    }
}
