/*
 * Drives an enemy that shoots at the player and either chases it or, when isStatic is set, only
 * turns in place. Each Update fires if the player is within the bullet prefab's range and the
 * reload time has passed. For a mobile enemy it then steers, caps the rigidbody speed and pins the
 * ship to y = 0. TakeDamage removes the object once health would reach zero or below, and a boss
 * spawns its portal first.
 */
using UnityEngine;

public class EnemyClass : MonoBehaviour
{
    public float health = 100f;
    public float speed = 10f;
    public float rotationSpeed = 0.05f;
    /// <summary>
    /// Spawner reads this through GetSpawnRate as the number of seconds between spawns of this
    /// prefab.
    /// </summary>
    public float spawnRate = 1f;
    public float reloadTime = 1f;
    /// <summary>
    /// The time (Time.time) after which the next shot is allowed.
    /// </summary>
    float realoadTimer;
    public float maxVelocity = 10f;
    public GameObject bulletType;
    GameObject player;
    public bool boss;
    public GameObject portal;
    public Transform portalPos;
    public bool isStatic;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        Shoot();
        if (!isStatic)
        {
            AIMovement();
            // Velocity is capped after the steering force is applied, which keeps its magnitude at
            // or below maxVelocity while keeping its direction.
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(gameObject.GetComponent<Rigidbody>().velocity, maxVelocity);
            FixYPos();
        }
        else
        {
            Rotate();
        }

    }

    void FixYPos()
    {
        if (transform.position.y != 0)
        {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }

    public float GetSpawnRate()
    {
        return spawnRate;
    }
    public void TakeDamage(float damage)
    {
        // The lethal check runs before subtracting, so the stored health stays above zero. With
        // health 30, damage 30 destroys the enemy, while damage 29 leaves 1.
        if (health - damage <= 0f)
        {
            if(boss && portal != null && portalPos != null)
            {
               // The portal is instantiated as a child of portalPos and placed relative to that
               // transform.
               Instantiate(portal, portalPos);
            }
            Destroy(gameObject);
        } else
        {
            health -= damage;
            
        }  
    }

    private void Shoot()
    {
       
        // The prefab's Bullet range is read before the null check on bulletType, so bulletType
        // must be assigned. The reload time is stamped even when no bullet is created.
        if ((player.transform.position - this.transform.position).magnitude < bulletType.GetComponent<Bullet>().GetRange() && Time.time > realoadTimer)
        {
            if (bulletType != null)
            {
                Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
                t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
                t_bullet.SetPosition(this.transform.position);
                // Bullets take the enemy's current facing. AIMovement or Rotate turns that facing
                // toward the player, so the aim trails the rotation lerp.
                t_bullet.SetDirection(Quaternion.LookRotation(transform.forward));
                t_bullet.StartMoving();
            }
            realoadTimer = Time.time + reloadTime;
        }

    }

    void AIMovement()
    {
        float distanceFromPlayer = Vector3.Distance(player.transform.position, transform.position);
        float xDir = player.transform.position.x - transform.position.x;
        float zDir = player.transform.position.z - transform.position.z;

        //Move towards player if close enough
        if (distanceFromPlayer < 70)
        {
            // Within 70 units, the enemy only turns while inside bullet range. Between that range
            // and 70 it also pushes toward the player with a force equal to the offset vector, so
            // 50 units away gives a force of 50. Beyond 70 units it does nothing.
            if (distanceFromPlayer < bulletType.GetComponent<Bullet>().GetRange())
            {
                // Lerping by a constant rotationSpeed (0.05 by default) closes about 5% of the
                // remaining rotation each frame, so the turn rate depends on frame rate.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(xDir, 0, zDir)), rotationSpeed);
            }
            else
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(new Vector3(xDir, 0, zDir)), rotationSpeed);
                GetComponent<Rigidbody>().AddForce(player.transform.position - this.transform.position, ForceMode.Force);
            }

        }
        
    }

    void Rotate()
    {
        float distanceFromPlayer = Vector3.Distance(player.transform.position, transform.position);

        //Rotate towards player if close enough
        if (distanceFromPlayer < bulletType.GetComponent<Bullet>().GetRange())
        {
            // A static enemy aims along the full 3D offset, including any height difference,
            // unlike the flattened x/z aim used in AIMovement.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(player.transform.position - this.transform.position), rotationSpeed);

        }

    }
}
