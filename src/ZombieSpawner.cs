/*
 * Runs wave spawning from a pool of zombies. Start pre-instantiates a reserve per type and sets
 * the wave-1 counts. OnStartWave computes a wave's counts, shows one target per zombie and enables
 * the first one. Each EnableZombie call picks a random type with zombies left, queues a pooled
 * zombie at a suitable spawn point and raises ZombiesEnabled. The setter calls EnableZombie again
 * while the count is below enabledSimultaneously, so zombies keep arriving until that cap is met
 * or the counts run out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZombieSpawner : MonoBehaviour
{
    public static ZombieSpawner instance;

    private enum ZombieIndex
    {
        SLOW, NORMAL, FAST, BIGGER, BOSS
    }

    public Transform zombieParent;
    public ZombieSpawnPoint[] spawnPoints;
    public GameObject[] zombiePrefabs;
    public Material[] smallZombieMaterials;
    public Material[] biggerZombieMaterials;

    int zombiesEnabled;
    List<Zombie> reservedZombies;
    /// <summary>
    /// Reserve sizes per type index: five each of types 1 to 3, two of type 4 and none of type 5.
    /// Start counts these down to zero.
    /// </summary>
    int[] reservedAmounts = new int[5] { 5, 5, 5, 2, 0};
    List<int> awaitingZombieTypes;
    int[] zombiesLeftToSpawnThisWave;

    /// <summary>
    /// Cap on zombies counted as enabled at once; CalculateZombieAmountsForWave raises it in some
    /// waves.
    /// </summary>
    int enabledSimultaneously = 5;

    public int ZombiesEnabled
    {
        get
        {
            return zombiesEnabled;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }
            zombiesEnabled = value;
            // Any value below the cap, including after a death's decrement, triggers another spawn
            // attempt. That attempt raises the count again, repeating until the cap is met or no
            // type has zombies left.
            if (value < enabledSimultaneously)
            {
                EnableZombie();
            }
        }
    }

    void Start()
    {
        awaitingZombieTypes = new List<int>();

        instance = this;

        // Zombies left to spawn
        zombiesLeftToSpawnThisWave = new int[5] { 1, 1, 0, 0, 0};
        // A copy, so spawning wave 1 does not empty the counts that wave 2 builds on.
        previous = (int[])zombiesLeftToSpawnThisWave.Clone();

        // Append reserved zombies into a list
        reservedZombies = new List<Zombie>();
        for (int i = 0; i < reservedAmounts.Length; i++)
        {
            while (reservedAmounts[i] > 0)
            {
                Zombie z = Instantiate(zombiePrefabs[i], zombieParent).GetComponent<Zombie>();
                z.type = i + 1;
                z.Initialize();
                reservedZombies.Add(z);
                reservedAmounts[i]--;
            }
        }
    }

    public void EnableZombie()
    {
        // Create a list of applicable zombies
        for (int i = 0; i < zombiesLeftToSpawnThisWave.Length; i++)
        {
            if (zombiesLeftToSpawnThisWave[i] > 0)
            {
                awaitingZombieTypes.Add(i +1);
            }
        }

        // Get a random zombie from the list created above
        if (awaitingZombieTypes.Count > 0)
        {
            int chosenType = awaitingZombieTypes[UnityEngine.Random.Range(0, awaitingZombieTypes.Count)];
            Zombie z = GetAvailableZombie(chosenType);
            // Types 1 to 3 need a spawn point of size at least 3, type 4 needs at least 4, and the
            // boss needs at least 5.
            ZombieSpawnPoint sp = RandomSpawnPoint(Mathf.Max(3, chosenType));
            sp.AddZombie(z);
            // Material
            if (z.type < 5)
            {
                // Type 4 gets a bigger-zombie material and types 1 to 3 get a small one; the boss
                // keeps its own.
                z.MyRenderer.material = z.type == 4 ? biggerZombieMaterials[UnityEngine.Random.Range(0, biggerZombieMaterials.Length)] : smallZombieMaterials[UnityEngine.Random.Range(0, smallZombieMaterials.Length)];
            }

            // Update awaitingZombieTypes and the amount of zombies enabled
            zombiesLeftToSpawnThisWave[chosenType - 1]--;
            awaitingZombieTypes.Clear();
            ZombiesEnabled++;
        }
    }

    public Zombie GetAvailableZombie(int type)
    {
        foreach (Zombie z in reservedZombies)
        {
            // A zombie is free when it has the right type, is not queued at a spawn point and is
            // inactive. Otherwise a new one is instantiated and added to the pool.
            if (z.type == type && !z.pending && !z.MyGameObject.activeInHierarchy)
            {
                return z;
            }
        }
        Zombie newZombie = Instantiate(zombiePrefabs[type - 1], zombieParent).GetComponent<Zombie>();
        newZombie.type = type;
        newZombie.Initialize();
        reservedZombies.Add(newZombie);
        return newZombie;
    }

    ZombieSpawnPoint RandomSpawnPoint(int size)
    {
        ZombieSpawnPoint[] applicableSpawnPoints = Array.FindAll(spawnPoints, p => p.size >= size);
        return applicableSpawnPoints[UnityEngine.Random.Range(0, applicableSpawnPoints.Length)];
    }

    int[] previous;
    /// <summary>
    /// Wave 1, multiples of 20 and wave 5 leave previous untouched, so they do not feed later
    /// growth. Example: from {1,1,0,0,0}, wave 2 gives {2,2,1,0,0} and raises the cap to 6, and
    /// wave 3 gives {2,3,1,0,0}.
    /// </summary>
    public void CalculateZombieAmountsForWave(int wave)
    {
        //                                  Hitaat Normaalit Nopeat Isot
        if (wave == 1)
        {
            return;
        }
        if (wave % 20 == 0)
        {
            if (wave == 20)
            {
                zombiesLeftToSpawnThisWave = new int[5] { 0, 0, 0, 0, 1 }; // Boss
            }
            else
            {
                // From wave 40 on, the boss wave also brings a third of the last stored counts,
                // rounded down by integer division.
                zombiesLeftToSpawnThisWave = new int[5] { previous[0] / 3, previous[1] / 3, previous[2] / 3, previous[3] / 3, 1}; // Boss
            }
        }
        else if (wave == 5)
        {
            zombiesLeftToSpawnThisWave = new int[5] { 0, 0, 0, 1, 0 };
        }
        else if (wave > 20)
        {
            zombiesLeftToSpawnThisWave = new int[5] { 0, previous[1] + (wave % 3 == 0 ? 1 : 0), previous[2] + (wave % 2 == 0 ? 2 : 1), previous[3] + (wave % 3 == 0 ? 1 : 0), 0 };
            previous = (int[])zombiesLeftToSpawnThisWave.Clone();
        }
        else if (wave >= 10)
        {
            zombiesLeftToSpawnThisWave = new int[5] { previous[0] + (wave % 4 == 0 ? 1 : 0), previous[1] + 1, previous[2] + 1, previous[3] + (wave % 5 == 0 ? 1 : 0), 0 };
            previous = (int[])zombiesLeftToSpawnThisWave.Clone();

            enabledSimultaneously++;
        }
        else
        {
            // wave % 1 is always 0, so normal zombies grow by one every wave here. Bigger zombies
            // are set outright rather than added to previous: 1 from wave 6, and 2 on wave 9.
            zombiesLeftToSpawnThisWave = new int[5] { previous[0] + (wave % 2 == 0 ? 1 : 0), previous[1] + (wave % 1 == 0 ? 1 : 0), previous[2] + (wave % 2 == 0 ? 1 : 0), wave == 9 ? 2 : wave > 5 ? 1 : 0, 0 };
            previous = (int[])zombiesLeftToSpawnThisWave.Clone();

            enabledSimultaneously += wave % 2 == 0 ? 1 : 0;
        }
    }

    // CALL EVERY WAVE START
    public void OnStartWave(int wave)
    {
        CalculateZombieAmountsForWave(wave);

        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < zombiesLeftToSpawnThisWave[i]; j++)
            {
                // Types 1 to 3 share target kind 0, type 4 uses kind 1 and the boss kind 2.
                ZombieTargetManager.instance.ShowNewWaveTarget(Mathf.Max(0, i - 2));
            }
        }
        ZombieTargetManager.instance.Rearrange();

        EnableZombie();
    }
}
