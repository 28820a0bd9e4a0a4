/*
 * Sets up a desktop player object for networked play. On copies owned by another client, Start
 * turns off the camera, PlayerMovement and the child MouseLooker. Each client then sees through,
 * and steers, only its own player.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class MyPlayer : MonoBehaviourPun, IPunObservable
{
    public CharacterController controller;
    public Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        if (!photonView.IsMine)
        {
            cam.enabled = false;
            gameObject.GetComponent<PlayerMovement>().enabled = false;
            gameObject.GetComponentInChildren<MouseLooker>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!photonView.IsMine) return;

        if (photonView.IsMine)
        {

        }
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {        
        if (stream.IsWriting)
        {

        }
        else
        {

        }
    }
}
