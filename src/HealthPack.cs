/*
 * A pickup that spins 50 degrees per second about its own up axis and reports a fixed heal amount
 * of 20.
 */
using UnityEngine;

public class HealthPack : MonoBehaviour
{
    float healAmount = 20f;
    public float GetHealAmount()
    {
        return healAmount;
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
