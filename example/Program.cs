// The start: does the engine's part on the stand-in's host side. It builds the first stage, then
// plays it from typed lines and prints a status line after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static readonly List<Button> dialogs = new List<Button>();
    static GameObject explosion, bullet1, hammerMissile, enemyBullet, enemyShip;

    static void Main()
    {
        Engine.AddLayer(8, "MousePointer");
        explosion = Engine.Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<LifeTime>().lifeTime = 1;
        bullet1 = BulletPrefab("Bullet1", false);
        hammerMissile = BulletPrefab("HammerMissile", true);
        enemyBullet = BulletPrefab("EnemyBullet", false);
        enemyBullet.GetComponent<Bullet>().damage = 10;
        enemyShip = Engine.Prefab("EnemyShip");
        enemyShip.tag = "Enemy";
        enemyShip.AddComponent<Rigidbody>();
        enemyShip.AddComponent<Collider>();
        var enemy = enemyShip.AddComponent<EnemyClass>();
        enemy.bulletType = enemyBullet;
        enemy.spawnRate = 8;
        Engine.AddScene("Stage1", BuildStage1);
        Engine.SetMouse(Screen.width / 2, Screen.height / 2);
        Engine.Load("Stage1");
        Engine.Step(1 / 60f);
        Console.WriteLine(Status());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            var keys = new List<KeyCode>();
            if (words[0] == "next" && words.Length == 1)
            {
                var open = dialogs.FirstOrDefault(b => b && b.gameObject.activeSelf);
                open?.onClick.Invoke();
                Engine.Step(1 / 60f);
                Engine.Step(1 / 60f);
            }
            else if (words[0] == "mouse" && words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                Engine.SetMouse(x, y);
            }
            else if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0
                && ReadKeys(words.Skip(1), keys))
            {
                Engine.Hold(keys.ToArray());
                Engine.Run(seconds);
                Engine.Release(keys.ToArray());
            }
            else
            {
                Console.WriteLine("cannot read: " + line);
                continue;
            }
            Console.WriteLine(Status());
        }
    }

    // KeyCode names, such as W, LeftShift or Mouse0.
    static bool ReadKeys(IEnumerable<string> names, List<KeyCode> keys)
    {
        foreach (string name in names)
        {
            if (char.IsDigit(name[0]) || !Enum.TryParse(name, true, out KeyCode key) || !Enum.IsDefined(key)) return false;
            keys.Add(key);
        }
        return true;
    }

    static GameObject BulletPrefab(string name, bool homing)
    {
        var prefab = Engine.Prefab(name);
        prefab.tag = "Bullet";
        prefab.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<Collider>().isTrigger = true;
        prefab.AddComponent<AudioSource>();
        var bullet = prefab.AddComponent<Bullet>();
        bullet.explosion = explosion.GetComponent<ParticleSystem>();
        bullet.homingMissile = homing;
        return prefab;
    }

    static GameObject Make(string name, string tag = "Untagged", float x = 0, float z = 0, Transform parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, 0, z);
        if (parent != null) go.transform.SetParent(parent);
        return go;
    }

    static GameObject Pickup<T>(string name) where T : Component, new()
    {
        var prefab = Engine.Prefab(name);
        prefab.tag = "PickUp";
        prefab.AddComponent<Collider>().isTrigger = true;
        prefab.AddComponent<T>();
        return prefab;
    }

    // A dialog box with its text and its Next button wired to ChangeText.
    static T Dialog<T>(string name, bool shown, Action<T, Text> wire) where T : Component, new()
    {
        var box = Make(name);
        box.SetActive(shown);
        var dialog = box.AddComponent<T>();
        var next = box.AddComponent<Button>();
        wire(dialog, box.AddComponent<Text>());
        next.onClick.AddListener(() => typeof(T).GetMethod("ChangeText").Invoke(dialog, null));
        typeof(T).GetField("next").SetValue(dialog, next);
        typeof(T).GetField("dialogBox").SetValue(dialog, box);
        dialogs.Add(next);
        return dialog;
    }

    static void BuildStage1()
    {
        dialogs.Clear();
        var camera = Make("Main Camera", "MainCamera");
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();
        var floor = Make("Floor");
        floor.layer = LayerMask.NameToLayer("MousePointer");
        floor.transform.position = new Vector3(0, -1, 0);
        floor.transform.localScale = new Vector3(1000, 1, 1000);
        floor.AddComponent<Collider>();
        Make("Bullets", "Bullets");
        Make("PickUps", "PickUps");

        var hud = Make("HUD");
        Make("HealthBar", parent: hud.transform).AddComponent<HealthBar>().gameObject.AddComponent<RectTransform>();
        Make("ShieldBar", parent: hud.transform).AddComponent<ShieldBar>().gameObject.AddComponent<RectTransform>();
        Make("BatteryBar", parent: hud.transform).AddComponent<BatteryBar>().gameObject.AddComponent<RectTransform>();
        var weaponBar = Make("WeaponBar", parent: hud.transform).AddComponent<WeaponBar>();
        weaponBar.bullet1 = new Sprite { name = "Bullet1" };
        weaponBar.hammer = new Sprite { name = "HammerMissile" };
        weaponBar.gameObject.AddComponent<Image>().sprite = weaponBar.bullet1;

        var ship = Make("Ship", "Player");
        ship.AddComponent<Rigidbody>();
        ship.AddComponent<Collider>();
        ship.AddComponent<AudioSource>();
        var player = ship.AddComponent<Player>();
        player.rendr = ship.AddComponent<Renderer>();
        player.rendr.material = new Material(Engine.AddShader("Ship"));
        var controller = ship.AddComponent<PlayerController>();
        controller.bulletType = bullet1;
        controller.thrusterParticles = Make("Thruster", z: -0.6f, parent: ship.transform).AddComponent<ParticleSystem>();
        controller.directionHelper = Make("DirectionHelper", z: -1, parent: ship.transform);
        ship.AddComponent<CameraController>();

        Dialog<DialogScene1>("DialogScene1", true, (d, text) => d.text = text);
        player.deathDialog = Dialog<DialogDeath>("DialogDeath", false, (d, text) => d.text = text).gameObject;

        var rock = Make("Asteroid", "Obstacle", 4, 6);
        rock.AddComponent<Rigidbody>();
        rock.AddComponent<Collider>();
        rock.AddComponent<Asteroid>().asteroid = rock;
        var loot = rock.AddComponent<PickUp>();
        loot.fuelPack = Pickup<Battery>("Battery");
        loot.healthPack = Pickup<HealthPack>("HealthPack");
        loot.shieldPack = Pickup<ShieldPack>("ShieldPack");
        loot.hammerMissile = Pickup<Weapon>("HammerPickUp");
        loot.hammerMissile.GetComponent<Weapon>().weaponType = hammerMissile;
        loot.bulletChance = loot.viperChance = loot.plasmaChance = loot.lazerChance = 0;

        Make("Spawner", x: 40, z: 40).AddComponent<Spawner>().entity = enemyShip;
        var trigger = Make("EnemyWarning", x: 30, z: 30);
        trigger.transform.localScale = new Vector3(10, 1, 10);
        trigger.AddComponent<Collider>().isTrigger = true;
        trigger.AddComponent<ActivateDialog>().dialog = Dialog<DialogScene12>("DialogScene12", false, (d, text) => d.text = text).gameObject;
        var portal = Make("Portal", x: 60, z: 60);
        portal.transform.localScale = new Vector3(8, 1, 8);
        portal.AddComponent<Collider>().isTrigger = true;
        portal.AddComponent<SceneManagement>();
    }

    static string Bar(string name)
    {
        var bar = GameObject.Find(name);
        return bar ? Math.Round(bar.GetComponent<RectTransform>().anchorMax.x * 100) + "%" : "-";
    }

    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    static string Status()
    {
        var ship = GameObject.FindWithTag("Player");
        var weapon = GameObject.Find("WeaponBar");
        var open = dialogs.FirstOrDefault(b => b && b.gameObject.activeSelf);
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} scene={1} ship={2} health={3} shield={4} battery={5} weapon={6} bullets={7} enemies={8} asteroids={9} pickups={10}{11}",
            Time.time, SceneManager.GetActiveScene().name,
            ship ? string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", ship.transform.position.x, ship.transform.position.z) : "-",
            Bar("HealthBar"), Bar("ShieldBar"), Bar("BatteryBar"), weapon ? weapon.GetComponent<Image>().sprite.name : "-",
            Count("Bullet"), Count("Enemy"), Count("Obstacle"), Count("PickUp"),

            open ? " dialog=\"" + open.GetComponent<Text>().text + "\"" : "");
    }
}
