/*
 * Builds the game's two scenes in code. Register puts a build action for each into Host.scenes,
 * and Host.Load clears the objects and runs the action asked for. Each action makes GameObjects
 * through Make, adds the scripts and sets their fields. The GameObject constructor adds every
 * object to Host.objects. No script runs while a scene is built, because Awake and Start are sent
 * on the next frame, so every field set here is in place before they run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built from the real scripts with their fields set as the scenes set them.
/// Engine scene files are not written; this stands in for them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Clearing first keeps a second call from adding the scenes twice. The order of the adds gives
    /// the build index: Menu is 0 and Level is 1, so Host.Load("1") builds Level.
    /// </summary>
    public static void Register()
    {
        Host.scenes.Clear();
        Host.scenes.Add(("Menu", Menu));
        Host.scenes.Add(("Level", Level));
    }

    /// <summary>
    /// localPosition is relative to the parent, so the Camera at (0, 1.6, 0) under the Player at
    /// (0, 1, 0) sits at world (0, 2.6, 0). An object made inactive stays in Host.objects, but
    /// frames and show skip it and all its children until it is activated.
    /// </summary>
    static GameObject Make(string name, Vector3 localPosition = default, GameObject parent = null, bool active = true, string text = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        go.SetActive(active);
        if (text != null) go.AddComponent<TMP_Text>().text = text;
        return go;
    }

    public static void Menu()
    {
        var canvas = Make("Main menu");
        var menu = canvas.AddComponent<UImenu>();
        menu.UIRU = Make("Buttons RU", parent: canvas, text: "Продолжить | Новая игра | Выход");
        menu.UIEN = Make("Buttons EN", parent: canvas, active: false, text: "Continue | New game | Quit");
        menu.dev = Make("Dev panel", parent: canvas, active: false, text: "dev");
    }

    public static void Level()
    {
        var hud = Make("HUD");
        var player = Make("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        // Host's trigger test looks only at transform positions, so this center has no effect on
        // when the player enters a trigger.
        player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        var camera = Make("Camera", new Vector3(0, 1.6f, 0), player);
        camera.AddComponent<Camera>();
        var movement = player.AddComponent<FirstPersonMovement>();
        movement.lighterObject = Make("Lighter", parent: camera);
        movement.lighterSound = movement.lighterObject.AddComponent<AudioSource>();
        movement.heartbeatSound = Make("Heartbeat", parent: player).AddComponent<AudioSource>();
        movement.freezingSound = Make("Shiver", parent: player).AddComponent<AudioSource>();
        movement.freezeOverlay = Make("Freeze overlay", parent: hud).AddComponent<Image>();
        movement.stickObjects = new[] { Make("Stick 1", parent: camera), Make("Stick 2", parent: camera), Make("Stick 3", parent: camera) };
        player.AddComponent<CampfireInteraction>();
        player.AddComponent<UIHint>().eHint = Make("E hint", parent: hud, active: false, text: "[E] подбросить ветку");

        var campfire = Make("Campfire", new Vector3(0, 0, 8));
        var fire = campfire.AddComponent<Campfire>();
        fire.burnDuration = 20;
        fire.fireBurningSound = Resources.Load<AudioClip>("Sounds/voice");
        Make("Fire light", new Vector3(0, 0.5f, 0), campfire).AddComponent<Light>().intensity = 2;
        fire.particls = Make("Flames", parent: campfire);
        fire.particls.AddComponent<ParticleSystem>();

        Make("Ice floe 1", new Vector3(-3, 0, 4)).tag = "Ice";
        Make("Ice floe 2", new Vector3(4, 0, -2)).tag = "Ice";
        Make("Ice floe 3", new Vector3(0, 0, 12)).tag = "Ice";

        // The player's capsule counts as inside once the player's position is within 2 of (10, 1,
        // 4). For example, at (8, 1, 4) the distance is exactly 2, and the test is distance <=
        // radius.
        var trigger = Make("Snowmobile trigger", new Vector3(10, 1, 4));
        var zone = trigger.AddComponent<SphereCollider>();
        zone.isTrigger = true;
        zone.radius = 2;
        var swap = trigger.AddComponent<changeController>();
        swap.nameDialog = "Snowmobile";
        swap.player = player;
        swap.oldsnowmash = Make("Old snowmobile", new Vector3(11, 0, 4));
        // Both snowmobiles stand at (11, 0, 4), and only the old one is active at the start.
        swap.newSnowMashine = Make("Snowmobile", new Vector3(11, 0, 4), active: false);
        swap.podskazka = Make("Snowmobile hint", parent: hud, active: false, text: "[E] сесть на снегоход");

        var dialogue = Make("Dialogue").AddComponent<DialogueController>();
        dialogue.audioSource = dialogue.gameObject.AddComponent<AudioSource>();
        dialogue.dialoguePanel = Make("Dialogue panel", parent: hud);
        dialogue.speakerNameText = Make("Speaker", parent: dialogue.dialoguePanel, text: "").GetComponent<TMP_Text>();
        dialogue.dialogueText = Make("Line", parent: dialogue.dialoguePanel, text: "").GetComponent<TMP_Text>();
        dialogue.buttonCreatenext = true;
        // The Next button starts hidden, and its ButtonSpawnAndPerexod is set to load Menu.
        dialogue.buttonNext = Make("Next button", parent: hud, active: false, text: "Далее");
        var next = dialogue.buttonNext.AddComponent<ButtonSpawnAndPerexod>();
        next.scene = "Menu";
        next.button = dialogue.buttonNext;

        var pause = Make("Pause menu").AddComponent<UImenu>();
        pause.menu = Make("Pause panel", parent: hud);
        // As in the main menu, the Russian text starts shown and the English text starts hidden.
        pause.UIRU = Make("Pause RU", parent: pause.menu, text: "Пауза: Продолжить | Выйти в меню");
        pause.UIEN = Make("Pause EN", parent: pause.menu, active: false, text: "Paused: Resume | Exit to menu");
        pause.dev = Make("Dev panel", parent: hud, active: false, text: "dev");

        var intro = Make("Intro").AddComponent<ActiveObject>();
        // The goal hint starts hidden and the loading screen starts shown.
        intro.gameObject = Make("Goal hint", parent: hud, active: false, text: "Доберись до костра");
        intro.gameObjectDestr = Make("Loading screen", parent: hud, text: "Загрузка...");
    }
}
