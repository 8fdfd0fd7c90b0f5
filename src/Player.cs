/*
 * Holds the player ship's battery, health and shield, and broadcasts each change through static
 * events that the UI bars subscribe to. Each frame, Update drains battery while the ship moves
 * faster than 3 units per second and regenerates shield while alive. Pickups and bullets call
 * ChargeBattery, Heal, HealShield and TakeDamage from outside. Damage comes off the shield first
 * and can start a coroutine that fades a shield glow on the renderer's material. An empty battery,
 * or a hit that uses up all health and shield, shows the death dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Static, so the bars can read the maxima for their fill ratios without a Player reference.
    /// </summary>
    public static float maxBattery = 100;
    public static float maxHealth = 100;
    public static float maxShield = 50;
    /// <summary>
    /// Grows by 100 times each hit's damage and decays at 20 per second in windShieldUp,
    /// controlling how long the shield glow lasts.
    /// </summary>
    float absorbedDamageByShield;

    public Renderer rendr;

    Color shaderColor;

    bool shieldIsWindingDown;
    float battery = maxBattery;
    float health = maxHealth;
    float dischargeRate = 3;
    bool alive = true;
    float shield = maxShield;
    float shieldRegRate = 3;
    public GameObject deathDialog;
    public float batteryExtraDrain;

    public delegate void HealthChanged(float health);
    public static event HealthChanged healthChanged;

    public delegate void ShieldChanged(float shield);
    public static event ShieldChanged shieldChanged;

    public delegate void BatteryChargeChanged(float battery);
    public static event BatteryChargeChanged batteryChargeChanged;

    // Use this for initialization
    void Start()
    {
        shaderColor = new Color(1, 1, 1, 0f);
        // Alpha starts at 0, so the shield glow stays invisible until damage is taken.
        rendr.material.SetColor("_Color", shaderColor);
    }

    private void Update()
    {
        DischargeBattery();
        RegenerateShield();
        
    }

    void DischargeBattery()
    {
        if(battery > 0)
        {
            if (GetComponent<Rigidbody>().velocity.magnitude > 3)
            {
                battery -= (dischargeRate + batteryExtraDrain) * Time.deltaTime;
                if (batteryChargeChanged != null)
                {
                    batteryChargeChanged.Invoke(battery);
                }
            }
            
        }

        // Checked every frame, not only while draining, so Died keeps being called on each Update
        // once the battery is empty.
        if (battery <= 0)
        {
            alive = false;
            Died();
        }
    }

    public void ChargeBattery(float charge)
    {
        // Clamps at the maximum: 90 plus 20 gives 100.
        if(battery + charge > maxBattery)
        {
            battery = maxBattery;
        }
        else
        {
            battery += charge;
        }
        
        if (batteryChargeChanged != null)
        {
            batteryChargeChanged.Invoke(battery);
        }
    }

    void RegenerateShield()
    {
        if (alive && shield < maxShield)
        {
            shield += shieldRegRate * Time.deltaTime;
            if (shieldChanged != null)
            {
                shieldChanged.Invoke(shield);
            }
        }

    }

    public void Heal(float healAmount)
    {
        if (health + healAmount > maxHealth)
        {
            health = maxHealth;
        }
        else
        {
            health += healAmount;
        }

        if (healthChanged != null)
        {
            healthChanged.Invoke(health);
        }
    }

    public void HealShield(float healAmount)
    {
        if (shield + healAmount > maxShield)
        {
            shield = maxShield;
        }
        else
        {
            shield += healAmount;
        }

        if (shieldChanged != null)
        {
            shieldChanged.Invoke(shield);
        }
    }

    public void TakeDamage(float damage)
    {
        // Health plus shield is the total buffer: with 30 health and 10 shield, any hit of 40 or
        // more kills.
        if (health +shield - damage <= 0)
        {
            health = 0;
            alive = false;
            Died();
        }
        else
        {
            // The shield absorbs first and only the overflow reaches health. With shield 10 and
            // damage 25, rest is 15, shield drops to -15 and is clamped to 0, and health loses 15.
            float rest = damage - shield;
            
            shield -= damage;
            
            if (shield <= 0)
            {
                shield = 0;
                health -= rest;
                
            }
           
        }

        if (healthChanged != null)
        {
            // Glow time is only added when something listens to healthChanged. 20 damage adds
            // 2000, which takes 100 s to decay at 20 per second.
            absorbedDamageByShield += damage * 100;
            if (!shieldIsWindingDown)
            {
                // The flag keeps a single fade coroutine running; later hits just extend
                // absorbedDamageByShield.
                StartCoroutine("windShieldUp");
            }
            
            healthChanged.Invoke(health);
        }
        if (shieldChanged != null)
        {
            shieldChanged.Invoke(shield);
        }
    }

    IEnumerator windShieldUp()
    {
        shieldIsWindingDown = true;
        while(absorbedDamageByShield > 0)
        {
            absorbedDamageByShield -= 20 * Time.deltaTime;
            // Alpha follows the remaining absorbed amount but is capped at shield/50, so a full
            // shield of 50 allows alpha 1 and an empty shield hides the glow.
            shaderColor.a = Mathf.Clamp(absorbedDamageByShield/50, 0, shield / 50);
            rendr.material.SetColor("_Color", shaderColor);
            yield return null;
        }
        shieldIsWindingDown = false;

    }

    public void setExtraBatteryDrain(bool isOn)
    {
        if (isOn)
        {
            // Boost adds 1 per second on top of the base drain of 3.
            batteryExtraDrain = 1;
        }
        else
        {
            batteryExtraDrain = 0;
        }
    }

    void Died()
    {

        if (deathDialog != null)
        {
            deathDialog.SetActive(true);
        }

    }
}
