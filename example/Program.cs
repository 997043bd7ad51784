// The host's part, as Unity plays it: builds the game's scene in code, as its scene file would hold it (art is a blank
// placeholder), runs the player loop and hands typed commands, one a line, to the game. README.md lists the commands.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Console = System.Console;

public static class Example
{
    /// <summary>
    /// Builds the scene, then runs one frame so that every behaviour's Awake and Start have run
    /// before the first command. It then reads lines until standard input ends or
    /// Application.isQuitting is set.
    /// </summary>
    public static void Main(string[] maskPaths)
    {
        BuildScene(maskPaths);
        PlayerLoop.Frame();
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null) Run(line);
    }

    private static void BuildScene(string[] maskPaths)
    {
        // Registers the layer name before Prefab asks NameToLayer for it.
        LayerMask.layers.Add("Paint");
        var shader = new Shader();
        GameObject assets = Make("Assets"); // prefabs: inactive, so outside the scene until instantiated
        assets.SetActive(false);
        // Each prefab is a child of the inactive Assets object, so it stays out of
        // FindObjectsByType and the player loop until it is instantiated. Each one gets the Paint
        // layer, its scale and a Collider.
        GameObject Prefab(string name, Vector3 scale)
        {
            GameObject prefab = Make(name, assets.transform);
            prefab.layer = LayerMask.NameToLayer("Paint");
            prefab.transform.localScale = scale;
            prefab.AddComponent<Collider>();
            return prefab;
        }

        Make("Main Camera", null, 0, 0, -10).AddComponent<Camera>();

        // Each path becomes one SOItem named after its file without the extension, so "half.png"
        // gives "half" and its clones are "half(Clone)". With no arguments the list holds only
        // blank.png from beside the program, so masks[0] always exists.
        List<SOItem> masks = (maskPaths.Length > 0 ? maskPaths : new[] { Path.Combine(System.AppContext.BaseDirectory, "blank.png") })
            .Select(path =>
            {
                // The 2×2 size is only a start: LoadImage replaces it with the image's own size.
                var groundTruth = new Texture2D(2, 2);
                groundTruth.LoadImage(File.ReadAllBytes(path));
                GameObject prefab = Prefab(Path.GetFileNameWithoutExtension(path), new Vector3(4, 4, 0.1f));
                prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(shader);
                return new SOItem { name = prefab.name, Prefab = prefab, GroundTruth = groundTruth };
            }).ToList();
        // Both render textures take the first mask's pixel size, so every mask is painted at that
        // one resolution.
        Texture2D size = masks[0].GroundTruth;

        GameObject paintObject = Make("PaintObject");
        GameObject piece = Make("Piece", paintObject.transform);
        piece.AddComponent<MeshRenderer>().sharedMaterial = new Material(shader);
        var painter = Add<PaintObject>(paintObject, ("blitShader", shader), ("paintFrom", Make("PaintFrom", null, 0, 0, -5).transform),
            ("brushTex", new Texture2D(8, 8)), ("rt1", new RenderTexture(size.width, size.height, 0)),
            ("rt2", new RenderTexture(size.width, size.height, 0)), ("paintGameObject", piece), ("brushSize", 0.3f));

        GameObject Dock(string name, float x) => Make(name, null, x, -3, 0);
        // The belt's docks lie on the line y = -3, with the left and right docks 12 units to
        // either side of the centre and the front dock 2 units nearer the camera.
        var belt = Add<ConveyerBeltAnimationManager>(Make("Conveyer"), ("belt", Dock("Belt", 0)), ("paintObject", painter),
            ("leftDock", Dock("LeftDock", -12)), ("centerDock", Dock("CenterDock", 0)), ("rightDock", Dock("RightDock", 12)),
            ("frontDock", Make("FrontDock", null, 0, -3, -2)), ("speed", 2f));

        // activeStencilOffset is the same vector as the ActiveStencil's position, (0, 0, -2.5),
        // between the piece and PaintFrom at z -5.
        Add<StencilManager>(Make("StencilManager"), ("activeStencil", Make("ActiveStencil", null, 0, 0, -2.5f)),
            ("activeStencilOffset", new Vector3(0, 0, -2.5f)));
        GameObject shape = Prefab("StencilShape", Vector3.one);
        GameObject Button(string name, float x)
        {
            GameObject button = Make(name, null, x, -4, 0);
            button.AddComponent<Collider>();
            return button;
        }
        // Three colour buttons sit side by side at y -4, x -5, -4 and -3, each carrying its colour
        // as a serialized field.
        foreach (var (name, x, color) in new[] { ("Red", -5f, new Color(1, 0, 0)), ("Green", -4f, new Color(0, 1, 0)), ("Blue", -3f, new Color(0, 0, 1)) })
            Add<WorldButtonPaint>(Button("Paint" + name, x), ("color", color));
        // Both stencil buttons share one StencilShape prefab and differ only in scale: Small is 1
        // and Big is 3. Each gets an icon object as a child.
        foreach (var (name, x, scale) in new[] { ("Small", 0f, 1f), ("Big", 1.5f, 3f) })
        {
            GameObject button = Button("Stencil" + name, x);
            Add<WorldButtonStencil>(button, ("template", new SOStencil { name = name, prefab = shape, scale = scale }),
                ("stencil", Make(name + "Icon", button.transform)));
        }
        Button("Next", 5).AddComponent<WorldButtonNext>();

        TextMeshProUGUI Text(GameObject parent, string name, string text)
        {
            var element = Make(name, parent.transform).AddComponent<TextMeshProUGUI>();
            element.text = text;
            return element;
        }
        GameObject backdrop = Make("Backdrop"), mainMenu = Make("MainMenu"), pauseMenu = Make("PauseMenu"), scoreMenu = Make("ScoreMenu");
        GameObject credits = Make("Credits"), tutorial = Make("Tutorial"), scoreHUD = Make("ScoreHUD"), clock = Make("Clock", null, 5, 4, 0);
        TextMeshProUGUI start = Text(mainMenu, "StartText", "Start");
        start.gameObject.AddComponent<TextHoverEffect>().textElement = start;
        Text(pauseMenu, "PauseText", "Paused");
        Text(credits, "CreditsText", "Credits");
        Text(tutorial, "TutorialText", "Pick a colour and a stencil, spray, press Next");
        // Credits and Tutorial start hidden; Show lists only active objects, so they appear there
        // only once toggled on.
        credits.SetActive(false);
        tutorial.SetActive(false);
        var scorePanel = Add<UIScorePanel>(scoreHUD, ("accuracyText", Text(scoreHUD, "AccuracyText", "")),
            ("scoreText", Text(scoreHUD, "ScoreText", "0")), ("panel", scoreHUD));
        var clockScript = Add<ClockScript>(clock, ("clockFace", Make("ClockFace", clock.transform)), ("clockHand", Make("ClockHand", clock.transform)));

        GameObject audio = Make("AudioManager");
        AudioSource Source(string name) => Make(name, audio.transform).AddComponent<AudioSource>();
        // The clip names equal the library names, so the stub's "plays <clip>" lines print the
        // same names the game asks for.
        Add<AudioManager>(audio, ("musicSource", Source("MusicSource")), ("sfxSource", Source("SfxSource")), ("sprayLoopSource", Source("SprayLoopSource")),
            ("library", new[] { "MenuMusic", "FactoryMusic", "SprayHiss" }.Select(n => new AudioMapping { Name = n, Clip = new AudioClip { name = n } }).ToList()));
        Make("InputManager").AddComponent<InputManager>();
        GameObject cursor = Make("Cursor");
        cursor.AddComponent<RectTransform>();
        cursor.AddComponent<UIFollowMouse>();

        // gameLength is in seconds of game time, so a game lasts 30 / 0.02 = 1500 frames at a time
        // scale of 1.
        Add<GameManager>(Make("GameManager"), ("gameLength", 30f), ("availableMasks", masks), ("backdrop", backdrop), ("mainMenu", mainMenu),
            ("pauseMenu", pauseMenu), ("scoreMenu", scoreMenu), ("credits", credits), ("tutorial", tutorial), ("scoreHUD", scoreHUD),
            ("scorePanel", scorePanel), ("belt", belt), ("clock", clockScript), ("scoreScreenText", Text(scoreMenu, "ScoreScreenText", "")));
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent when one is
    /// given.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    // Sets the component's [SerializeField] fields, as Unity's serializer does.
    private static T Add<T>(GameObject gameObject, params (string Field, object Value)[] fields) where T : Component, new()
    {
        // Only fields declared on T, or public fields it inherits, are found by GetField. An
        // unknown name makes GetField return null, so SetValue throws.
        T component = gameObject.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    /// <summary>
    /// Sends one typed line to the command it names. For example, "AudioManager.PlaySFX SprayHiss"
    /// gives target ["AudioManager", "PlaySFX"] and text "SprayHiss". It then calls
    /// PlaySFX("SprayHiss") on the first active component whose type name is AudioManager.
    /// </summary>
    private static void Run(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // The words after the first are rejoined with single spaces, so an argument may contain
        // spaces but not runs of them.
        string text = words.Length > 1 ? string.Join(' ', words.Skip(1)) : null;
        string[] target = words[0].Split('.');
        // The lookup runs for every line, including wait and input lines. It matches only the
        // type's short name, only on active objects, and takes the first match.
        var component = Object.FindObjectsByType<Component>(FindObjectsSortMode.None).FirstOrDefault(c => c.GetType().Name == target[0]);
        MethodInfo method = target.Length == 2 ? component?.GetType().GetMethod(target[1]) : null;

        // Seconds are turned into whole frames: "wait 2.5" gives 2.5 / 0.02 = 125 frames. The loop
        // stops early once a frame sets Application.isQuitting.
        if (words[0] == "wait")
            for (int frames = (int)System.MathF.Round(float.Parse(text) / PlayerLoop.Step); frames > 0 && !Application.isQuitting; frames--) PlayerLoop.Frame();
        else if (words[0] == "show") Show();
        else if (InputAction.enabled.TryGetValue(words[0], out InputAction action))
        {
            float[] values = words.Skip(1).Select(float.Parse).ToArray();
            // Any non-zero value makes the action performed, and all zeros make it canceled.
            // "Click 1" performs with 1f and "Click 0" cancels. "Point 400 300" performs with
            // Vector2(400, 300), while "MoveStencil 0 0" cancels.
            action.Trigger(values.Any(v => v != 0), values.Length > 1 ? (object)new Vector2(values[0], values[1]) : values[0]);
        }
        else if (method != null) // as a UI Button's On Click or an Event Trigger calls it
            method.Invoke(component, method.GetParameters()
                .Select((p, i) => i == 0 && text != null ? System.Convert.ChangeType(text, p.ParameterType) : p.DefaultValue).ToArray());
        else Console.WriteLine("unknown command: " + line);
    }

    /// <summary>
    /// Each listing begins with "State: ", which the tests split the output on. Positions are world
    /// positions. Rotation and scale are added only when they differ exactly from identity and one,
    /// so an unturned, unscaled line ends at its position.
    /// </summary>
    private static void Show()
    {
        Console.WriteLine($"State: {GameManager.Instance.State} time: {Time.time:F2}");
        foreach (Transform t in Object.FindObjectsByType<Transform>(FindObjectsSortMode.None))
        {
            string line = t.gameObject.name + " " + t.position;
            if (!t.localRotation.Equals(Quaternion.identity)) line += " rotation " + t.localEulerAngles;
            if (!t.localScale.Equals(Vector3.one)) line += " scale " + t.localScale;
            TextMeshProUGUI text = t.GetComponent<TextMeshProUGUI>();
            if (text != null) line += $" \"{text.text}\" {text.color}";
            Console.WriteLine(line);
        }
        // Before the first blit, blit is null and both values print as empty.
        Material blit = Graphics.lastBlitMaterial;
        Console.WriteLine($"blits: {Graphics.blitCount} _SplatPos: {blit?.GetVector("_SplatPos")} _PaintColor: {blit?.GetColor("_PaintColor")}");
    }
}
