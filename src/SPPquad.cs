/*
 * Shows passthrough on the projection mesh while the object rests and hides it while the object is
 * held. Start registers the mesh as surface geometry on this object's passthrough layer. If a
 * GrabObject is present, Start also hooks Grab and Release, which remove and re-add the mesh and
 * track the holding hand.
 */
using UnityEngine;

public class SPPquad : MonoBehaviour
{
    OVRPassthroughLayer passthroughLayer;
    public MeshFilter projectionObject;
    OVRInput.Controller controllerHand;

    // Start is called before the first frame update
    void Start()
    {
        passthroughLayer = GetComponent<OVRPassthroughLayer>();
        passthroughLayer.AddSurfaceGeometry(projectionObject.gameObject, false);

        if (GetComponent<GrabObject>())
        {
            GetComponent<GrabObject>().GrabbedObjectDelegate += Grab;
            GetComponent<GrabObject>().ReleasedObjectDelegate += Release;
        }
    }

    public void Grab(OVRInput.Controller grabHand)
    {
        passthroughLayer.RemoveSurfaceGeometry(projectionObject.gameObject);
        controllerHand = grabHand;
    }

    public void Release()
    {
        controllerHand = OVRInput.Controller.None;
        passthroughLayer.AddSurfaceGeometry(projectionObject.gameObject, false);
    }
}
