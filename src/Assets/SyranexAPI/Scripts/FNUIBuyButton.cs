/*
 * Keeps a buy button's price, discount badge and undiscounted price in step with the billing
 * purchase target. UpdateValues runs on every enable and again whenever the purchase-target event
 * fires. The handler is added in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts
{
public class FNUIBuyButton : MonoBehaviour
{
    public Text PriceText;
    public GameObject DiscountBadge;
    public Text DiscountValueText;
    public Text FullPriceValueText;


    void Awake()
    {
        SyranexAPIBilling.FullGamePurchaseTargetUpdated += OnFullGamePurchaseTargetUpdated;
    }

    void OnFullGamePurchaseTargetUpdated (object sender, EventArgs e)
    {
        Debug.Log("PurchaseTarget is null:" + (SyranexAPIBilling.Instance.PurchaseTarget == null));
        Debug.Log ("FNUIBuyButton Update");
        UpdateValues ();
    }

    void OnDestroy(){
        SyranexAPIBilling.FullGamePurchaseTargetUpdated -= OnFullGamePurchaseTargetUpdated;
    }

    void UpdateValues(){
        PriceText.text = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;

        Debug.Log(SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice);

        Debug.Log(SyranexAPIBilling.Instance.PurchaseTarget.ActualPrice);

        Debug.Log(SyranexAPIBilling.Instance.PurchaseTarget.ActualPriceValue);

        if (SyranexAPI.Instance.DiscountPercent > 0)
        {
            DiscountBadge.SetActive(true);
            DiscountValueText.text = SyranexAPI.Instance.DiscountPercent + "%";
            FullPriceValueText.gameObject.SetActive(true);
            // Rebuilds the pre-discount price from the numeric actual price. For example, 6.5 at a
            // 35 percent discount gives 6.5 / 65 * 100 = 10, shown as "10.00" in the current
            // culture's N2 format.
            FullPriceValueText.text = (SyranexAPIBilling.Instance.PurchaseTarget.ActualPriceValue /
                (100f - SyranexAPI.Instance.DiscountPercent) * 100f).ToString("N2");
        }
        else
        {
            DiscountBadge.SetActive(false);
            FullPriceValueText.gameObject.SetActive(false);
            // With no discount, the badge is hidden but its text still reads "0%".
            DiscountValueText.text = 0 + "%";
        }
    }


    void OnEnable()
    {
        UpdateValues();
    }


}
}
