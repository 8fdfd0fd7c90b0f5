using UnityEngine;
using Xunit;

public class BulletTests : SceneTest
{
    /// <summary>
    /// isStatic keeps the enemy where it is made, so a bullet fired at its position still overlaps
    /// it on the first physics step.
    /// </summary>
    static EnemyClass Enemy(Vector3 at, Bullet bullet)
    {
        var enemy = Make("Enemy", "Enemy", at);
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<Collider>();
        var e = enemy.AddComponent<EnemyClass>();
        e.bulletType = bullet.gameObject;
        e.isStatic = true;
        return e;
    }

    [Fact]
    public void BulletsDamageWhatTheyHitExplodeUnderPickUpsAndGo()
    {
        var player = Ship();
        var shield = Bar<ShieldBar>();
        var prefab = BulletPrefab();
        var enemy = Enemy(new Vector3(100, 0, 0), prefab);
        var rock = Make("Rock", "Obstacle", new Vector3(0, 0, 100));
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<Collider>();
        var asteroid = rock.AddComponent<Asteroid>();
        asteroid.smaller = true;
        Engine.Step(1 / 60f);
        // Each bullet starts on its target: the enemy one on the ship, the player one on the
        // enemy, and another enemy one on the rock.
        var hits = new[]
        {
            Fire(prefab, player.transform.position, false, Vector3.forward),
            Fire(prefab, enemy.transform.position, true, Vector3.forward),
            Fire(prefab, rock.transform.position, false, Vector3.forward)
        };
        Engine.Run(0.05f);
        // 0.6 matches a 20-point hit on the 50-point shield, the same reading TakeDamage(20) gives
        // in ShipTests.
        Assert.Equal(0.6f, shield.anchorMax.x, 2);
        Assert.Equal(80, enemy.health);
        Assert.Equal(30, asteroid.health);
        // Destroyed objects compare equal to null, so each bullet died on its hit.
        Assert.All(hits, h => Assert.True(h == null));
        Assert.Equal(3, Count("Explosion"));
        Assert.Same(GameObject.FindWithTag("PickUps").transform, GameObject.FindWithTag("Explosion").transform.parent);
    }

    [Fact]
    public void BulletsPassTheirOwnSideAndDestroyOppositeBullets()
    {
        var player = Ship();
        var shield = Bar<ShieldBar>();
        var prefab = BulletPrefab();
        var own = Fire(prefab, player.transform.position, true, Vector3.forward);
        var mine = Fire(prefab, new Vector3(50, 0, 50), true, Vector3.forward);
        var mineToo = Fire(prefab, new Vector3(50, 0, 50), true, Vector3.forward);
        var theirs = Fire(prefab, new Vector3(-50, 0, 50), false, Vector3.forward);
        var opposite = Fire(prefab, new Vector3(-50, 0, 50), true, Vector3.forward);
        Engine.Run(0.05f);
        Assert.True(own && mine && mineToo);
        // Bar starts anchorMax.x at 0, so 0 here means the shield bar was never updated: the
        // player's own bullet did no damage.
        Assert.Equal(0, shield.anchorMax.x);
        Assert.False(theirs || opposite);
    }

    [Fact]
    public void BulletsExplodePastTheirLifeTimeAndStayAtZeroHeight()
    {
        Ship(new Vector3(0, 0, -100));
        var bullet = Fire(BulletPrefab(), new Vector3(0, 2, 0), true, Vector3.forward);
        Engine.Step(1 / 60f);
        Assert.Equal(0, bullet.transform.position.y);
        // Alive after 1/60 plus 3.4 seconds and gone 0.2 seconds later, so the lifetime ends in
        // that window and leaves one explosion.
        Engine.Run(3.4f);
        Assert.True(bullet);
        Engine.Run(0.2f);
        Assert.False(bullet);
        Assert.Equal(1, Count("Explosion"));
    }

    [Fact]
    public void BouncyBulletsDamageWithoutDyingUntilBounceLifeRunsOut()
    {
        var player = Ship();
        var shield = Bar<ShieldBar>();
        var prefab = BulletPrefab();
        prefab.bouncy = true;
        prefab.bounceLife = 2;
        var enemy = Enemy(new Vector3(100, 0, 0), prefab);
        var bullet = Fire(prefab, player.transform.position, false, Vector3.forward);
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Assert.True(bullet);
        Assert.Equal(0.6f, shield.anchorMax.x, 2);
        // -16 along z: the hit on the ship reversed the bullet instead of destroying it.
        Assert.Equal(-16, bullet.GetComponent<Rigidbody>().velocity.z, 2);

        // Placed on the enemy directly; with bounceLife 2 this second hit both damages the enemy
        // and ends the bullet.
        bullet.transform.position = enemy.transform.position;
        Engine.Step(0.02f);
        Assert.Equal(80, enemy.health);
        Assert.False(bullet);
    }

    [Fact]
    public void PlayerMissilesSteerToTheNearestEnemyAhead()
    {
        Ship(new Vector3(0, 0, -100));
        var prefab = BulletPrefab("HammerMissile");
        prefab.homingMissile = true;
        // Both enemies are 2.5 from the missile; this one lies 37 degrees off straight ahead,
        // against 53 for the other.
        var near = Enemy(new Vector3(1.5f, 0, 2), prefab);
        Enemy(new Vector3(-2, 0, 1.5f), prefab);
        var missile = Fire(prefab, Vector3.zero, true, Vector3.forward);
        Engine.Run(0.05f);
        Assert.True(missile.transform.forward.x > 0.3f);
        Assert.True(missile.GetComponent<Rigidbody>().velocity.x > 0);
    }

    [Fact]
    public void EnemyMissilesSteerToThePlayerOnlyWithinHomingDistAhead()
    {
        var player = Ship(new Vector3(2, 0, 3), solid: false);
        var prefab = BulletPrefab("HammerMissile");
        prefab.homingMissile = true;
        var missile = Fire(prefab, Vector3.zero, false, Vector3.forward);
        // The missile at the origin has the ship ahead of it at (2, 0, 3); the one at z 20 has the
        // ship behind it, so only the first is expected to turn.
        var straight = Fire(prefab, new Vector3(0, 0, 20), false, Vector3.forward);
        Engine.Run(0.05f);
        Assert.True(missile.transform.forward.x > 0.3f);
        Assert.Equal(0, straight.transform.forward.x, 3);
    }
}
