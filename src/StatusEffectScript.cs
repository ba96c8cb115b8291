using UnityEngine;
using System.Collections;

public class StatusEffectScript : MonoBehaviour
{
    [SerializeField]
    StatusEffect myStatusEffect;
    [SerializeField]
    GameObject DeathParticle;
	// Use this for initialization
	void Start ()
    {
	
	}
    /// <summary>
    /// After the delay, spawns five death particles at the spawner's fixed position, then destroys
    /// the effect.
    /// </summary>
    IEnumerator WaitTillDeath(float SecondsTillDeath)
    {
        yield return new WaitForSeconds(SecondsTillDeath);
        //DEATH 
        gameObject.GetComponent<ParticleSpawner>().SpawnAtRandomPos = false;
        gameObject.GetComponent<ParticleSpawner>().Particle = DeathParticle;
        gameObject.GetComponent<ParticleSpawner>().Spawn(5);
        Die();



    }
    void EndStatusEffect()
    {
        // Ends immediately: a zero delay still spawns the death particles before Die.
        StartCoroutine(WaitTillDeath(0));

    }
    //Method to destroy status effect and any assosicating objects
    void Die()
    {
        foreach(Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        Destroy(gameObject);
    }
	// Update is called once per frame
	void Update () {
	    
	}
}
