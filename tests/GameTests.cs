/*
 * Exercises GameScene through the same text commands the console loop reads, checking the menu,
 * launching, scoring, spawning, deaths and sound from public fields and from the Show text. Each
 * scene is built by New, which first writes Highscore and Mute through PlayerPrefs so the scene
 * starts from known stored values. Because the Engine lists are static, each new GameScene wipes
 * the previous one. Frame counts in the asserts are exact, since at timeScale 1 each frame is a
 * fixed 0.02 s and 50 frames make one second.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Only active objects count, so the inactive templates under the Prefabs holder are never
    /// included.
    /// </summary>
    static GameObject[] Obstacles => GameObject.FindGameObjectsWithTag("Obstacle");

    /// <summary>
    /// Both values are stored before the scene is built, so its first frame already reads them.
    /// </summary>
    static GameScene New(int highscore = 0, int mute = 0)
    {
        PlayerPrefs.SetInt("Highscore", highscore);
        PlayerPrefs.SetInt("Mute", mute);
        return new GameScene();
    }

    static GameScene Playing(int highscore = 0)
    {
        var scene = New(highscore);
        scene.Run("click PlayButton");
        return scene;
    }

    /// <summary>
    /// A straight-down drag of 260 pixels; by the scale checked in the drag test that is 260 * 10 /
    /// 1920 * 5 ≈ 6.77 units per second of upward launch.
    /// </summary>
    static void Launch(GameScene scene)
    {
        scene.Run("press 540 960");
        scene.Run("release 540 700");
    }

    static Rigidbody Body(GameScene scene) => scene.player.GetComponent<Rigidbody>();

    /// <summary>
    /// The 1000-frame cap ends the loop if the condition never holds; the returned count is itself
    /// asserted in the end-of-run test.
    /// </summary>
    static int FramesUntil(GameScene scene, Func<bool> done)
    {
        var frames = 0;
        for (; !done() && frames < 1000; frames++)
            scene.Run("wait 1");
        return frames;
    }

    [Fact]
    public void MenuShowsStoredHighscoreAndSoundAndHoldsShip()
    {
        // Highscore 1234 must show as "1,234"; Mute 1 must give the off icon and silent music.
        var scene = New(1234, 1);
        var held = scene.player.transform.position;
        scene.Run("wait 20");
        Assert.Equal(("1,234", 1234), (scene.ui.highscoreText.text, UiBehaviour.highscore));
        Assert.Equal((scene.ui.soundOff, 0f), (scene.ui.soundIcon.overrideSprite, scene.ui.bgm.volume));
        Assert.Equal(held, scene.player.transform.position);
        scene = New(0, 0);
        Assert.Equal((scene.ui.soundOn, 0.15f), (scene.ui.soundIcon.overrideSprite, scene.ui.bgm.volume));
    }

    [Fact]
    public void PlayButtonStartsRunUnlessCreditsShow()
    {
        var scene = Playing();
        scene.Run("wait 10");
        Assert.False(scene.ui.menuHUD.activeInHierarchy);
        Assert.True(scene.ui.inGameHUD.activeInHierarchy);
        Assert.True(scene.player.transform.position.y < 2);
        // With the credits open, PlayButton must do nothing: the HUD stays hidden and the body
        // stays kinematic.
        scene = New();
        scene.Run("click CreditsButton");
        scene.Run("click PlayButton");
        Assert.False(scene.ui.inGameHUD.activeInHierarchy);
        Assert.True(Body(scene).isKinematic);
    }

    [Fact]
    public void DragSlowsTimeTurnsShipAndLaunchesOppositeUpToMaxBoost()
    {
        var scene = Playing();
        scene.Run("press 540 960");
        // Holding the press slows time to 0.2, and the release restores 1.
        Assert.Equal(0.2f, Time.timeScale);
        scene.Run("release 740 760");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("heading 45 degrees", scene.Show());
        var velocity = Body(scene).velocity;
        // The drag is (+200, -200) pixels, so the launch points the other way, up and left, with
        // equal parts.
        Assert.Equal(-velocity.x, velocity.y, 3);
        // 200 pixels at 10 world units per 1920 pixels is about 1.042 units, the diagonal times
        // sqrt 2 is about 1.473, and times forceMultiplier 5 is about 7.37.
        Assert.Equal(200 * 10 / 1920f * MathF.Sqrt(2) * 5, velocity.magnitude, 3);
        scene.Run("press 540 960");
        // A (500, -500) drag works out to about 18.4, above maxBoost, so the speed is cut to 15.
        scene.Run("release 1040 460");
        Assert.Equal(15, Body(scene).velocity.magnitude, 3);
    }

    [Fact]
    public void HeightScoreAddsClimbAndKeepsItWhileFalling()
    {
        var scene = Playing();
        Launch(scene);
        var top = 0f;
        // After 60 frames, 1.2 s, the ship has passed its peak; the score must equal the highest
        // point reached minus the 2.2 start height.
        for (var i = 0; i < 60; i++, top = Math.Max(top, scene.player.transform.position.y))
            scene.Run("wait 1");
        Assert.True(Body(scene).velocity.y < 0);
        Assert.Equal(top - 2.2f, scene.player.totalDistance, 3);
        Assert.Contains($"HUD \"{scene.player.totalDistance:n0}\"", scene.Show());
    }

    [Fact]
    public void CameraFollowsClimbAndNeverMovesDown()
    {
        var scene = Playing();
        Launch(scene);
        var camera = Camera.main.transform;
        var last = camera.position.y;
        for (var i = 0; i < 80; i++, last = camera.position.y)
        {
            scene.Run("wait 1");
            Assert.True(camera.position.y >= last);
        }
        Assert.True(last > 2);
    }

    [Fact]
    public void BackgroundScrollsWithShipHeight()
    {
        var scene = Playing();
        Launch(scene);
        scene.Run("wait 20");
        // Child 2 is the background, the third child created under the camera.
        var background = Camera.main.transform.GetChild(2).GetComponent<Renderer>();
        Assert.Equal(scene.player.transform.position.y, background.material.mainTextureOffset.y);
    }

    [Fact]
    public void SpawnsOneEasyObstacleAtAnchorPerStepOfNewHeight()
    {
        var scene = New();
        // The constructor's frame already spawned one obstacle at the anchor, (0, 1, -10) + (0, 8,
        // 10) = (0, 9, 0).
        Assert.Equal(Camera.main.transform.GetChild(0).position, Assert.Single(Obstacles).transform.position);
        scene.player.transform.position = new Vector3(0, 4, 0);
        scene.Run("wait 1");
        Assert.Single(Obstacles);
        scene.player.transform.position = new Vector3(0, 12, 0);
        scene.Run("wait 1");
        Assert.Equal(2, Obstacles.Length);
        // Every obstacle spawned so far must come from the three easy templates, since easyLevels
        // is 3.
        scene.Run("wait 5");
        Assert.Equal(3, Obstacles.Length);
        Assert.All(Obstacles, o => Assert.Contains(o.name, new[] { "Obstacle 0", "Obstacle 1", "Obstacle 2" }));
    }

    /// <summary>
    /// At height 50 only the 3 easy templates may appear, at 100 the 3 easy plus 2 medium, and
    /// above 100 all 7, so both range limits are inclusive.
    /// </summary>
    [Theory]
    [InlineData(50, 3)]
    [InlineData(100, 5)]
    [InlineData(101, 7)]
    public void SpawnerPicksWithinTheRangeOfItsDifficulty(float height, int choices)
    {
        var scene = New();
        var spawner = scene.ui.spawner.GetComponent<ObjectSpawner_script>();
        scene.player.transform.position = new Vector3(0, height, 0);
        // Select is lazy: the 200 frames run once, when Distinct is enumerated inside the
        // assertion.
        var picked = Enumerable.Range(0, 200).Select(_ =>
        {
            spawner.CurrentDistanceToSpawn = 0;
            scene.Run("wait 1");
            return spawner.m_Index;
        });
        Assert.Equal(Enumerable.Range(0, choices), picked.Distinct().OrderBy(i => i));
    }

    [Fact]
    public void SpinningObstacleKillsShipWithExplosionAndEndPanelFollows()
    {
        var scene = Playing();
        var obstacle = Obstacles[0];
        var turn = obstacle.transform.rotation;
        // Placed 1.2 below the falling ship so the two boxes meet within the first frames.
        obstacle.transform.position = new Vector3(0, 1, 0);
        FramesUntil(scene, () => scene.player.dead);
        Assert.NotEqual(turn, obstacle.transform.rotation);
        Assert.True(scene.player.explosPart.activeInHierarchy);
        // The end panel must appear exactly on the 25th frame after the death frame, half a second
        // later.
        scene.Run("wait 24");
        Assert.False(scene.ui.EndGamePanel.activeInHierarchy);
        scene.Run("wait 1");
        Assert.True(scene.ui.EndGamePanel.activeInHierarchy);
    }

    [Fact]
    public void FallIntoKillBarrierEndsRunWithPortalSound()
    {
        var scene = Playing();
        // Falling from 2.2 under -9.81, the ship's box overlaps the barrier's once y < -4, after
        // about 56 frames, within the 70 waited.
        scene.Run("wait 70");
        Assert.True(scene.player.dead);
        Assert.True(scene.player.portalSound.GetComponent<AudioSource>().isPlaying);
        Assert.False(scene.player.explosPart.activeInHierarchy);
    }

    [Fact]
    public void EndOfRunShowsScoresKeepsBestAndResetsToMenu()
    {
        var scene = Playing(5);
        Launch(scene);
        FramesUntil(scene, () => scene.ui.EndGamePanel.activeInHierarchy);
        // A launch of about 6.77 climbs roughly 6.77² / (2 * 9.81) ≈ 2.34 units, shown as score 2,
        // while the stored 5 stays the best.
        Assert.Equal(("Score: 2", "Highscore: 5"), (scene.player.scoreText.text, scene.player.highscoreText.text));
        Assert.Equal(5, PlayerPrefs.GetInt("Highscore"));
        var spawner = scene.ui.spawner.GetComponent<ObjectSpawner_script>();
        // The menu returns 250 frames, five seconds, after the end panel opens, with ship, camera,
        // spawner and obstacles reset.
        Assert.Equal(250, FramesUntil(scene, () => scene.ui.menuHUD.activeInHierarchy));
        Assert.False(scene.ui.EndGamePanel.activeInHierarchy);
        Assert.Equal(new Vector3(0, 2.2f, 0), scene.player.transform.position);
        Assert.Equal(new Vector3(0, 1, -10), Camera.main.transform.position);
        Assert.Equal((0f, 0f), (spawner.distanceTravelled, spawner.CurrentDistanceToSpawn));
        Assert.Empty(Obstacles);
        // With a stored best of 1, the score of 2 must replace it and be saved.
        scene = Playing(1);
        Launch(scene);
        FramesUntil(scene, () => scene.player.dead);
        Assert.Equal(("Score: 2", "Highscore: 2"), (scene.player.scoreText.text, scene.player.highscoreText.text));
        Assert.Equal(2, PlayerPrefs.GetInt("Highscore"));
    }

    [Fact]
    public void EndPanelOpensOnlyWhenDeadAndClosesToMenu()
    {
        var scene = Playing();
        // While the ship is alive, OpenEndPanel must leave the panel shut.
        scene.Run("click OpenEndPanel");
        Assert.False(scene.ui.EndGamePanel.activeInHierarchy);
        FramesUntil(scene, () => scene.player.dead);
        scene.Run("click OpenEndPanel");
        Assert.True(scene.ui.EndGamePanel.activeInHierarchy);
        Assert.False(scene.ui.inGameHUD.activeInHierarchy);
        scene.Run("click CloseEndPanel");
        Assert.False(scene.ui.EndGamePanel.activeInHierarchy);
        Assert.True(scene.ui.menuHUD.activeInHierarchy);
    }

    [Fact]
    public void NewRunCancelsTheReturnToMenuLeftPendingByCloseEndPanel()
    {
        var scene = Playing();
        FramesUntil(scene, () => scene.ui.EndGamePanel.activeInHierarchy);
        scene.Run("click CloseEndPanel");
        // CloseEndPanel leaves a delayed return to the menu pending; the new run must cancel it,
        // so 260 frames, past the 250-frame delay, still leave the menu closed.
        scene.Run("click PlayButton");
        scene.Run("wait 260");
        Assert.False(scene.ui.menuOpen);
    }

    [Fact]
    public void ReleaseWithoutPressLaunchesNothing()
    {
        var scene = Playing();
        // A release with no press in the same run must not launch; the ship keeps falling.
        scene.Run("release 540 500");
        Assert.True(Body(scene).velocity.y < 0);
    }

    [Fact]
    public void CreditsOpenAndCloseWithBeep()
    {
        var scene = New();
        var beep = scene.ui.buttonAudio;
        scene.Run("click CreditsButton");
        Assert.Equal((true, false, true), (scene.ui.CreditsPanel.activeInHierarchy, scene.ui.menuHUD.activeInHierarchy, beep.isPlaying));
        // 51 frames of 0.02 s exceed the one second after which a non-looping clip stops, even if
        // the float sum of 50 steps falls just short.
        scene.Run("wait 51");
        Assert.False(beep.isPlaying);
        scene.Run("click CloseCredits");
        Assert.Equal((false, true, true), (scene.ui.CreditsPanel.activeInHierarchy, scene.ui.menuHUD.activeInHierarchy, beep.isPlaying));
    }

    [Fact]
    public void SoundToggleStoresMuteAndBeepsOnlyWhenTurnedOn()
    {
        var scene = New(0, 0);
        // The first click mutes silently; the second unmutes, restores volume 0.15 and beeps.
        scene.Run("click Sound");
        Assert.Equal((1, scene.ui.soundOff, 0f, false), (PlayerPrefs.GetInt("Mute"), scene.ui.soundIcon.overrideSprite, scene.ui.bgm.volume, scene.ui.buttonAudio.isPlaying));
        scene.Run("click Sound");
        Assert.Equal((0, scene.ui.soundOn, 0.15f, true), (PlayerPrefs.GetInt("Mute"), scene.ui.soundIcon.overrideSprite, scene.ui.bgm.volume, scene.ui.buttonAudio.isPlaying));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(1, false)]
    public void ButtonSoundPlaysUnlessMuted(int mute, bool plays)
    {
        var scene = New(0, mute);
        // The command reaches the first of ui and button that declares a public PlaySound.
        scene.Run("click PlaySound");
        Assert.Equal(plays, scene.button.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ThrusterPlaysWhileClimbingThenFadesAndDeathSoundPlaysOnce()
    {
        var scene = Playing();
        var effects = scene.player.GetComponent<PlayerAudioAndParticle>();
        Launch(scene);
        scene.Run("wait 5");
        // While climbing the thruster sound and particles run at volume 0.6; once vertical speed
        // drops to 1 or less the sound fades, the particles stop, and the sound ends within 12
        // frames.
        Assert.Equal((true, true, 0.6f), (effects.thruster.isPlaying, effects.thrusterParticle.isPlaying, effects.thruster.volume));
        FramesUntil(scene, () => Body(scene).velocity.y <= 1);
        scene.Run("wait 2");
        Assert.True(effects.thruster.volume < 0.6f);
        Assert.False(effects.thrusterParticle.isPlaying);
        scene.Run("wait 10");
        Assert.False(effects.thruster.isPlaying);
        FramesUntil(scene, () => scene.player.dead);
        Assert.True(effects.other.isPlaying);
        // 60 frames, 1.2 s, outlast the one-second death clip.
        scene.Run("wait 60");
        Assert.False(effects.other.isPlaying);
    }

    [Fact]
    public void ObjectTenUnitsBelowShipSwitchesOff()
    {
        var scene = New();
        var obstacle = Obstacles[0];
        // With the ship at 2.2, y = -7 is 9.2 below and stays on, while y = -8 is 10.2 below and
        // switches off.
        obstacle.transform.position = new Vector3(5, -7, 0);
        scene.Run("wait 1");
        Assert.True(obstacle.activeInHierarchy);
        obstacle.transform.position = new Vector3(5, -8, 0);
        scene.Run("wait 1");
        Assert.False(obstacle.activeInHierarchy);
    }

    [Fact]
    public void LinkButtonsOpenTheirAddresses()
    {
        var scene = New();
        var output = new StringWriter();
        // OpenURL prints "opens " and the address, so redirecting the console captures each link;
        // all nine must be distinct https addresses.
        Console.SetOut(output);
        foreach (var link in new[] { "OpenAppleStore", "D1Link", "D2Link", "D3Link", "P1Link", "A1Link", "A2Link", "A3Link", "A4Link" })
            scene.Run("click " + link);
        var opened = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(9, opened.Distinct().Count());
        Assert.All(opened, line => Assert.StartsWith("opens https://", line));
    }
}
