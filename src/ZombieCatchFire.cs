/*
 * Burns a zombie while its particle effect lives. Each frame, health drops by 2 per second for
 * types below 4 and by 7.5 per second for the others, killing the zombie at zero. The effect
 * object deactivates once the zombie dies or the particles have died out.
 */
using UnityEngine;
using System.Collections;

public class ZombieCatchFire : MonoBehaviour
{
    public ParticleSystem particles;
    public GameObject myGameObject;

    public Zombie myZombie;

    public bool grantPoints;

    private void OnEnable()
    {
        particles.Play();
        StartCoroutine(TakeDamage());
    }

    public void PutOut()
    {
        // Only emission stops; IsAlive stays true until the remaining particles fade, so
        // TakeDamage keeps burning until then.
        particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
    }

    private IEnumerator TakeDamage()
    {
        while (myZombie.Health > 0 && particles.IsAlive())
        {
            myZombie.health -= Time.deltaTime * (myZombie.type < 4 ? 2f : 7.5f);
            if (myZombie.type == 4)
            {
                StartCoroutine(LaterPutout());
            }
            if (myZombie.Health <= 0)
            {
                myZombie.Die(grantPoints);
                break;
            }
            yield return null;
        }
        myGameObject.SetActive(false);
    }

    private IEnumerator LaterPutout()
    {
        yield return new WaitForSeconds(10);
        if (particles.IsAlive())
        {
            PutOut();
        }
    }
}
