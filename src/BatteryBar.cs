/*
 * Sizes a UI bar to the player's battery charge by listening to Player's static
 * batteryChargeChanged event while this component is enabled.
 */
using UnityEngine;

public class BatteryBar : MonoBehaviour
{
    float maxBattery;

    private void OnEnable()
    {
        Player.batteryChargeChanged += SetBatteryBar;
        maxBattery = Player.maxBattery;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    void SetBatteryBar(float battery)
    {
        // Only anchorMax.x changes, so 50 of 100 charge gives a half-width bar.
        GetComponent<RectTransform>().anchorMax = new Vector2(battery / maxBattery, 1);
    }

    private void OnDisable()
    {
        Player.batteryChargeChanged -= SetBatteryBar;
    }
}
