// The start: it does the host's part. It builds the one level in code, as Unity's inspector would
// set it (engine scenes are not written), and plays it frame by frame from commands on standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the one level in its constructor and makes every part a public field, so tests and the
/// status line can reach them directly. The frame field counts only frames played through Command;
/// tests that call Engine.Frame themselves leave it at zero.
/// </summary>
public class Level
{
    public GameObject camera, background, lilBoye, bigBoye, zappyBoye, end;
    public CameraController view;
    public ButtonController button, plate, node;
    public InteractiveObjectController door, platform, lightning;
    public UIManager ui;
    public int frame;

    public static void Main() => new Level().Play(Console.In, Console.Out);

    public Level()
    {
        // NewScene clears the engine's static lists first, so each new Level starts from an empty
        // scene. Without it, the objects of an earlier Level would still collide and still receive
        // messages.
        Engine.NewScene("MainLevel");
        // The MainCamera tag is how Camera.main finds this object.
        camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0.5f, -25);
        camera.AddComponent<Camera>();
        view = camera.AddComponent<CameraController>();
        background = new GameObject("Background");
        background.AddComponent<BGC>().cam = camera.GetComponent<Camera>();
        // The floor is centred at (10, -0.5) and measures 40 by 1, so it spans x -10 to 30 and its
        // top is at y 0. A robot of height 1 centred at y 0.5 rests exactly on it.
        Box("Floor", "Floor", 10, -0.5f, 40, 1, false);

        // Each robot becomes the camera's target for one number key. ZappyBoye alone gets the
        // LightningPlayer tag.
        view.bot1 = lilBoye = Robot("LilBoye", "Player", 0);
        view.bot2 = bigBoye = Robot("BigBoye", "Player", -2);
        view.bot3 = zappyBoye = Robot("ZappyBoye", "LightningPlayer", -4);
        view.one = KeyCode.Alpha1;
        view.two = KeyCode.Alpha2;
        view.three = KeyCode.Alpha3;

        // Each switch shares its ID with the buttonID of one interactive object: button 1 with the
        // door, plate 2 with the platform, and node 3 with the lightning barrier.
        button = Switch("Button", "button", 1, 3);
        // The door is 1 wide and 4 high, centred at (6, 2), so it spans x 5.5 to 6.5 and y 0 to 4
        // and blocks the floor. The barrier at x 11 blocks the same way.
        door = Interactive("Door", "door", 1, 6, 2, 1, 4);
        node = Switch("Node", "node", 3, 9);
        // Status counts objects named Spark(Clone), which is the name Instantiate gives a copy of
        // this one.
        node.electric = new GameObject("Spark").AddComponent<ParticleSystem>();
        lightning = Interactive("Lightning", "lightning", 3, 11, 2, 1, 4);
        // The barrier's sprite sits on a child, so GetComponentInChildren finds it.
        Child(lightning.gameObject, 0).AddComponent<SpriteRenderer>();
        plate = Switch("Plate", "pressure", 2, 13);
        // Flush with the floor, so that robots walk onto it; the trigger over it carries them.
        platform = Interactive("Platform", "platform", 2, 16, -0.25f, 2, 0.5f);
        platform.platformVertical = true;
        platform.distance = 4;
        // PlatformTop is a trigger spanning y 0 to 0.5, just above the platform's top. SetParent
        // keeps that world position, and from then on the trigger moves with the platform.
        Box("PlatformTop", "Platform", 16, 0.25f, 1, 0.5f, true).transform.SetParent(platform.transform);
        // The end is a trigger box high above the platform, and End is the only script on it.
        end = Box("End", "Untagged", 16, 6, 1, 1, true);
        end.AddComponent<End>();
        ui = new GameObject("UI").AddComponent<UIManager>();
    }

    /// <summary>
    /// Centres a BoxCollider of width by height at (x, y). The depth of 1 plays no part, since
    /// boxes are compared only in x and y.
    /// </summary>
    private static GameObject Box(string name, string tag, float x, float y, float width, float height, bool trigger)
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = new Vector3(x, y);
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = new Vector3(width, height, 1);
        collider.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The world position is set before SetParent, which keeps it. The child therefore ends at its
    /// parent's position plus y and follows the parent afterwards.
    /// </summary>
    private static GameObject Child(GameObject parent, float y)
    {
        GameObject child = new GameObject(parent.name + "Sprite");
        child.transform.position = parent.transform.position + new Vector3(0, y);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// The CharacterController keeps the default 1 by 1 size. Every robot gets the same tuning, the
    /// same arrow keys and the camera object.
    /// </summary>
    private GameObject Robot(string name, string tag, float x)
    {
        GameObject robot = new GameObject(name) { tag = tag };
        robot.transform.position = new Vector3(x, 0.5f);
        robot.AddComponent<CharacterController>();
        PlayerController player = robot.AddComponent<PlayerController>();
        player.speed = 5;
        player.jHeight = 8;
        player.gravity = 0.5f;
        player.terminalVelocity = -10;
        player.hForce = 0.5f;
        player.objectHeight = 1;
        player.friction = 0.2f;
        player.up = KeyCode.UpArrow;
        player.left = KeyCode.LeftArrow;
        player.right = KeyCode.RightArrow;
        player.cam = camera;
        // The sprite is the robot's first child, which is where the tests fetch its Animator with
        // GetChild(0).
        GameObject sprite = Child(robot, 0);
        sprite.AddComponent<Animator>();
        sprite.AddComponent<SpriteRenderer>();
        return robot;
    }

    /// <summary>
    /// Makes a 1 by 1 trigger centred at y 0.5, level with a robot on the floor, so a robot
    /// standing at the same x overlaps it. E is the key that presses it.
    /// </summary>
    private static ButtonController Switch(string name, string type, int id, float x)
    {
        GameObject box = Box(name, "Untagged", x, 0.5f, 1, 1, true);
        Child(box, 0).AddComponent<Animator>();
        ButtonController controller = box.AddComponent<ButtonController>();
        controller.type = type;
        controller.ID = id;
        controller.interact = KeyCode.E;
        return controller;
    }

    /// <summary>
    /// Makes a solid box tagged InteractiveObject with moveSpeed 2 and distance 3, unless the
    /// caller changes them as the platform does.
    /// </summary>
    private static InteractiveObjectController Interactive(string name, string type, int buttonID, float x, float y, float width, float height)
    {
        InteractiveObjectController controller = Box(name, "InteractiveObject", x, y, width, height, false).AddComponent<InteractiveObjectController>();
        controller.type = type;
        controller.buttonID = buttonID;
        controller.moveSpeed = 2;
        controller.distance = 3;
        return controller;
    }

    // One command a line; after each, a status line, or one line saying why it was skipped.
    public void Play(TextReader input, TextWriter output)
    {
        // Engine.quitAsked is checked before each read, so once Application.Quit has run, the
        // remaining lines are never read. End of input also stops the loop.
        string line;
        while (!Engine.quitAsked && (line = input.ReadLine()) != null)
        {
            // Empty entries are dropped, so a blank line prints nothing at all.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Command returns null when it ran, and in that case the status line is printed
            // instead.
            if (words.Length > 0)
                output.WriteLine(Command(words) ?? Status());
        }
    }

    private string Command(string[] words)
    {
        // "click NAME" calls a public instance method declared on UIManager itself, so inherited
        // methods are not found. A bare "click" gives a null name and the message " is no method".
        if (words[0] == "click")
        {
            string name = words.ElementAtOrDefault(1);
            MethodInfo method = name == null ? null : typeof(UIManager).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null)
                return name + " is no method";
            // Each parameter takes the word at its position after the name, as a string, or null
            // once the line runs out. For example, "click StartLevel MainLevel2" passes
            // "MainLevel2".
            method.Invoke(ui, method.GetParameters().Select((p, i) => words.ElementAtOrDefault(i + 2)).ToArray());
            return null;
        }
        // A count of zero or less plays no frame but still prints the status line.
        if (!int.TryParse(words[0], out int frames))
            return words[0] + " is no command";
        KeyCode[] keys = new KeyCode[words.Length - 1];
        for (int i = 1; i < words.Length; i++)
        {
            // Enum.TryParse also accepts numbers, so "99" would parse to an undefined KeyCode, and
            // IsDefined is what rejects it. The first bad word ends the command before any frame
            // is played.
            if (!Enum.TryParse(words[i], out keys[i - 1]) || !Enum.IsDefined(keys[i - 1]))
                return words[i] + " is no key";
        }
        // Each frame lasts 0.02 s with every listed key held throughout.
        for (int i = 0; i < frames; i++, frame++)
            Engine.Frame(0.02f, keys);
        return null;
    }

    public string Status()
    {
        int sparks = Engine.objects.Count(o => o.name == "Spark(Clone)");
        // The barrier reads as on while its collider is enabled.
        string barrier = lightning.GetComponent<BoxCollider>().enabled ? "on" : "off";
        // Invariant formatting keeps the decimal point a dot in any culture. Focus is blank while
        // the camera has no player.
        return FormattableString.Invariant($"frame {frame} focus {view.player?.name} LilBoye {At(lilBoye, false)} BigBoye {At(bigBoye, false)} ZappyBoye {At(zappyBoye, false)} camera {At(camera, true)} background {At(background, true)} door {door.transform.position.y:F2} platform {At(platform.gameObject, false)} lightning {barrier} sparks {sparks} scene {Engine.sceneLoaded}");
    }

    /// <summary>
    /// Formats to two decimals, for example "(0.00, 0.50)"; z is added only for the camera and the
    /// background.
    /// </summary>
    private static string At(GameObject o, bool withZ)
    {
        Vector3 p = o.transform.position;
        return withZ ? FormattableString.Invariant($"({p.x:F2}, {p.y:F2}, {p.z:F2})") : FormattableString.Invariant($"({p.x:F2}, {p.y:F2})");
    }
}
