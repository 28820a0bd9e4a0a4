using UnityEngine;
using Photon.Pun;

//Thumbstick controls to move the vr player character, the counterpart of PlayerMovement
public class VrMovement : MonoBehaviourPun
{
    public float speed = 12f;

    public CharacterController controller;
    private Vector3 move;

    // Update is called once per frame
    void Update()
    {
        // The stick's x moves sideways and its y forward, along the way the player faces.
        Vector2 stick = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick);

        move = transform.right * stick.x + transform.forward * stick.y;
        controller.Move(move * speed * Time.deltaTime);
    }
}
