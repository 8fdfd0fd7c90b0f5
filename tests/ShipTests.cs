/*
 * Checks the player's ship: keyboard thrust, banking and boost, turning toward the mouse's point
 * on the floor, firing, pickups, the battery and shield bars, damage and death, and the following
 * camera. Controls adds the camera, floor and PlayerController to a ship. Engine.Hold, Release and
 * SetMouse feed input, and Step or Run advance time before the test reads velocities, facings, bar
 * anchors and flags. The expected readings fit 100 health and a 50-point shield.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShipTests : SceneTest
{
    [Fact]
    public void WAndSPushTheShipUpToMaxVelocityAndItDriftsToAStopWithNoKey()
    {
        var controller = Controls(Ship());
        var body = controller.GetComponent<Rigidbody>();
        Engine.Hold(KeyCode.W);
        Engine.Run(0.5f);
        // The cap applies in FixedUpdate, before that step's impulse.
        Assert.Equal(controller.maxVelocity + controller.movementVelocity, body.velocity.z, 3);
        Assert.True(controller.transform.position.z > 2);
        Assert.Equal(0, controller.transform.position.y);
        Assert.True(controller.thrusterParticles.isPlaying);
        Assert.True(controller.GetComponent<AudioSource>().isPlaying);

        Engine.Release(KeyCode.W);
        Engine.Step(0.02f);
        // One step with no key held multiplies the velocity once by inertiaDampener.
        Assert.Equal((controller.maxVelocity + controller.movementVelocity) * controller.inertiaDampener, body.velocity.z, 3);
        Assert.False(controller.thrusterParticles.isPlaying);
        Assert.False(controller.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ADPushSidewaysAndBankTheShip()
    {
        var controller = Controls(Ship());
        Engine.Hold(KeyCode.A);
        Engine.Run(0.1f);
        Assert.True(controller.GetComponent<Rigidbody>().velocity.x < 0);
        // up.y below 0.99 means the ship has rolled.
        Assert.True(controller.transform.up.y < 0.99f);
    }

    [Fact]
    public void LeftShiftBoostsUntilReleased()
    {
        var controller = Controls(Ship());
        Engine.Hold(KeyCode.LeftShift);
        Engine.Run(1);
        Assert.True(controller.boostEnabled);
        Assert.True(controller.currentBoost >= controller.maxBoost);
        // Boosting gives a pitch of 1.2 and an extra battery drain of 1; both go back on release.
        Assert.Equal(1.2f, controller.GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(1, controller.GetComponent<Player>().batteryExtraDrain);

        Engine.Release(KeyCode.LeftShift);
        Engine.Run(1);
        Assert.False(controller.boostEnabled);
        Assert.Equal(0, controller.currentBoost);
        Assert.Equal(1, controller.GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(0, controller.GetComponent<Player>().batteryExtraDrain);
    }

    [Fact]
    public void TheShipTurnsToWhereTheMousePointsOnTheFloorOnly()
    {
        var controller = Controls(Ship());
        // At 800 by 600 and orthographic size 5, a pixel is 10/600 of a unit. 700 is 300 pixels
        // right of centre, so the ray drops at x 5 onto the floor and the ship at the origin faces
        // +x.
        Engine.SetMouse(700, 300);
        Engine.Run(0.1f);
        Assert.Equal(1, controller.transform.forward.x, 3);

        // On layer 0 the floor is outside the MousePointer mask, so (400, 500), which would point
        // along +z, leaves the ship facing +x.
        GameObject.Find("Floor").layer = 0;
        Engine.SetMouse(400, 500);
        Engine.Run(0.1f);
        Assert.Equal(1, controller.transform.forward.x, 3);

        GameObject.Find("Floor").layer = 8;
        // From y 60 the floor's top is 60.5 away; the test expects no turn, so that lies past the
        // distance the controller casts.
        Camera.main.transform.position = new Vector3(0, 60, 0);
        Engine.Run(0.1f);
        Assert.Equal(1, controller.transform.forward.x, 3);
    }

    [Fact]
    public void Mouse0FiresEveryHalfSecondWhileHeldButNotWhilePaused()
    {
        var controller = Controls(Ship());
        Engine.SetMouse(700, 300);
        Engine.Run(0.1f);
        Engine.Hold(KeyCode.Mouse0);
        Engine.Run(1.1f);
        Engine.Release(KeyCode.Mouse0);
        Engine.Run(0.5f);
        var bullets = GameObject.FindWithTag("Bullets").transform;
        Assert.Equal(3, Count("Bullet"));
        var first = GameObject.FindWithTag("Bullet").GetComponent<Bullet>();
        Assert.True(first.isPlayer);
        Assert.Same(bullets, first.transform.parent);
        Assert.Equal(first.speed * Time.fixedDeltaTime, first.GetComponent<Rigidbody>().velocity.x, 2);

        // timeScale 0 pauses the game, and the bullet count must not grow.
        Time.timeScale = 0;
        Engine.Hold(KeyCode.Mouse0);
        Engine.Run(1);
        Assert.Equal(3, Count("Bullet"));
    }

    [Fact]
    public void PickupsChargeHealShieldAndSwapTheWeapon()
    {
        // A weapon bar of an earlier scene, gone before this one's weapon pickup.
        UnityEngine.Object.Destroy(Make("OldWeaponBar").AddComponent<WeaponBar>().gameObject);
        // One step, so the destroy above has taken effect before this scene's pickups run.
        Engine.Step(1 / 60f);
        var controller = Controls(Ship());
        var player = controller.GetComponent<Player>();
        RectTransform health = Bar<HealthBar>(), shield = Bar<ShieldBar>(), battery = Bar<BatteryBar>();
        var weaponBar = Make("WeaponBar");
        var image = weaponBar.AddComponent<Image>();
        var bar = weaponBar.AddComponent<WeaponBar>();
        bar.hammer = new Sprite { name = "Hammer" };
        var hammer = BulletPrefab("HammerMissile").gameObject;
        Make("Battery", "PickUp").AddComponent<Battery>();
        Make("Health", "PickUp").AddComponent<HealthPack>();
        Make("Shield", "PickUp").AddComponent<ShieldPack>();
        Make("Weapon", "PickUp").AddComponent<Weapon>().weaponType = hammer;
        foreach (var pickup in GameObject.FindGameObjectsWithTag("PickUp")) pickup.AddComponent<Collider>().isTrigger = true;
        // 70 damage empties the 50-point shield and takes health from 100 to 80, so the health
        // pack's full bar, the shield pack's 0.4 (20 of 50) and the full battery each show a
        // visible change.
        player.TakeDamage(70);

        Engine.Run(0.05f);
        Assert.Equal(0, Count("PickUp"));
        Assert.Equal(1, health.anchorMax.x, 3);
        Assert.Equal(0.4f, shield.anchorMax.x, 2);
        Assert.Equal(1, battery.anchorMax.x, 3);
        Assert.Same(hammer, controller.bulletType);
        Assert.Same(hammer, SceneManagement.bulletType);
        Assert.Same(bar.hammer, image.sprite);
    }

    [Fact]
    public void PickupsSpin50DegreesASecond()
    {
        var battery = Make("Battery", "PickUp", new Vector3(5, 0, 5)).AddComponent<Battery>();
        Engine.Run(1);
        // 50 degrees turned in one second: sin 50 degrees is about 0.766.
        Assert.Equal(0.766f, battery.transform.forward.x, 2);
    }

    [Fact]
    public void BatteryDrainsWhileFlyingAndShieldRegenerates()
    {
        var player = Ship();
        RectTransform battery = Bar<BatteryBar>(), shield = Bar<ShieldBar>();
        player.GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
        // The shield is at 40 of 50; reaching 43 after a second is three points regained, and the
        // battery at speed 10 loses 0.03 in that second.
        player.HealShield(-10);
        Engine.Run(1);
        Assert.Equal(0.97f, battery.anchorMax.x, 2);
        Assert.Equal(43f / 50, shield.anchorMax.x, 2);
    }

    [Fact]
    public void DamageTakesTheShieldFirstThenHealthAndFlashesTheShield()
    {
        var player = Ship();
        RectTransform health = Bar<HealthBar>(), shield = Bar<ShieldBar>();
        player.TakeDamage(1);
        // The hit flashes the shield: alpha is near 1 right away and fades to near 0 within six
        // seconds.
        Assert.True(player.rendr.material.GetColor("_Color").a > 0.9f);
        Engine.Run(6);
        Assert.True(player.rendr.material.GetColor("_Color").a < 0.01f);

        // 20 damage takes the shield from 50 to 30 (0.6) and leaves health untouched; 40 more
        // spends the last 30 of shield and 10 of health, leaving 0.9.
        player.TakeDamage(20);
        Assert.Equal(1, health.anchorMax.x, 3);
        Assert.Equal(0.6f, shield.anchorMax.x, 2);
        player.TakeDamage(40);
        Assert.Equal(0.9f, health.anchorMax.x, 3);
        Assert.Equal(0, shield.anchorMax.x, 3);
    }

    [Fact]
    public void TheDeathDialogShowsWhenTheBatteryRunsOutOrHealthAndShieldAreGone()
    {
        var player = Ship();
        player.deathDialog = Make("Death");
        player.deathDialog.SetActive(false);
        player.GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
        // At 0.03 a second, 33 seconds leave 0.01 of the battery and the 34th second empties it.
        Engine.Run(33);
        Assert.False(player.deathDialog.activeSelf);
        Engine.Run(1);
        Assert.True(player.deathDialog.activeSelf);

        var other = Ship();
        other.deathDialog = Make("Death");
        other.deathDialog.SetActive(false);
        // 149 leaves 1 of the 150 that health and shield hold together; the last point shows the
        // dialog.
        other.TakeDamage(149);
        Assert.False(other.deathDialog.activeSelf);
        other.TakeDamage(1);
        Assert.True(other.deathDialog.activeSelf);
    }

    [Fact]
    public void TheCameraStartsAboveTheShipAndClosesTheGap()
    {
        var player = Ship();
        var camera = Make("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        player.gameObject.AddComponent<CameraController>();
        Engine.Step(1 / 60f);
        Assert.Equal(10, camera.transform.position.y, 3);
        player.transform.position = new Vector3(10, 0, -5);
        Engine.Step(0.02f);
        // Each 0.02 second step closes 4% of the gap: 0.4 of 10 in x and -0.2 of -5 in z, while
        // the height stays at 10.
        Assert.Equal(0.4f, camera.transform.position.x, 3);
        Assert.Equal(-0.2f, camera.transform.position.z, 3);
        Assert.Equal(10, camera.transform.position.y, 3);
    }
}
