using UnityEngine;

/// <summary>
/// Swaps the sprite by looking up themeGroupId in the visual manager; an empty or null id leaves
/// the sprite untouched.
/// </summary>
public class Themeable : MonoBehaviour{

    protected SpriteRenderer spriteRenderer;
    public string themeGroupId;

    /// <summary>
    /// UpdateTheme runs here, so the sprite is only themed when the game manager and its visual
    /// manager already exist as this Awake fires; otherwise it is left as it is.
    /// </summary>
    protected virtual void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        UpdateTheme();
    }

    void Start()
    {
        

    }

    public virtual void UpdateTheme()
    {
        GameManager gameManager = GameManager.Instance;
        if(themeGroupId != null && themeGroupId != string.Empty)
        {
        if(gameManager == null)
        {
            Debug.Log("game manager null");
            return;
        }
        else if(gameManager.visualManager == null)
        {
            Debug.Log("visual manager null");
            return;
        }
        Sprite sprite = gameManager.visualManager.GetSprite(themeGroupId);
        // Restores the earlier size after the swap so the new sprite does not change the drawn
        // dimensions.
        Vector2 currentSize = spriteRenderer.size;
        spriteRenderer.sprite = sprite;
        spriteRenderer.size = currentSize;
        }

    }

}
