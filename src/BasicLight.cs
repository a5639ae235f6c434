/*
 * Turns the required Light on or off each time Switched is called.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class BasicLight : MonoBehaviour{

	private Light light;

	protected void Start(){
		light = GetComponent<Light>();
	}

	public virtual void Switched(){
		light.enabled = !light.enabled;
	}

}
