// The host's part, and the program's start: in the engine's place it registers the scenes and the
// prefabs that the scripts look up (scenes are not written as engine files; this is their plainest
// form in code, blank placeholders with no art) and reads typed commands from standard input, one a
// line, each running one frame.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine's host: it builds every scene and prefab once, then turns each typed
/// command into changed input or game state, and most commands end with exactly one Frame so the
/// scripts react before the next line is read.
/// </summary>
public static class Game
{
    // Layers: what PlayerInteract's ray may hit, and the blocks the farmer breaks.
    const int InteractLayer = 6, BlockLayer = 7;
    /// <summary>
    /// Each scene's DesktopSpawn and VrSpawn objects are copied from these points. Reachable places
    /// its boxes on a circle of radius 1.5 around the vertical axis through the desktop point.
    /// </summary>
    static readonly Vector3 desktopSpawn = new Vector3(0, 1, 0), vrSpawn = new Vector3(10, 1, 0);

    /// <summary>
    /// Register fills these, and Spawns hands them to each scene's OSChooser. They outlive Start,
    /// because Register runs only once.
    /// </summary>
    static GameObject desktopPlayer, vrPlayer;
    /// <summary>
    /// Only the first player that join adds is kept here. Frame gives that player a player copy,
    /// and Start sets this back to null.
    /// </summary>
    static Player otherPlayer;
    /// <summary>
    /// Frame makes a new copy only while this tests false.
    /// </summary>
    static GameObject otherCopy;

    public static void Main()
    {
        // Start runs before any input is read, so the first command already finds the launcher
        // loaded.
        Start();
        // Console.ReadLine returns null at end of input, which ends the program.
        for (string line; (line = Console.ReadLine()) != null;)
            Do(line);
    }

    /// <summary>Starts anew at the launcher, as a new run of the program does.</summary>
    public static void Start()
    {
        // Scenes and prefabs are built only when none are registered yet. A second Start reuses
        // them and only resets the state below.
        if (SceneManager.sceneCountInBuildSettings == 0) Register();
        Engine.Reset();
        PhotonNetwork.Disconnect();
        OVRManager.isHmdPresent = false;
        OVRInput.activeController = OVRInput.Controller.None;
        OVRInput.thumbstick = Vector2.zero;
        OVRInput.positions.Clear();
        otherPlayer = null;
        // A frame follows at once so that the launcher's scripts run before the first command.
        SceneManager.LoadScene("Launcher");
        Frame();
    }

    /// <summary>Runs one typed command; a mistyped one is said and nothing else happens.</summary>
    public static void Do(string line)
    {
        // Empty entries are dropped, so repeated spaces don't matter and a blank line does
        // nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // The words after the command are rejoined with single spaces, so names may contain
        // spaces: "look Main   Camera" gives "Main Camera".
        string rest = string.Join(" ", words.Skip(1));
        try
        {
            switch (words[0])
            {
                // A missing launcher throws an ArgumentException, which the catch below reports
                // like any mistyped command.
                case "connect":
                    (Script<MyLauncher>() ?? throw new ArgumentException("No launcher in this scene.")).Connect();
                    Frame();
                    break;
                case "load":
                    PhotonNetwork.LoadLevel(rest);
                    Frame();
                    break;
                case "join":
                    // Join throws when there is no room. The player copy appears on a later Frame,
                    // once a scene has an OSChooser.
                    Join();
                    Frame();
                    break;
                case "hmd":
                    // Any word other than "on", or none, turns the headset off.
                    OVRManager.isHmdPresent = rest == "on";
                    Frame();
                    break;
                case "key":
                case "hold":
                    // Both commands share one call, which passes whether the word was "hold".
                    Input.PressKey(rest, words[0] == "hold");
                    Frame();
                    break;
                case "release":
                    Input.ReleaseKey(rest);
                    Frame();
                    break;
                case "axis":
                    // The last word is the value and the words between form the axis name: "axis
                    // Mouse X 2.5" sets "Mouse X" to 2.5.
                    Input.SetAxis(string.Join(" ", words[1..^1]), Number(words[^1]));
                    Frame();
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, Number(rest));
                    Frame();
                    break;
                case "look":
                    // Look runs its own frame and zeroes the mouse afterwards, so no Frame follows
                    // here.
                    Look(Find(rest));
                    break;
                case "move":
                    // The last three words are the position and the words before them are the
                    // name: "move Big Ball 1 2 3".
                    Find(string.Join(" ", words[1..^3])).transform.position = Point(words[^3..]);
                    Frame();
                    break;
                case "grab":
                case "drop":
                    Grab(Find(rest), words[0] == "grab");
                    Frame();
                    break;
                case "controller":
                    // An unknown controller name makes Enum.Parse throw an ArgumentException,
                    // which the catch below reports.
                    OVRInput.activeController = Enum.Parse<OVRInput.Controller>(rest);
                    Frame();
                    break;
                case "hand":
                    // words[1] names the controller and the next three give its position; any
                    // further words are ignored.
                    OVRInput.positions[Enum.Parse<OVRInput.Controller>(words[1])] = Point(words[2..]);
                    Frame();
                    break;
                case "stick":
                    OVRInput.thumbstick = new Vector2(Number(words[1]), Number(words[2]));
                    Frame();
                    break;
                // Only "button start" matches; any other button falls through to the
                // unknown-command message. The release is true for exactly one frame, so
                // OVRInput.GetUp reports it just once.
                case "button" when rest == "start":
                    OVRInput.startReleased = true;
                    Frame();
                    OVRInput.startReleased = false;
                    break;
                case "frames":
                    // A count of zero or less runs no frame.
                    for (int i = int.Parse(rest); i > 0; i--) Frame();
                    break;
                case "call":
                    // The object name must be a single word here, because words[2] is always taken
                    // as the method name.
                    Call(Find(words[1]), words[2], words[3..].Select(Number).ToArray());
                    Frame();
                    break;
                case "show":
                    Show(Find(rest));
                    break;
                case "stock":
                    // With no manager, a throw expression sends the reason to the catch below.
                    GameManager m = GameManager.manager ? GameManager.manager : throw new ArgumentException("No GameManager in this scene.");
                    Console.WriteLine($"wood={m.GetWood()} steel={m.GetSteel()} rubber={m.GetRubber()} points={m.GetPoints()}");
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // Only these exceptions count as a mistyped command. Any other exception leaves Do and
            // ends the loop in Main.
            Console.WriteLine($"Cannot do \"{line}\": {e.Message}");
        }
        catch (TargetInvocationException e)
        {
            // A method run by reflection, as Call does, has its exception wrapped. The innermost
            // cause is logged and the command loop goes on.
            Debug.LogException(e.GetBaseException());
        }
    }

    /// <summary>An object of the loaded scenes by name, active or not.</summary>
    public static GameObject Find(string name) =>
        Engine.Objects.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("No object named " + name + ".");

    /// <summary>
    /// Unlike Find, inactive objects are skipped. The first match in Engine.Objects order wins.
    /// </summary>
    static T Script<T>() where T : Component =>
        Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(s => s != null);

    /// <summary>
    /// The invariant culture makes "2.5" parse with a dot whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
    /// <summary>
    /// Only the first three words are read; fewer make the array index throw.
    /// </summary>
    static Vector3 Point(string[] words) => new Vector3(Number(words[0]), Number(words[1]), Number(words[2]));

    /// <summary>A frame, then the other player's copy appears in a scene that spawns players.</summary>
    static void Frame()
    {
        Engine.Frame();
        var chooser = Script<OSChooser>();
        // A copy is made only once there is a joined other player, no live copy, and an active
        // OSChooser, so it appears on the first frame of a game scene after join.
        if (otherPlayer == null || otherCopy || chooser == null) return;
        // With a headset present the other player gets the desktop prefab and spawn, otherwise the
        // VR ones.
        bool desktop = OVRManager.isHmdPresent;
        otherCopy = PhotonNetwork.Instantiate((desktop ? chooser.desktopPlayerPrefab : chooser.vrPlayerPrefab).name,
            (desktop ? chooser.desktopSpawn : chooser.vrSpawn).transform.position, Quaternion.identity);
        // Instantiate gives every view to the local player. Handing each to the other player makes
        // IsMine false here for all of them.
        foreach (var view in otherCopy.GetComponentsInChildren<PhotonView>()) view.TransferOwnership(otherPlayer);
    }

    static void Join()
    {
        // AddPlayer reads CurrentRoom, so a missing room is reported first.
        if (PhotonNetwork.CurrentRoom == null) throw new ArgumentException("Not in a room.");
        // The room refuses the player once it holds MaxPlayers and returns null. Otherwise
        // OnPlayerEnteredRoom is queued for the next dispatch.
        Player player = PhotonNetwork.AddPlayer();
        if (player == null)
            Console.WriteLine("Join refused: " + PhotonNetwork.CurrentRoom.Name + " is full.");
        else
            otherPlayer ??= player;
    }

    /// <summary>Moves the mouse for one frame so that the local player's view points at the object.</summary>
    static void Look(GameObject target)
    {
        // The first active MouseLooker is turned, so this needs a spawned desktop player.
        MouseLooker looker = Script<MouseLooker>() ?? throw new ArgumentException("No desktop player to turn.");
        Vector3 to = target.transform.position - looker.transform.position, now = looker.transform.forward;
        // The heading is Atan2(x, z): 0° along +z, 90° along +x. Facing +z with the target along
        // +x gives yaw 90.
        float yaw = Degrees(to.x, to.z) - Degrees(now.x, now.z);
        // The angle below the horizontal is Atan2(-y, horizontal length), so looking down is
        // positive. Pitch is the target's angle minus the current one.
        float pitch = Degrees(-to.y, MathF.Sqrt(to.x * to.x + to.z * to.z)) - Degrees(-now.y, MathF.Sqrt(now.x * now.x + now.z * now.z));
        // The yaw is wrapped into [-180, 180), so the turn is always the short way. For 270: (270
        // + 540) % 360 − 180 = −90. For −270 it is +90.
        Input.SetAxis("Mouse X", ((yaw % 360 + 540) % 360 - 180) / looker.mouseSensitivity);
        // The pitch enters Mouse Y with its sign flipped. Both axes are divided by the looker's
        // sensitivity.
        Input.SetAxis("Mouse Y", -pitch / looker.mouseSensitivity);
        Frame();
        // The axes are zeroed after the one frame, so later frames see no mouse movement.
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
    }

    /// <summary>
    /// The arguments are in Atan2 order, with y first, and the result is in degrees.
    /// </summary>
    static float Degrees(float y, float x) => MathF.Atan2(y, x) * 180 / MathF.PI;

    /// <summary>
    /// Calls a public method of a script on the object, in place of the parts of the game that call
    /// it; the numbers fill its int, enum, float and Vector3 parameters in order. Prints what it returns.
    /// </summary>
    static void Call(GameObject target, string name, float[] numbers)
    {
        // Only scripts on the target itself count, not those on its children. The first whose type
        // has a public method of that name is used.
        foreach (var script in target.GetComponentsInChildren<MonoBehaviour>().Where(s => s.gameObject == target))
        {
            MethodInfo method = script.GetType().GetMethod(name);
            if (method == null) continue;
            // The index runs on across parameters: for (int a, Vector3 p) and numbers 2 1 0 5, a
            // is 2 and p is (1,0,5). Too few numbers throw IndexOutOfRangeException; extra ones
            // are ignored.
            int next = 0;
            // Enums cast the number, so 2.7 gives 2. Other types go through Convert.ChangeType,
            // which rounds 2.7 to 3 for an int.
            object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(Vector3)
                ? new Vector3(numbers[next++], numbers[next++], numbers[next++])
                : p.ParameterType.IsEnum ? Enum.ToObject(p.ParameterType, (int)numbers[next++]) : Convert.ChangeType(numbers[next++], p.ParameterType)).ToArray();
            object result = method.Invoke(script, args);
            // Void methods print nothing, and a null result prints "Null".
            if (method.ReturnType != typeof(void)) Console.WriteLine(result ?? "Null");
            return;
        }
        throw new ArgumentException("No script on " + target.name + " has a method " + name + ".");
    }

    /// <summary>A hand closes on the object or lets it go.</summary>
    static void Grab(GameObject target, bool grab)
    {
        var grabbable = target.GetComponent<OVRGrabbable>();
        // A grab and a release both only set the flag; nothing else checks it here.
        if (grabbable) grabbable.isGrabbed = grab;
        var grabObject = target.GetComponent<GrabObject>();
        // A GrabObject hears the grab together with the active controller. A missing delegate is
        // skipped through the null-conditional.
        if (grabObject && grab) grabObject.GrabbedObjectDelegate?.Invoke(OVRInput.activeController);
        if (grabObject && !grab) grabObject.ReleasedObjectDelegate?.Invoke();
    }

    static void Show(GameObject target)
    {
        string text = $"{target.name}: active={target.activeSelf} position={target.transform.position} scale={target.transform.localScale} forward={target.transform.forward}";
        // The renderer may sit on a child, and the first one found is the one reported.
        var renderer = target.GetComponentInChildren<Renderer>();
        if (renderer && renderer.material) text += " colour=" + renderer.material.color;
        var image = target.GetComponent<Image>();
        if (image) text += " colour=" + image.color;
        var label = target.GetComponent<TMP_Text>();
        if (label) text += $" text=\"{label.text}\"";
        var camera = target.GetComponent<Camera>();
        if (camera) text += " depth=" + camera.depthTextureMode;
        // The target is marked when any object's passthrough layer has it registered through
        // AddSurfaceGeometry.
        if (Engine.Objects.Any(g => g.GetComponent<OVRPassthroughLayer>()?.IsSurfaceGeometry(target) == true))
            text += " passthrough-surface";
        // Disabled behaviours on children carry their object's name as a prefix, as in
        // "PlayerCamera.MouseLooker".
        var off = target.GetComponentsInChildren<Behaviour>().Where(b => !b.enabled)
            .Select(b => (b.gameObject == target ? "" : b.name + ".") + b.GetType().Name).ToList();
        if (off.Count > 0) text += " off=" + string.Join(",", off);
        Console.WriteLine(text);
    }

    /// <summary>
    /// A null parent leaves the object at the root. The position is set after parenting.
    /// </summary>
    static GameObject NewObject(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged", GameObject parent = null)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>A small box on the interact layer, in reach of a player at the desktop spawn.</summary>
    static GameObject Reachable(string name, string tag, int place, GameObject parent = null)
    {
        // Each place is 20° further round: place 0 is (0, 1.4, 1.5), straight ahead along +z, and
        // place 3 is about (1.30, 1.4, 0.75).
        float angle = place * 20 * MathF.PI / 180;
        var gameObject = NewObject(name, 1.5f * MathF.Sin(angle), 1.4f, 1.5f * MathF.Cos(angle), tag, parent);
        // PlayerInteract's mask, set in Register, holds only this layer, so its ray can hit these
        // boxes.
        gameObject.layer = InteractLayer;
        gameObject.transform.localScale = Vector3.one * 0.2f;
        gameObject.AddComponent<BoxCollider>();
        return gameObject;
    }

    /// <summary>The engine's serializer sets private [SerializeField] fields too.</summary>
    static void Serialize(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// A prefab is registered by name, replacing any earlier one of the same name. Each gets a
    /// PhotonView, so Instantiate can give its copies an owner.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var prefab = new GameObject(name) { tag = tag };
        prefab.AddComponent<PhotonView>();
        return PhotonNetwork.Prefabs[name] = prefab;
    }

    static void Register()
    {
        // This half-transparent material is shared by PlayerInteract and each BuildingManager.
        var preview = new Material("Preview", new Color(1, 1, 1, 0.5f));
        var simpleBlock = Prefab("SimpleBlock");
        simpleBlock.AddComponent<MeshRenderer>();
        simpleBlock.AddComponent<BoxCollider>();
        var climbingBlock = Prefab("ClimbingBlock");
        climbingBlock.AddComponent<MeshRenderer>();
        climbingBlock.AddComponent<MeshCollider>();
        var ball = Prefab("Ball");
        ball.AddComponent<MeshRenderer>();
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>();
        foreach (string kind in new[] { "wood", "steel", "rubber" })
        {
            // The kind names the prefab and tags it: "wood" gives the prefab "WoodMaterial" with
            // the tag "woodMaterial". The Farmer later looks the prefab up by that name.
            var material = Prefab(char.ToUpper(kind[0]) + kind[1..] + "Material", kind + "Material");
            material.transform.localScale = Vector3.one * 0.3f;
            material.AddComponent<BoxCollider>();
            material.AddComponent<OVRGrabbable>();
            material.AddComponent<CraftingMaterial>();
        }
        Prefab("Effect");
        Prefab("Puzzle3Cube").AddComponent<MeshRenderer>();
        var rectangle = Prefab("Puzzle3Rectangle");
        rectangle.transform.localScale = new Vector3(2, 1, 1);
        rectangle.AddComponent<MeshRenderer>();
        // The maze exit button is handed to PlayerInteract below as puzzleMazeVrButton.
        var mazeButton = Prefab("VrExitButton", "VrButtonMaze");
        var gridCube = Prefab("GridCube");

        desktopPlayer = Prefab("DesktopPlayer");
        var controller = desktopPlayer.AddComponent<CharacterController>();
        desktopPlayer.AddComponent<PlayerMovement>().controller = controller;
        // This camera is a child of the player and tagged as the main camera. MyPlayer,
        // PlayerInteract and MouseLooker all use it.
        var camera = NewObject("PlayerCamera", 0, 0.4f, 0, "MainCamera", desktopPlayer);
        var cam = camera.AddComponent<Camera>();
        camera.AddComponent<MouseLooker>().playerBody = desktopPlayer.transform;
        var myPlayer = desktopPlayer.AddComponent<MyPlayer>();
        myPlayer.controller = controller;
        myPlayer.cam = cam;
        var interact = desktopPlayer.AddComponent<PlayerInteract>();
        interact.cam = cam;
        interact.simpleBlockPrefab = simpleBlock;
        interact.climbingBlockPrefab = climbingBlock;
        interact.ballPrefab = ball;
        interact.puzzleMazeVrButton = mazeButton;
        interact.previewMaterial = preview;
        interact.ropePreviewGreen = new Material("RopeGreen", new Color(0, 1, 0, 1));
        interact.ropePreviewRed = new Material("RopeRed", new Color(1, 0, 0, 1));
        interact.ropePreviewNormal = new Material("RopeNormal", new Color(0.5f, 0, 0.5f, 1));
        interact.ropePreviewTrans = new Material("RopeTrans", new Color(0.5f, 0, 0.5f, 0.3f));
        // Only bit 6 is set in the mask, so blocks on layer 7 stay out of the interact ray.
        Serialize(interact, "layerMaskInteract", new LayerMask { value = 1 << InteractLayer });
        // uiCrosshair is a private field, so it is set the way the serializer would set it.
        Serialize(interact, "uiCrosshair", NewObject("Crosshair", parent: desktopPlayer).AddComponent<Image>());

        vrPlayer = Prefab("VrPlayer", "vrPlayer");
        var network = vrPlayer.AddComponent<NetworkPlayer>();
        network.controller = vrPlayer.AddComponent<CharacterController>();
        network.leftCam = NewObject("LeftEye", parent: vrPlayer).AddComponent<Camera>();
        // Of the three eyes, only the centre one is tagged as the main camera.
        network.centerCam = NewObject("CenterEye", 0, 0, 0, "MainCamera", vrPlayer).AddComponent<Camera>();
        network.rightCam = NewObject("RightEye", parent: vrPlayer).AddComponent<Camera>();
        vrPlayer.AddComponent<VrMovement>().controller = network.controller;
        vrPlayer.AddComponent<ShrinkVr>();

        // This runs after every Prefab call above, so each registered prefab is passed to the
        // engine once.
        foreach (var prefab in PhotonNetwork.Prefabs.Values) Engine.MakePrefab(prefab);

        // The scene builders capture the prefabs and materials made above, so their objects use
        // the same prefabs on every load.
        SceneManager.AddScene("Launcher", () =>
        {
            NewObject("Launcher").AddComponent<MyLauncher>();
            NewObject("Main Camera", 0, 1, -5, "MainCamera").AddComponent<Camera>();
        });
        SceneManager.AddScene("PrototypeRT", () =>
        {
            // The game scenes call Spawns. Passthrough doesn't, so neither player is spawned
            // there.
            Spawns();
            NewObject("Playground", 0, -5, 0).AddComponent<MeshCollider>();
            NewObject("PlaygroundWalls", 0, -5, 5).AddComponent<MeshCollider>();
            // The rope starts in the same colour as ropePreviewNormal.
            Reachable("Rope", "Rope", 0).AddComponent<MeshRenderer>().material = new Material("Rope", new Color(0.5f, 0, 0.5f, 1));
            var manager = NewObject("GameManager");
            manager.AddComponent<PhotonView>();
            var gameManager = manager.AddComponent<GameManager>();
            gameManager.door = NewObject("Gate", 0, 0, 20);
            gameManager.ballDoor = NewObject("BallDoor", 5, 0, 20);
            var cave = NewObject("Cave", 0, -20, 40, "Cave");
            NewObject("Boulder1", 0, -20, 40, parent: cave).AddComponent<Rigidbody>();
            NewObject("Boulder2", 2, -20, 40, parent: cave).AddComponent<Rigidbody>();
            // The farmer's trigger box is doubled in size.
            var farmerObject = NewObject("Farmer", -10, 0, 0);
            farmerObject.transform.localScale = Vector3.one * 2;
            farmerObject.AddComponent<BoxCollider>().isTrigger = true;
            var farmer = farmerObject.AddComponent<Farmer>();
            farmer.woodMaterial = PhotonNetwork.Prefabs["WoodMaterial"];
            farmer.steelMaterial = PhotonNetwork.Prefabs["SteelMaterial"];
            farmer.effectPrefab = PhotonNetwork.Prefabs["Effect"];
            // The wood and steel blocks stand on the block layer and carry the tags "wood" and
            // "steel".
            foreach (var (name, tag, z) in new[] { ("WoodBlock", "wood", 0), ("SteelBlock", "steel", 3) })
            {
                var block = NewObject(name, -5, 0.5f, z, tag);
                block.layer = BlockLayer;
                block.AddComponent<BoxCollider>();
                block.AddComponent<PhotonView>();
                block.AddComponent<MaterialHealth>();
            }
            NewObject("ShrinkWall", 20, 1, 0, "shrinkVr").AddComponent<BoxCollider>();
            NewObject("GrowWall", 30, 1, 0, "growVr").AddComponent<BoxCollider>();
            var building = NewObject("BuildingManager").AddComponent<BuildingManager>();
            building.cubePrefab = gridCube;
            building.previewMaterial = preview;
        });
        SceneManager.AddScene("Puzzle1", () =>
        {
            Spawns();
            var puzzle = NewObject("Puzzle1");
            puzzle.AddComponent<PhotonView>();
            var colours = puzzle.AddComponent<Puzzle1>();
            // The scene's listeners: each button paints its cube in the colour the puzzle asks for.
            var wanted = new[] { new Color(0, 0, 1, 1), new Color(1, 0, 0, 1), new Color(1, 1, 0, 1), new Color(0, 1, 0, 1) };
            for (int i = 0; i < 4; i++)
            {
                // The four cubes stand at x = 5, 7, 9 and 11, at z = 5.
                var cube = NewObject("cube" + (i + 1), 5 + 2 * i, 0, 5);
                var mesh = NewObject("cube" + (i + 1) + "Mesh", 5 + 2 * i, 0, 5, parent: cube).AddComponent<MeshRenderer>();
                mesh.material = new Material("Stone", Color.grey);
                // The private fields cube1 to cube4 are set the way the serializer would set them.
                Serialize(colours, "cube" + (i + 1), cube);
                var interactable = Reachable("Button" + (i + 1), "Puzzle1_btn", i).AddComponent<Interactable>();
                interactable.onInteract = new UnityEvent();
                // The for variable i is shared by every iteration, so a listener reading wanted[i]
                // would see 4. A local copy gives each button its own colour.
                Color colour = wanted[i];
                interactable.onInteract.AddListener(() => mesh.material.color = colour);
            }
            colours.doorOne = NewObject("doorOne", 0, 0, 10);
            colours.doorOne2 = NewObject("doorOne2", 0, 0, 12);
            var keypad = NewObject("Keypad");
            keypad.AddComponent<PhotonView>();
            var code = keypad.AddComponent<Puzzle2>();
            code.cardCode = NewObject("Card", 3, 1, -3).AddComponent<TMP_Text>();
            code.inputCode = NewObject("Display", 3, 2, -3).AddComponent<TMP_Text>();
            // The keypad buttons take places 4 to 12, from 80° to 240°, and they are children of
            // the keypad.
            for (int n = 1; n <= 9; n++) Serialize(code, "btn" + n, Reachable("btn" + n, "Puzzle2_btn", 3 + n, keypad));
            code.doorTwo1 = NewObject("doorTwo1", 0, 0, -10);
            code.doorTwo2 = NewObject("doorTwo2", 0, 0, -12);
            NewObject("CodeCard", 4, 1, -3, "Code");
        });
        SceneManager.AddScene("Maze", () =>
        {
            Spawns();
            Reachable("Goal", "Goal", 0);
            NewObject("MainLight", 0, 10, 0, "puzzleMazeMainLight").AddComponent<Light>();
        });
        SceneManager.AddScene("Bausteine", () =>
        {
            Spawns();
            NewObject("Puzzle3BlockParent", 0, 0, 0, "Puzzle3BlockParent");
            var builder = NewObject("BlockBuilder");
            builder.AddComponent<PhotonView>();
            var blocks = builder.AddComponent<TransformBlocks>();
            blocks.puzzle3CubePrefab = PhotonNetwork.Prefabs["Puzzle3Cube"];
            // This is the same object as Prefabs["Puzzle3Rectangle"].
            blocks.puzzle3RectanglePrefab = rectangle;
            // The three buttons take places 0 to 2 and are children of the builder.
            Reachable("CubeButton", "SpawnPuzzle3Cube", 0, builder);
            Reachable("RectangleButton", "SpawnPuzzle3Rectangle", 1, builder);
            Reachable("ConstructButton", "ConstructPuzzle3Blocks", 2, builder);
        });
        SceneManager.AddScene("Passthrough", () =>
        {
            NewObject("Main Camera", 0, 1, -5, "MainCamera").AddComponent<Camera>();
            var sampler = NewObject("SceneSampler").AddComponent<SceneSampler>();
            sampler.displayText = NewObject("SamplerText", parent: sampler.gameObject);
            var selective = NewObject("SelectivePassthrough").AddComponent<SelectivePassthroughExperience>();
            selective.leftMaskObject = NewObject("LeftMask");
            selective.rightMaskObject = NewObject("RightMask");
            var quad = NewObject("PassthroughQuad");
            quad.AddComponent<OVRPassthroughLayer>();
            quad.AddComponent<GrabObject>();
            // The quad holds the passthrough layer that show checks for surfaces. Its projection
            // mesh is a child.
            quad.AddComponent<SPPquad>().projectionObject = NewObject("ProjectionMesh", parent: quad).AddComponent<MeshFilter>();
        });
    }

    /// <summary>Each game scene's OSChooser, so the local player spawns when it loads.</summary>
    static void Spawns()
    {
        // Each call makes new spawn objects from the static points. An active OSChooser is also
        // what lets Frame spawn the other player's copy.
        var chooser = NewObject("OSChooser").AddComponent<OSChooser>();
        chooser.desktopPlayerPrefab = desktopPlayer;
        chooser.vrPlayerPrefab = vrPlayer;
        chooser.desktopSpawn = NewObject("DesktopSpawn", desktopSpawn.x, desktopSpawn.y, desktopSpawn.z);
        chooser.vrSpawn = NewObject("VrSpawn", vrSpawn.x, vrSpawn.y, vrSpawn.z);
    }
}
