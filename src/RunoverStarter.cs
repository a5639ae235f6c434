using UnityEngine;

/// <summary>
/// Hides a set of objects at Awake and shows them once the collider named "Pelaaja" leaves this
/// trigger, then removes itself.
/// </summary>
public class RunoverStarter : MonoBehaviour
{
    public GameObject[] objs;

    private void Awake()
    {
        // Hidden in Awake so they are already off before any Start runs.
        for (int i = 0; i < objs.Length; i++)
            objs[i].SetActive(false);
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.name == "Pelaaja")
        {
            for (int i = 0; i < objs.Length; i++)
                objs[i].SetActive(true);
            Destroy(gameObject);
        }
    }
}
