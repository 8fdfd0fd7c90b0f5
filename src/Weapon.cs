/*
 * A pickup that spins 50 degrees per second about its own up axis and hands out the prefab
 * assigned in weaponType through GetWeaponType.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public GameObject weaponType; // different types of weapons

    public GameObject GetWeaponType()
    {   
        return weaponType;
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
