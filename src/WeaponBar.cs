/*
 * Swaps the weapon icon on this Image when PlayerController raises weaponChanged, subscribing in
 * Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponBar : MonoBehaviour
{
    public Sprite bullet1;
    public Sprite hammer;
    void Awake()
    {
        PlayerController.weaponChanged += ChangeWeaponImage;
    }

    void OnDestroy()
    {
        PlayerController.weaponChanged -= ChangeWeaponImage;
    }

    // Update is called once per frame
    void Update()
    {

    }


    void ChangeWeaponImage(string type)
    {
        // Matches the weapon object's name; any other name leaves the current sprite unchanged.
        if(type == "Bullet1")
        {
            GetComponent<Image>().sprite = bullet1;
        }
        else if( type == "HammerMissile")
        {
            GetComponent<Image>().sprite = hammer;
        }
    }
}
