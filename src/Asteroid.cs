/*
 * Moves an asteroid that tumbles on its own axes while circling a pivot offset from where it
 * started, with its speed capped and its height pinned to y = 0. A large asteroid gets a random
 * scale in Start. When destroyed, a large asteroid spawns three copies of the asteroid prefab
 * flagged as smaller, which keep their assigned scale and do not split again.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    Vector3 pivotPoint;
    Vector3 rotationDir;
    float speed = 5;
    public bool smaller;
    public GameObject asteroid;
    public float health = 50f;
    float maxVelocity = 10;
    // Start is called before the first frame update
    void Start()
    {
        // The integer Random.Range returns 20–29, so the pivot sits 20–29 units away in both x and
        // z.
        pivotPoint = transform.position + new Vector3(Random.Range(20, 30), 0, Random.Range(20, 30));
        // Normalising and then scaling by Random.value gives a vector with positive components and
        // length 0–1. Rotate multiplies it by 50 each second.
        rotationDir = new Vector3(Random.Range(50, 300), Random.Range(50, 300), Random.Range(50, 300)).normalized * Random.value;
        // The integer range gives an orbit speed of 3–6 degrees per second around the pivot.
        speed = Random.Range(3, 7);
        if (!smaller)
        {
            transform.localScale = new Vector3(Random.Range(0.13f, 0.25f), Random.Range(0.13f, 0.25f), Random.Range(0.13f, 0.25f));
        } 
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();
        PivotAround();
        gameObject.GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(gameObject.GetComponent<Rigidbody>().velocity, maxVelocity);
        if (transform.position.y != 0)
        {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
    }

    void Rotate()
    {
        transform.Rotate(rotationDir * Time.deltaTime * 50);
    }

    void PivotAround()
    {
        // Orbits around the pivot about this asteroid's own up axis, so the orbit plane tilts as
        // the tumble changes that axis.
        transform.RotateAround(pivotPoint, transform.up, speed * Time.deltaTime);
    }

    public void TakeDamage(float damage)
    {
        if (health - damage <= 0f)
        {
            if (!smaller)
            {
                // Pieces go under the same parent, at this asteroid's position and rotation.
                GameObject t_astroid = Instantiate(asteroid, transform.position, transform.rotation, transform.parent);
                // smaller is set right after Instantiate, before the copy's Start runs, so Start
                // skips the large random scale and the piece never splits again.
                t_astroid.GetComponent<Asteroid>().smaller = true;
                t_astroid.transform.localScale = new Vector3(Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f));
                t_astroid = Instantiate(asteroid, transform.position, transform.rotation, transform.parent);
                t_astroid.GetComponent<Asteroid>().smaller = true;
                t_astroid.transform.localScale = new Vector3(Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f));
                t_astroid = Instantiate(asteroid, transform.position, transform.rotation, transform.parent);
                t_astroid.GetComponent<Asteroid>().smaller = true;
                t_astroid.transform.localScale = new Vector3(Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f));
            }
            Destroy(gameObject);
        }
        else
        {
            health -= damage;
        }
    }


}
