using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Burns for 15 seconds after each enable, then stops emitting and destroys itself once the
/// remaining particles have faded.
/// </summary>
public class Incendiary : MonoBehaviour{
    
    public ParticleSystem particles;

    private void OnEnable(){
        transform.rotation = Quaternion.identity;
        
        Invoke("DestroyIncendiary", 15);
    }

    private void DestroyIncendiary(){
        StartCoroutine(SmoothDestroy());
    }

    private IEnumerator SmoothDestroy() {
        // Stopping only the emission lets live particles finish before the object goes.
        particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
        while(particles.IsAlive()){
            yield return null;
        }
        Destroy(gameObject);
    }

}
