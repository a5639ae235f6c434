using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an animated creature's sound loop. After startAfterSeconds, it enables the Animator and
/// plays primaryAudio at a random pitch. It then alternates between a primaryTime wait and a
/// secondaryTime gap, replaying the clip at the start of each primary phase.
/// </summary>
public class EntitySounds : MonoBehaviour{
	public float startAfterSeconds;
	[Space]
	public float pitch;
	public float deviation;
	[Space]
	public AudioClip primaryAudio;
	public float primaryTime;
	[Space]
	public float secondaryTime;
	[Space]
	private Animator myAnimator;
	private AudioSource myAudioSource;

	private void Start(){
		myAnimator = GetComponent<Animator>();
		myAudioSource = GetComponent<AudioSource>();
		StartCoroutine(EnableAnimator());
	}

	private IEnumerator EnableAnimator(){
		yield return new WaitForSeconds(startAfterSeconds);
		myAnimator.enabled = true;
		if(primaryAudio != null){
			myAudioSource.clip = primaryAudio;
			// With pitch 1 and deviation 0.1, each play picks a pitch from 0.9 to 1.1.
			myAudioSource.pitch = Random.Range(pitch - deviation, pitch + deviation);
			myAudioSource.Play();
		}
		Invoke("SwitchToSecondary", primaryTime);
	}

	private void SwitchToPrimary(){
		// A disabled AudioSource ends the Invoke chain, since no further switch is scheduled.
		if(!myAudioSource.enabled){
			return;
		}
		Invoke("SwitchToSecondary", primaryTime);
		if(primaryAudio != null){
			myAudioSource.clip = primaryAudio;
			myAudioSource.pitch = Random.Range(pitch - deviation, pitch + deviation);
			myAudioSource.Play();
		}
	}

	private void SwitchToSecondary(){
		if(!myAudioSource.enabled){
			return;
		}
		// The secondary phase plays nothing itself and only schedules the next primary phase.
		Invoke("SwitchToPrimary", secondaryTime);
	}
}
