// The example: a console program that plays the Unity engine's part for the scripts in src/. Each
// line of standard input is one frame; after each line it prints a status line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Subscribed before the first load, so that scene 0 is built by Host.Build; a load made before it
// would leave the scene empty.
SceneManager.sceneLoaded += Host.Build;
// Quit only raises this event; setting over is what ends the loop below and any frames still
// queued by Host.Line.
Application.quitting += () => Host.over = true;
SceneManager.LoadScene(0);
string line;
// The loop also ends at the end of input, when ReadLine gives null.
while (!Host.over && (line = Console.ReadLine()) != null)
{
    Host.Line(line);
    // No status is printed after a line that quit or asked for a scene the example does not build.
    if (!Host.over)
    {
        Console.WriteLine(Host.Status());
    }
}

/// <summary>
/// Builds each scene in code as it loads (the scene files are not written), starts its objects and
/// runs the frames: FixedUpdate, the physics step and Update, with the input held in each.
/// </summary>
public static class Host
{
    /// <summary>
    /// Layer of every element; the player's mask in BuildLevel is 1 &lt;&lt; 8 = 256, so its rays
    /// see only this layer.
    /// </summary>
    public const int elementsLayer = 8;
    public static bool over;

    /// <summary>
    /// Objects of the scene loaded last that have not had Start yet; the next Frame sends it to
    /// them and empties the array.
    /// </summary>
    private static GameObject[] toStart = new GameObject[0];
    /// <summary>
    /// Counts scene loads; Frame compares it with its own snapshot to tell that a message loaded
    /// another scene.
    /// </summary>
    private static int loads;

    public static void Build(Scene scene)
    {
        // Counted before the switch, so an unknown scene is also a load and stops the frame that
        // asked for it.
        loads++;
        switch (scene.buildIndex)
        {
            case 0:
                new GameObject("Menu").AddComponent<Mainbutton>();
                break;
            case 1:
                new GameObject("Credits").AddComponent<GameScript>();
                break;
            case 2:
                BuildLevel();
                break;
            default:
                Console.WriteLine("The example holds no scene " + scene.buildIndex + ".");
                over = true;
                return;
        }
        Console.WriteLine("Loaded scene " + scene.buildIndex + ".");
        // Every object made while building, the GFX, particles, icons and hearts included, is in
        // this array and is started next frame.
        toStart = scene.GetRootGameObjects();
    }

    /// <summary>
    /// PlayGame, Credits or ExitGame clicks the menu's button. Any other line is a frame that holds
    /// the keys and buttons it names, repeated as often as a leading number says.
    /// </summary>
    public static void Line(string line)
    {
        // An empty or blank line gives no words, which becomes one frame with nothing held.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject menu = GameObject.Find("Menu");
        // The or-pattern applies to words[0] only; Menu exists only in scene 0, so elsewhere these
        // words are held names.
        if (menu != null && words.Length == 1 && words[0] is "PlayGame" or "Credits" or "ExitGame")
        {
            menu.SendMessage(words[0]);
            return;
        }
        // Only the first leading number sets the count: "3 d Jump" holds d and Jump for 3 frames,
        // "2 5 d" holds d for 2, and a number too big for int fails TryParse and is held as a
        // name.
        string[] held = words.SkipWhile(word => int.TryParse(word, out _)).ToArray();
        int times = held.Length < words.Length ? int.Parse(words[0]) : 1;
        // A zero or negative count runs no frame; a quit midway drops the frames left.
        for (int i = 0; i < times && !over; i++)
        {
            Frame(held);
        }
    }

    public static void Frame(params string[] held)
    {
        // Last frame's names become the previous set, so GetButtonDown is true only on the first
        // frame of a hold.
        Input.NextFrame(held);
        // Each frame is one fixed step of 0.02 s, so 50 frames make a second.
        Time.deltaTime = Time.fixedDeltaTime = 0.02f;
        // Taken and emptied before Start runs, so a scene loaded during this frame queues its
        // objects for the next frame.
        GameObject[] fresh = toStart;
        toStart = new GameObject[0];
        int load = loads;
        // Start, FixedUpdate, the physics step and Update run in that order; && skips each later
        // stage once a message has loaded another scene.
        if (Send(fresh, "Start", load) && Send(Objects(), "FixedUpdate", load))
        {
            Physics.Simulate(Time.fixedDeltaTime);
            // If the step loaded a scene, Objects() is already the new one, but Send sends nothing
            // since loads no longer equals load.
            Send(Objects(), "Update", load);
        }
    }

    public static string Status()
    {
        string status = "scene " + SceneManager.GetActiveScene().buildIndex;
        GameObject player = GameObject.Find("Player");
        if (player != null)
        {
            PlayerInputController controller = player.GetComponent<PlayerInputController>();
            Vector3 p = player.transform.position;
            status += $" | Player ({p.x:F2}, {p.y:F2}, {p.z:F2}) | keys {controller.getNumKey()}"
                + $" | hearts {controller.healthBarElements.Count(heart => heart.enabled)}";
        }
        // Each Element-tagged object adds its Animator's state, so such an object needs an
        // Animator.
        foreach (GameObject element in Objects().Where(o => o.CompareTag("Element")))
        {
            status += $" | {element.name} {element.GetComponent<Animator>().state}";
        }
        return status;
    }

    private static GameObject[] Objects()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects();
    }

    // Stops at a message that loaded another scene.
    private static bool Send(GameObject[] objects, string message, int load)
    {
        foreach (GameObject gameObject in objects)
        {
            // Checked before each object, so the objects after the one that loaded a scene get
            // nothing.
            if (loads == load && gameObject.activeSelf)
            {
                gameObject.SendMessage(message);
            }
        }
        return loads == load;
    }

    // The first level: the player is made first, so that it starts before the doors.
    private static void BuildLevel()
    {
        GameObject player = Box("Player", new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        player.AddComponent<Rigidbody>();
        PlayerInputController controller = player.AddComponent<PlayerInputController>();
        controller.GFX = new GameObject("GFX").transform;
        controller.particleSystemHappy = new GameObject("ParticlesHappy");
        controller.particleSystemSad = new GameObject("ParticlesSad");
        controller.particleSystemHappy.SetActive(false);
        controller.particleSystemSad.SetActive(false);
        controller.iconHappy = new GameObject("IconHappy").AddComponent<Image>();
        controller.iconSad = new GameObject("IconSad").AddComponent<Image>();
        // Only the happy icon is shown at first.
        controller.iconSad.enabled = false;
        controller.healthBarElements = Enumerable.Range(0, 8).Select(i => new GameObject("Heart" + i).AddComponent<Image>()).ToArray();
        controller.resourceSadAudioClips = new[] { new AudioClip("sad1"), new AudioClip("sad2") };
        controller.resourceHappyAudioClips = new[] { new AudioClip("happy1"), new AudioClip("happy2") };
        controller.mask = 1 << elementsLayer;

        // Ground's top is at y 0 (centre -0.5, height 1); the player, flower and rock are centred
        // at y 1 with height 2, so they stand on it.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 4));
        MakeElement(Box("Flower", new Vector3(10, 1, 0), new Vector3(1, 2, 1)));

        GameObject rock = Box("Rock", new Vector3(-6, 1, 0), new Vector3(2, 2, 2));
        RockPhysicController rockPhysics = rock.AddComponent<RockPhysicController>();
        rockPhysics.rb = rock.AddComponent<Rigidbody>();
        rockPhysics.rb.constraints = RigidbodyConstraints.FreezeRotation;
        rockPhysics.rockRaycaster = rock.AddComponent<RockRaycaster>();
        rockPhysics.rockRaycaster.go = rock;
        Animator rockAnimator = MakeElement(rock);
        // Play sends these methods to the rock as the state starts, so GoSad starts rolling and
        // its way back to neutral stops it.
        rockAnimator.events["GoSad"] = "startRolling";
        rockAnimator.events["NeutralFromSad"] = "stopRolling";
        rockAnimator.events["GoHappy"] = "startFloating";
        rockAnimator.events["NeutralFromHappy"] = "stopFloating";

        FollowingPlatform platform = new GameObject("Platform").AddComponent<FollowingPlatform>();
        // y 4 is the rock's y 1 plus the offset 3.
        platform.transform.position = new Vector3(-6, 4, 0);
        platform.pointToFollow = rock.transform;
        platform.offset = 3;

        Box("Key", new Vector3(3, 1, 0), new Vector3(1, 1, 1), "Bonus");
        MakeDoor(Box("Door", new Vector3(20, 1, 0), new Vector3(1, 2, 1), "Porta"), player);
        // Untagged, so solid: the player meets it through OnCollisionEnter, not a trigger.
        MakeDoor(Box("Exit", new Vector3(-12, 1, 0), new Vector3(1, 2, 1)), player);
    }

    // A tagged box is a trigger.
    private static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = position;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        // Follows the tag given here; a tag set later, as MakeElement does, leaves the collider
        // solid.
        collider.isTrigger = tag != "Untagged";
        return box;
    }

    private static Animator MakeElement(GameObject element)
    {
        element.tag = "Element";
        element.layer = elementsLayer;
        Animator animator = element.AddComponent<Animator>();
        // A clip that ends in a neutral-from state returns to Neutral at the animator's next
        // Update.
        animator.exits["NeutralFromSad"] = animator.exits["NeutralFromHappy"] = "Neutral";
        animator.Play("Neutral");
        Element script = element.AddComponent<Element>();
        script.anim = animator;
        script.downAudioClips = new AudioClip(element.name + "Sad");
        script.upAudioClips = new AudioClip(element.name + "Happy");
        return animator;
    }

    private static void MakeDoor(GameObject door, GameObject player)
    {
        NextLevelController controller = door.AddComponent<NextLevelController>();
        controller.numk = 1;
        controller.player = player;
    }
}
