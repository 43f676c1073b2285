/*
 * A shop product button that shows its amount, and whose BuyProduct call connects clicks to a
 * callback that receives productID.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class IAPProduct : MonoBehaviour {
    public Button button;
    public Text priceText;
    public string productID;
    public int amount = 0; // how much of the product do we get 
    public ProductType productType = ProductType.Consumable;


    private void Awake() {
        // This looks for a child at the path DiamondImage/ProductAmount. If it is missing, no
        // amount is shown and no error occurs.
        Transform amountT = transform.Find("DiamondImage/ProductAmount");
        if (amountT != null) {
            amountT.GetComponent<Text>().text = amount.ToString();
        }
    }

    /// <summary>
    /// Each call adds one more listener, so calling it twice runs the callback twice per click.
    /// </summary>
    public void BuyProduct(Action<string> callback) {
        button.onClick.AddListener(() => {
            callback(productID);
        });
    }

    public void SetPrices(string price) {
    }

    public Font GetFont() {
        return null;
    }
}
