/*
 * Loads a theme's sprites from Resources into a name-to-sprite map that Themeable objects read by
 * name. LoadTheme fills the map with fixed keys such as "background", "ui_star",
 * "shop_background", "random_item1" or "item1_shadow". GetSprite reads the map, and ApplyTheme
 * asks every registered Themeable to refresh. Awake must run before AddThemeable, since Awake
 * creates the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualManager : MonoBehaviour
{

    List<Themeable> themeableItems;
    /// <summary>
    /// Inspector-assigned list; every sprite LoadTheme loads is appended, including nulls for
    /// missing top-level files.
    /// </summary>
    public List<Sprite> allSprites;
    Dictionary<string, Sprite> nameSpriteMap = new Dictionary<string, Sprite>();

    int numBackground = 1;
    /// <summary>
    /// Counts of numbered files LoadTheme looks for: random_item1 to random_item5 and item1 to
    /// item18.
    /// </summary>
    int numRandomItems = 5;
    int numMovingItems = 18;

    void Awake()
    {
        themeableItems = new List<Themeable>();
    }

    public void AddThemeable(Themeable themeable)
    {
        themeableItems.Add(themeable);
    }

    public void ChangeColor(Color newColor)
    {

        foreach(Themeable themeable in themeableItems)
        {
        }

    }

    /// <summary>
    /// Keys are added with Dictionary.Add, which throws on an existing key, so a second LoadTheme
    /// on the same instance fails at "background".
    /// </summary>
    public void LoadTheme(string themeName)
    {
        // Paths are relative to a Resources folder and have no file extension; for example, theme
        // "Night" gives "Themes/Night/background".
        string themeFolder = "Themes/" + themeName + "/";
        //load background
        string backgroundFile = themeFolder + "background";
        string crosswalkFile = themeFolder + "crosswalk";
        string borderFile = themeFolder + "road_border";
        string roadTextureFile = themeFolder + "road_texture";
        string previewPicFile = themeFolder + "theme_preview";

        // For these five top-level files a missing sprite is only logged; null is still stored, so
        // GetSprite returns null for that key.
        Sprite sprite = Resources.Load<Sprite>(backgroundFile);
        if(!sprite){
            Debug.Log("omg null");
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add("background", sprite);

        sprite = Resources.Load<Sprite>(previewPicFile);
        if(!sprite){
            Debug.Log("omg null");
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add("theme_preview", sprite);

                sprite = Resources.Load<Sprite>(crosswalkFile);
        if(!sprite){
            Debug.Log("omg null");
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add("crosswalk", sprite);

                sprite = Resources.Load<Sprite>(borderFile);
        if(!sprite){
            Debug.Log("omg null");
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add("road_border", sprite);

        sprite = Resources.Load<Sprite>(roadTextureFile);
        if(!sprite){
            Debug.Log("omg null");
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add("road_texture", sprite);

        //load ui
        string ui = themeFolder + "UI/";
        // UI keys get the "ui_" prefix that ThemeableUI uses by default, which also keeps
        // "ui_background" apart from the top-level "background". Missing files are skipped and
        // leave no key.
        string[] uiElements = {"bar_empty", "bar_full", "best_score", "star", "background", "store", "progressbar_background", "progressbar_fillbar",
        "popup_background_blue", "popup_background_white"
        };
       foreach(string uiElement in uiElements)
       {
        string uiFile = ui + uiElement;

        sprite = Resources.Load<Sprite>(uiFile);
        if(!sprite){
            Debug.Log("omg null : " + uiElement);
            continue;
        }

        allSprites.Add(sprite);
        nameSpriteMap.Add("ui_" + uiElement, sprite);
    }

    // Shop sprites are keyed with "shop_", e.g. "shop_coins_border".
    string shop = themeFolder + "Shop/";
    string[] shopElements = {"coins_border", "price_background", "item_bigger_background", 
    "item_smaller_background", "background", "panel_background"
    };

    foreach(string shopElement in shopElements)
    {
        string fileName = shop + shopElement;

        sprite = Resources.Load<Sprite>(fileName);
        if(!sprite)
        {
            Debug.Log("omg null : " + fileName);
            continue;
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add("shop_" + shopElement, sprite);
    }

    string randomItems = themeFolder + "RandomItems/";
    string randomItemPrefix = "random_item";
    for(int i = 0; i < numRandomItems; i++)
    {
        // i starts at 0, so names run from random_item1.
        string randomItem = randomItemPrefix + (i + 1);
        string fileName = randomItems + randomItem;
        sprite = Resources.Load<Sprite>(fileName);
        if(!sprite)
        {
            Debug.Log("omg null : " + fileName);
            continue;
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add(randomItem, sprite);
    }

    string movingItems = themeFolder + "MovingItems/";
    string movingItemPrefix = "item";
    for(int i =0; i < numMovingItems; i++)
    {
        string movingItem = movingItemPrefix + (i + 1);
        string fileName = movingItems + movingItem;
        sprite = Resources.Load<Sprite>(fileName);
        if(!sprite)
        {
            Debug.Log("omg null : " + fileName);
        }
        else
        {
        allSprites.Add(sprite);
        nameSpriteMap.Add(movingItem, sprite);
    }
        // The shadow is looked up even when the main sprite is missing; for item3 it loads
        // "MovingItems/item3_shadow" and keys it "item3_shadow".
        fileName += "_shadow";
        sprite = Resources.Load<Sprite>(fileName);
        if(!sprite)
        {
            Debug.Log("omg null : " + fileName);
            continue;
        }
        allSprites.Add(sprite);
        nameSpriteMap.Add(movingItem + "_shadow", sprite);
    }
}

/// <summary>
/// Any exception from the lookup, such as an unknown key, is caught and null is returned.
/// </summary>
public Sprite GetSprite(string name)
{
    try 
    {
    return nameSpriteMap[name];
    }catch{

    }
    return null;
}

/// <summary>
/// Calls UpdateTheme on each registered Themeable in registration order, so they pick up sprites
/// after LoadTheme has filled the map.
/// </summary>
public void ApplyTheme()
{
    foreach(Themeable themeable in themeableItems)
    {
        themeable.UpdateTheme();
    }
}

}
