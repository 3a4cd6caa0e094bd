/*
 * Drives one store item card. loadItemDetail fills its text, image, position and tag badge; the
 * card then flips in around its X axis on Start, and after UnloadItem it flips out and destroys
 * itself. Both flips run in FixedUpdate with a step that grows by one degree each physics tick,
 * and the two flags block a new flip while one is in progress. The buy button passes the stored
 * item id to the StoreController.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreContentManager : MonoBehaviour
{
    private int contentID;
    public Image TagBest;
    public Image TagPopular;
    public Image ContentImage;
    public Button ContentButton;
    public Text ContentHeader;

    private Text ContentPrice;
    private StoreController storeController;
    private bool isAppearing;
    private bool isDisappearing;
    private float accr;

    void Awake()
    {
        // The price label is the first Text under the buy button, so this lookup must have run
        // before loadItemDetail sets its text.
        ContentPrice = ContentButton.gameObject.GetComponentInChildren<Text>();
    }

    void Start()
    {
        isAppearing = false;
        isDisappearing = false;

        AppearObject();
    }

    public void loadItemDetail(int id, string header, string price, Sprite itemImage, Vector3 pos, StoreController controller, string splTag = "")
    {
        contentID = id;
        ContentHeader.text = header;
        ContentPrice.text = price;
        ContentImage.sprite = itemImage;
        this.gameObject.transform.localPosition = pos;
        this.gameObject.transform.localScale = Vector3.one;
        storeController = controller;

        ContentImage.SetNativeSize();

        // The badge parent is shown only for "best" or "popular"; any other value, including
        // empty, hides it.
        if (string.IsNullOrEmpty(splTag))
        {
            TagBest.transform.parent.gameObject.SetActive(false);
        }
        else if (splTag.Equals("best"))
        {
            TagBest.transform.parent.gameObject.SetActive(true);
            TagBest.gameObject.SetActive(true);
            TagPopular.gameObject.SetActive(false);

        }
        else if (splTag.Equals("popular"))
        {
            TagBest.transform.parent.gameObject.SetActive(true);
            TagBest.gameObject.SetActive(false);
            TagPopular.gameObject.SetActive(true);
        }
        else
        {
            TagBest.transform.parent.gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (isAppearing)
        {
            Vector3 cur = transform.localEulerAngles;
            // The step starts at 1, so x goes 90, 89, 87, 84 and so on, and passes 0 after 13
            // ticks because 1+2+...+13 = 91.
            cur.x -= accr;
            accr += 1.0f;
            transform.localEulerAngles = cur;
            if (cur.x <= 0f)
            {
                cur.x = 0f;
                transform.localEulerAngles = cur;
                isAppearing = false;
            }
        }
        else if (isDisappearing)
        {
            Vector3 cur = transform.localEulerAngles;
            cur.x += accr;
            accr += 1.0f;
            transform.localEulerAngles = cur;
            if (cur.x >= 90f)
            {
                cur.x = 90f;
                transform.localEulerAngles = cur;
                isDisappearing = false;
                // The disappear flip ends by destroying the card once it stands edge-on at 90
                // degrees.
                Destroy(this.gameObject);
            }
        }
    }

    public void AppearObject()
    {
        // This call is ignored while a flip runs, so it cannot reset the angle mid-animation.
        if (isAppearing || isDisappearing)
        {
            return;
        }
        Vector3 cur = transform.localEulerAngles;
        cur.x = 90f;
        transform.localEulerAngles = cur;
        accr = 1f;

        isAppearing = true;
    }

    public void UnloadItem()
    {
        if (isAppearing || isDisappearing)
        {
            return;
        }

        Vector3 cur = transform.localEulerAngles;
        cur.x = 0;
        transform.localEulerAngles = cur;
        accr = 1f;

        isDisappearing = true;
    }

    public void OnBuyButton()
    {
        storeController.OnBuyButton(contentID);
    }
}
