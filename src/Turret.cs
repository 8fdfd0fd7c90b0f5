/*
 * Runs a turret that fires along its facing when the player is within bullet range and the reload
 * time has passed. It turns toward the player within 80 units and spins in place otherwise. Each
 * frame its rigidbody speed is capped and its height held at y = 0. TakeDamage destroys it once
 * health would reach zero or below.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
    public float health = 100f;
    /// <summary>
    /// This field is never assigned, so it stays 0, and the clamp in Update sets the rigidbody's
    /// velocity to zero every frame.
    /// </summary>
    float maxVelocity;
    public float rotationSpeed = 0.05f;
    /// <summary>
    /// Returned by GetSpawnRate; Spawner reads spawn rates only from EnemyClass.
    /// </summary>
    public float spawnRate = 1f;
    public float reloadTime = 1f;
    float realoadTimer;
    public GameObject bulletType;
    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        Shoot();
        AIMovement();
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(gameObject.GetComponent<Rigidbody>().velocity, maxVelocity);
        FixYPos();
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
        // As in EnemyClass, health 30 and damage 30 destroys the turret, while damage 29 leaves 1.
        if (health - damage <= 0f)
        {
            Destroy(gameObject);
        }
        else
        {
            health -= damage;

        }
    }

    private void Shoot()
    {

        // The prefab's range is read before the null check on bulletType, so bulletType must be
        // assigned for Update to run.
        if ((player.transform.position - this.transform.position).magnitude < bulletType.GetComponent<Bullet>().GetRange() && Time.time > realoadTimer)
        {
            if (bulletType != null)
            {
                Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
                t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
                t_bullet.SetPosition(this.transform.position);
                t_bullet.SetDirection(Quaternion.LookRotation(transform.forward));
                t_bullet.StartMoving();
            }
            realoadTimer = Time.time + reloadTime;
        }

    }

    void AIMovement()
    {
        float distanceFromPlayer = Vector3.Distance(player.transform.position, transform.position);

        //Rotate towards player if close enough
        if (distanceFromPlayer < 80)
        {

            // Aims along the full 3D offset to the player, closing about rotationSpeed of the
            // remaining rotation each frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(player.transform.position - this.transform.position), rotationSpeed);


        }
        //Spin in place if far enough away
        else
        {
            // This turns 5 degrees per frame rather than per second, so spin speed follows frame
            // rate; at 60 fps it is 300° per second.
            transform.Rotate(new Vector3(0, 5, 0));
        }

    }
}
