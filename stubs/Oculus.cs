// Stand-in for the Oculus runtime (OVRManager, OVRInput, OVRGrabbable, OVRPassthroughLayer and the
// sample's GrabObject), which can't be had here: no headset and no controllers, only the state a
// host sets in their place (a headset present, the active controller, hand poses, the thumbstick,
// the Start button, grabs).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OVRManager
{
    public static bool isHmdPresent;
}

public static class OVRInput
{
    public enum Controller { None, LTouch, RTouch, Touch, Active }
    public enum Button { Start }
    public enum Axis2D { PrimaryThumbstick }

    public static Controller activeController;
    public static Vector2 thumbstick;
    public static bool startReleased;
    public static readonly Dictionary<Controller, Vector3> positions = new Dictionary<Controller, Vector3>();

    public static Controller GetActiveController() => activeController;
    public static bool GetUp(Button button, Controller controller) => startReleased;
    public static Vector2 Get(Axis2D axis) => thumbstick;
    public static Vector3 GetLocalControllerPosition(Controller controller) => positions.GetValueOrDefault(controller);
    // The stand-in's controllers are held level, facing forward.
    public static Quaternion GetLocalControllerRotation(Controller controller) => Quaternion.identity;
}

public class OVRGrabbable : MonoBehaviour
{
    public bool isGrabbed;
}

/// <summary>Keeps the meshes that passthrough is projected onto.</summary>
public class OVRPassthroughLayer : MonoBehaviour
{
    readonly HashSet<GameObject> surfaces = new HashSet<GameObject>();

    public void AddSurfaceGeometry(GameObject obj, bool updateTransform) => surfaces.Add(obj);
    public void RemoveSurfaceGeometry(GameObject obj) => surfaces.Remove(obj);
    public bool IsSurfaceGeometry(GameObject obj) => surfaces.Contains(obj);
}

public class GrabObject : MonoBehaviour
{
    public Action<OVRInput.Controller> GrabbedObjectDelegate;
    public Action ReleasedObjectDelegate;
}
