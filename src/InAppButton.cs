/*
 * Buy button for one in-app product. Start tints the Image green if the product is already owned,
 * and the first click starts the purchase; later clicks are ignored because isClicked is only ever
 * set.
 */
using Assets.SyranexAPI.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class InAppButton : MonoBehaviour
{
    public string InappID;
    bool isClicked;
    bool isPurchased;
    
    private void CheckPurchase()
    {
        isPurchased = SyranexAPI.Instance.GetInAppProductStatus(InappID);
        gameObject.GetComponent<Image>().color = isPurchased ? Color.green : Color.white;
    }

    void Start()
    {
        CheckPurchase();
    }

    public void OnButtonClick()
    {
        if (isClicked)
            return;

        Debug.Log("Purchasing inapp: " + InappID);

        SyranexAPIBilling.Instance.PurchaseSelected(InappID);

        isClicked = true;
    }
}
