/*
 * Sets up a VR player object for networked play. On copies owned by another client, Start turns
 * off the left, center and right cameras and the VrMovement component. As a result, only the local
 * player's cameras render, and only its owner moves it.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class NetworkPlayer : MonoBehaviourPun, IPunObservable
{
    public CharacterController controller;
    public Camera leftCam;
    public Camera centerCam;
    public Camera rightCam;

    // Start is called before the first frame update
    void Start()
    {
        if (!photonView.IsMine)
        {
            leftCam.enabled = false;
            centerCam.enabled = false;
            rightCam.enabled = false;
            gameObject.GetComponent<VrMovement>().enabled = false;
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
