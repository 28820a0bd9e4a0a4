using UnityEngine;
using Photon.Pun;

//Shrinks and grows the VR player when it collides with the tagged walls
public class ShrinkVr : MonoBehaviourPun
{
    public Vector3 shrinkSize = new Vector3 (0.25f, 0.25f, 0.25f);
    public Vector3 growSize = new Vector3 (1f, 1f, 1f);

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Check for tag, that the wall has, when the vr player collides with it
    //Used this since collider on small cube was in reach of triggering this function if the player just got shrunk
    //Otherwise player would have been shrunk right after growing back
    private void OnCollisionEnter(Collision collision){
        // Fires on every client where this collision happens. Each one broadcasts to all clients.
        if (collision.gameObject.CompareTag("shrinkVr")){
            photonView.RPC("PunShrink", RpcTarget.All);
            Debug.Log("VR player shrunk!");
        }

         if (collision.gameObject.CompareTag("growVr")){
            photonView.RPC("PunGrow", RpcTarget.All);
            Debug.Log("VR player grew!");
        }
    }

    //For simultaneous shrink on all player screens
     [PunRPC]
    private void PunShrink(){
         // Scales the first object tagged "vrPlayer", not necessarily the object this script is
         // on.
         GameObject.FindGameObjectWithTag("vrPlayer").transform.localScale = shrinkSize;
    }

    [PunRPC]
    private void PunGrow(){
         GameObject.FindGameObjectWithTag("vrPlayer").transform.localScale = growSize;
    }
}
