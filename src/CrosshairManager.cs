/*
 * Manages one crosshair image through static members that other scripts call. Start stores the
 * Image and CanvasGroup and loads the normal and highlight sprites from Resources when they are
 * not already assigned. Highlight swaps the sprite, and CanInteract reports whether the highlight
 * sprite is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrosshairManager : MonoBehaviour
{
    /// <summary>
    /// Static and filled in Start, so calling the sprite methods before Start has run finds no
    /// image.
    /// </summary>
    static Image crosshairImage;
    static CanvasGroup group;

    public static Sprite NORMAL;
    public static Sprite HIGHLIGHT;

    internal static Sprite GetCrosshairSprite()
    {
        return crosshairImage.sprite;
    }

    void Start()
    {
        group = GetComponent<CanvasGroup>();
        crosshairImage = GetComponent<Image>();
        // Keeps sprites that were already assigned and loads them only on first use.
        NORMAL = NORMAL == null ? Resources.Load<Sprite>("crosshairNormal") : NORMAL;
        HIGHLIGHT = HIGHLIGHT == null ? Resources.Load<Sprite>("crosshairHighlight") : HIGHLIGHT;
    }

    public static void Highlight(bool highlight)
    {
        SetCrosshairSprite(highlight ? HIGHLIGHT : NORMAL);
    }
    
    public static void SetCrosshairSprite(Sprite sprite)
    {
        // Resets the tint to white each time the sprite changes.
        crosshairImage.color = Color.white;
        crosshairImage.sprite = sprite;
    }

    public static bool CanInteract()
    {
        // A reference comparison, so it is true only while HIGHLIGHT itself is the current sprite.
        return crosshairImage.sprite == HIGHLIGHT;
    }

    public static void Show(bool show)
    {
        // Does nothing until Start has stored the group.
        if (group)
            group.alpha = show ? 1 : 0;
    }
}
