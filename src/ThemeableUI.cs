/*
 * Themes a UI Image instead of a SpriteRenderer. It looks sprites up as prefix, underscore,
 * themeGroupId; with the default prefix and id "star" the key is "ui_star".
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeableUI : Themeable
{
	private Image image;
    public string prefix = "ui";
    protected override void Awake()
    {
    	// Fetched before base.Awake because base.Awake calls UpdateTheme, and this override writes
    	// to image.
    	image = GetComponent<Image>();
        base.Awake();
        if(spriteRenderer)
        {
            spriteRenderer.enabled = false;
        }
    }

    override public void UpdateTheme()
    {
        GameManager gameManager = GameManager.Instance;
        Sprite sprite = null;
        if(themeGroupId != null && themeGroupId != string.Empty && gameManager != null && gameManager.visualManager != null)
        {
            if(prefix != null && !prefix.Equals(string.Empty))
            {
                sprite = gameManager.visualManager.GetSprite(prefix + "_" + themeGroupId);
            }
            else
            {
                sprite = gameManager.visualManager.GetSprite(themeGroupId);
            }
            // A key with no sprite yields null here, which clears the Image's sprite.
            image.sprite = sprite;
        }

    }
}
