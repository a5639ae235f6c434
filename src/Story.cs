using UnityEngine;

/// <summary>
/// Shows the cursor on the story screen and loads the Tutorial scene when FinishStory is called.
/// </summary>
public class Story : MonoBehaviour
{
    private void Start()
    {
        Cursor.visible = true;
    }

    public void FinishStory()
    {
        StartCoroutine(Loading.LoadScene("Tutorial"));
    }
}
