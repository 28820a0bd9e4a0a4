/*
 * Drives the game through typed text commands and checks its behaviour end to end with xUnit
 * facts. Play clears the static ball and block lists, sends console output to a fresh StringWriter
 * and restarts Game before typing, so each fact begins from a fresh world and can search the
 * returned log; Type sends further commands without restarting. The other helpers find objects by
 * name, read the manager's stock as a (wood, steel, rubber, points) tuple and compare positions
 * exactly. Network sync is checked by writing a PhotonStream on one copy and reading its bytes on
 * another, with ownership moved to an added player through TransferOwnership.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine and the scripts keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Facts run one after another because of the assembly attribute, so a fact may rely on Play's
/// reset but never on state left by another fact.
/// </summary>
public class GameTests
{
    /// <summary>Starts the program anew and types the commands; the log is what it printed.</summary>
    static StringWriter Play(params string[] commands)
    {
        // These two lists are static and outlive Game.Start, so without clearing them balls and
        // blocks from an earlier fact would leak into the counts here.
        GameManager.balls.Clear();
        TransformBlocks.blocks.Clear();
        var log = new StringWriter();
        // Redirecting before Start means messages printed while starting also land in the returned
        // log.
        Console.SetOut(log);
        Game.Start();
        foreach (string command in commands) Game.Do(command);
        return log;
    }

    /// <summary>
    /// Unlike Play, this neither resets nor captures output, so it continues the world that the
    /// last Play built.
    /// </summary>
    static void Type(params string[] commands) => Array.ForEach(commands, Game.Do);
    static GameObject Find(string name) => Game.Find(name);
    static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    /// <summary>
    /// Counts every object with exactly this name, so both zero and duplicates are visible, unlike
    /// Find.
    /// </summary>
    static int Count(string name) => Engine.Objects.Count(g => g.name == name);
    /// <summary>
    /// The order is wood, steel, rubber, points, the order every expected tuple below uses.
    /// </summary>
    static (int, int, int, int) Stock() => (GameManager.manager.GetWood(), GameManager.manager.GetSteel(), GameManager.manager.GetRubber(), GameManager.manager.GetPoints());
    /// <summary>
    /// Uses Vector3 ==, which tolerates tiny float error, and puts the actual position in the
    /// failure message.
    /// </summary>
    static void At(Vector3 expected, GameObject o) => Assert.True(o.transform.position == expected, $"{o.name} at {o.transform.position}");
    static Color Colour(string name) => Find(name).GetComponentInChildren<Renderer>().material.color;
    /// <summary>
    /// Each digit becomes two commands, looking at the button named btn plus the digit and pressing
    /// e, so "42" types four commands.
    /// </summary>
    static void TypeCode(string code) => Type(code.SelectMany(digit => new[] { "look btn" + digit, "key e" }).ToArray());

    [Fact]
    public void LaunchJoinsRoomOneAndLoadsThePrototypeRefusingAThirdPlayer()
    {
        // The second join fills the room; the third is refused with the logged message while the
        // first two players stay.
        string log = Play("connect", "join", "join").ToString();
        Assert.Contains("Room joined!", log);
        Assert.Contains("New Player Joined.", log);
        Assert.Contains("Join refused: Room 1 is full.", log);
        Assert.Equal("Room 1", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(2, PhotonNetwork.CurrentRoom.Players.Count);
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Equal("PrototypeRT", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpawnsTheDesktopPlayerWithoutHeadsetAndTheVrPlayerWithOne()
    {
        Play("connect", "frames 1");
        At(Find("DesktopSpawn").transform.position, Find("DesktopPlayer(Clone)"));
        // The spawned desktop player must not take part in collisions through its
        // CharacterController.
        Assert.False(Get<CharacterController>("DesktopPlayer(Clone)").detectCollisions);
        Assert.Equal(0, Count("VrPlayer(Clone)"));

        // With the headset on, only the VR player spawns, at VrSpawn.
        Play("hmd on", "connect", "frames 1");
        At(Find("VrSpawn").transform.position, Find("VrPlayer(Clone)"));
        Assert.Equal(0, Count("DesktopPlayer(Clone)"));
    }

    [Fact]
    public void CopiesTheOtherPlayerOwnsTurnOffCamerasAndControls()
    {
        // Joining adds a second player's copy; its VR rig must have movement and every camera off,
        // while the local desktop camera stays on.
        Play("connect", "join", "frames 1");
        Assert.False(Get<VrMovement>("VrPlayer(Clone)").enabled);
        Assert.All(Find("VrPlayer(Clone)").GetComponentsInChildren<Camera>(), c => Assert.False(c.enabled));
        Assert.True(Get<Camera>("PlayerCamera").enabled);

        Play("hmd on", "connect", "join", "frames 1");
        Assert.False(Get<PlayerMovement>("DesktopPlayer(Clone)").enabled);
        Assert.False(Get<MouseLooker>("PlayerCamera").enabled);
        Assert.False(Get<Camera>("PlayerCamera").enabled);
        Assert.False(Get<Image>("Crosshair").enabled);
        Assert.True(Get<VrMovement>("VrPlayer(Clone)").enabled);
        // The rope renderer is hidden on the VR side, as well as the desktop controls, camera and
        // crosshair.
        Assert.False(Get<MeshRenderer>("Rope").enabled);
    }

    [Fact]
    public void DesktopPlayerMovesFasterWithShiftAndHoversWithoutKeys()
    {
        Play("connect", "frames 1");
        var player = Find("DesktopPlayer(Clone)");
        // Each row applies one command, then checks the position. x rises 0.24, then 0.48 more
        // with shift held, so shift doubles the step; space lifts y 0.2 with shift and 0.1
        // without; q lowers it the same way, and with no key held y stays put.
        foreach (var (command, x, y) in new[] {
            ("axis Horizontal 1", 0.24f, 1f), ("hold left shift", 0.72f, 1f), ("axis Horizontal 0", 0.72f, 1f),
            ("hold space", 0.72f, 1.2f), ("release left shift", 0.72f, 1.3f), ("release space", 0.72f, 1.3f),
            ("hold q", 0.72f, 1.2f), ("hold left shift", 0.72f, 1f), ("release q", 0.72f, 1f) })
        {
            Game.Do(command);
            At(new Vector3(x, y, 0), player);
        }
    }

    [Fact]
    public void MouseLookPitchesTheCameraWithinNinetyDegreesAndTurnsTheBody()
    {
        // A large upward mouse axis must stop at straight up, and a large downward one at straight
        // down, which shows the pitch clamp.
        Play("connect", "frames 1", "axis Mouse Y 20");
        var camera = Find("PlayerCamera").transform;
        Assert.True(camera.forward == Vector3.up);
        Type("axis Mouse Y -30");
        Assert.True(camera.forward == new Vector3(0, -1, 0));
        // One unit of Mouse X turns ten degrees in the building fact, so 9 units turn the body a
        // quarter turn to face +x.
        Type("axis Mouse Y 0", "axis Mouse X 9");
        Assert.True(Find("DesktopPlayer(Clone)").transform.forward == Vector3.right);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ThumbstickMovesTheVrPlayer()
    {
        Play("hmd on", "connect", "frames 1", "stick 0.5 1");
        // The offsets 0.12 in x and 0.24 in z keep the stick's 0.5 : 1 ratio.
        At(new Vector3(10.12f, 1, 0.24f), Find("VrPlayer(Clone)"));
    }

    [Fact]
    public void BuildingPlacesSnappedBlocksAndABallAndPaysForThem()
    {
        // Turned 10 degrees, the view at reach 2 ends at (0.35, 1.4, 1.97).
        Play("connect", "frames 1", "axis Mouse X 1", "axis Mouse X 0", "key h", "key h", "key h",
            "key 2", "key mouse 0", "key 3", "key mouse 0", "key 5", "key mouse 0");
        // Each h press adds 2 wood, 1 steel and 1 rubber, so three presses give (6, 3, 3); the
        // block, climbing block and ball together cost 2 wood, 3 steel and 2 rubber, leaving (4,
        // 0, 1).
        Assert.Equal((4, 0, 1, 0), Stock());
        // The view end at (0.35, 1.4, 1.97) is snapped: the plain block lands on a cell centre,
        // the climbing block and ball on (0.3, 1.4, 2).
        At(new Vector3(-0.5f, 0.5f, 2.5f), Find("SimpleBlock(Clone)"));
        At(new Vector3(0.3f, 1.4f, 2f), Find("ClimbingBlock(Clone)"));
        // Only the placed ball goes into GameManager.balls; the second Ball(Clone) counted next is
        // the preview.
        At(new Vector3(0.3f, 1.4f, 2f), Assert.Single(GameManager.balls));
        Assert.Equal(2, Count("Ball(Clone)"));
        // The playground colliders are off once building has happened.
        Assert.False(Get<MeshCollider>("Playground").enabled);
        Assert.False(Get<MeshCollider>("PlaygroundWalls").enabled);
    }

    [Fact]
    public void BuildingRefusesWithoutStockKeepsOnePreviewAndAReachOfAtLeastTwo()
    {
        // With an empty stock every build is refused. The messages show what each needs: the block
        // wood, the climbing block steel and wood, the ball rubber and steel.
        string log = Play("connect", "frames 1", "key 2", "key mouse 0", "key 3", "key mouse 0", "key 5", "key mouse 0").ToString();
        Assert.Contains("Not enough Wood.", log);
        Assert.Contains("Not enough Steel and Wood.", log);
        Assert.Contains("Not enough Rubber and Steel.", log);
        Assert.Equal((0, 0, 0, 0), Stock());
        Assert.Equal(0, Count("SimpleBlock(Clone)") + Count("ClimbingBlock(Clone)"));
        // A refused ball leaves exactly one Ball(Clone), the preview.
        Assert.Equal(1, Count("Ball(Clone)"));

        // Scrolling down cannot pull the reach below two, so the block preview stays at z 2.5;
        // switching to key 2 replaces the ball preview, leaving no ball.
        Type("scroll -1", "key 2");
        Assert.Equal(0, Count("Ball(Clone)"));
        At(new Vector3(-0.5f, 0.5f, 2.5f), Find("SimpleBlock(Clone)"));
        // Scrolling up adds one to the reach, moving the snapped preview from z 2.5 to 3.5.
        Type("scroll 1", "frames 1");
        At(new Vector3(-0.5f, 0.5f, 3.5f), Find("SimpleBlock(Clone)"));
    }

    [Fact]
    public void RopeShowsRedThenGreenAndIsPaidForOnce()
    {
        // One h press gives (2, 1, 1), too little for the rope, so the rope shows red and nothing
        // is paid.
        Play("connect", "frames 1", "key h", "key 4", "key mouse 0");
        Assert.Equal(new Color(1, 0, 0, 1), Colour("Rope"));
        Assert.Equal((2, 1, 1, 0), Stock());
        Type("key h", "key h", "key h", "frames 1");
        Assert.Equal(new Color(0, 1, 0, 1), Colour("Rope"));
        Type("key mouse 0");
        // Four presses give (8, 4, 4); placing the rope leaves (4, 0, 4), so it costs 4 wood and 4
        // steel.
        Assert.Equal((4, 0, 4, 0), Stock());
        Assert.True(Get<PlayerInteract>("DesktopPlayer(Clone)").ropePlaced);
        Type("key h", "key h", "key h", "key h", "frames 1", "key mouse 0");
        // Four more presses give (12, 4, 8) and the second click takes nothing, since the rope is
        // already placed.
        Assert.Equal((12, 4, 8, 0), Stock());
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), Colour("Rope"));
    }

    [Fact]
    public void StockIsSetOrAddedAndPointsOpenTheGateThenTheBallDoor()
    {
        Play("connect", "frames 1");
        var manager = GameManager.manager;
        // SetWood 5 plus AddWood gives 7, so AddWood adds 2; AddSteel and AddRubber add 1 each,
        // matching what an h press gives.
        manager.SetWood(5);
        manager.AddWood();
        manager.SetSteel(3);
        manager.AddSteel();
        manager.SetRubber(1);
        manager.AddRubber();
        manager.AddPoints();
        Type("frames 1");
        Assert.Equal((7, 4, 2, 1), Stock());
        // One point keeps the gate shut; the second opens it and brings up the ball door, and
        // points three and four open that.
        Assert.True(Find("Gate").activeSelf);
        manager.AddPoints();
        Type("frames 1");
        Assert.False(Find("Gate").activeSelf);
        Assert.True(Find("BallDoor").activeSelf);
        manager.AddPoints();
        manager.AddPoints();
        Type("frames 1");
        Assert.False(Find("BallDoor").activeSelf);
    }

    [Fact]
    public void StreamsCarryWhatOneCopyWritesToTheCopyThatReads()
    {
        // Two h presses give (4, 2, 2); the ball leaves (4, 0, 0), so a ball costs 2 steel and 2
        // rubber.
        Play("connect", "frames 1", "key h", "key h", "key 5", "key mouse 0");
        var manager = (IPunObservable)GameManager.manager;
        var ball = GameManager.balls[0].GetComponent<Rigidbody>();
        var boulder = Get<Rigidbody>("Boulder2");
        ball.velocity = new Vector3(2, 0, 0);
        boulder.velocity = new Vector3(0, 0, 4);
        Vector3 ballAt = ball.position, boulderAt = boulder.position;
        var written = new PhotonStream(true, null);
        manager.OnPhotonSerializeView(written, new PhotonMessageInfo(PhotonNetwork.Time));
        // Clearing wood and moving the bodies to zero after writing proves that the read restores
        // them from the stream.
        GameManager.manager.SetWood(0);
        ball.position = boulder.position = Vector3.zero;
        // The message is stamped half a second old, so the reader moves each body on by velocity
        // times 0.5: the ball by (2,0,0)·0.5 = (1,0,0) and the boulder by (0,0,4)·0.5 = (0,0,2).
        manager.OnPhotonSerializeView(new PhotonStream(false, written.ToArray()), new PhotonMessageInfo(PhotonNetwork.Time - 0.5));
        Assert.Equal((4, 0, 0, 0), Stock());
        Assert.True(ball.position == ballAt + new Vector3(1, 0, 0));
        Assert.True(boulder.position == boulderAt + new Vector3(0, 0, 2));

        // Health written by the wood block is read into the steel block, whose 5 becomes the
        // wood's 2.
        written = new PhotonStream(true, null);
        ((IPunObservable)Get<MaterialHealth>("WoodBlock")).OnPhotonSerializeView(written, default);
        ((IPunObservable)Get<MaterialHealth>("SteelBlock")).OnPhotonSerializeView(new PhotonStream(false, written.ToArray()), default);
        Assert.Equal(2, Get<MaterialHealth>("SteelBlock").GetHealth());

        // The copy that reads has no preview: the owner's ball preview, with no rope yet, reads as no rope.
        var owner = (IPunObservable)Get<PlayerInteract>("DesktopPlayer(Clone)");
        // Written while only the ball preview exists and no rope is placed.
        var previewShown = new PhotonStream(true, null);
        owner.OnPhotonSerializeView(previewShown, default);
        // The rope, placed by its owner, shows again on the copy that hid it.
        Type("key h", "key h", "key h", "key h", "key 4", "frames 1", "key mouse 0");
        written = new PhotonStream(true, null);
        owner.OnPhotonSerializeView(written, default);
        // This second desktop player belongs to an added player, so it acts as the remote copy
        // that reads.
        var other = PhotonNetwork.Instantiate("DesktopPlayer", Vector3.zero, Quaternion.identity);
        other.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.AddPlayer());
        Type("frames 1");
        // The rope is hidden once that remote copy exists.
        Assert.False(Get<MeshRenderer>("Rope").enabled);
        var reader = other.GetComponent<PlayerInteract>();
        ((IPunObservable)reader).OnPhotonSerializeView(new PhotonStream(false, previewShown.ToArray()), default);
        Assert.False(reader.ropePlaced);
        ((IPunObservable)reader).OnPhotonSerializeView(new PhotonStream(false, written.ToArray()), default);
        Assert.True(Get<MeshRenderer>("Rope").enabled);
        // Hidden on the owner's side by the copy that came later, the rope still reads as placed.
        Get<MeshRenderer>("Rope").enabled = reader.ropePlaced = false;
        written = new PhotonStream(true, null);
        owner.OnPhotonSerializeView(written, default);
        ((IPunObservable)reader).OnPhotonSerializeView(new PhotonStream(false, written.ToArray()), default);
        Assert.True(reader.ropePlaced);

        // The BlockBuilder stream fact starts a new world in the Bausteine scene with one cube
        // built.
        Play("connect", "load Bausteine", "look CubeButton", "key e");
        var builder = Get<TransformBlocks>("BlockBuilder");
        written = new PhotonStream(true, null);
        builder.OnPhotonSerializeView(written, default);
        // Moving the parent and cube away before reading shows that the stream carries their
        // positions back.
        Find("Puzzle3BlockParent").transform.position = Find("Puzzle3Cube(Clone)").transform.position = new Vector3(7, 7, 7);
        // Only the owner's list holds the blocks; the reader's is empty.
        TransformBlocks.blocks.Clear();
        builder.OnPhotonSerializeView(new PhotonStream(false, written.ToArray()), default);
        At(Vector3.zero, Find("Puzzle3BlockParent"));
        At(new Vector3(0, 1, 0), Find("Puzzle3Cube(Clone)"));
    }

    [Fact]
    public void GrabbedMaterialIsAddedAndRemovedByItsOwnerOnly()
    {
        // Moving both blocks to x -10 breaks them into materials, as the farmer fact shows.
        Play("connect", "frames 1", "move WoodBlock -10 0 0", "move SteelBlock -10 0 0", "frames 1");
        Assert.Equal(1, Count("WoodMaterial(Clone)"));
        // The steel material now belongs to another player, so grabbing it here adds nothing and
        // leaves it in place.
        Get<PhotonView>("SteelMaterial(Clone)").TransferOwnership(PhotonNetwork.AddPlayer());
        Type("grab WoodMaterial(Clone)", "grab SteelMaterial(Clone)");
        // Grabbing the wood material adds 2 wood, the same as AddWood.
        Assert.Equal((2, 0, 0, 0), Stock());
        Assert.Equal(0, Count("WoodMaterial(Clone)"));
        Assert.Equal(1, Count("SteelMaterial(Clone)"));
    }

    [Fact]
    public void FarmerBreaksWoodAndSteelBlocksIntoTheirMaterials()
    {
        // Moving to x -10 breaks both blocks: the wood material and one effect appear half a unit
        // up, the steel material on the ground.
        Play("connect", "frames 1", "move WoodBlock -10 0 0", "move SteelBlock -10 0 0");
        Assert.Equal(0, Count("WoodBlock") + Count("SteelBlock"));
        At(new Vector3(-10, 0.5f, 0), Find("WoodMaterial(Clone)"));
        At(new Vector3(-10, 0.5f, 0), Find("Effect(Clone)"));
        At(new Vector3(-10, 0, 0), Find("SteelMaterial(Clone)"));
        Assert.Equal(1, Count("Effect(Clone)"));

        Play("connect", "frames 1");
        // Moving the wood block off its layer and the steel block off its tag is enough for the
        // farmer to leave both whole.
        Find("WoodBlock").layer = 0;
        Find("SteelBlock").tag = "Untagged";
        Type("move WoodBlock -10 0 0", "move SteelBlock -10 0 0");
        Assert.Equal(2, Count("WoodBlock") + Count("SteelBlock"));
        Assert.Equal(0, Count("WoodMaterial(Clone)") + Count("SteelMaterial(Clone)"));

        // A block the other player owns is broken by that player's client, not here.
        Play("connect", "frames 1");
        Get<PhotonView>("WoodBlock").TransferOwnership(PhotonNetwork.AddPlayer());
        Type("move WoodBlock -10 0 0");
        Assert.Equal(1, Count("WoodBlock"));
        Assert.Equal(0, Count("WoodMaterial(Clone)"));
    }

    [Fact]
    public void BlockHealthStartsByMaterialAndDropsByOne()
    {
        // Health starts at 2 for wood and 5 for steel, and SubHealth removes one.
        Play("connect", "frames 1");
        var wood = Get<MaterialHealth>("WoodBlock");
        Assert.Equal(2, wood.GetHealth());
        Assert.Equal(5, Get<MaterialHealth>("SteelBlock").GetHealth());
        wood.SubHealth();
        Assert.Equal(1, wood.GetHealth());

        // Its copy on a client that joins later keeps the damage when it starts there.
        var copy = UnityEngine.Object.Instantiate(wood.gameObject, Vector3.zero, Quaternion.identity);
        // The copy starts under another owner and keeps 1, not the starting 2.
        copy.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.AddPlayer());
        Type("frames 1");
        Assert.Equal(1, copy.GetComponent<MaterialHealth>().GetHealth());
    }

    [Fact]
    public void ColourButtonsOpenTheDoorsOnlyOnceAllFourCubesAreRight()
    {
        // After three buttons the doors stay shut even though cube3 has turned yellow; the fourth
        // button opens both.
        Play("connect", "load Puzzle1", "look Button1", "key e", "look Button2", "key e", "look Button3", "key e", "frames 1");
        Assert.Equal(new Color(1, 1, 0, 1), Colour("cube3"));
        Assert.True(Find("doorOne").activeSelf);
        Type("look Button4", "key e", "frames 1");
        Assert.False(Find("doorOne").activeSelf);
        Assert.False(Find("doorOne2").activeSelf);
    }

    [Fact]
    public void KeypadChecksTheCodeIgnoresKeysWhileTheMessageShowsAndClears()
    {
        Play("connect", "load Puzzle1");
        Assert.False(Find("CodeCard").activeSelf);
        string code = Get<TMP_Text>("Card").text;
        Assert.Matches("^[1-9]{6}$", code);
        var display = Get<TMP_Text>("Display");
        // Swapping the first digit between 1 and 2 makes a six-digit code certain to differ from
        // the real one.
        TypeCode((code[0] == '1' ? "2" : "1") + code[1..]);
        Assert.Equal("Incorrect", display.text);
        // A key typed while Incorrect shows leaves the message as it is.
        TypeCode("1");
        Assert.Equal("Incorrect", display.text);
        // After 25 frames the message has cleared and the door is still closed.
        Type("frames 25");
        Assert.Equal("", display.text);
        Assert.True(Find("doorTwo1").activeSelf);
        TypeCode(code);
        Assert.Equal("Correct!", display.text);
        Assert.False(Find("doorTwo1").activeSelf);
        Assert.False(Find("doorTwo2").activeSelf);

        // Enabled again, the keypad deals a new code of six digits.
        Find("Keypad").SetActive(false);
        // Disabling and re-enabling the keypad deals a fresh code.
        Find("Keypad").SetActive(true);
        Assert.Matches("^[1-9]{6}$", Get<TMP_Text>("Card").text);
    }

    [Fact]
    public void BlockBuilderSpawnsForItsOwnerAndConstructScalesTheBlocks()
    {
        // Cube, rectangle, then construct: the parent at (100, 1, 0) holds both blocks.
        Play("connect", "load Bausteine", "look CubeButton", "key e", "look RectangleButton", "key e", "look ConstructButton", "key e");
        var parent = Find("Puzzle3BlockParent").transform;
        At(new Vector3(100, 1, 0), parent.gameObject);
        Assert.Equal(2, parent.Cast<Transform>().Count());
        // Construct scales the cube by 5 in every axis, the rectangle to (10, 5, 5) and the parent
        // by 5.
        Assert.True(Find("Puzzle3Cube(Clone)").transform.localScale == new Vector3(5, 5, 5));
        Assert.True(Find("Puzzle3Rectangle(Clone)").transform.localScale == new Vector3(10, 5, 5));
        Assert.True(parent.localScale == new Vector3(5, 5, 5));

        // With the builder owned by another player, pressing the cube button adds no block, so the
        // list stays at 2.
        Get<PhotonView>("BlockBuilder").TransferOwnership(PhotonNetwork.AddPlayer());
        Type("look CubeButton", "key e");
        Assert.Equal(2, TransformBlocks.blocks.Count);
    }

    [Fact]
    public void MazeTurnsTheOwnersLightOffAndTheGoalSpawnsTheVrButtonOnce()
    {
        // Pressing e twice on the goal must still give a single exit button.
        Play("connect", "load Maze", "look Goal", "key e", "key e");
        Assert.False(Find("MainLight").activeSelf);
        Assert.False(Get<Light>("MainLight").enabled);
        Assert.True(PhotonNetwork.AutomaticallySyncScene);
        Assert.Equal(1, Count("VrExitButton(Clone)"));
        At(new Vector3(15, 75, 25), Find("VrExitButton(Clone)"));
    }

    [Fact]
    public void VrPlayerShrinksAtOneWallAndGrowsAtTheOther()
    {
        // At x 20 the VR player shrinks to a quarter; at x 30 it returns to full size.
        Play("hmd on", "connect", "frames 1", "move VrPlayer(Clone) 20 1 0");
        Assert.True(Find("VrPlayer(Clone)").transform.localScale == Vector3.one * 0.25f);
        Type("move VrPlayer(Clone) 30 1 0");
        Assert.True(Find("VrPlayer(Clone)").transform.localScale == Vector3.one);
    }

    [Fact]
    public void GridSnapsThePreviewToTheCellCornerAndRefusesOccupiedCells()
    {
        // Play returns the log writer, read at the end for the singleton message.
        var log = Play("connect", "frames 1");
        var grid = BuildingManager.Instance;
        Assert.True(grid.isGridCreated);
        Assert.Same(grid.cubePrefab, grid.GetStructure(BuildingManager.StructureType.Cube));
        // A point of (9.9, 4, 1) snaps the preview to (8, 3, 0), a cell corner, and returns true.
        Assert.True(grid.UpdatePreviewPosition(new Vector3(9.9f, 4, 1), Vector3.zero));
        At(new Vector3(8, 3, 0), grid.gameObject);

        // The private grid array is read through reflection so one cell can be marked as holding a
        // cube.
        var cells = (BuildingManager.GridCell[,,])typeof(BuildingManager).GetField("_grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);
        cells[2, 1, 0].cube = true;
        // Once that cell is taken, the same point is refused and the preview is hidden.
        Assert.False(grid.UpdatePreviewPosition(new Vector3(9.9f, 4, 1), Vector3.zero));
        Assert.False(grid.gameObject.activeSelf);

        // A second BuildingManager logs the singleton message on its first frame, and Instance
        // still points to the first.
        new GameObject("SecondGrid").AddComponent<BuildingManager>();
        Type("frames 1");
        Assert.Contains("[Singleton] Trying to instantiate a second instance of a singleton class.", log.ToString());
        Assert.Same(grid, BuildingManager.Instance);
    }

    [Fact]
    public void SceneSamplerShowsItsTextWithATouchControllerAndStartWrapsThroughTheScenes()
    {
        Play("connect", "load Passthrough", "frames 1");
        Assert.False(Find("SamplerText").activeSelf);
        // A Touch controller shows the text; with the hand at (1, 1, 1) it floats 0.09 above and
        // faces away from the camera.
        Type("controller Touch", "hand LTouch 1 1 1");
        var text = Find("SamplerText");
        Assert.True(text.activeSelf);
        At(new Vector3(1, 1.09f, 1), text);
        Assert.True(text.transform.forward == (text.transform.position - Find("Main Camera").transform.position).normalized);

        // One start press goes from Passthrough to PrototypeRT.
        Type("button start", "frames 1");
        Assert.Equal("PrototypeRT", SceneManager.GetActiveScene().name);
        Type("button start", "button start", "button start", "button start", "frames 1");
        // Passthrough loaded again keeps only the first sampler.
        Assert.Equal(1, Count("SceneSampler"));
        // After six presses in all, the scenes have wrapped round to Launcher, and the first
        // sampler's text is the same object.
        Type("button start", "frames 1");
        Assert.Equal("Launcher", SceneManager.GetActiveScene().name);
        Assert.Same(text, Find("SamplerText"));
    }

    [Fact]
    public void PassthroughMasksFollowTheControllersWhileATouchControllerIsActive()
    {
        Play("load Passthrough", "frames 1");
        // The Passthrough camera renders a depth texture.
        Assert.Equal(DepthTextureMode.Depth, Get<Camera>("Main Camera").depthTextureMode);
        Assert.False(Find("LeftMask").activeSelf);
        // Each mask sits 0.1 in front of its controller in z.
        Type("controller LTouch", "hand LTouch 1 1 1", "hand RTouch -1 1 1");
        At(new Vector3(1, 1, 1.1f), Find("LeftMask"));
        At(new Vector3(-1, 1, 1.1f), Find("RightMask"));
        // With no controller, the masks hide again.
        Type("controller None");
        Assert.False(Find("RightMask").activeSelf);
    }

    [Fact]
    public void PassthroughQuadIsNoSurfaceWhileGrabbed()
    {
        Play("load Passthrough", "frames 1");
        var layer = Get<OVRPassthroughLayer>("PassthroughQuad");
        // The projection mesh is surface geometry unless the quad is grabbed.
        Assert.True(layer.IsSurfaceGeometry(Find("ProjectionMesh")));
        Type("grab PassthroughQuad");
        Assert.False(layer.IsSurfaceGeometry(Find("ProjectionMesh")));
        Type("drop PassthroughQuad");
        Assert.True(layer.IsSurfaceGeometry(Find("ProjectionMesh")));
    }

    [Fact]
    public void NearestIsNullForNoneAndTheFirstOnATie()
    {
        // Play with no commands just resets and starts the game.
        Play();
        GameObject Placed(float x, float z)
        {
            var placed = new GameObject("Placed");
            placed.transform.position = new Vector3(x, 0, z);
            return placed;
        }
        // An empty list gives null.
        Assert.Null(Utility.GetNearest(Vector3.zero, new List<GameObject>()));
        // first at (1, 0, 0) and tie at (0, 0, -1) are both one unit away; the earlier one in the
        // list wins.
        GameObject far = Placed(3, 0), first = Placed(1, 0), tie = Placed(0, -1);
        Assert.Same(first, Utility.GetNearest(Vector3.zero, new List<GameObject> { far, first, tie }));
    }
}
