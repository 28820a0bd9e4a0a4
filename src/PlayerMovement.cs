/*
 * Moves the character each frame through its CharacterController. getPressed turns Q, Space and
 * LeftShift into a vertical mode, and Update maps that mode to a fixed vertical speed. Update then
 * applies the horizontal axis input and that vertical velocity as two separate Move calls.
 * LeftShift both switches horizontal movement to speeder and picks the faster vertical rate.
 */
using UnityEngine;
using Photon.Pun;

//Simple Transform controls to place player character
public class PlayerMovement : MonoBehaviourPun
{
    public float speed = 12f;
    /// <summary>
    /// Horizontal speed used while LeftShift is held; at the defaults it is twice speed.
    /// </summary>
    public float speeder = 24f;

    public CharacterController controller;
    private Vector3 move;
    private Vector3 velocity;    
    void Start(){
    }

    // Update is called once per frame
    void Update()
    {
        string pressed = getPressed();

        if (pressed != null){
            // Vertical speed is set outright each frame rather than accumulated, so with no key
            // held "float" zeroes it and the character hovers instead of falling.
            switch(pressed){
                case "down":
                    velocity.y = -5f;
                    break;
                case "up":
                    velocity.y = 5f;
                    break;
                case "fastUp":
                    velocity.y = 10f;
                    break;
                case "fastDown":
                    velocity.y = -10f;
                    break;
                case "float":
                    velocity.y = 0f;
                    break;

            }
        }

        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        //Faster movement when LeftShift is pressed
        if (Input.GetKey(KeyCode.LeftShift)){
            move = transform.right * x + transform.forward * z;
            controller.Move(move * speeder * Time.deltaTime);
            controller.Move(velocity * Time.deltaTime);
        } else {
            move = transform.right * x + transform.forward * z;

            controller.Move(move * speed * Time.deltaTime);
            controller.Move(velocity * Time.deltaTime);
        }      
    }

    //Used for up and down movement in puzzle 5 scene
    private string getPressed(){
        // Q is checked before Space, so holding both keys descends.
        if (Input.GetKey(KeyCode.Q)){
            if (Input.GetKey(KeyCode.LeftShift)){
                    return "fastDown";
            }
            return "down";
        } else if (Input.GetKey(KeyCode.Space)){
            if (Input.GetKey(KeyCode.LeftShift)){
                    return "fastUp";
            }
            return "up";
        } else {
            return "float";
        }
    }
}
