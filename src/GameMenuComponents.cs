/*
 * Holds references to the in-level UI objects, set in the editor, and registers itself as the
 * static instance in Start, so that instance stays null until Start has run. GameMenu reads the
 * escape panels and the end score from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuComponents : MonoBehaviour
{
    public static GameMenuComponents instance;

    public GameObject targetImages;

    public GameObject killTexts;

    public GameObject endScore;
    public Animator firstStar;
    public Animator secondStar;
    public Animator thirdStar;
    public Text moralityPoints;
    public Text objectPoints;
    public Text total;

    public GameObject loseButtons;
    public GameObject victoryButtons;

    public Image fade;
    public Text fadeText;

    public GameObject escapeMenu;
    public GameObject escapeMainButtons;
    public GameObject escapeConfirmButtons;

    public Image healthVignet;

    public void Start()
    {
        instance = this;
    }
}
