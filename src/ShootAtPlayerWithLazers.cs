/*
 * Fires volleys of bullets from nine muzzle transforms. Update compares the player's distance with
 * the bullet prefab's range. While the player is within that range it calls InvokeRepeating once
 * for the three volley methods; beyond range it cancels them. Each volley instantiates three bullets
 * at its own muzzles and reparents them under the object tagged Bullets. It then either gives them
 * a direction from this object's facing or pushes their rigidbodies. Objects tagged Player and
 * Bullets must exist when these run.
 */
using UnityEngine;

public class ShootAtPlayerWithLazers : MonoBehaviour
{
    GameObject player;
    float realoadTimer;
    public float reloadTime = 2.0f;
    public GameObject bulletType;
    /// <summary>
    /// Set from the range test every frame. The volley methods also set it to true, but Update
    /// overwrites it on the next frame.
    /// </summary>
    bool isShooting;
    /// <summary>
    /// Indices 0–2 are used by ShootLazers1, 3–5 by ShootLazers2 and 6–8 by ShootLazers3. With
    /// fewer than nine entries, a volley throws IndexOutOfRangeException when it reaches a missing
    /// index.
    /// </summary>
    public Transform[] shootingLocations;
    // Start is called before the first frame update
    void Start()
    {
        // FindWithTag returns null when no object is tagged Player, and Update would then throw on
        // player.transform.
        player = GameObject.FindWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // The range comes from the Bullet component on the prefab, so bulletType must be assigned
        // here even though the volley methods check it for null.
        if((player.transform.position - this.transform.position).magnitude < bulletType.GetComponent<Bullet>().GetRange())
        {
            isShooting = true;
        }
        else
        {
            isShooting = false;
        }
        if (isShooting == true && !IsInvoking("ShootLazers1"))
        {
            // The first volleys come 0.5 s (ShootLazers1), 0.25 s (ShootLazers2) and 1 s
            // (ShootLazers3) after scheduling. Each then repeats once per second, so the three
            // volleys are staggered within each second.
            InvokeRepeating("ShootLazers1", .5f, 1f);
            InvokeRepeating("ShootLazers2", .25f, 1f);
            InvokeRepeating("ShootLazers3", 1f, 1f);
        }
        if(isShooting == false)
        {
            // CancelInvoke with a method name removes every pending repeat of that method on this
            // component.
            CancelInvoke("ShootLazers1");
            CancelInvoke("ShootLazers2");
            CancelInvoke("ShootLazers3");
        }
    }


    public void ShootLazers1()
    {
        isShooting = true;

        if (bulletType != null)
        {
            // The bullet is created under this transform and then moved under the Bullets object,
            // so it no longer follows this emitter's transform. Its position and direction are
            // then set through the Bullet's own setters.
            Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
            t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
            t_bullet.SetPosition(shootingLocations[0].transform.position);
            // LookRotation of this object's forward vector is its own heading. All three bullets
            // therefore get the same direction, taken from the emitter's facing rather than from
            // the player's position.
            t_bullet.SetDirection(Quaternion.LookRotation(transform.forward));
        }
        if (bulletType != null)
        {
            Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
            t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
            t_bullet.SetPosition(shootingLocations[1].position);
            t_bullet.SetDirection(Quaternion.LookRotation(transform.forward));
        }
        if (bulletType != null)
        {
            Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
            t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
            t_bullet.SetPosition(shootingLocations[2].position);
            t_bullet.SetDirection(Quaternion.LookRotation(transform.forward));
        }
    }

    public void ShootLazers2()
    {
        isShooting = true;

        if (bulletType != null)
        {
            Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
            t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
            t_bullet.SetPosition(shootingLocations[3].transform.position);
            // This side volley takes its direction from transform.right, 90° from the forward
            // direction used by ShootLazers1.
            t_bullet.SetDirection(Quaternion.LookRotation(transform.right));
        }
        if (bulletType != null)
        {
            Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
            t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
            t_bullet.SetPosition(shootingLocations[4].transform.position);
            t_bullet.SetDirection(Quaternion.LookRotation(transform.right));
        }
        if (bulletType != null)
        {
            Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
            t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
            t_bullet.SetPosition(shootingLocations[5].transform.position);
            t_bullet.SetDirection(Quaternion.LookRotation(transform.right));
        }
    }
    public void ShootLazers3()
    {
        isShooting = true;

            if (bulletType != null)
            {
                Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
                t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
                t_bullet.SetPosition(shootingLocations[6].transform.position);
                t_bullet.SetDirection(Quaternion.LookRotation(transform.forward));
                // Muzzle 6 also receives an AddForce along forward in Force mode, so the bullet
                // prefab needs a Rigidbody. Muzzles 7 and 8 get no SetDirection call, only a force
                // along +right and -right.
                t_bullet.GetComponent<Rigidbody>().AddForce(transform.forward, ForceMode.Force);
         }
            if (bulletType != null)
            {
                Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
                t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
                t_bullet.SetPosition(shootingLocations[7].transform.position);
                t_bullet.GetComponent<Rigidbody>().AddForce(transform.right, ForceMode.Force);
            }
            if (bulletType != null)
            {
                Bullet t_bullet = GameObject.Instantiate(bulletType, this.transform).GetComponent<Bullet>();
                t_bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
                t_bullet.SetPosition(shootingLocations[8].transform.position);
                t_bullet.GetComponent<Rigidbody>().AddForce(transform.right * -1f, ForceMode.Force);
            }
        
        
        
    }
}
