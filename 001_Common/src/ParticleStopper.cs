/*
 * Destroys its own GameObject once primarySystem has stopped and no particles remain.
 */
using UnityEngine;

public class ParticleStopper : MonoBehaviour
{
    public ParticleSystem primarySystem;

    void Update() 
    {
		 if(primarySystem.isStopped && primarySystem.particleCount == 0) 
         {
			Destroy(gameObject);
         }
    }
}
