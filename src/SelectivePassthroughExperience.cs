/*
 * Positions two mask objects at the controllers each frame. The main camera is set to render
 * depth, and both masks show only while a Touch controller is the active one. Each mask is then
 * placed 0.1 units ahead of its controller along the controller's forward axis. For example, a
 * controller at (0, 1, 0) facing +z puts its mask at (0, 1, 0.1).
 */
using UnityEngine;

public class SelectivePassthroughExperience : MonoBehaviour
{
    public GameObject leftMaskObject;
    public GameObject rightMaskObject;

    void Update()
    {
        Camera.main.depthTextureMode = DepthTextureMode.Depth;

        OVRInput.Controller controller = OVRInput.GetActiveController();
        bool userBusy = (controller == OVRInput.Controller.LTouch || controller == OVRInput.Controller.RTouch || controller == OVRInput.Controller.Touch);

        leftMaskObject.SetActive(userBusy);
        rightMaskObject.SetActive(userBusy);

        if (userBusy)
        {
            Vector3 leftHand = OVRInput.GetLocalControllerPosition(OVRInput.Controller.LTouch);
            Quaternion leftHandRot = OVRInput.GetLocalControllerRotation(OVRInput.Controller.LTouch);

            Vector3 rightHand = OVRInput.GetLocalControllerPosition(OVRInput.Controller.RTouch);
            Quaternion rightHandRot = OVRInput.GetLocalControllerRotation(OVRInput.Controller.RTouch);

            Vector3 leftPos = leftHand + (leftHandRot * Vector3.forward * 0.1f);
            Vector3 rightPos = rightHand + (rightHandRot * Vector3.forward * 0.1f);

            leftMaskObject.transform.position = leftPos;
            rightMaskObject.transform.position = rightPos;
        }
    }
}
