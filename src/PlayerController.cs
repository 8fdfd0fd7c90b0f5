/*
 * Handles the player ship's input: mouse aim on the y=0 plane, thrust on the Vertical and
 * Horizontal axes with a Shift boost, autofire while the mouse is held, and pickup collection.
 * Update handles key edges: boost on and off, and starting and stopping repeated fire. FixedUpdate
 * aims at the mouse ray's hit, ramps currentBoost, pushes the Rigidbody, and either caps speed
 * while thrusting or damps it when idle. Weapon pickups replace bulletType, copy it into
 * SceneManagement so Start can restore it after a scene load, and raise weaponChanged for the UI.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject directionHelper;
    private ParticleSystem forwardThrust;
    private ParticleSystem backwardThrust;
    public GameObject rearThrustGO;
    public GameObject frontThrustGO;
    public GameObject frontThrustGO2;
    public Vector3 originalForwardScale;
    public Vector3 originalBackwardScale;

    public GameObject bulletType;

    public ParticleSystem thrusterParticles;
    

    private AudioSource thrusterSound;

    public float movementVelocity = 0.8f;
    public float maxVelocity = 8.0f;
    public float inertiaDampener = 0.97f;

    private float previousTime;

    public Texture2D cursorTexture;
    public CursorMode cursorMode = CursorMode.Auto;
    public Vector2 hotSpot = Vector2.zero;

    /// <summary>
    /// Extra impulse added to movementVelocity; it rises by 8 per second toward maxBoost while
    /// Shift is held and falls back to 0 at the same rate.
    /// </summary>
    public float currentBoost;
    public bool boostEnabled;

    public float maxBoost = 6;

    public delegate void WeaponChanged(string type);
    public static event WeaponChanged weaponChanged;


    // Use this for initialization
    void Start()
    {
        // Restores a weapon picked up before the scene was loaded, kept in the static
        // SceneManagement field.
        if(SceneManagement.bulletType != null)
        {
            bulletType = SceneManagement.bulletType;
        }
        thrusterSound = gameObject.GetComponent<AudioSource>();
        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            boostEnabled = true;
            // Raising pitch by 0.2 on press and lowering it on release keeps the sound in step
            // with the extra battery drain.
            thrusterSound.pitch += 0.2f;
            GetComponent<Player>().setExtraBatteryDrain(true);
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            thrusterSound.pitch -= 0.2f;
            boostEnabled = false;
            GetComponent<Player>().setExtraBatteryDrain(false);
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // Fires at once and then every 0.5 s until the button is released.
            InvokeRepeating("shootMissile", 0.0f, 0.5f);
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            CancelInvoke("shootMissile");
        }

    }

    void FixedUpdate()
    {
        //move ship
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        // Only colliders on the MousePointer layer within 50 units count, giving a point for the
        // ship to face.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit floorHit;
        int layerMask = LayerMask.GetMask("MousePointer");

        //aim ship
        if (Physics.Raycast(ray, out floorHit, 50, layerMask))
        {
            // y is zeroed so LookAt turns the ship only in the horizontal plane.
            Vector3 playerToMouse = new Vector3(floorHit.point.x, 0f, floorHit.point.z);
            transform.LookAt(playerToMouse);

        }

        if (boostEnabled)
        {
            if (currentBoost < maxBoost)
            {
                currentBoost += 8 * Time.deltaTime;
            }

        }
        else if (currentBoost > 0)
        {
            currentBoost -= 8 * Time.deltaTime;
            if(currentBoost < 0)
            {
                currentBoost = 0;
            }
        }

        bool isPressed = false;


        if (Input.GetAxis("Vertical") != 0)
        {
            // The impulse is the axis value times (0.8 + boost) along world forward, so movement
            // does not depend on where the ship aims.
            gameObject.GetComponent<Rigidbody>().AddForce(Input.GetAxis("Vertical") * Vector3.forward * (movementVelocity + currentBoost), ForceMode.Impulse);
            isPressed = true;
        }
        if (Input.GetAxis("Horizontal") != 0)
        {
            gameObject.GetComponent<Rigidbody>().AddForce(Input.GetAxis("Horizontal") * Vector3.right * (movementVelocity + currentBoost), ForceMode.Impulse);
            // Banks the ship by up to 15 degrees around its z axis; LookAt replaces this rotation
            // whenever the mouse ray hits.
            transform.Rotate(0, 0, Input.GetAxis("Horizontal") * -15);
            isPressed = true;
        }

        if (!isPressed)
        {

            // With no input, velocity shrinks by 3% per physics step, so 8 drops to 7.76.
            gameObject.GetComponent<Rigidbody>().velocity *= inertiaDampener;
            thrusterParticles.Stop();
            thrusterSound.Stop();

        }
        else
        {

            thrusterParticles.Play();

            // The cap applies only while thrusting and uses maxVelocity even with boost, so boost
            // raises acceleration, not top speed.
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(gameObject.GetComponent<Rigidbody>().velocity, maxVelocity);

            if (!thrusterSound.isPlaying)
            {
                thrusterSound.Play();
            }
            else
            {
                // Rewinds the thruster clip once playback passes 8 seconds.
                if (thrusterSound.time > 8.0f)
                {
                    thrusterSound.time = 0f;
                }
            }

            previousTime = Time.fixedTime;

        }
    }

    public void shootMissile()
    {
        // No shots are fired while timeScale is 0.
        if(Time.timeScale == 0)
        {
            return;
        }

        
        Vector3 dir = transform.position - directionHelper.transform.position;
        GameObject bullet;

        bullet = Instantiate(bulletType);
        // Spawned bullets are grouped under the Bullets-tagged object.
        bullet.transform.SetParent(GameObject.FindWithTag("Bullets").transform);
        if (bullet.GetComponent<Bullet>() != null)
        {
            // Position and direction must be set before StartMoving, which pushes along
            // transform.forward. SetParentAsPlayer makes the bullet hurt enemies rather than the
            // player.
            bullet.GetComponent<Bullet>().SetPosition(transform.position);
            bullet.GetComponent<Bullet>().SetDirection(Quaternion.LookRotation(transform.forward));
            bullet.GetComponent<Bullet>().SetParentAsPlayer();
            bullet.GetComponent<Bullet>().StartMoving();

        }

        
    }
    

    void OnTriggerEnter(Collider other)
    {
        // Every PickUp-tagged object is destroyed on contact, whatever component it carries.
        if (other.gameObject.tag == "PickUp")
        {

            if (other.gameObject.GetComponent<Battery>() != null)
            {

                GetComponent<Player>().ChargeBattery(other.gameObject.GetComponent<Battery>().GetBatteryAmount());

            }
            else if (other.GetComponent<HealthPack>() != null)
            {

                GetComponent<Player>().Heal(other.gameObject.GetComponent<HealthPack>().GetHealAmount());
            }
            else if (other.GetComponent<ShieldPack>() != null)
            {

                GetComponent<Player>().HealShield(other.gameObject.GetComponent<ShieldPack>().GetHealAmount());
            }
            else if (other.gameObject.GetComponent<Weapon>() != null)
            {

                bulletType = other.gameObject.GetComponent<Weapon>().GetWeaponType();
                SceneManagement.bulletType = other.gameObject.GetComponent<Weapon>().GetWeaponType();
                if (weaponChanged != null)
                {
                    // The name of this GameObject is what WeaponBar matches to choose a sprite.
                    weaponChanged.Invoke(bulletType.name);
                }

            }

            Destroy(other.gameObject);
        }
    }

    /// <summary>
    /// Signed angle in degrees from the x axis to the vector from vec1 to vec2, negative when vec2
    /// lies below vec1; (0,0) to (0,-1) gives -90.
    /// </summary>
    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }
}
