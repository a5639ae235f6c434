/*
 * Pools GameObjects made from a collision-sound prefab so that short sounds can be played without
 * creating a new object each time. Start makes amountReserved inactive copies. PlaySound takes the
 * first inactive copy, sets its clip, a random pitch and its position, and activates it. When
 * every copy is active, the pool grows by one if allowGrowth is set, and otherwise the sound is
 * skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionSoundManager : MonoBehaviour
{
    public static CollisionSoundManager instance;
    public GameObject collisionSoundPrefab;
    public int amountReserved;
    public bool allowGrowth;
    List<CollisionSound> collisionSounds;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Built in Start, so PlaySound called before Start has run has no list to use.
        collisionSounds = new List<CollisionSound>(amountReserved);

        for (int i = 0; i < amountReserved; i++)
        {
            CollisionSound sound = Instantiate(collisionSoundPrefab, transform).GetComponent<CollisionSound>();
            sound.gameObject.SetActive(false);
            collisionSounds.Add(sound);
        }
    }

    public void PlaySound(AudioClip soundClip, Vector3 position)
    {
        CollisionSound availableSound = GetAvailableAudioSource();

        if (availableSound != null)
        {
            availableSound.myAudioSource.clip = soundClip;
            // A random pitch from 0.8 to 1.2 keeps repeated hits from sounding identical.
            availableSound.myAudioSource.pitch = Random.Range(0.8f, 1.2f);
            availableSound.myTransform.position = position;
            availableSound.gameObject.SetActive(true);
        }
    }

    internal CollisionSound GetAvailableAudioSource()
    {
        // A linear scan, so the first inactive entry in creation order is reused.
        foreach (CollisionSound sound in collisionSounds)
            if (!sound.gameObject.activeInHierarchy)
                return sound;

        if (allowGrowth)
        {
            CollisionSound newAudioSource = Instantiate(collisionSoundPrefab, transform).GetComponent<CollisionSound>();
            // Inactive like the reserved ones, so activating it in PlaySound starts the clip.
            newAudioSource.gameObject.SetActive(false);
            collisionSounds.Add(newAudioSource);
            return newAudioSource;
        }

        // Returning null makes PlaySound drop the sound without an error.
        return null;
    }
}
