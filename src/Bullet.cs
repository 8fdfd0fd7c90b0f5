/*
 * Drives a fired projectile. StartMoving places, aims and pushes it; it then flies on the y=0
 * plane, can steer toward a nearby target, and on trigger contact damages players, enemies or
 * asteroids. isPlayer decides which side it can hurt: enemy shots hit only the Player, and player
 * shots hit only Enemy-tagged objects. Non-bouncy shots explode and destroy themselves on a valid
 * hit, while bouncy ones damage anything tagged and reverse their velocity until bounceLife runs
 * out. Every bullet also removes itself once its absolute expiry time passes.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public bool isPlayer;

    public float range = 30;
    public float damage = 20;
    public float speed = 800;
    public float lifeTime = 3.5f;

    public ParticleSystem explosion;
    /// <summary>
    /// Set by StartMoving; until then OnTriggerEnter ignores all contacts, so a bullet overlapping
    /// colliders while it is being set up does no damage.
    /// </summary>
    bool instansiationDone;


    public bool homingMissile;
    public float maxVelocity = 10;
    public float homingDist = 3f;
    /// <summary>
    /// Current homing target: for enemy shots only the player, for player shots the nearest
    /// Enemy-tagged object within homingDist.
    /// </summary>
    GameObject closestEnemy;

    public bool bouncy;
    public int bounceLife = 5;

    Transform startPosition;
    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        // Enemy bullets are silenced by disabling their AudioSource.
        if (!isPlayer)
        {
            gameObject.GetComponent<AudioSource>().enabled = false;
        }
        
    }


    private void Awake()
    {
        // Awake runs during Instantiate, so the player reference exists before StartMoving reads
        // its Rigidbody.
        player = GameObject.FindWithTag("Player");
        // Turns the duration into an absolute expiry time: spawned at Time.time 10 with the
        // default 3.5, the bullet dies after 13.5.
        lifeTime += Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (homingMissile)
        {
            HomingDrive();
        }

        

        if (Time.time > lifeTime)
        {
            ShowExplosion();
            Destroy(this.gameObject);
        }

        FixY();
    }

    void FixY()
    {
        // Pins the bullet to the y=0 gameplay plane every frame, undoing any vertical drift from
        // physics.
        if(transform.position.y != 0)
        {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }


    void Rotate()
    {
        // Faces the bullet along its travel; it runs 0.02 s after the push, so the Rigidbody
        // velocity is already nonzero.
        transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
    }

    public void SetDirection(Quaternion direction)
    {
        transform.rotation = direction;
    }
    
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void StartMoving()
    {
        
        // The forward push of speed is combined with the Player-tagged object's current Rigidbody
        // velocity, which was found in Awake.
        gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * speed + player.GetComponent<Rigidbody>().velocity);
        Invoke("Rotate", 0.02f);
        instansiationDone = true;
    }

    public float GetRange()
    {
        return range;
    }

    public void SetParentAsPlayer()
    {
        isPlayer = true;

    }


    void OnTriggerEnter(Collider other)
    {
        if (instansiationDone)
        {
            if (!bouncy)
            {
                if (!isPlayer && other.gameObject.tag == "Player")
                {
                    // Damage goes to the Player component on the cached player object, not to a
                    // component on the collider that was hit.
                    player.GetComponent<Player>().TakeDamage(damage);
                    ShowExplosion();
                    Destroy(gameObject);
                }
                else if (isPlayer && other.gameObject.tag == "Enemy")
                {
                    // Enemy-tagged objects without EnemyClass let the bullet pass through
                    // untouched.
                    if (other.gameObject.GetComponent<EnemyClass>() != null)
                    {
                        other.gameObject.GetComponent<EnemyClass>().TakeDamage(damage);

                        ShowExplosion();
                        Destroy(gameObject);
                    }
                }
                else if (other.gameObject.tag == "Obstacle")
                {
                    // Any Obstacle stops the bullet, but only objects with an Asteroid component
                    // take damage.
                    if (other.gameObject.GetComponent<Asteroid>() != null)
                    {
                        other.gameObject.GetComponent<Asteroid>().TakeDamage(damage);
                    }

                    ShowExplosion();
                    Destroy(gameObject);
                }
                else if (other.gameObject.tag == "Bullet")
                {
                    // Only bullets from the opposing side cancel each other; same-side bullets
                    // pass through.
                    if ((isPlayer && !other.gameObject.GetComponent<Bullet>().isPlayer) || (!isPlayer && other.gameObject.GetComponent<Bullet>().isPlayer))
                    {
                        ShowExplosion();
                        Destroy(other.gameObject);
                        Destroy(gameObject);
                    }
                }
            }
            else
            {
                
                // Bouncy shots ignore isPlayer when hitting, so they can damage the player and
                // enemies alike.
                if(other.gameObject.tag == "Player")
                {
                    player.GetComponent<Player>().TakeDamage(damage);
                    
                }
                else if (other.gameObject.tag == "Enemy")
                {
                    if (other.gameObject.GetComponent<EnemyClass>() != null)
                    {
                        other.gameObject.GetComponent<EnemyClass>().TakeDamage(damage);

                        
                    }
                }
                else if (other.gameObject.tag == "Obstacle")
                {
                    if (other.gameObject.GetComponent<Asteroid>() != null)
                    {
                        other.gameObject.GetComponent<Asteroid>().TakeDamage(damage);
                    }

                    
                }
                else if (other.gameObject.tag == "Bullet")
                {
                    if ((isPlayer && !other.gameObject.GetComponent<Bullet>().isPlayer) || (!isPlayer && other.gameObject.GetComponent<Bullet>().isPlayer))
                    {
                        ShowExplosion();
                        Destroy(other.gameObject);
                        
                    }
                }

                // Every contact uses up one bounce, even with an untagged collider; with the
                // default 5, the fifth contact destroys the bullet.
                bounceLife--;
                if (bounceLife <= 0)
                {
                    ShowExplosion();
                    Destroy(gameObject);
                }
                else
                {
                    
                    // A VelocityChange of -2v turns velocity v into -v, sending the bullet
                    // straight back at the same speed.
                    GetComponent<Rigidbody>().AddForce(-GetComponent<Rigidbody>().velocity * 2, ForceMode.VelocityChange);
                }
            }
        }
    }

    void ShowExplosion()
    {
        if(explosion != null)
        {
            // The effect is parented under the PickUps-tagged object and then moved to the
            // bullet's position.
            ParticleSystem boom = Instantiate(explosion, GameObject.FindGameObjectWithTag("PickUps").transform);
            boom.transform.position = gameObject.transform.position;
        }
    }

    void HomingDrive()
    {
        // Without a target, enemy shots lock onto the player once it is within homingDist of a
        // point 1.5 units ahead of the bullet; player shots search again every frame.
        if(closestEnemy == null)
        {
            if (!isPlayer)
            {
                if ((player.transform.position - transform.position - transform.forward*1.5f).magnitude < homingDist)
                {
                    closestEnemy = player;
                }
            }
            if (isPlayer)
            {
                FindClosestEnemy();
            }
        }
        else if((closestEnemy.transform.position - transform.position).magnitude <= range)
        {
            // The turn rate is deltaTime×40. The pull is 8 times the offset, and speed is clamped
            // to the remaining distance plus maxVelocity, so 4 units away with the default 10 the
            // bullet moves at most 14 units per second.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(closestEnemy.transform.position - transform.position), Time.deltaTime * 40);
            gameObject.GetComponent<Rigidbody>().AddForce((closestEnemy.transform.position - transform.position) * 8, ForceMode.Force);
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(gameObject.GetComponent<Rigidbody>().velocity, (closestEnemy.transform.position - transform.position).magnitude + maxVelocity);
        }
        
    }

    /// <summary>
    /// Picks the Enemy-tagged object nearest to a point 1.5 units ahead of the bullet, among those
    /// closer than homingDist. It stores the result in closestEnemy and returns it, or null when
    /// none qualify.
    /// </summary>
    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Enemy");
        Vector3 position = transform.position + transform.forward*1.5f;
        closestEnemy = null;
        // Starts larger than any in-range distance, so the first candidate within homingDist is
        // taken.
        float distance = 1000000f;


        foreach (GameObject go in gos)
        {   
            if ((go.transform.position - position).magnitude < distance)
            {
                if ((go.transform.position - position).magnitude < homingDist)
                {
                    distance = (go.transform.position - position).magnitude;
                    closestEnemy = go;
                }
            }
        }

        return closestEnemy;
    }
}
