/*
 * Wraps the platform billing plugin as one object that lives across scenes. The first instance to
 * wake becomes Instance and survives scene loads; any later copy destroys itself. Each enum
 * member's name is sent to billing as the product identifier, both for price lookups and for
 * purchases. When the purchase callback passes true, ProductPurchased credits the matching
 * GameConsts coin amount through GameManager or turns ads off. When it passes false, nothing
 * changes.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// The shop's in-app store, kept across scenes. Prices come from the platform's billing; a purchase
/// that billing reports as paid credits its coins or turns ads off.
/// </summary>
public class SCIAPStore : MonoBehaviour
{
    public static SCIAPStore Instance = null;

    public enum ID
    {
        IAP_COINS_S,
        IAP_COINS_M,
        IAP_COINS_L,
        IAP_COINS_XL,
        IAP_ADFREE
    }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool PurchasingUnavailable
    {
        get { return !NPBinding.Billing.IsAvailable(); }
    }

    public string GetProductPrice(ID id)
    {
        BillingProduct product = NPBinding.Billing.GetStoreProduct(id.ToString());
        // A product that billing does not know, or has not loaded, gives an empty price string
        // rather than null.
        return product != null ? product.LocalizedPrice : string.Empty;
    }

    public void BuyProduct(ID id)
    {
        NPBinding.Billing.BuyProduct(id.ToString(), (bool paid) =>
        {
            if (paid)
                ProductPurchased(id);
        });
    }

    void ProductPurchased(ID id)
    {
        switch (id)
        {
            case ID.IAP_COINS_S:
                GameManager._instance.ChangeMoney(GameConsts.IAP.COINS_S);
                break;
            case ID.IAP_COINS_M:
                GameManager._instance.ChangeMoney(GameConsts.IAP.COINS_M);
                break;
            case ID.IAP_COINS_L:
                GameManager._instance.ChangeMoney(GameConsts.IAP.COINS_L);
                break;
            case ID.IAP_COINS_XL:
                GameManager._instance.ChangeMoney(GameConsts.IAP.COINS_XL);
                break;
            case ID.IAP_ADFREE:
                GameManager._instance.SetAdFree(true);
                break;
        }
    }
}
