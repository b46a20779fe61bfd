/*
 * Keeps one store manager across scenes: Start registers each gold product as consumable with
 * Unity IAP, BuyGold starts a purchase by pack index, and a processed purchase adds that pack's
 * gold through GameData.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPmanager : MonoBehaviour, IStoreListener
{
    public static IAPmanager Instance;

    public bool removesADS;
    // Gold pack i is sold as goldProducts[i] and gives goldNumber[i] gold.
    public string[] goldProducts;
    public int[] goldNumber;

    private IStoreController storeController;

    public void Awake()
    {
        // A later copy, such as the one a reloaded title scene builds, destroys itself so Instance
        // stays the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        foreach (string id in goldProducts)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller)
    {
        storeController = controller;
    }

    public void BuyGold(int i)
    {
        // storeController is set only once OnInitialized has run.
        storeController.InitiatePurchase(goldProducts[i]);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Example: product gold500 gives index 0 and adds goldNumber[0].
        int i = System.Array.IndexOf(goldProducts, args.purchasedProduct.definition.id);
        GameData.Instance.AddGold(goldNumber[i]);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
    }
}
