/*
 * Sizes a UI bar to the player's shield through Player's static shieldChanged event, with
 * Player.maxShield as full width.
 */
using UnityEngine;

public class ShieldBar : MonoBehaviour
{
    float maxShield;

    private void OnEnable()
    {
        Player.shieldChanged += SetShieldBar;
        maxShield = Player.maxShield;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    void SetShieldBar(float shield)
    {
        // Shield 25 of 50 fills half the bar.
        GetComponent<RectTransform>().anchorMax = new Vector2(shield / maxShield, 1);
    }

    private void OnDisable()
    {
        Player.shieldChanged -= SetShieldBar;
    }
}
