/*
 * Makes the main camera trail this object. Start places the camera 10 units above it, and each
 * physics step moves the camera part of the remaining x/z gap while leaving its height unchanged.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    Transform cameraTransform;
    // Start is called before the first frame update
    void Start()
    {
        cameraTransform = Camera.main.transform;
        cameraTransform.position = transform.position + new Vector3(0f, 10.0f, 0f);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        float xDir = (this.transform.position.x - cameraTransform.position.x);
        float zDir = (this.transform.position.z - cameraTransform.position.z);
        Vector3 followPos = new Vector3(xDir, 0, zDir);
        // Each step moves 2 × fixedDeltaTime of the gap, so at a 0.02 s step the camera closes 4%
        // of the distance. It eases in and lags behind a fast ship.
        cameraTransform.position = cameraTransform.position + (followPos * Time.fixedDeltaTime * 2);
    }
}
