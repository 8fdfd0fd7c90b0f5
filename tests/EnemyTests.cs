using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
    static GameObject Body(string name, string tag, Vector3 at = default)
    {
        var body = Make(name, tag, at);
        body.AddComponent<Rigidbody>();
        body.AddComponent<Collider>();
        return body;
    }

    static EnemyClass Enemy(Vector3 at, bool isStatic = false)
    {
        var enemy = Body("Enemy", "Enemy", at).AddComponent<EnemyClass>();
        enemy.bulletType = BulletPrefab().gameObject;
        enemy.isStatic = isStatic;
        return enemy;
    }

    [Fact]
    public void EnemiesFireAtReloadTimeAndTurnWhileThePlayerIsInRange()
    {
        // The player 20 away is within bullet range, so the enemy is expected to stay put while it
        // fires and turns from +x toward +z.
        Ship(new Vector3(0, 0, 20), solid: false);
        var enemy = Enemy(Vector3.zero);
        enemy.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Engine.Run(2.1f);
        Assert.Equal(3, Count("Bullet"));
        Assert.False(GameObject.FindWithTag("Bullet").GetComponent<Bullet>().isPlayer);
        Assert.True(enemy.transform.forward.z > 0.9f);
        Assert.Equal(0, enemy.GetComponent<Rigidbody>().velocity.magnitude);
    }

    [Fact]
    public void EnemiesChaseBetweenBulletRangeAnd70AndStaticOnesOnlyTurn()
    {
        // Distances to the ship at z 50: the chaser is 50 away, past bullet range but within 70;
        // the turret is about 20.6 away, close enough to fire; the idle one is 80 away, beyond 70.
        Ship(new Vector3(0, 0, 50), solid: false);
        var chaser = Enemy(Vector3.zero);
        var turret = Enemy(new Vector3(5, 0, 30), true);
        var idle = Enemy(new Vector3(0, 0, -30));
        Engine.Run(1);
        Assert.Equal(1, Count("Bullet"));
        Assert.True(chaser.GetComponent<Rigidbody>().velocity.z > 0);
        Assert.Equal(chaser.maxVelocity, chaser.GetComponent<Rigidbody>().velocity.magnitude, 0);
        Assert.Equal(new Vector3(5, 0, 30).ToString(), turret.transform.position.ToString());
        Assert.True(turret.transform.forward.x < 0);
        Assert.Equal(0, idle.GetComponent<Rigidbody>().velocity.magnitude);
        Assert.Equal(1, idle.transform.forward.z, 3);
    }

    [Fact]
    public void EnemiesGoAtZeroHealthAndABossLeavesItsPortal()
    {
        Ship(new Vector3(0, 0, 200), solid: false);
        var enemy = Enemy(Vector3.zero);
        // 29 of 30 leaves 1, so the next single point of damage kills it.
        enemy.health = 30;
        enemy.TakeDamage(29);
        Engine.Step(1 / 60f);
        Assert.Equal(1, enemy.health);
        var boss = Enemy(new Vector3(10, 0, 0));
        boss.boss = true;
        boss.portal = Engine.Prefab("Portal");
        boss.portal.tag = "Portal";
        // The portal is expected as a child of portalPos, at its z of 50.
        boss.portalPos = Make("PortalPos", at: new Vector3(0, 0, 50)).transform;
        enemy.TakeDamage(1);
        boss.TakeDamage(100);
        Engine.Step(1 / 60f);
        Assert.False(enemy);
        Assert.False(boss);
        Assert.Same(boss.portalPos, GameObject.FindWithTag("Portal").transform.parent);
        Assert.Equal(50, GameObject.FindWithTag("Portal").transform.position.z);
    }

    [Fact]
    public void TurretsFireInRangeTurnWithin80AndSpinBeyond()
    {
        var player = Ship(new Vector3(0, 0, 20), solid: false);
        var turret = Body("Turret", "Enemy").AddComponent<Turret>();
        turret.bulletType = BulletPrefab().gameObject;
        turret.transform.rotation = Quaternion.LookRotation(Vector3.right);
        Engine.Run(1.1f);
        Assert.Equal(2, Count("Bullet"));
        Assert.True(turret.transform.forward.z > 0.9f);

        // At 100 away the player is past 80, so the turret spins instead of aiming, turning
        // exactly 5 degrees about y in one 1/60 second step.
        player.transform.position = new Vector3(0, 0, 100);
        Vector3 before = turret.transform.forward;
        Engine.Step(1 / 60f);
        Assert.True(Vector3.Distance(Quaternion.Euler(0, 5, 0) * before, turret.transform.forward) < 1e-3f);
        turret.TakeDamage(100);
        Engine.Step(1 / 60f);
        Assert.False(turret);
    }

    [Fact]
    public void LaserVolleysAreScheduledOnceWhileThePlayerIsWithinRangeAndCancelledBeyond()
    {
        var player = Ship(new Vector3(0, 0, 10), solid: false);
        var emitter = Make("Lasers", "Enemy");
        var lasers = emitter.AddComponent<ShootAtPlayerWithLazers>();
        lasers.bulletType = BulletPrefab().gameObject;
        // Nine muzzles parented to the emitter at x = 0 to 8. Bullets move after they spawn, so
        // the checks below use ranges of x rather than exact muzzles.
        lasers.shootingLocations = new Transform[9];
        for (int i = 0; i < 9; i++)
        {
            lasers.shootingLocations[i] = Make("Muzzle", at: new Vector3(i, 0, 0)).transform;
            lasers.shootingLocations[i].SetParent(emitter.transform);
        }
        Engine.Run(0.3f);
        var volley = GameObject.FindGameObjectsWithTag("Bullet");
        Assert.NotEmpty(volley);
        Assert.All(volley, b => Assert.InRange(b.transform.position.x, 3, 5));
        Assert.All(volley, b => Assert.Equal(1, b.transform.forward.x, 3));

        Engine.Run(0.8f);
        var bullets = GameObject.FindGameObjectsWithTag("Bullet");
        // A bullet from the muzzle at x 0, shot along +z toward the player straight ahead of it,
        // keeps x exactly 0.
        Assert.Contains(bullets, b => b.transform.position.x == 0 && b.transform.forward.z > 0.999f);
        Assert.Contains(bullets, b => b.transform.position.x > 6.5f && b.transform.position.x < 7.5f && b.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.Contains(bullets, b => b.transform.position.x > 7.5f && b.GetComponent<Rigidbody>().velocity.x < 0);
        Assert.Equal(9, bullets.Length);

        // Moved 100 away, out of range. After one step the count must stay fixed for a whole
        // second, so any volleys already scheduled must be cancelled.
        player.transform.position = new Vector3(0, 0, 100);
        Engine.Step(1 / 60f);
        int count = Count("Bullet");
        Engine.Run(1);
        Assert.Equal(count, Count("Bullet"));
    }

    [Fact]
    public void SpawnersCopyTheirEntityEverySpawnRateSecondsWithAPush()
    {
        Ship(new Vector3(0, 0, 200), solid: false);
        var drone = Engine.Prefab("Drone");
        drone.tag = "Enemy";
        drone.AddComponent<Rigidbody>();
        var enemy = drone.AddComponent<EnemyClass>();
        enemy.bulletType = BulletPrefab().gameObject;
        // The only interval set is spawnRate 2 on the drone's EnemyClass; five seconds of running
        // are expected to give three drones.
        enemy.spawnRate = 2;
        enemy.isStatic = true;
        Make("Spawner", at: new Vector3(10, 0, 10)).AddComponent<Spawner>().entity = drone;
        Engine.Run(5);
        var drones = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.Equal(3, drones.Length);
        // Spawned from (10, 0, 10), each drone is expected to carry a push toward +x and +z and,
        // being static, to stay within 10 of that point.
        Assert.All(drones, d => Assert.True(d.GetComponent<Rigidbody>().velocity.x > 0 && d.GetComponent<Rigidbody>().velocity.z > 0));
        Assert.All(drones, d => Assert.True(Vector3.Distance(d.transform.position, new Vector3(10, 0, 10)) < 10));

        // The rock has no EnemyClass and carries the Obstacle tag, so it is counted separately
        // from the drones.
        var rock = Engine.Prefab("Rock");
        rock.tag = "Obstacle";
        rock.AddComponent<Rigidbody>();
        Make("Spawner").AddComponent<Spawner>().entity = rock;
        Engine.Run(6);
        var rocks = GameObject.FindGameObjectsWithTag("Obstacle");
        Assert.Equal(2, rocks.Length);
        Assert.All(rocks, r => Assert.True(Vector3.Distance(r.GetComponent<Rigidbody>().velocity.normalized, r.transform.forward) < 1e-3f));
    }
}
