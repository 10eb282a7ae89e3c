/*
 * Builds a playable scene by wiring the game's behaviours to GameObjects, then drives it from
 * console lines and prints its state after each one. The GameScene constructor resets the static
 * Engine, lays out the camera, player, spawner with seven obstacle templates and UI, and runs one
 * frame. Run turns each command into input and frames, and Show reads positions, panels, texts and
 * playing sounds back as text. Because every object lives in the static Engine lists, only the
 * most recently built GameScene is live.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

var scene = new GameScene();
Console.WriteLine(scene.Show());
// ReadLine gives null at the end of input, which ends the loop; each line is one command followed
// by a fresh state print.
for (string line; (line = Console.ReadLine()) != null;)
{
    scene.Run(line);
    Console.WriteLine(scene.Show());
}

public class GameScene
{
    public readonly PlayerMovement player;
    public readonly UiBehaviour ui;
    public readonly SoundPlay button;
    readonly Text hudScore;
    readonly ParticleSystem thrusterParticles;
    readonly AudioSource[] sounds;

    /// <summary>
    /// NewScene must come first: it clears the static object, invoke and contact lists, so a second
    /// scene, as the tests build, starts empty.
    /// </summary>
    public GameScene()
    {
        Engine.NewScene();
        var cameraObject = Make("Main Camera", null, new Vector3(0, 1, -10));
        // Camera.main finds the camera by this tag, so the game's behaviours locate it without a
        // field.
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        // A portrait screen: with orthographicSize 5 the view is 10 world units high and 5 * 1080
        // / 1920 = 2.8125 units either side of centre, so screen (540, 960) maps to the camera's
        // own x and y.
        camera.pixelWidth = 1080;
        camera.pixelHeight = 1920;
        // Make takes world positions, so the anchor's local offset from the camera at (0, 1, -10)
        // is (0, 8, 10) and it moves with the camera; children are numbered in creation order:
        // anchor 0, barrier 1, background 2.
        var anchor = Make("SpawnerAnchor", cameraObject, new Vector3(0, 9, 0));
        var barrier = Make("Kill Barrier", cameraObject, new Vector3(0, -5, 0)).AddComponent<Collider>();
        barrier.isTrigger = true;
        // Against the player's 1-unit box this trigger overlaps once the centres are less than 1
        // apart vertically and less than 10.5 apart horizontally.
        barrier.size = new Vector3(20, 1, 20);
        // No position is given, so the local offset stays zero and the background sits exactly on
        // the camera.
        var background = Make("Background", cameraObject).AddComponent<Renderer>();

        // (0, 2.2, 0) is the start position the tests expect the ship to return to after a run.
        var playerObject = Make("Player", null, new Vector3(0, 2.2f, 0));
        playerObject.tag = "Player";
        playerObject.AddComponent<Rigidbody>();
        playerObject.AddComponent<Collider>();
        player = playerObject.AddComponent<PlayerMovement>();
        player.forceMultiplier = 5;
        player.maxBoost = 15;
        player.portalSound = Add<AudioSource>("Portal Sound").gameObject;
        // The explosion is a child of the player and starts switched off; Show reports it through
        // activeInHierarchy.
        player.explosPart = Make("Explosion", playerObject);
        player.explosPart.SetActive(false);
        var effects = playerObject.AddComponent<PlayerAudioAndParticle>();
        effects.thruster = Add<AudioSource>("Thruster", playerObject);
        effects.thruster.loop = true;
        // Kept in a field because Show reports these particles, and no other field reaches them.
        thrusterParticles = Add<ParticleSystem>("Thruster Particles", effects.thruster.gameObject);
        effects.other = Add<AudioSource>("Death Sound");

        var follow = cameraObject.AddComponent<Camera_script>();
        follow.Player = playerObject;
        follow.offSet = new Vector3(0, 1, 0);
        barrier.gameObject.AddComponent<KillBarrier_script>().Player = player;
        background.gameObject.AddComponent<MeshScroll_script>().Player = playerObject;

        // An inactive holder makes its seven children inactive in the hierarchy: their behaviours
        // never start, physics skips their colliders and tag searches miss them; a copy made with
        // Object.Instantiate has no parent and keeps its own active flag, so the copy is live.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var spawner = Make("Spawner").AddComponent<ObjectSpawner_script>();
        spawner.Player = playerObject;
        spawner.SpawnerAnchor = anchor;
        spawner.maxDistanceToSpawn = 5;
        spawner.easyLevels = 3;
        spawner.medLevels = 2;
        spawner.mediumRange = 50;
        spawner.hardRange = 100;
        // Levels 0 to 6, with easyLevels 3 and medLevels 2 naming how many of the first templates
        // belong to each tier.
        spawner.ArrayOfObjects = Enumerable.Range(0, 7).Select(level => Obstacle(level, prefabs)).ToArray();

        var uiObject = Make("UI");
        ui = uiObject.AddComponent<UiBehaviour>();
        player.ui = uiObject;
        ui.player = player;
        ui.spawner = spawner.gameObject;
        ui.menuHUD = Make("Menu", uiObject);
        ui.highscoreText = Add<Text>("Menu Highscore", ui.menuHUD);
        // The HUD and, below, the end panel are single objects shared between the UI and the
        // player, so either can switch them.
        ui.inGameHUD = player.playingUI = Make("HUD", uiObject);
        ui.inGameHUD.SetActive(false);
        hudScore = Add<Text>("HUD Score", ui.inGameHUD);
        var distance = hudScore.gameObject.AddComponent<DistanceScore>();
        distance.player = player;
        distance.scoreText = hudScore;
        ui.CreditsPanel = Make("Credits", uiObject);
        ui.CreditsPanel.SetActive(false);
        ui.EndGamePanel = player.bannerUI = Make("End Panel", uiObject);
        ui.EndGamePanel.SetActive(false);
        player.scoreText = Add<Text>("End Score", ui.EndGamePanel);
        player.highscoreText = Add<Text>("End Highscore", ui.EndGamePanel);
        ui.btnOn = Add<Button>("Sound On", uiObject);
        ui.btnOff = Add<Button>("Sound Off", uiObject);
        ui.soundIcon = Add<Image>("Sound Icon", uiObject);
        // Sprites carry only a name, which Show prints as the sound icon.
        ui.soundOn = new Sprite { name = "on" };
        ui.soundOff = new Sprite { name = "off" };
        ui.buttonAudio = Add<AudioSource>("Beep");
        ui.bgm = Add<AudioSource>("Music");
        ui.bgm.loop = true;
        // Looping music never stops through Advance, so it plays from the start unless something
        // stops it.
        ui.bgm.Play();
        ui.blackholePart = Make("Black Hole");
        button = Add<AudioSource>("Button").gameObject.AddComponent<SoundPlay>();

        // The order here is the order of Show's playing list.
        sounds = new[] { ui.bgm, ui.buttonAudio, button.GetComponent<AudioSource>(), effects.thruster, effects.other, player.portalSound.GetComponent<AudioSource>() };
        // One frame runs Start for every active behaviour before the first command arrives.
        Engine.Frame();
    }

    /// <summary>
    /// The parent is set before the position, so the position argument is a world position and the
    /// stored local offset is measured from the parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, Vector3? position = null)
    {
        var made = new GameObject(name);
        if (parent != null)
            made.transform.SetParent(parent.transform);
        if (position != null)
            made.transform.position = position.Value;
        return made;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// backSpeed grows by 15 per level, from 30 at level 0 to 120 at level 6; the 2 x 0.5 x 1 box
    /// overlaps the player's 1-unit box when the centres are within 1.5 horizontally and 0.75
    /// vertically.
    /// </summary>
    static GameObject Obstacle(int level, GameObject holder)
    {
        var obstacle = Make("Obstacle " + level, holder);
        obstacle.tag = "Obstacle";
        obstacle.AddComponent<Collider>().size = new Vector3(2, 0.5f, 1);
        obstacle.AddComponent<ObstacleRotate>().backSpeed = 30 + 15 * level;
        obstacle.AddComponent<Invisd>();
        return obstacle;
    }

    /// <summary>
    /// press and release set the pointer and button for one frame, since Engine clears the button
    /// flags at each frame's end; a wait of zero or less runs no frame and prints nothing; a click
    /// with no matching method falls through to the unknown message.
    /// </summary>
    public void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && (words[0] == "press" || words[0] == "release") && float.TryParse(words[1], out var x) && float.TryParse(words[2], out var y))
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.SetButton(words[0] == "press");
            Engine.Frame();
        }
        else if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out var frames))
            for (var i = 0; i < frames; i++)
                Engine.Frame();
        else if (words.Length == 2 && words[0] == "click" && Click(words[1]))
            Engine.Frame();
        else
            Console.WriteLine("unknown command: " + line);
    }

    /// <summary>
    /// ui is searched before button, and the first one that declares the method wins; DeclaredOnly
    /// keeps inherited members such as Invoke or GetComponent from being reachable; Invoke passes
    /// no arguments, so a method that takes parameters would throw.
    /// </summary>
    bool Click(string method)
    {
        foreach (var target in new MonoBehaviour[] { ui, button })
        {
            var onClick = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (onClick != null)
            {
                onClick.Invoke(target, null);
                return true;
            }
        }
        return false;
    }

    public string Show()
    {
        var at = player.transform.position;
        var turn = player.transform.rotation;
        // Reads only the z and w parts, so it assumes a turn about z: 45 degrees gives z = sin
        // 22.5°, w = cos 22.5°, and 2 * atan2 returns 45; IEEERemainder folds the result into
        // -180..180.
        var heading = Math.IEEERemainder(2 * Math.Atan2(turn.z, turn.w) * Mathf.Rad2Deg, 360);
        var particles = new[] { (thrusterParticles.isPlaying, "thruster particles"), (player.explosPart.activeInHierarchy, "explosion"), (ui.blackholePart.activeInHierarchy, "black hole") };
        var playing = sounds.Where(s => s.isPlaying).Select(s => $"{s.gameObject.name} {s.volume:0.##}").Concat(particles.Where(p => p.Item1).Select(p => p.Item2));
        // The zero section of "0;-0;0" prints a negative heading that rounds to zero as "0" rather
        // than "-0".
        return $"ship at ({at.x:0.00}, {at.y:0.00}), heading {heading:0;-0;0} degrees\n"
            + "shows:" + Shown("menu", ui.menuHUD, ui.highscoreText) + Shown("HUD", ui.inGameHUD, hudScore)
            + Shown("credits", ui.CreditsPanel) + Shown("end panel", ui.EndGamePanel, player.scoreText, player.highscoreText) + "\n"
            + $"sound icon {ui.soundIcon.overrideSprite.name}, music volume {ui.bgm.volume:0.##}\n"
            + "playing: " + string.Join(", ", playing) + "\n"
            + $"obstacles standing: {GameObject.FindGameObjectsWithTag("Obstacle").Length}";
    }

    /// <summary>
    /// Gives an empty string for an inactive panel, otherwise for example ` HUD "12";`.
    /// </summary>
    static string Shown(string label, GameObject panel, params Text[] texts) =>
        panel.activeInHierarchy ? $" {label}" + string.Concat(texts.Select(t => $" \"{t.text}\"")) + ";" : "";
}
