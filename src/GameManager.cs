/*
 * Keeps the shared game state: the wood, steel, rubber and point counts, the list of networked
 * balls, and two doors that open at point thresholds. Public Add and Set methods send an RPC so
 * that every client changes its own copy, and the Get methods read the local copy. The owner also
 * streams the counts and the rigidbody state of the balls and of the Cave's children. Other
 * clients overwrite their copies with that data and push positions forward by the network lag.
 * Other scripts reach this object through the static manager field.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class GameManager : MonoBehaviourPun, IPunObservable
{
    public static List<GameObject> balls = new List<GameObject>();

    public GameObject door;
    public GameObject ballDoor;
    public static GameManager manager;
    private int wood;
    private int steel;
    private int rubber;
    private int points;

    void Awake()
    {
        // The static field points at the most recently awakened instance, and CraftingMaterial
        // calls the resource methods through it.
        manager = this;
        Debug.Log(manager);
    }

    void Update()
    {
        // Both thresholds are checked, so at 4 or more points both RPCs are sent and both the
        // gates and the ball door open.
        if (points >= 2)
        {
            photonView.RPC("OpenGates", RpcTarget.All);
        }
        if (points >= 4)
        {
            photonView.RPC("OpenBallDoor", RpcTarget.All);
        }
    }

    /// <summary>
    /// The ball travels as its view ID, which every client can look up; the network carries no
    /// GameObject.
    /// </summary>
    [PunRPC]
    void PunAddBall(int viewID)
    {
        // Each client resolves the view ID to its own copy of the ball, so the static list holds
        // local objects on every client.
        balls.Add(PhotonView.Find(viewID).gameObject);
    }

    public void AddBall(GameObject o)
    {
        photonView.RPC("PunAddBall", RpcTarget.All, o.GetComponent<PhotonView>().ViewID);
    }

    [PunRPC]
    private void OpenGates()
    {
        door.SetActive(false);
    }

    [PunRPC]
    private void OpenBallDoor()
    {
        ballDoor.SetActive(false);
    }

    [PunRPC]
    void PunAddPoints(int i)
    {
        points++;
    }

    public int GetPoints()
    {
        return points;
    }

    public void AddPoints()
    {
        Debug.Log("Point added.");
        this.photonView.RPC("PunAddPoints", RpcTarget.All, 1);
    }

    [PunRPC]
    void PunAddWood(int i)
    {
        // Each AddWood call raises wood by 2 on every client, so three grabbed wood materials give
        // 6.
        wood+=2;
    }

    [PunRPC]
    void PunSetWood(int i)
    {
        wood = i;
    }

    public void SetWood(int i)
    {
        Debug.Log("Wood set.");
        this.photonView.RPC("PunSetWood", RpcTarget.All, i);
    }

    public void AddWood()
    {
        Debug.Log("Wood added.");
        this.photonView.RPC("PunAddWood", RpcTarget.All, 1);
    }

    public int GetWood()
    {
        return wood;
    }

    [PunRPC]
    void PunAddSteel(int i)
    {
        steel++;
    }

    [PunRPC]
    void PunSetSteel(int i)
    {
        steel = i;
    }

    public void SetSteel(int i)
    {
        Debug.Log("Steel set.");
        this.photonView.RPC("PunSetSteel", RpcTarget.All, i);
    }

    public void AddSteel()
    {       
        Debug.Log("Steel added.");
        this.photonView.RPC("PunAddSteel", RpcTarget.All, 1);
    }

    public int GetSteel()
    {
        return steel;
    }

    [PunRPC]
    void PunAddRubber(int i)
    {
        rubber++;
    }

    [PunRPC]
    void PunSetRubber(int i)
    {
        rubber = i;
    }

    public void SetRubber(int i)
    {
        Debug.Log("Rubber set.");
        this.photonView.RPC("PunSetRubber", RpcTarget.All, i);
    }

    public void AddRubber()
    {
        Debug.Log("Rubber added.");
        this.photonView.RPC("PunAddRubber", RpcTarget.All, 1);
    }

    public int GetRubber()
    {
        return rubber;
    }

    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // The reading branch takes values back in this same order: four ints, then position,
            // rotation and velocity for each ball, then the same three values for each Cave child.
            stream.SendNext(wood);
            stream.SendNext(steel);
            stream.SendNext(rubber);
            stream.SendNext(points);

            if (photonView.IsMine)
            {
                // Readers take one set of three values for each entry of their own balls list, so
                // both sides must hold the same balls in the same order.
                foreach (GameObject ball in balls)
                {
                    stream.SendNext(ball.GetComponent<Rigidbody>().position);
                    stream.SendNext(ball.GetComponent<Rigidbody>().rotation);
                    stream.SendNext(ball.GetComponent<Rigidbody>().velocity);
                }
            }

            // GetComponentInChildren returns the Cave's own Transform first, and enumerating a
            // Transform walks its direct children, each of which needs a Rigidbody.
            foreach (Transform child in GameObject.FindGameObjectWithTag("Cave").GetComponentInChildren<Transform>())
            {
                stream.SendNext(child.GetComponent<Rigidbody>().position);
                stream.SendNext(child.GetComponent<Rigidbody>().rotation);
                stream.SendNext(child.GetComponent<Rigidbody>().velocity);
            }
        }
        else
        {
            // Seconds between the owner sending this update and now.
            float lag = Mathf.Abs((float)(PhotonNetwork.Time - info.timestamp));
            wood = (int)stream.ReceiveNext();
            steel = (int)stream.ReceiveNext();
            rubber = (int)stream.ReceiveNext();
            points = (int)stream.ReceiveNext();

            foreach (GameObject ball in balls)
            {
                ball.GetComponent<Rigidbody>().position = (Vector3)stream.ReceiveNext();
                ball.GetComponent<Rigidbody>().rotation = (Quaternion)stream.ReceiveNext();
                ball.GetComponent<Rigidbody>().velocity = (Vector3)stream.ReceiveNext();
                // Extrapolates by the lag: with velocity (2, 0, 0) and 0.1 seconds of lag, the
                // received position moves 0.2 along x.
                ball.GetComponent<Rigidbody>().position += ball.GetComponent<Rigidbody>().velocity * lag;
            }

            foreach (Transform child in GameObject.FindGameObjectWithTag("Cave").GetComponentInChildren<Transform>())
            {
                child.GetComponent<Rigidbody>().position = (Vector3)stream.ReceiveNext();
                child.GetComponent<Rigidbody>().rotation = (Quaternion)stream.ReceiveNext();
                child.GetComponent<Rigidbody>().velocity = (Vector3)stream.ReceiveNext();
                child.GetComponent<Rigidbody>().position += child.GetComponent<Rigidbody>().velocity * lag;
            }
        }
    }
}
