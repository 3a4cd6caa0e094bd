// Stand-in for Unity IAP (billing service): the store answers every purchase unpaid, unless a test pays the next one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing;

public enum ProductType
{
    Consumable
}

public enum PurchaseProcessingResult
{
    Complete,
    Pending
}

public enum PurchaseFailureReason
{
    PaymentDeclined
}

public enum InitializationFailureReason
{
    NoProductsAvailable
}

public interface IPurchasingModule
{
}

public interface IStoreExtension
{
}

public interface IAppleExtensions : IStoreExtension
{
    void RestoreTransactions(Action<bool> callback);
}

public interface IStoreController
{
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
}

public interface IExtensionProvider
{
    T GetExtension<T>() where T : IStoreExtension;
}

public interface IStoreListener
{
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product i, PurchaseFailureReason p);
}

public class StandardPurchasingModule : IPurchasingModule
{
    public static StandardPurchasingModule Instance()
    {
        return new StandardPurchasingModule();
    }
}

public class ConfigurationBuilder
{
    internal List<Product> products = new List<Product>();

    public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
    {
        return new ConfigurationBuilder();
    }

    public ConfigurationBuilder AddProduct(string id, ProductType type)
    {
        // The type is ignored and every product is marked available without asking any store.
        products.Add(new Product { definition = new ProductDefinition { id = id }, availableToPurchase = true });
        return this;
    }
}

public class ProductDefinition
{
    public string id { get; internal set; }
}

public class Product
{
    public ProductDefinition definition { get; internal set; }
    public bool availableToPurchase { get; internal set; }
    public string receipt { get; internal set; }
}

public class ProductCollection
{
    internal List<Product> all;

    public Product WithID(string id)
    {
        return all.Find(p => p.definition.id == id);
    }
}

public class PurchaseEventArgs
{
    public Product purchasedProduct { get; internal set; }
}

public static class UnityPurchasing
{
    static bool payNext;

    // Test-only: the next InitiatePurchase is paid (Google Play style receipt, then ProcessPurchase). Game code never calls it.
    public static void PayNextPurchaseForTest()
    {
        payNext = true;
    }

    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        if (builder.products.Count == 0)
        {
            listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            return;
        }
        Store store = new Store { listener = listener, products = new ProductCollection { all = builder.products } };
        // OnInitialized runs before Initialize returns here; Unity IAP answers asynchronously
        // after contacting the store.
        listener.OnInitialized(store, store);
    }

    internal static bool TakePayment()
    {
        bool paid = payNext;
        payNext = false;
        return paid;
    }
}

internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
{
    static readonly JsonSerializerOptions relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static int orders;
    static StoreCallbacks callbacks;
    internal IStoreListener listener;

    public ProductCollection products { get; internal set; }

    public void InitiatePurchase(Product product)
    {
        if (!UnityPurchasing.TakePayment())
        {
            Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            return;
        }
        orders++;
        string token = "stubtoken" + orders;
        string json = "{\"orderId\":" + Q("GPA.0000-0000-0000-" + orders) + ",\"productId\":" + Q(product.definition.id) + ",\"purchaseToken\":" + Q(token) + "}";
        string payload = "{\"json\":" + Q(json) + ",\"signature\":" + Q("stub-signature") + "}";
        // The receipt only mimics the Google Play layout, with a fixed signature; a real receipt
        // comes from the store.
        product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":" + Q(token) + ",\"Payload\":" + Q(payload) + "}";
        // The returned PurchaseProcessingResult is ignored here; Unity IAP keeps a Pending
        // purchase open until it is confirmed.
        Later(() => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }));
    }

    public T GetExtension<T>() where T : IStoreExtension
    {
        return this is T ext ? ext : default;
    }

    public void RestoreTransactions(Action<bool> callback)
    {
        // Always reports success and restores nothing, while Unity IAP sends restored purchases to
        // ProcessPurchase.
        Later(() => callback(true));
    }

    static string Q(string s)
    {
        return JsonSerializer.Serialize(s, relaxed);
    }

    // Like Unity IAP, answers come on a later frame (IAPHelper sets isPurchasing after InitiatePurchase returns).
    static void Later(Action action)
    {
        if (callbacks == null)
        {
            GameObject go = new GameObject("IAPUtil");
            Object.DontDestroyOnLoad(go);
            callbacks = go.AddComponent<StoreCallbacks>();
        }
        callbacks.StartCoroutine(Run(action));
    }

    static IEnumerator Run(Action action)
    {
        yield return null;
        action();
    }
}

internal class StoreCallbacks : MonoBehaviour
{
}
