using UnityEngine;

/// <summary>
/// Spawns copies of Particle around this transform: Spawn(n) at once, and, after SetSpawnInfo,
/// count copies every interval seconds until Reset. x and y are the offset from this transform, or
/// with SpawnAtRandomPos the half-range of a random offset. Reset keeps Particle.
/// </summary>
public class ParticleSpawner : MonoBehaviour
{
    public GameObject Particle;
    public bool SpawnAtRandomPos;
    public bool ParentOnSpawn;

    int spawnCount;
    float spawnInterval;
    float offsetX, offsetY;
    float timer;

    /// <summary>
    /// Called every frame by some callers, so it leaves the interval timer running.
    /// </summary>
    public void SetSpawnInfo(int count, float interval, float x, float y)
    {
        spawnCount = count;
        spawnInterval = interval;
        offsetX = x;
        offsetY = y;
    }

    public void Spawn(int count)
    {
        if (Particle == null)
            return;

        for (int i = 0; i < count; i++)
        {
            Vector3 offset = SpawnAtRandomPos
                ? new Vector3(Random.Range(-offsetX, offsetX), Random.Range(-offsetY, offsetY))
                : new Vector3(offsetX, offsetY);
            GameObject p = Instantiate(Particle, transform.position + offset, Quaternion.identity);
            if (ParentOnSpawn)
            {
                p.transform.SetParent(transform);
            }
        }
    }

    public void Reset()
    {
        spawnCount = 0;
        spawnInterval = 0;
        offsetX = offsetY = 0;
        timer = 0;
        SpawnAtRandomPos = false;
    }

    void Update()
    {
        if (spawnCount <= 0 || spawnInterval <= 0)
            return;

        timer += Time.deltaTime;
        if (timer >= spawnInterval)
        {
            timer = 0;
            Spawn(spawnCount);
        }
    }

    // Sent by a card block once it has glided into place; spawns already follow this transform.
    void ResetParticleSpawnPosition()
    {
    }
}
