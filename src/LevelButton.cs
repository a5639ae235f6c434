/*
 * Makes a level-select button usable only when the saved count of unlocked levels reaches its
 * level number, and switches its status image between that level's star sprite and the sprite it
 * started with.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int level;
    public Image statusImage;

    private Sprite locked;

    void Awake()
    {
        locked = statusImage.sprite;
    }

    void OnEnable()
    {
        bool unlocked = Steam.instance.levelsUnlocked >= level;
        if(unlocked)
        {
            GetComponent<Button>().interactable = true;
            // levelStars is indexed from 0 while levels count from 1, and the stored star count
            // picks the sprite: level 2 with 3 stars shows starSprites[3].
            statusImage.sprite = Menu.instance.starSprites[Steam.instance.levelStars[level - 1]];
        }
        else
        {
            GetComponent<Button>().interactable = false;
            statusImage.sprite = locked;
        }
    }
}
