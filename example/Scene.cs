// The start: does the host's part that Unity and the scene file would. It builds the scene's objects
// in code, with no art, wires the scripts' public fields as the Inspector would, then runs the
// stand-in's frames while reading one input command a line from standard input.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Scene
{
    /// <summary>
    /// Each name must match a public field of Customer, AppesoEle, Iron and Wash, because Wire
    /// looks fields up by name; a name with no such field makes GetField return null and the
    /// SetValue call throw.
    /// </summary>
    static readonly string[] garments = { "batman", "bimba", "topolino", "palombaro", "crociato", "kilt" };

    public Customer customer;
    public QueueArella queueArella;
    public Selector selector;
    public Tailor tailor;
    public Iron iron;
    public Wash wash;
    public SummaryFinal summaryFinal;
    /// <summary>
    /// The last orientation, 0 to 3, of each paddle name that a turn command has used; a paddle
    /// never turned counts as 0.
    /// </summary>
    readonly Dictionary<string, int> paddleOrientation = new Dictionary<string, int>();

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // A seed argument makes UnityEngine.Random draw the same values on every run with that
            // seed; a non-numeric argument makes int.Parse throw before the scene is built.
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        var scene = new Scene();
        string line;
        // The loop ends at the end of input; every line, even an empty or unknown one, runs at
        // least one frame unless it is a wait or turn that asks for none.
        while ((line = Console.ReadLine()) != null)
        {
            scene.Run(line);
        }
    }

    public Scene()
    {
        // NewScene empties the player's component, invoke and destroy lists and resets
        // Display.displays to a single display. So it must come before any GameObject is made,
        // because each added component joins Player.components, and before the next line, which it
        // would otherwise undo.
        Player.NewScene();
        Display.displays = new[] { new Display(), new Display() };

        var camera = Add("Main Camera", null, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFix>();
        camera.AddComponent<MonitorControl>();

        var controls = Add("Controls", null, 0, 0).AddComponent<Controls>();

        var customerGO = Add("Customer", null, 0, -3);
        customer = Script<Customer>(customerGO);
        Wire(customer, customerGO, false, garments);
        Wire(customer, customerGO, false, "barCode");

        var rail = Add("Rail", null, 0, 0);
        queueArella = Script<QueueArella>(rail);
        // Prefab keeps the hanger and its children out of frames, collisions and the printed
        // screen; an Instantiate of it gives a copy whose AppesoEle fields point at the copy's own
        // garment children, not the prefab's.
        var hanger = Player.Prefab(Add("Hanger", null, 13, 3.2f));
        Wire(Script<AppesoEle>(hanger), hanger, false, garments);
        queueArella.appesoGO = hanger;
        var sound = Player.Prefab(Add("Sound", null, 0, 0));
        queueArella.soundEle = Script<SoundEle>(sound);
        // Set on the prefab, this reference is pointed at each copy's own AudioSource when the
        // sound object is instantiated, because both sit on the same copied object.
        queueArella.soundEle.audioSource = sound.AddComponent<AudioSource>();

        var dial = Add("Selector", null, 0, -8);
        dial.AddComponent<PaddleControl>();
        selector = Script<Selector>(dial);
        selector.rotationStep = 15;
        Wire(selector, Add("Buttons", null, 0, -8), false, "upBTd", "rightBTd", "leftBTd", "downBTd", "skipBTd",
            "upBT", "rightBT", "leftBT", "downBT", "skipBT", "upBusy", "rightBusy", "leftBusy");
        selector.psMoney = dial.AddComponent<ParticleSystem>();

        // The stations sit far apart, so that one station's colliders never touch another's.
        var tailorGO = Add("Tailor", null, 100, 0);
        tailorGO.AddComponent<PaddleControl>().paddleName = "Paddle2";
        tailor = Script<Tailor>(tailorGO);
        // Box colliders default to 1 by 1, so a tear overlaps the tailor's box only while its
        // world centre is less than 1 unit away on each axis.
        tailorGO.AddComponent<BoxCollider2D>();
        tailor.tessuto = Sprite("tessuto", tailorGO, 0, 0);
        tailor.lineGO = Add("line", tailorGO, 0, 0);
        tailor.pathGO = Add("path", tailorGO, 0, 0);
        // The tear at x 2 passes under the needle only when the path is shifted.
        foreach (var (x, y) in new[] { (0, -5), (2, -10), (0, -15) })
        {
            // Each tear is a child of the path, so moving pathGO moves all three tears; its
            // Strappo is given the tear's own renderer to hide.
            var tear = Trigger("strappo", tailor.pathGO, x, y);
            tear.gameObject.AddComponent<Strappo>().spriteRenderer = tear;
        }
        tailor.splashScreen = Sprite("splashScreen", tailorGO, 0, 0);
        tailor.spunta = Sprite("spunta", tailorGO, 0, 0);
        tailor.pressSpeed = 0.1f;
        tailor.shiftStep = 2;

        var ironGO = Add("Iron", null, 200, 0);
        iron = Script<Iron>(ironGO);
        ironGO.AddComponent<BoxCollider2D>();
        // splashGO starts active and check hidden; every other object that Wire makes in this
        // constructor starts inactive.
        Wire(iron, ironGO, true, "splashGO");
        Wire(iron, ironGO, false, "check");
        // Wire returns the garment objects it made, in name order, so three creases go under each
        // of the six garments, 18 in all, each 1 unit above its garment.
        foreach (var garment in Wire(iron, ironGO, false, garments))
        {
            foreach (var x in new[] { -2, 0, 2 })
            {
                var crease = Trigger("piega", garment, x, 1);
                crease.gameObject.AddComponent<Piega>().spriteRenderer = crease;
            }
        }
        iron.ferro = Sprite("ferro", ironGO, 0, -2).gameObject;
        iron.ps = iron.ferro.AddComponent<ParticleSystem>();
        iron.limitBL = Add("limitBL", ironGO, -3, -2);
        iron.limitTR = Add("limitTR", ironGO, 3, 2);

        var washGO = Add("Wash", null, 300, 0);
        wash = Script<Wash>(washGO);
        Wire(wash, washGO, true, "splashGO", "barGO");
        Wire(wash, washGO, false, "check");
        Wire(wash, washGO, false, garments);
        wash.impulseSpeed = 600;
        wash.dragAmount = 5;
        wash.maxSpeed = 2000;

        var summary = Add("Summary", null, 0, 0);
        summaryFinal = Script<SummaryFinal>(summary);
        summaryFinal.text = summary.AddComponent<TextMeshPro>();

        // These cross references are all set before the first Player.Frame, which only Run calls,
        // so every script's Awake and Start already see them.
        customer.controls = controls;
        customer.selector = selector;
        customer.queueArella = queueArella;
        queueArella.selector = selector;
        selector.tailor = tailor;
        selector.iron = iron;
        selector.wash = wash;
        selector.queueArella = queueArella;
        selector.customer = customer;
        tailor.queueArella = queueArella;
        iron.queueArella = queueArella;
        wash.queueArella = queueArella;
    }

    static GameObject Add(string name, GameObject parent, float x, float y)
    {
        var gameObject = new GameObject(name);
        // A null parent leaves the object at the root, where its local position is also its world
        // position.
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static SpriteRenderer Sprite(string name, GameObject parent, float x, float y) => Add(name, parent, x, y).AddComponent<SpriteRenderer>();

    static SpriteRenderer Trigger(string name, GameObject parent, float x, float y)
    {
        var sprite = Sprite(name, parent, x, y);
        // The collider is what makes the player report overlaps, which it sends to the scripts on
        // this object.
        sprite.gameObject.AddComponent<BoxCollider2D>();
        return sprite;
    }

    /// <summary>
    /// Adds the script with each of its AudioClip fields holding a short clip named after the field.
    /// </summary>
    static T Script<T>(GameObject gameObject) where T : MonoBehaviour, new()
    {
        // Each clip lasts 0.1 s, so SoundEle's Destroy removes a sound copy about 6 frames after
        // it plays.
        var script = gameObject.AddComponent<T>();
        // GetFields lists only public fields, so a non-public AudioClip field is left null.
        foreach (var field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(script, new AudioClip { name = field.Name, length = 0.1f });
            }
        }
        return script;
    }

    /// <summary>
    /// Gives each named GameObject field of the script a sprite object of that name under parent.
    /// </summary>
    static GameObject[] Wire(MonoBehaviour script, GameObject parent, bool active, params string[] names)
    {
        // Each child is a sprite at the parent's origin; GetField finds only public fields, so a
        // name without a public field throws.
        return Array.ConvertAll(names, name =>
        {
            var child = Sprite(name, parent, 0, 0).gameObject;
            child.SetActive(active);
            script.GetType().GetField(name).SetValue(script, child);
            return child;
        });
    }

    /// <summary>
    /// Applies one command's input and runs one frame; wait runs S seconds of frames and turn one
    /// frame a click.
    /// </summary>
    public void Run(string line)
    {
        // rest is the text after the first space, or the whole line when there is none, since
        // IndexOf then gives -1; "scan 12 34" gives rest "12 34".
        string[] words = line.Split(' ');
        string rest = line.Substring(line.IndexOf(' ') + 1);
        // An empty or unknown command sets no input and just runs the frame at the end.
        switch (words[0])
        {
            case "wait":
                // At 1/60 s a frame, "wait 0.5" runs round(0.5 * 60) = 30 frames; a wait under
                // half a frame runs none, and wait adds no frame after them.
                for (int frame = (int)Math.Round(float.Parse(rest) / Time.deltaTime); frame > 0; frame--)
                {
                    Player.Frame();
                }
                return;
            case "turn":
                // "turn Paddle2 -3" gives three clicks left, each with its own frame; 0 clicks
                // runs no frame.
                int clicks = int.Parse(words[2]);
                for (int click = 0; click < Math.Abs(clicks); click++)
                {
                    // N, E, S, W along PaddleControl's Button13/Button15 code; a click right is one step on.
                    int orientation = (paddleOrientation.GetValueOrDefault(words[1]) + Math.Sign(clicks) + 4) % 4;
                    // The +4 keeps the sum non-negative before %, because C# keeps the sign of the
                    // left operand; from 0, one click left gives (0 - 1 + 4) % 4 = 3, which holds
                    // Button13 and releases Button15.
                    paddleOrientation[words[1]] = orientation;
                    Input.held[words[1] + "Button13"] = orientation >= 2 ? 1 : 0;
                    Input.held[words[1] + "Button15"] = orientation == 1 || orientation == 2 ? 1 : 0;
                    Player.Frame();
                }
                return;
            case "scan":
                // The newline ends the scanned code; like every inputString, the player clears it
                // after this one frame.
                Input.inputString = rest + "\n";
                break;
            case "type":
                Input.inputString = rest;
                break;
            case "press":
            case "release":
                // "press X" holds XButton across frames until a matching "release X".
                Input.held[rest + "Button"] = words[0] == "press" ? 1 : 0;
                break;
            case "mouse":
                // Mouse moves go into once, so they last one frame and then read as the held
                // value, 0 unless set.
                Input.once["Mouse X"] = float.Parse(words[1]);
                Input.once["Mouse Y"] = float.Parse(words[2]);
                break;
            case "key":
                // "key Space" makes GetKeyUp(KeyCode.Space) true for this one frame.
                Input.once[rest] = 1;
                break;
            case "show":
                // This prints before the frame below, so it shows the state the previous command
                // left.
                Console.Write(Player.Print());
                break;
        }
        // Every command except wait and turn ends with exactly one frame.
        Player.Frame();
    }
}
