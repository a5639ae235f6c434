/*
 * Hides its own object on the first frame in which its AudioSource is not playing.
 */
using UnityEngine;

public class CollisionSound : MonoBehaviour{
	
	[HideInInspector]
	public AudioSource myAudioSource;
	[HideInInspector]
	public Transform myTransform;

	private void Awake(){
		myTransform = transform;
		myAudioSource = GetComponent<AudioSource>();
	}

	private void Update(){
		if(!myAudioSource.isPlaying){
			gameObject.SetActive(false);
		}
	}

}
