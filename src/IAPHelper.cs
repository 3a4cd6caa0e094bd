using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using AMF;

public class IAPHelper : MonoBehaviour, IStoreListener
{
    private static string kProductNameAppleSubscription = "com.lantelio.teenpattidev";
    private static string kProductNameGooglePlaySubscription = "com.lantelio.teenpattidev";

    private static IAPHelper _instance;
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public List<StoreItemData> StoreItemList;

    public delegate void purchaseResponse(int itemIndex, string resultMsg, object updatedMeta);
    public purchaseResponse PurchaseResultCallBack;

    bool isPurchasing;
    string curPurchaseID;

    public static IAPHelper GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }

        StoreItemList = new List<StoreItemData>();
        DontDestroyOnLoad(gameObject);

        isPurchasing = false;
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized() || m_StoreController != null)
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (StoreItemData s in StoreItemList)
        {
            builder.AddProduct(s.SKU, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void TryPurchaseItem(int index)
    {
        if (index >= StoreItemList.Count)
            return;

        BuyProductID(StoreItemList[index].SKU);
    }

    private void BuyProductID(string productId)
    {
        if (isPurchasing)
            return;

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);

                isPurchasing = true;
                curPurchaseID = productId;
            }
            else
            {
                PurchaseResultCallBack(getItemIndex(productId), "Purchase Failed", null);
            }
        }
        else {
            // ... report the product look-up failure situation  
            PurchaseResultCallBack(getItemIndex(productId), "Purchase Failed", null);
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring. Consider either waiting longer, or retrying initialization.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((bool result) =>
            {

            });
        }
    }

    // --- IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        foreach (StoreItemData s in StoreItemList)
        {
            if (s.SKU.Equals(args.purchasedProduct.definition.id))
            {
                string receipt = args.purchasedProduct.receipt;

                Dictionary<string, object> wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);

                object payload;
                wrapper.TryGetValue("Payload", out payload);

                Dictionary<string, object> wrapper_p = (Dictionary<string, object>)MiniJson.JsonDecode(payload.ToString());

                object json;
                wrapper_p.TryGetValue("json", out json);

                object signature;
                wrapper_p.TryGetValue("signature", out signature);

                Dictionary<string, object> wrapper_j = (Dictionary<string, object>)MiniJson.JsonDecode(json.ToString());

                object orderID;
                wrapper_j.TryGetValue("orderId", out orderID);

                object productID;
                wrapper_j.TryGetValue("productId", out productID);

                object token;
                wrapper_j.TryGetValue("purchaseToken", out token);

                AMFHelper.GetInstance().CallAMF("Gstore.get", "{\"receipt_data\":[" + json.ToString() + "],\"signature\":\"" + signature.ToString() + "\"}", new AMFHelper.response(this.PurchaseAppliedResponse));

                isPurchasing = false;
                return PurchaseProcessingResult.Complete;
            }
        }
        isPurchasing = false;

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;

    }

    public void PurchaseAppliedResponse(object value, string key)
    {
        if (key.Equals("user_info"))
        {
            PurchaseResultCallBack(getItemIndex(curPurchaseID), "You Purchased", value);
        }
        else if (value != null && value.ToString().Contains("Object[]"))
        {
            AMFHelper.GetInstance().ParseSystemObjectArray(value, new AMFHelper.response(this.PurchaseAppliedResponse));
        }
        else if (value != null && value.ToString().Equals("AMF.AMFObject"))
        {
            AMFHelper.GetInstance().ParseAMFObject(value, new AMFHelper.response(this.PurchaseAppliedResponse));
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.

        isPurchasing = false;

        PurchaseResultCallBack(getItemIndex(product.definition.id), "Purchase Failed", null);
    }

    ///----STORE

    public void FetchStoreDataFromBackend(AMFHelper.response callBack)
    {
        AMFHelper.GetInstance().CallAMF("StoreData.get", "[]", callBack);
    }

    public void SetStoreInfo(object value, string key)
    {
        if (key.Equals("Chips"))
        {
            object[] arr = (object[])value;

            foreach (object o in arr)
            {
                AMFObject arrObj = (AMFObject)o;


                StoreItemData sData = new StoreItemData();

                foreach (System.Collections.DictionaryEntry pair in (System.Collections.Hashtable)arrObj)
                {
                    if (pair.Key.Equals("banner_type") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.BannerType);
                    }
                    else if (pair.Key.Equals("price") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.Price);
                    }
                    else if (pair.Key.Equals("name_id") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.NameId);
                    }
                    else if (pair.Key.Equals("currency") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.Currency);
                    }
                    else if (pair.Key.Equals("sale_type") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.SaleType);
                    }
                    else if (pair.Key.Equals("banner_text") && pair.Value != null)
                    {
                        sData.BannerText = pair.Value.ToString();
                    }
                    else if (pair.Key.Equals("type_id") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.TypeId);
                    }
                    else if (pair.Key.Equals("id") && pair.Value != null)
                    {
                        sData.SKU = pair.Value.ToString();
                    }
                    else if (pair.Key.Equals("count") && pair.Value != null)
                    {
                        int.TryParse(pair.Value.ToString(), out sData.ChipAmount);
                    }
                    else if (pair.Key.Equals("disp_count") && pair.Value != null)
                    {
                        sData.header = pair.Value.ToString();
                    }
                }

                StoreItemList.Add(sData);
            }
        }
        else if (key.Equals("Stickers"))
        {
            StickerData.GetInstance().SetStickerData(value);
        }
        else if (value != null && value.ToString().Contains("Object[]"))
        {
            AMFHelper.GetInstance().ParseSystemObjectArray(value, new AMFHelper.response(this.SetStoreInfo));
        }
        else if (value != null && value.ToString().Equals("AMF.AMFObject"))
        {
            AMFHelper.GetInstance().ParseAMFObject(value, new AMFHelper.response(this.SetStoreInfo));
        }
    }

    int getItemIndex(string sku)
    {
        int i = 0;
        foreach (StoreItemData s in StoreItemList)
        {
            if (string.Equals(sku, s.SKU))
                break;

            i++;

        }

        return i;
    }
}
