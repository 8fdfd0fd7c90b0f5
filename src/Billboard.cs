using UnityEngine;

public class Billboard : MonoBehaviour
{
    GameObject camera;
    // Start is called before the first frame update
    void Start()
    {
        camera = GameObject.Find("Main Camera");
    }

    // Update is called once per frame
    void Update()
    {
        if(camera != null)
        {
            gameObject.transform.LookAt(camera.transform.position);
        }
    }
}
