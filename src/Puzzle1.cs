using UnityEngine;
using Photon.Pun;

//Game logic for Puzzle1 Scene
public class Puzzle1 : MonoBehaviourPun
{
    public GameObject cube1;
    public GameObject cube2;
    public GameObject cube3;
    public GameObject cube4;

    //Stone door
    public GameObject doorOne;

    //Stone door in Switch Room
    public GameObject doorOne2;

    //Feste Farben für Farbmixen
    private Color red = new Color (1f, 0f, 0f, 1f);
    private Color green = new Color (0f, 1f, 0f, 1f);
    private Color blue = new Color (0f, 0f, 1f, 1f);
    private Color yellow = new Color (1f, 1f, 0f, 1f); 

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        //On every masters client, there are no conditional operators blocking the puzzle game logic

        //Color logic for puzzle in scene

        if(cube1.GetComponentInChildren<Renderer>().material.color == blue && cube2.GetComponentInChildren<Renderer>().material.color == red && cube3.GetComponentInChildren<Renderer>().material.color == yellow && cube4.GetComponentInChildren<Renderer>().material.color == green){
            photonView.RPC("openDoors", RpcTarget.All);
        }
    }

    //Remove doors in Puzzle1 Scene through RpcTarget.All in Update Function above, when conditional operator returns true
    [PunRPC]
    private void openDoors(){
            // Turning the doors off twice is harmless, which makes the repeated RPC calls
            // tolerable.
            doorOne.SetActive(false);
            doorOne2.SetActive(false);

    }
}
