/*
 * Keeps a registry of every live Arcade1Object, keyed by Unity instance ID. RemoveObject both
 * unregisters an object and destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArcadeObjectPooler : MonoBehaviour {

    public static ArcadeObjectPooler instance;
    public Dictionary<int, Arcade1Object> objects;

	// Use this for initialization
	void Awake ()
    {
        instance = this;
        objects = new Dictionary<int, Arcade1Object>();
        
	}
	
    public void AddObject(Arcade1Object obj)
    {
        // Dictionary.Add throws if the same object is registered twice.
        objects.Add(obj.GetInstanceID(), obj);
    }

    public void RemoveObject(Arcade1Object obj)
    {
        objects.Remove(obj.GetInstanceID());
        // Destroys the whole GameObject, not only the component.
        Destroy(obj.gameObject);
    }
}
