using UnityEngine;
using Photon.Pun;

public class Farmer : MonoBehaviourPun, IPunObservable
{
    void Update()
    {

    }

    public GameObject woodMaterial;
    public GameObject steelMaterial;
    public GameObject effectPrefab;

    void OnTriggerEnter(Collider other)
    {
        // Only objects on layer 7 tagged wood or steel get broken, and only by the client that owns
        // the block, so each block spawns its material once. The material spawns before the
        // block is destroyed, so the block's position can still be read.
        if (other.gameObject.CompareTag("wood") && other.gameObject.layer == 7 && other.GetComponent<PhotonView>().IsMine)
        {
            Debug.Log("Collided.");
            SpawnWood(other.gameObject);
            PhotonNetwork.Destroy(other.gameObject);
        }
        if (other.gameObject.CompareTag("steel") && other.gameObject.layer == 7 && other.GetComponent<PhotonView>().IsMine)
        {
            Debug.Log("Collided.");
            SpawnSteel(other.gameObject);
            PhotonNetwork.Destroy(other.gameObject);
        }
    }

    [PunRPC]
    private void SpawnWood(GameObject destroyObject)
    {
        // The wood material and the effect appear 0.5 units above the broken block.
        Vector3 newPos = new Vector3(destroyObject.transform.position.x, destroyObject.transform.position.y + 0.5f, destroyObject.transform.position.z);

        PhotonNetwork.Instantiate(woodMaterial.name, newPos, Quaternion.identity, 0);
        PhotonNetwork.Instantiate(effectPrefab.name, newPos, Quaternion.identity, 0);
    }

    [PunRPC]
    private void SpawnSteel(GameObject destroyObject)
    {
        // Steel spawns at the block's own position, without the 0.5 offset and without an effect.
        PhotonNetwork.Instantiate(steelMaterial.name, destroyObject.transform.position, Quaternion.identity, 0);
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
