/*
 * A pickup that spins 50 degrees per second about its own up axis and reports a fixed battery
 * amount of 20.
 */
using UnityEngine;

public class Battery : MonoBehaviour
{
    float batteryAmount = 20f;
    public float GetBatteryAmount()
    { 
        return batteryAmount;
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();
    }

    void Rotate()
    {
        transform.RotateAround(transform.position, transform.up, Time.deltaTime * 50);
    }

}
