/*
 * Sizes a UI bar to the player's health, subscribing to Player's static healthChanged event when
 * enabled and unsubscribing when disabled.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    float maxHealth;

    private void OnEnable()
    {
        Player.healthChanged += SetHealthBar;
        maxHealth = Player.maxHealth;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void SetHealthBar(float health)
    {
        // Health 25 of 100 sets anchorMax.x to 0.25, a quarter-width bar.
        GetComponent<RectTransform>().anchorMax = new Vector2(health / maxHealth, 1);
    }

    private void OnDisable()
    {
        Player.healthChanged -= SetHealthBar;
    }
}
