using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up that shows an unlocked achievement's name. Kept across scenes; the first instance wins.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;

    private Text nameText;
    private Animator myAnimator;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        nameText = GetComponentInChildren<Text>();
        myAnimator = GetComponent<Animator>();
        DontDestroyOnLoad(gameObject);
    }

    public void UnlockAchievement(string name)
    {
        nameText.text = name;
        myAnimator.enabled = true;
        myAnimator.SetTrigger("Show");
    }
}
