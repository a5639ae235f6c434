/*
 * Runs a supply drop. Start registers the static instance, finds the drop point under the
 * helicopter child and hides the object. StartSupplying stores a prefab and shows the object,
 * Eject spawns an unparented copy at the drop point, and Finish hides it again.
 */
using UnityEngine;

public class AirStrike : MonoBehaviour{
    
    private GameObject currentBomb;
    private Transform dropSpot;
    private GameObject myGameObject;
    
    public static AirStrike instance;

    private void Start() {
        instance = this;
        myGameObject = gameObject;
        dropSpot = transform.Find("Helikopteri").Find("DropSpot");
        // Since the object hides itself here, instance is set only if the object starts out
        // active.
        myGameObject.SetActive(false);
        GetComponent<Animator>().enabled = true;

    }

    private void Eject(){
        Instantiate(currentBomb, dropSpot.position, dropSpot.rotation, null);
    }

    private void Finish(){
        myGameObject.SetActive(false);
    }

    private void OnDestroy() {
        instance = null;
    }

    internal void StartSupplying(GameObject itemPrefab) {
        currentBomb = itemPrefab;
        gameObject.SetActive(true);
    }
}
