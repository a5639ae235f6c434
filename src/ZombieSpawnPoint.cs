/*
 * Queues zombies handed over by ZombieSpawner and releases them one at a time, 1.5 seconds apart.
 * Each one is moved to this point and activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieSpawnPoint : MonoBehaviour
{
    float nextSpawn;

    [Tooltip("3 = pienet, 4 = isot & pienet, 5 = vain boss")]
    public int size = 3;

    public Transform myTransform { get; private set; }
    public List<Zombie> awaitingZombies;
    bool iterating;
    
    void Start()
    {
        myTransform = transform;
        awaitingZombies = new List<Zombie>();
    }

    public void AddZombie(Zombie zombie)
    {
        // Pending keeps GetAvailableZombie from handing the same inactive zombie out again while
        // it waits here.
        zombie.pending = true;
        awaitingZombies.Add(zombie);
        // The flag keeps a single Iterate coroutine running; later additions join its queue.
        if (!iterating)
        {
            StartCoroutine(Iterate());
        }
    }

    IEnumerator Iterate()
    {
        iterating = true;
        while (awaitingZombies.Count > 0)
        {
            EnableZombie();
            yield return new WaitForSeconds(1.5f);
        }
        iterating = false;
    }

    void EnableZombie()
    {
        if (awaitingZombies.Count == 0)
        {
            return;
        }
        Zombie z = awaitingZombies[0];
        awaitingZombies.RemoveAt(0);

        z.myTransform.position = myTransform.position;
        z.myTransform.rotation = myTransform.rotation;
        z.pending = false;
        z.MyGameObject.SetActive(true);
    }
}
