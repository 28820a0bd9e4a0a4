using UnityEngine;
using Photon.Pun;

public class MaterialHealth : MonoBehaviourPun, IPunObservable
{
    public int health = 1;

    void Start()
    {
        // Wood starts at 2 hits and steel at 5. Other tags keep the inspector value, which is 1 by
        // default.
        // Only the owner's copy sets it: SetHealth sends an RPC to all clients, and a client that
        // joins later gets the health from the owner's stream instead of resetting it.
        if (!photonView.IsMine)
        {
            return;
        }
        if (CompareTag("wood"))
        {
            SetHealth(2);
            Debug.Log(gameObject.name + ": " + health);
        }
        if (CompareTag("steel"))
        {
            SetHealth(5);
            Debug.Log(gameObject.name + ": " + health);
        }
    }

    [PunRPC]
    public void PunSetHealth(int i)
    {
        health = i;
    }

    [PunRPC]
    public void PunSubHealth()
    {
        health--;
    }

    public void SubHealth()
    {
        Debug.Log("Health - 1.");
        this.photonView.RPC("PunSubHealth", RpcTarget.All);
    }

    public void SetHealth(int i)
    {
        Debug.Log("Health set.");
        this.photonView.RPC("PunSetHealth", RpcTarget.All, i);
    }

    public int GetHealth()
    {
        return health;
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(health);
        }
        else
        {
            // The owner's streamed value replaces whatever health the RPCs set on this client.
            health = (int)stream.ReceiveNext();
        }
    }
}
