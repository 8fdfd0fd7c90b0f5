/*
 * Drives stage changes and dialogs through the SceneTest harness. Scenes are registered with
 * Engine.AddScene builder callbacks, loaded, and advanced with Engine.Step or Engine.Run. Each
 * test then checks the active scene name, Time.timeScale and the dialog text. Static
 * SceneManagement state (bulletType) carries a weapon between stages, so tests set it before
 * Restart or the death dialog and check it afterwards. Dialog components are built by the Dialog
 * helper, and ChangeText is called directly to page through their lines.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageTests : SceneTest
{
    /// <summary>
    /// Registers a scene whose builder adds a Player-tagged ship with a collider and a trigger
    /// Portal carrying SceneManagement at the same spot, so the first physics step after loading
    /// finds them overlapping and moves on to the next stage.
    /// </summary>
    static void PortalStage(string name)
    {
        Engine.AddScene(name, () =>
        {
            Make("Ship", "Player").AddComponent<Collider>();
            Make("Portal").AddComponent<SceneManagement>();
            GameObject.Find("Portal").AddComponent<Collider>().isTrigger = true;
        });
    }

    [Fact]
    public void ThePortalLoadsStage2FromStageOneThenStage3AndRestartGoesBackToStageOne()
    {
        PortalStage("Stage1");
        PortalStage("Stage2");
        // Stage3 has no portal, so further steps stay in it.
        Engine.AddScene("Stage3", () => { });
        Engine.Load("Stage1");
        // A single 0.02 step is enough for the trigger to fire: Stage1 goes to Stage2 here, and
        // the next step takes Stage2 to Stage3 through Stage2's own portal.
        Engine.Step(0.02f);
        Assert.Equal("Stage2", SceneManager.GetActiveScene().name);
        Engine.Step(0.02f);
        Assert.Equal("Stage3", SceneManager.GetActiveScene().name);

        // Seeds a carried weapon so the following assertion proves Restart cleared it.
        SceneManagement.bulletType = BulletPrefab().gameObject;
        SceneManagement.Restart();
        Assert.Null(SceneManagement.bulletType);
        // Loading Stage1 again after Restart must still chain to Stage2, so the portal works a
        // second time.
        Engine.Load("Stage1");
        Engine.Step(0.02f);
        Assert.Equal("Stage2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AWeaponPickedUpIsCarriedIntoTheNextStage()
    {
        // The assertion at the end compares by reference, so the controller must hold this exact
        // prefab.
        var hammer = BulletPrefab("HammerMissile").gameObject;
        // Stage2 builds a fresh controlled ship, so the weapon can only reach it through what is
        // carried across the load, not through the old controller.
        Engine.AddScene("Stage2", () => Controls(Ship()));
        var controller = Controls(Ship());
        var pickup = Make("Weapon", "PickUp");
        pickup.AddComponent<Collider>().isTrigger = true;
        pickup.AddComponent<Weapon>().weaponType = hammer;
        Engine.Run(0.05f);
        SceneManager.LoadScene("Stage2");
        Engine.Run(0.05f);
        // The first stage's controller was destroyed by the load, and Unity's bool conversion of a
        // destroyed object is false.
        Assert.False(controller);
        Assert.Same(hammer, GameObject.FindWithTag("Player").GetComponent<PlayerController>().bulletType);
    }

    /// <summary>
    /// Makes a DialogBox object, active or not per shown, with a T and a Text on it. It then sets
    /// T's public fields named text and dialogBox by reflection, so any dialog type with those two
    /// fields can be driven. If T lacks either field, GetField returns null and the call throws.
    /// </summary>
    static (T dialog, GameObject box) Dialog<T>(bool shown = true) where T : Component, new()
    {
        var box = Make("DialogBox");
        box.SetActive(shown);
        var dialog = box.AddComponent<T>();
        var text = box.AddComponent<Text>();
        typeof(T).GetField("text").SetValue(dialog, text);
        typeof(T).GetField("dialogBox").SetValue(dialog, box);
        return (dialog, box);
    }

    /// <summary>
    /// Reads whatever the dialog last wrote into the box's Text.
    /// </summary>
    static string Shown(GameObject box) => box.GetComponent<Text>().text;

    [Fact]
    public void TheOpeningDialogPausesPagesByNextThenResumesAndGoes()
    {
        var (dialog, box) = Dialog<DialogScene1>();
        // The first frame pauses the game (timeScale 0) and shows the first page.
        Engine.Step(1 / 60f);
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("Eyryrhray", Shown(box));
        // Seven pages reach the last line. The box survives a step on that page and is destroyed
        // only after one more ChangeText and a step, which also sets timeScale back to 1.
        for (int i = 0; i < 7; i++) dialog.ChangeText();
        Assert.Equal("Let's begin exploring NORTH EAST!", Shown(box));
        Engine.Step(1 / 60f);
        Assert.True(box);
        dialog.ChangeText();
        Engine.Step(1 / 60f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(box);
    }

    [Fact]
    public void TheTriggerOpensItsDialogOnlyTheFirstTimeThePlayerEnters()
    {
        // The ship starts at z = -5, away from the trigger at the origin, so the first Run must
        // leave the box hidden.
        var ship = Ship(new Vector3(0, 0, -5));
        var (dialog, box) = Dialog<DialogScene12>(false);
        var page = Make("Page");
        page.transform.SetParent(box.transform);
        // dialogBox is pointed at a child page, so ending the dialog destroys the page while the
        // box itself stays alive to be checked with activeSelf.
        dialog.dialogBox = page;
        var trigger = Make("Trigger");
        trigger.AddComponent<Collider>().isTrigger = true;
        trigger.AddComponent<ActivateDialog>().dialog = box;
        Engine.Run(0.05f);
        Assert.False(box.activeSelf);

        ship.transform.position = Vector3.zero;
        Engine.Run(0.05f);
        Assert.True(box.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Whoah! These suckers are not so very friendly huh!", Shown(box));
        dialog.ChangeText();
        dialog.ChangeText();
        Engine.Step(1 / 60f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(page);

        // The box is hidden, then the ship leaves and re-enters the trigger; the box staying
        // hidden shows the trigger opens the dialog only once.
        box.SetActive(false);
        ship.transform.position = new Vector3(0, 0, -5);
        Engine.Run(0.05f);
        ship.transform.position = Vector3.zero;
        Engine.Run(0.05f);
        Assert.False(box.activeSelf);
    }

    [Fact]
    public void TheFinalDialogPagesWithoutPausingThenPushesThePlayerForward()
    {
        // The final dialog keeps timeScale at 1 while paging. After its last ChangeText, one 0.02
        // step leaves the player moving at 100 along z and the box gone.
        var player = Ship(solid: false);
        var (dialog, box) = Dialog<DialogFinal>();
        dialog.player = player.gameObject;
        Engine.Step(1 / 60f);
        Assert.Equal(1, Time.timeScale);
        for (int i = 0; i < 3; i++) dialog.ChangeText();
        Assert.Equal("Until then!", Shown(box));
        dialog.ChangeText();
        Engine.Step(0.02f);
        Assert.Equal(100, player.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.False(box);
    }

    [Fact]
    public void TheDeathDialogRestartsStageOneWithNoCarriedWeapon()
    {
        // built counts runs of the Stage1 builder; exactly one run shows the death dialog loaded
        // Stage1 once.
        int built = 0;
        Engine.AddScene("Stage1", () => built++);
        SceneManagement.bulletType = BulletPrefab().gameObject;
        var (dialog, box) = Dialog<DialogDeath>();
        Engine.Step(1 / 60f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Awwww... this was not so very good!", Shown(box));
        dialog.ChangeText();
        Assert.Equal("I guess this is it for me.. I'll see you in nirvana!", Shown(box));
        // The second page is the last, so this call plus a step unpauses, reloads Stage1 and
        // clears the carried bulletType.
        dialog.ChangeText();
        Engine.Step(1 / 60f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, built);
        Assert.Equal("Stage1", SceneManager.GetActiveScene().name);
        Assert.Null(SceneManagement.bulletType);
        Assert.False(box);
    }
}
