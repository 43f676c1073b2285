using UnityEngine;

/// <summary>
/// Swaps the sprite by looking up themeGroupId in the visual manager; an empty or null id leaves
/// the sprite untouched.
/// </summary>
public class Themeable : MonoBehaviour{

    protected SpriteRenderer spriteRenderer;
    public string themeGroupId;

    /// <summary>
    /// UpdateTheme runs here, so the game manager and its visual manager must already exist when
    /// this Awake fires.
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
        }
        else if(gameManager.visualManager == null)
        {
            Debug.Log("visual manager null");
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
