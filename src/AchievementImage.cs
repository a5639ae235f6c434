using UnityEngine;
using UnityEngine.UI;

public class AchievementImage : MonoBehaviour
{
    public int ID;

    Image image;
    Color locked;

    void Awake()
    {
        image = GetComponent<Image>();
        // The colour set in the editor is kept as the locked colour before anything changes it.
        locked = image.color;
    }

    void OnEnable()
    {
        // Unlocked achievements show white; locked ones keep the editor colour.
        image.color = Steam.instance.IsAchievementUnlocked(ID) ? Color.white : locked;
    }
}
