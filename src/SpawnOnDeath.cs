using System.Collections.Generic;
using UnityEngine;

public class SpawnOnDeath : MonoBehaviour
{

    public List<GameObject> spawnThese;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        if (!SceneManagement.sceneChange)
        {
            foreach (GameObject go in spawnThese)
            {

                Instantiate(go, transform.position, transform.rotation);

            }
        }
    }
}
