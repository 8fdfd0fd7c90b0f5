/*
 * Spawns copies of entity at this position on a fixed interval. The interval is the prefab's
 * EnemyClass spawn rate when it has that component, otherwise 5 seconds. Each copy gets a random
 * push into the +x/+z quadrant.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    float spawnTimer;
    float spawnRate = 5;

    public GameObject entity;
    // Start is called before the first frame update
    void Start()
    {
        if(entity.GetComponent<EnemyClass>() != null)
        {
            spawnRate = entity.GetComponent<EnemyClass>().GetSpawnRate();
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        Spawn();
    }

    void Spawn()
    {
        // spawnTimer starts at 0, so the first spawn happens on the first Update.
        if(spawnTimer < Time.time)
        {
            GameObject t_entity = Instantiate(entity, transform);
            t_entity.transform.position = transform.position;
            // Random.value is 0–1, so each axis of the force is between 0 and 100. The spawned
            // prefab must have a Rigidbody.
            Vector3 t_push = new Vector3(Random.value * 20, 0, Random.value * 20) * 5;
            t_entity.GetComponent<Rigidbody>().AddForce(t_push);
            t_entity.transform.rotation = Quaternion.LookRotation(t_push);
            spawnTimer = Time.time + spawnRate;
        }
        
    }

}
