/*
 * Fills a UI Text, and for some modes an Image found in its children, with account or billing
 * values each time the object is enabled. grabType picks the value: price modes read the billing
 * singleton's purchase target, and discount modes read the API singleton's discount percent. Only
 * FullGamePrice objects also subscribe in Awake to the purchase-target event, so their text keeps
 * up with later price changes. OnDestroy unsubscribes for every mode, and removing a handler that
 * was never added does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts
{
  public class FNUIApiGrab : MonoBehaviour {

    public enum EGrabType{
      UserName,
      DiscountPercent,
      FullGamePrice,
      SmallPrice,
      DiscountBadge
    };
    public  EGrabType grabType;
    void Awake(){
      // Only a price label follows the purchase target; a discount badge keeps its discount.
      if (grabType == EGrabType.FullGamePrice) {
        SyranexAPIBilling.FullGamePurchaseTargetUpdated += OnFullGamePurchaseTargetUpdated;
      }
    }

    /// <summary>
    /// Fetches the Text if it is not cached yet, then copies the new localized price directly; the
    /// short-string fallback used in OnEnable is not applied here.
    /// </summary>
    void OnFullGamePurchaseTargetUpdated (object sender, System.EventArgs e)
    {
      if (!txt)
        txt = GetComponent<Text> ();
      Debug.Log("Component Text is null:" + (txt == null));
      Debug.Log("PurchaseTarget is null:" + (SyranexAPIBilling.Instance.PurchaseTarget == null));
      txt.text = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
      Debug.Log ("FNUIApiGrab Update");
    }

    void OnDestroy(){
      SyranexAPIBilling.FullGamePurchaseTargetUpdated -= OnFullGamePurchaseTargetUpdated;
    }

    Text txt;
    Image img;

    void OnEnable () {
      if (!txt)
        txt = GetComponent<Text>();
      if (!img) {
        img = GetComponentInChildren<Image>();
      }

      switch (grabType) {
      case EGrabType.UserName:
        txt.text = SyranexAPI.Instance.UserName;
        break;
      case EGrabType.DiscountPercent:
        txt.text = SyranexAPI.Instance.DiscountPercent.ToString ();
        break;
      case EGrabType.FullGamePrice:
        string fgPrice = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
        // A price shorter than three characters, such as "5" or an empty string, is replaced by
        // the "0 $" placeholder.
        if (fgPrice == string.Empty || fgPrice.Length < 3) {
          fgPrice = "0 $";
        }
        txt.text = fgPrice;
        break;
      // Shows the pre-discount price. For "12.99 USD" the split gives "12.99" and the suffix "
      // USD"; with a 35 percent discount, 12.99 / 65 * 100 is about 19.98, shown as that float
      // followed by " USD". A price with no space is parsed whole and keeps " $" as its suffix.
      case EGrabType.SmallPrice:
        string smPriceNumber = SyranexAPIBilling.Instance.PurchaseTarget.LocalizedPrice;
        string smPriceSuffix = " $";
        if (smPriceNumber.Contains (" ")) {
          string[] splitSmPrice = smPriceNumber.Split (new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
          smPriceNumber = splitSmPrice [0];
          if (splitSmPrice.Length > 1)
            smPriceSuffix = " " + splitSmPrice [splitSmPrice.Length - 1];
        }

        float smPriceInitialFloat = 0;
        float.TryParse (smPriceNumber, out smPriceInitialFloat);
        // A failed parse leaves zero, so the child image is hidden and the text is blanked rather
        // than showing 0.
        if (smPriceInitialFloat != 0) {
          smPriceInitialFloat = smPriceInitialFloat / (100 - SyranexAPI.Instance.DiscountPercent) * 100;
          txt.text = smPriceInitialFloat + smPriceSuffix;
          img.enabled = true;
        } else {
          txt.text = string.Empty;
          img.enabled = false;
        }
        break;
      case EGrabType.DiscountBadge:
        int discount = SyranexAPI.Instance.DiscountPercent;
        if (discount > 0) {
          img.enabled = true;
          // The Text is optional for a badge; only the image is required here.
          if (txt)
          txt.text = discount + "%";
        }
        else {
          img.enabled = false;
          if (txt)
            txt.text = string.Empty;
        }
        break;
      };

	
    }

  }

}
