/*
 * Shows one shop entry and forwards clicks on its Button to StoreManager.TryBuy with the entry's
 * id. The store fills the entry in through the setters. The click listener reads storeManager and
 * itemId only when clicked, so both may be set after Awake. The lock state picks which of the two
 * panels is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ShopItemUI : MonoBehaviour
{
    private StoreManager storeManager;
    public GameObject unlockedPanel;
    public GameObject lockedPanel;

    public Image itemImage;
    public Image lockedItemImage;
    public Text priceLabel;
    private int itemId;
    private Sprite sprite;
    private Sprite lockedSprite;
    private int price;

    public Text plusPoint1, plusPoint2;


    void Awake()
    {
        // price is still 0 when Awake runs, so the label reads 0 until SetPrice is called.
        priceLabel.text = "" + price;
        Button button = GetComponent<Button>();
        if(button != null)
        {
            button.onClick.AddListener(() => {storeManager.TryBuy(itemId);});
        }
    }

    public void setItemId(int id)
    {
        itemId = id;
    }

    public void SetStoreManager(StoreManager storeManager)
    {
        this.storeManager= storeManager;
    }

    public void SetPrice(int price)
    {
        this.price = price;
        priceLabel.text = "" + price;
    }

    public void SetPlusPoint(int point)
    {
        plusPoint1.text = "" + point;
        plusPoint2.text = "" + point;
    }

    public void SetLocked(bool locked)
    {
        lockedPanel.SetActive(locked);
        unlockedPanel.SetActive(!locked);
    }

    public void SetSprite(Sprite sprite)
    {
        this.sprite = sprite;
        LoadSprite();
    }

        public void SetLockedSprite(Sprite sprite)
    {
        lockedSprite = sprite;
        LoadSprite();
    }

    /// <summary>
    /// Each sprite setter reapplies both sprites, skipping any sprite not yet set or lacking a
    /// target Image, so the setters work in either order.
    /// </summary>
    void LoadSprite()
    {
        if(sprite && itemImage)
        {
            itemImage.sprite = sprite;
        }
        if(lockedSprite && lockedItemImage)
        {
            lockedItemImage.sprite = lockedSprite;
        }
    }
}
