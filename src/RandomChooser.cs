using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps amountToChoose randomly picked objects from the list and destroys all the others.
/// </summary>
public class RandomChooser : MonoBehaviour
{
    public List<GameObject> objects;
    public int amountToChoose = 1;

    public void Start()
    {
        for (int i = 0; i < amountToChoose; i++)
        {
            // The integer Range excludes its maximum, so any current index can be picked; each
            // removed entry is one that survives.
            objects.RemoveAt(Random.Range(0, objects.Count));
        }

        // Example: with 5 objects and amountToChoose 1, one object stays and four are destroyed.
        foreach (GameObject obj in objects)
        {
            Destroy(obj);
        }
    }
}
