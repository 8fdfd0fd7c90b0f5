/*
 * Checks gameplay objects outside the stage flow: asteroids, loot drops, spawn-on-death,
 * lifetimes, billboards, flare effects, a wheel controller and a material factory. Each test
 * builds objects with Make or Engine.Prefab and advances time with Engine.Step (one frame) or
 * Engine.Run (a duration). It then asserts on transforms, rigidbody velocities, tag counts or
 * material properties. Tests that set the static SceneManagement.sceneChange flag show that it
 * suppresses loot drops and spawn-on-death copies.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class WorldTests : SceneTest
{
    /// <summary>
    /// With a null name, makes a rock at (5,0,5); otherwise it instantiates the named prefab.
    /// Either way the rock is tagged Obstacle so Count("Obstacle") sees it, and it gets a Rigidbody
    /// plus an Asteroid whose smaller flag is set.
    /// </summary>
    static Asteroid Rock(string name, bool smaller)
    {
        var rock = name == null ? Make("Rock", "Obstacle", new Vector3(5, 0, 5)) : Engine.Prefab(name);
        rock.tag = "Obstacle";
        rock.AddComponent<Rigidbody>();
        var asteroid = rock.AddComponent<Asteroid>();
        asteroid.smaller = smaller;
        return asteroid;
    }

    [Fact]
    public void AsteroidsTumbleAndOrbitAtZeroHeightAndALargeOneSplitsIntoThree()
    {
        var asteroid = Rock(null, false);
        // This prefab is what the large rock copies when it splits.
        asteroid.asteroid = Rock("Piece", false).gameObject;
        // Starts at height 3 moving at 50 along x. After one second the test expects y pinned to
        // 0, x changed, the rock turned, its scale between 0.13 and 0.25, and its speed brought to
        // exactly 10.
        asteroid.transform.position = new Vector3(5, 3, 5);
        asteroid.GetComponent<Rigidbody>().velocity = new Vector3(50, 0, 0);
        Engine.Run(1);
        Assert.Equal(0, asteroid.transform.position.y);
        Assert.NotEqual(5, asteroid.transform.position.x);
        Assert.NotEqual(1, asteroid.transform.forward.z);
        Assert.InRange(asteroid.transform.localScale.x, 0.13f, 0.25f);
        Assert.Equal(10, asteroid.GetComponent<Rigidbody>().velocity.magnitude, 3);

        // 49 damage leaves the rock standing. The 50th point destroys it, leaving three smaller
        // pieces, each scaled below 0.1 and within 0.5 of where it died.
        asteroid.TakeDamage(49);
        Engine.Step(1 / 60f);
        Assert.Equal(1, Count("Obstacle"));
        Vector3 at = asteroid.transform.position;
        asteroid.TakeDamage(1);
        Engine.Step(1 / 60f);
        var pieces = GameObject.FindGameObjectsWithTag("Obstacle").Select(p => p.GetComponent<Asteroid>()).ToList();
        Assert.Equal(3, pieces.Count);
        Assert.All(pieces, p => Assert.True(p.smaller && p.transform.localScale.x < 0.1f));
        Assert.All(pieces, p => Assert.True(Vector3.Distance(at, p.transform.position) < 0.5f));

        // Destroying a smaller piece with 50 damage leaves two Obstacles, so pieces do not split
        // again.
        pieces[0].TakeDamage(50);
        Engine.Step(1 / 60f);
        Assert.Equal(2, Count("Obstacle"));
    }

    /// <summary>
    /// Builds a PickUp at (10,0,10) with eight PickUp-tagged prefabs. Health and fuel get chance 99
    /// and all others 0, and the drop test expects exactly Fuel and Health from that setting.
    /// </summary>
    static PickUp Loot()
    {
        var loot = Make("Loot", at: new Vector3(10, 0, 10)).AddComponent<PickUp>();
        string[] names = { "Health", "Bullet1", "Hammer", "Fuel", "Shield", "Viper", "Plasma", "Lazer" };
        var prefabs = names.Select(n => { var p = Engine.Prefab(n); p.tag = "PickUp"; return p; }).ToArray();
        (loot.healthPack, loot.bullet1, loot.hammerMissile, loot.fuelPack) = (prefabs[0], prefabs[1], prefabs[2], prefabs[3]);
        (loot.shieldPack, loot.viperMissile, loot.plasmaCannon, loot.lazerCannon) = (prefabs[4], prefabs[5], prefabs[6], prefabs[7]);
        (loot.healthChance, loot.bulletChance, loot.hammerChance, loot.fuelChance) = (99, 0, 0, 99);
        (loot.shieldChance, loot.viperChance, loot.plasmaChance, loot.lazerChance) = (0, 0, 0, 0);
        // One frame lets the component start before the caller destroys it.
        Engine.Step(1 / 60f);
        return loot;
    }

    [Fact]
    public void DestroyedLootDropsEachPickupWhoseChanceWinsUnderPickUps()
    {
        UnityEngine.Object.Destroy(Loot().gameObject);
        Engine.Step(1 / 60f);
        var drops = GameObject.FindGameObjectsWithTag("PickUp");
        // Names are sorted so spawn order does not matter; "(Clone)" is the suffix Unity gives
        // instantiated copies.
        Assert.Equal(new[] { "Fuel(Clone)", "Health(Clone)" }, drops.Select(d => d.name).OrderBy(n => n));
        Assert.All(drops, d => Assert.Same(GameObject.FindWithTag("PickUps").transform, d.transform.parent));
        // The bound 2√2 ≈ 2.83 allows an offset of up to 2 on both x and z around the loot's
        // position.
        Assert.All(drops, d => Assert.True(Vector3.Distance(d.transform.position, new Vector3(10, 0, 10)) <= 2 * MathF.Sqrt(2)));
    }

    [Fact]
    public void LootDropsNothingDuringASceneChangeOrWithoutPickUps()
    {
        var loot = Loot();
        // The flag is raised before the destroy, so no drop may appear.
        SceneManagement.sceneChange = true;
        UnityEngine.Object.Destroy(loot.gameObject);
        Engine.Step(1 / 60f);
        Assert.Equal(0, Count("PickUp"));

        SceneManagement.sceneChange = false;
        loot = Loot();
        // The PickUps parent is removed a frame before the loot is destroyed, so with nothing to
        // parent under, no drops are made.
        UnityEngine.Object.Destroy(GameObject.FindWithTag("PickUps"));
        Engine.Step(1 / 60f);
        UnityEngine.Object.Destroy(loot.gameObject);
        Engine.Step(1 / 60f);
        Assert.Equal(0, Count("PickUp"));
    }

    [Fact]
    public void SpawnOnDeathCopiesItsPrefabsUnlessTheSceneChanges()
    {
        var wreck = Engine.Prefab("Wreck");
        wreck.tag = "PickUp";
        var ship = Make("Ship", at: new Vector3(3, 0, 4)).AddComponent<SpawnOnDeath>();
        // The same prefab is listed twice, so two copies are expected. other shares this list.
        ship.spawnThese = new System.Collections.Generic.List<GameObject> { wreck, wreck };
        var other = Make("Other").AddComponent<SpawnOnDeath>();
        other.spawnThese = ship.spawnThese;
        // One frame so both components start before either is destroyed.
        Engine.Step(1 / 60f);
        UnityEngine.Object.Destroy(ship.gameObject);
        Engine.Step(1 / 60f);
        Assert.Equal(2, Count("PickUp"));
        Assert.All(GameObject.FindGameObjectsWithTag("PickUp"), w => Assert.Equal(new Vector3(3, 0, 4), w.transform.position));

        // With sceneChange raised, destroying other adds nothing and the count stays at 2.
        SceneManagement.sceneChange = true;
        UnityEngine.Object.Destroy(other.gameObject);
        Engine.Step(1 / 60f);
        Assert.Equal(2, Count("PickUp"));
    }

    [Fact]
    public void LifeTimeRemovesTheObjectWhenItRunsOut()
    {
        var timed = Make("Timed").AddComponent<LifeTime>();
        timed.lifeTime = 1;
        // lifeTime is 1, so the object is still alive at 0.95 s and gone by 1.05 s.
        Engine.Run(0.95f);
        Assert.True(timed);
        Engine.Run(0.1f);
        Assert.False(timed);
    }

    [Fact]
    public void BillboardsFaceTheMainCamera()
    {
        // The camera sits at z = 10, so the sign at the origin faces +z. After the camera moves to
        // x = -10, forward must become -x, which shows the sign re-aims each frame.
        var camera = Make("Main Camera", at: new Vector3(0, 0, 10));
        var sign = Make("Sign").AddComponent<Billboard>();
        Engine.Step(1 / 60f);
        Assert.Equal(1, sign.transform.forward.z, 3);
        camera.transform.position = new Vector3(-10, 0, 0);
        Engine.Step(1 / 60f);
        Assert.Equal(-1, sign.transform.forward.x, 3);
    }

    [Fact]
    public void FlaresGetTheirOwnMaterialAndFlareUpAndBackDown()
    {
        var effects = Make("Ship").AddComponent<SpaceShipEffectControllerScript>();
        effects.m = new Material(Engine.AddShader("Flare"));
        effects.flareEffectsGO = Enumerable.Range(0, 5).Select(i => Make("Flare")).ToArray();
        var renderers = effects.flareEffectsGO.Select(f => f.AddComponent<Renderer>()).ToArray();
        Engine.Step(1 / 60f);
        // Each flare has its own material, separate from m, so animating the flares leaves m's
        // alpha at 0, as the last assertion checks.
        Assert.All(renderers, r => Assert.NotSame(effects.m, r.material));
        float[] peak = new float[5];
        float[] alpha = new float[5];
        // 600 frames at 1/60 is 10 s. By frame 150 (2.5 s) at least one flare must be visible, and
        // every flare's peak alpha must reach about 1.
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Step(1 / 60f);
            for (int i = 0; i < 5; i++)
            {
                alpha[i] = renderers[i].material.GetColor("_Color").a;
                peak[i] = Math.Max(peak[i], alpha[i]);
            }
            if (frame == 150) Assert.Contains(alpha, a => a > 0);
        }
        Assert.All(peak, p => Assert.InRange(p, 0.95f, 1.05f));
        Assert.Equal(0, effects.m.GetColor("_Color").a);
    }

    [Fact]
    public void TheWheelSpinsWithTheArrowsAndReportsItsClampedMotion()
    {
        var wheel = Make("Wheel").AddComponent<ExampleWheelController>();
        wheel.gameObject.AddComponent<Rigidbody>();
        wheel.acceleration = 100;
        wheel.motionVectorRenderer = wheel.gameObject.AddComponent<Renderer>();
        wheel.motionVectorRenderer.material = new Material(Engine.AddShader("Wheel"));
        // With Up held, two 0.02 steps give a motion amount of 0.02 (to 4 places). One more second
        // clamps it at 0.25, and holding Down for two seconds clamps it at -0.25.
        Engine.Hold(KeyCode.UpArrow);
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        Assert.Equal(0.02f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"), 4);
        Engine.Run(1);
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"));

        Engine.Release(KeyCode.UpArrow);
        Engine.Hold(KeyCode.DownArrow);
        Engine.Run(2);
        Assert.Equal(-0.25f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void TheMaterialFactoryMakesOneMaterialPerShaderUntilDisposed()
    {
        // The shader must be registered for Get to find it; an unregistered name throws
        // ArgumentException.
        Engine.AddShader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));

        // Dispose destroys the cached material, so after a frame Unity's == null reports it gone,
        // and Get then builds a new instance.
        factory.Dispose();
        Engine.Step(1 / 60f);
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
