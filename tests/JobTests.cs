/*
 * Drives the example's Host as the engine would and checks the game's jobs and the rules beneath
 * them. Each test loads a scene with SceneManager.LoadScene, which builds it through Host.Build,
 * then runs frames with Host.Frame and the names held, or sends messages straight to objects.
 * Results are read from positions, velocities, animator states, enabled hearts and console output
 * caught in a StringWriter. Engine state is static and outlives each test, so every test loads its
 * own scene, and the constructor resets the console and the axes.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then the rules they rest on. The scenes are the example's, and
/// the engine's calls go through Host.Frame, SendMessage, Input and Physics as the example makes them.
/// </summary>
public class JobTests
{
    private readonly StringWriter output = new StringWriter();

    static JobTests()
    {
        // Subscribed once per run; in the instance constructor each test would add another handler
        // and build every scene again.
        SceneManager.sceneLoaded += Host.Build;
    }

    public JobTests()
    {
        // A fresh writer per test, so text checks see only this test's output.
        Console.SetOut(output);
        // Walk sets the Horizontal axis, and the static dictionary would carry it into later
        // tests.
        Input.axes.Clear();
    }

    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    // Loads the first level and runs the frame that starts it.
    private static PlayerInputController Level()
    {
        SceneManager.LoadScene(2);
        // This frame sends Start with nothing held, which also empties the names a previous test
        // left held.
        Host.Frame();
        return Get<PlayerInputController>("Player");
    }

    private static T Get<T>(string name)
    {
        // Throws if no active object has the name.
        return GameObject.Find(name).GetComponent<T>();
    }

    private static void Frames(int count, params string[] held)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Frame(held);
        }
    }

    private static int Hearts(PlayerInputController player)
    {
        return Array.FindAll(player.healthBarElements, heart => heart.enabled).Length;
    }

    [Fact]
    public void MainMenu()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        foreach ((string button, int scene) in new[] { ("PlayGame", 2), ("Credits", 1), ("ExitGame", 0) })
        {
            SceneManager.LoadScene(0);
            // Subscribed only around the click, so the handler does not stay on the static event
            // for later tests.
            Application.quitting += onQuit;
            GameObject.Find("Menu").SendMessage(button);
            Application.quitting -= onQuit;
            Assert.Equal(scene, Scene);
        }
        Assert.True(quit);
    }

    [Fact]
    public void TitleOrCredits()
    {
        SceneManager.LoadScene(1);
        // The first frame only starts the credits' script; the scene stays.
        Frames(1);
        Assert.Equal(1, Scene);
        Frames(1, "Jump");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void Walk()
    {
        PlayerInputController player = Level();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // The asserted speeds step by 0.4 a frame: 5 × 0.4 = 2, then 2 − 2 × 0.4 = 1.2, then 1.2 +
        // 0.4 = 1.6 from the axis alone.
        Frames(5, "d");
        Assert.Equal(2, rb.velocity.x, 3);
        Assert.Equal(1, player.GFX.right.x, 3);
        Frames(2, "a");
        Assert.Equal(1.2, rb.velocity.x, 3);
        Assert.Equal(-1, player.GFX.right.x, 3);
        Input.axes["Horizontal"] = 1;
        Frames(1);
        Assert.Equal(1.6, rb.velocity.x, 3);
        Assert.Equal(1, player.GFX.right.x, 3);
    }

    [Fact]
    public void Jump()
    {
        PlayerInputController player = Level();
        Frames(1, "Jump");
        Assert.Equal(player.jumpPower, player.GetComponent<Rigidbody>().velocity.y, 3);
    }

    [Fact]
    public void ChargeAndReleaseAnEmotion()
    {
        PlayerInputController player = Level();
        // 25 frames hold Fire2 for 0.5 s and take the hearts from eight to six; the empty frame
        // after releases at the flower, ten units to the right on the mask's layer.
        Frames(25, "Fire2");
        Assert.True(player.particleSystemHappy.activeSelf);
        Assert.Equal(6, Hearts(player));
        Frames(1);
        Assert.False(player.particleSystemHappy.activeSelf);
        Assert.Matches("Player plays happy[12]", output.ToString());
        Assert.Equal("GoHappy", Get<Animator>("Flower").state);
    }

    [Fact]
    public void StaminaRecovery()
    {
        PlayerInputController player = Level();
        Frames(25, "Fire2");
        // 150 frames are 3 s with nothing held, after which one heart is back.
        Frames(150);
        Assert.Equal(7, Hearts(player));
        Frames(25, "Fire2");
        Assert.Equal(6, Hearts(player));
    }

    [Fact]
    public void EmotionChoice()
    {
        PlayerInputController player = Level();
        // Mask 0 makes every ray miss, so only the icons change.
        player.mask = 0;
        Frames(1, "Fire3");
        Assert.True(player.iconSad.enabled && !player.iconHappy.enabled);
        Frames(1, "Fire2");
        Assert.True(player.iconHappy.enabled && !player.iconSad.enabled);
    }

    [Fact]
    public void KeyPickup()
    {
        PlayerInputController player = Level();
        // Centred on the key, the player's box overlaps its trigger in the next physics step.
        player.transform.position = GameObject.Find("Key").transform.position;
        Frames(2);
        Assert.Equal(1, player.getNumKey());
        Assert.Null(GameObject.Find("Key"));
    }

    [Fact]
    public void Door()
    {
        PlayerInputController player = Level();
        Vector3 door = GameObject.Find("Door").transform.position;
        player.transform.position = door;
        Frames(1);
        Assert.Equal(2, Scene);
        Assert.Contains("Chiave mancante", output.ToString());

        // Level loads the scene again, so the key and door are new objects and player is the new
        // player.
        player = Level();
        player.transform.position = GameObject.Find("Key").transform.position;
        Frames(1);
        player.transform.position = door;
        Frames(1);
        // Build does not build scene 3: it prints so and sets Host.over, which Host.Frame never
        // reads; the assert needs only the index.
        Assert.Equal(3, Scene);
        Assert.Equal(0, player.getNumKey());
    }

    [Fact]
    public void ExitToTheMenu()
    {
        PlayerInputController player = Level();
        player.transform.position = GameObject.Find("Key").transform.position;
        Frames(1);
        // Exit is untagged, so the player meets it by collision; the key taken first lets it load
        // the menu.
        player.transform.position = GameObject.Find("Exit").transform.position;
        Frames(1);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void AnElementReacts()
    {
        Level();
        Element flower = Get<Element>("Flower");
        Animator animator = Get<Animator>("Flower");
        flower.activateAction(1, 4);
        Assert.Equal("GoSad", animator.state);
        Assert.Contains("Flower plays FlowerSad", output.ToString());
        // 149 frames are 2.98 s and 151 are 3.02 s, so the busy span ends between them.
        Frames(149);
        Assert.True(flower.isBusy());
        Frames(2);
        Assert.False(flower.isBusy());
        Assert.Equal("NeutralFromSad", animator.state);
        // The animator's own Update follows the exit MakeElement set, from NeutralFromSad to
        // Neutral.
        Frames(1);
        Assert.Equal("Neutral", animator.state);
    }

    [Fact]
    public void TheRockMoves()
    {
        Level();
        GameObject rock = GameObject.Find("Rock");
        Rigidbody rb = rock.GetComponent<Rigidbody>();
        rock.SendMessage("startRolling");
        Frames(1);
        Assert.True(rb.velocity.x < 0);
        Assert.Equal(RigidbodyConstraints.FreezePositionZ, rb.constraints);
        rock.SendMessage("stopRolling");
        Assert.Equal(0, rb.velocity.magnitude);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, rb.constraints);
        rock.SendMessage("startFloating");
        Frames(1);
        Assert.True(rb.velocity.y > 0);
        Assert.Equal(RigidbodyConstraints.FreezePositionZ, rb.constraints);
        rock.SendMessage("stopFloating");
        Assert.Equal(0, rb.velocity.magnitude);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, rb.constraints);
    }

    [Fact]
    public void FollowingPlatform()
    {
        Level();
        Transform rock = GameObject.Find("Rock").transform;
        // Raised to y 5, the rock falls during the frame's step, so the platform is compared with
        // the rock's position after the frame.
        rock.position = new Vector3(-6, 5, 0);
        Frames(1);
        Vector3 platform = GameObject.Find("Platform").transform.position;
        Assert.Equal(rock.position.y + 3, platform.y, 3);
        Assert.Equal(-6, platform.x, 3);
    }

    [Fact]
    public void Element_ReactsOnlyToSadOrHappyFromNeutralWhenIdle_ForAtLeastThreeSeconds()
    {
        Level();
        Element flower = Get<Element>("Flower");
        Animator animator = Get<Animator>("Flower");
        // Action 3 changes nothing, and action 2 on a state other than Neutral is refused as well.
        flower.activateAction(3, 5);
        Assert.False(flower.isBusy());
        animator.Play("GoSad");
        flower.activateAction(2, 5);
        Assert.False(flower.isBusy());
        foreach (int action in new[] { 1, 2 })
        {
            animator.Play("Neutral");
            flower.activateAction(action, 1);
            animator.Play("Neutral");
            // Busy from the call before, the flower refuses this one, so the state stays Neutral;
            // 99 frames are 1.98 s and 101 are 2.02 s.
            flower.activateAction(3 - action, 5);
            Assert.Equal("Neutral", animator.state);
            Frames(99);
            Assert.True(flower.isBusy());
            Frames(2);
            Assert.False(flower.isBusy());
        }
    }

    [Fact]
    public void Charging_IsRefused()
    {
        PlayerInputController player = Level();
        GameObject flower = GameObject.Find("Flower");
        // Holds Fire2 for one frame, reads whether the happy particles came on, then releases with
        // an empty frame.
        bool Charges()
        {
            Frames(1, "Fire2");
            bool charging = player.particleSystemHappy.activeSelf;
            Frames(1);
            return charging;
        }
        Assert.True(Charges());
        Assert.False(Charges());
        Frames(150);
        flower.tag = "Untagged";
        Assert.False(Charges());
        flower.tag = "Element";
        flower.layer = 0;
        Assert.False(Charges());
        flower.layer = Host.elementsLayer;
        // The flower is 10 units away, beyond a reach of 5.
        player.maxInteractionDistance = 5;
        Assert.False(Charges());
        player.maxInteractionDistance = 25;

        // 400 frames are 8 s of holding; RightToLeft takes the last HAPPY time logged, which must
        // be under 7.
        Frames(400, "Fire2");
        Frames(1);
        Assert.True(float.Parse(Regex.Match(output.ToString(), @"HAPPY for: (\S+) seconds", RegexOptions.RightToLeft).Groups[1].Value) < 7);

        // At y 5 the player's bottom is at y 4, off the ground.
        player.transform.position = new Vector3(0, 5, 0);
        Assert.False(Charges());
    }

    [Fact]
    public void Charging_AimsDownOrLeft_Fire1Wins_NoJumpWhileFiring()
    {
        PlayerInputController player = Level();
        // Placed below the player, the flower is reached only while s is held.
        GameObject.Find("Flower").transform.position = new Vector3(0, -1, 0);
        Frames(1, "Fire2");
        Assert.False(player.particleSystemHappy.activeSelf);
        Frames(1, "s", "Fire2");
        Assert.True(player.particleSystemHappy.activeSelf);
        Frames(1);
        Assert.Equal("GoHappy", Get<Animator>("Flower").state);
        Frames(1, "a", "Fire1", "Fire2", "Jump");
        Assert.True(player.particleSystemSad.activeSelf && !player.particleSystemHappy.activeSelf);
        Assert.True(player.GetComponent<Rigidbody>().velocity.y <= 0);
    }

    [Fact]
    public void Charging_ReleaseWithNoTargetSendsNothing()
    {
        PlayerInputController player = Level();
        player.mask = 0;
        Frames(1, "Fire1");
        Frames(1);
        Assert.Contains("target is null", output.ToString());
        Assert.Equal("Neutral", Get<Animator>("Flower").state);
    }

    [Fact]
    public void Walking_AboveTopSpeedResetsOnlyX()
    {
        PlayerInputController player = Level();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // FixedUpdate is sent alone, with no physics step, so gravity leaves y as set.
        rb.velocity = new Vector3(60, 80, 0);
        player.gameObject.SendMessage("FixedUpdate");
        Assert.Equal(30, rb.velocity.x, 3);
        Assert.Equal(80, rb.velocity.y, 3);
    }

    [Fact]
    public void Doors_ExitWithTooFewKeysLoadsNothing()
    {
        PlayerInputController player = Level();
        player.transform.position = GameObject.Find("Exit").transform.position;
        Frames(1);
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void Rock_RollsAwayFromALevelPlayer_FloatsAboveSpeedFourResettingOnlyX()
    {
        PlayerInputController player = Level();
        GameObject rock = GameObject.Find("Rock");
        Rigidbody rb = rock.GetComponent<Rigidbody>();
        player.transform.position = new Vector3(rock.transform.position.x, 1, 0);
        rock.SendMessage("startRolling");
        Frames(1);
        Assert.True(rb.velocity.x > 0);
        rock.SendMessage("stopRolling");
        rock.SendMessage("startFloating");
        rb.velocity = new Vector3(4, 3, 0);
        // Update is sent alone; x becomes 4 × 0.6 = 2.4 while y keeps 3.
        rock.SendMessage("Update");
        Assert.Equal(2.4, rb.velocity.x, 3);
        Assert.Equal(3, rb.velocity.y, 3);
    }

    [Fact]
    public void FollowingPlatform_WithNoPointStays()
    {
        Level();
        Transform platform = GameObject.Find("Platform").transform;
        Get<FollowingPlatform>("Platform").pointToFollow = null;
        Vector3 before = platform.position;
        Frames(1);
        Assert.Equal(before, platform.position);
    }
}
