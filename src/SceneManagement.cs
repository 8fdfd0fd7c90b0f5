/*
 * Trigger that moves the player between stages while holding static state across scenes: the
 * current stage, the chosen bulletType, and a sceneChange flag. Restart resets progress to stage1
 * and clears the weapon.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SceneManagement : MonoBehaviour
{
    public static bool sceneChange;

    private static string stage = "stage1";

    public static GameObject bulletType;
    // Start is called before the first frame update

    private void Awake()
    {
        sceneChange = false;
    }
    void Start()
    {
        sceneChange = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Raised around the load request; SpawnOnDeath reads it to decide whether to spawn.
            sceneChange = true;

            if(stage == "stage1")
            {
                stage = "stage2";
                SceneManager.LoadScene("Stage2");
            }
            else if(stage == "stage2")
            {
                // From stage2 the stage string is not advanced, so later triggers keep loading
                // Stage3.
                SceneManager.LoadScene("Stage3");
            }
            sceneChange = false;
        }
    }

    public static void Restart()
    {
        stage = "stage1";
        bulletType = null;
    }
}
