using System.Collections.Generic;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the shop list, one entry per price, and shows each item as locked or unlocked. Buying
/// goes through GameManager, and the lock states are then refreshed.
/// </summary>
public class StoreManager : MonoBehaviour {
    public GameObject contentContainer;
    private List<ShopItemUI> shopItems;
    public GameObject tutorialPanel;
    public Button tutorialButton;
    public Button closeButton;
    public Button closeTutorialButton;
    public Text pointsText;
    public ShopItemUI shopItemPrototype;
    public List<int> itemPrices;
    public ScrollRect scrollRect;
    private GameManager gameManager;
    

    // Start is called before the first frame update
    void Start() {
        shopItems = new List<ShopItemUI>();
        gameManager = GameManager.Instance;

        // Item IDs passed to the UI are 1-based (i+1), while sprites, itemPoints and unlock checks
        // use i. For example, the first price shows "item1" and has ID 1.
        for (int i=0; i < itemPrices.Count; ++i) {
            string spriteName = "item" + (i+1);
            Sprite itemSprite = gameManager.visualManager.GetSprite(spriteName);
            Sprite itemSpriteShadow = gameManager.visualManager.GetSprite(spriteName + "_shadow");
            int itemPrice = itemPrices[i];

            ShopItemUI shopItem = Instantiate(shopItemPrototype);
            shopItem.transform.SetParent(contentContainer.transform, false);

            shopItem.setItemId(i+1);
            shopItem.SetStoreManager(this);
            shopItem.SetPrice(itemPrice);
            shopItem.SetPlusPoint(GameManager.Instance.itemPoints[i]);
            shopItem.SetSprite(itemSprite);
            shopItem.SetLockedSprite(itemSpriteShadow);
            shopItem.SetLocked(true);

            shopItems.Add(shopItem);
        }

        UpdateUnlockState();

        closeButton.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        closeTutorialButton.onClick.AddListener(() => {
            tutorialPanel.SetActive(false);
        });
        tutorialButton.onClick.AddListener(() => {
            tutorialPanel.SetActive(true);
        });
    }


    /// <summary>
    /// This also runs before Start when the object starts active, so scrollRect must be assigned. A
    /// normalized y of 1 scrolls the list to the top.
    /// </summary>
    private void OnEnable() {
        Vector2 scrollPosition = scrollRect.normalizedPosition;
        scrollPosition.y = 1.0f;
        scrollRect.normalizedPosition = scrollPosition;
    }

    private void UpdateUnlockState() {
        for (int i = 0, len = itemPrices.Count; i < len; ++i) {
            ShopItemUI shopItem = shopItems[i];
            shopItem.SetLocked(!gameManager.IsItemUnlocked(i));
        }
    }

    /// <summary>
    /// The 1-based ID is converted back to an index. An ID outside the price list, or any exception
    /// from the unlock call, is silently ignored, and the lock states are then not refreshed.
    /// </summary>
    public void TryBuy(int itemId) {
        GameManager gameManager = GameManager.Instance;
        try {
            int price = itemPrices[itemId - 1];
            gameManager.YouCanUnlockIfYouWant(itemId - 1, price);
            UpdateUnlockState();
        } catch { }
    }
}
