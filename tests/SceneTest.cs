// Builds the pieces of a stage the way a scene joins them, on the engine stand-in's host side.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class here. The constructor runs before each test and resets the static
/// Engine and SceneManagement state, which is also why the assembly attribute turns off parallel
/// test runs.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        // The engine is emptied first, so the objects made below land in a fresh scene.
        Engine.Reset();
        SceneManagement.Restart();
        SceneManagement.sceneChange = false;
        // Layer 8 is the layer Controls puts the floor on for the mouse raycast.
        Engine.AddLayer(8, "MousePointer");
        // Fire parents bullets under the Bullets object, and BulletTests expects explosions under
        // PickUps.
        Make("Bullets", "Bullets");
        Make("PickUps", "PickUps");
    }

    protected static GameObject Make(string name, string tag = "Untagged", Vector3 at = default, float size = 1)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = at;
        go.transform.localScale = new Vector3(size, size, size);
        return go;
    }

    protected static Bullet BulletPrefab(string name = "Bullet1")
    {
        var prefab = Engine.Prefab(name);
        prefab.tag = "Bullet";
        // A 0.2 scale gives a trigger box 0.2 wide. Each call makes a new bullet prefab and a new
        // explosion prefab.
        prefab.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<Collider>().isTrigger = true;
        prefab.AddComponent<AudioSource>();
        var explosion = Engine.Prefab("Explosion");
        explosion.tag = "Explosion";
        explosion.AddComponent<LifeTime>();
        var bullet = prefab.AddComponent<Bullet>();
        bullet.explosion = explosion.AddComponent<ParticleSystem>();
        return bullet;
    }

    protected static Player Ship(Vector3 at = default, bool solid = true)
    {
        var ship = Make("Ship", "Player", at);
        ship.AddComponent<Rigidbody>();
        // solid: false leaves the ship with no collider, so no trigger can touch it.
        if (solid) ship.AddComponent<Collider>();
        ship.AddComponent<AudioSource>();
        var player = ship.AddComponent<Player>();
        player.rendr = ship.AddComponent<Renderer>();
        // Set through the property, so the first read of rendr.material gives the renderer its own
        // copy.
        player.rendr.material = new Material(Engine.AddShader("Ship"));
        return player;
    }

    // The camera looking down from 10 above, the floor the mouse points at, and the ship's controls.
    protected static PlayerController Controls(Player player)
    {
        var camera = Make("Main Camera", "MainCamera", new Vector3(0, 10, 0));
        // Turned 90 degrees about x, the camera looks straight down, with its right along +x and
        // its up along +z; the floor's top is at y -0.5.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();
        var floor = Make("Floor", at: new Vector3(0, -1, 0));
        floor.layer = 8;
        floor.transform.localScale = new Vector3(500, 1, 500);
        floor.AddComponent<Collider>();
        var controller = player.gameObject.AddComponent<PlayerController>();
        controller.thrusterParticles = Make("Thrust").AddComponent<ParticleSystem>();
        controller.directionHelper = Make("Helper");
        controller.bulletType = BulletPrefab().gameObject;
        return controller;
    }

    protected static RectTransform Bar<T>() where T : Component, new()
    {
        var bar = Make(typeof(T).Name);
        bar.AddComponent<T>();
        var rect = bar.AddComponent<RectTransform>();
        // anchorMax.x starts at 0, so a bar that is never updated reads 0.
        rect.anchorMax = new Vector2(0, 1);
        return rect;
    }

    protected static Bullet Fire(Bullet prefab, Vector3 at, bool byPlayer, Vector3 direction)
    {
        var bullet = Object.Instantiate(prefab.gameObject, GameObject.FindWithTag("Bullets").transform).GetComponent<Bullet>();
        bullet.SetPosition(at);
        bullet.SetDirection(Quaternion.LookRotation(direction));
        if (byPlayer) bullet.SetParentAsPlayer();
        bullet.StartMoving();
        return bullet;
    }

    protected static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
}
