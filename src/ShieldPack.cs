/*
 * A shield pickup that spins 50 degrees per second in place and reports 20 through GetHealAmount,
 * the same getter name HealthPack uses.
 */
using UnityEngine;

public class ShieldPack : MonoBehaviour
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
