/*
 * Turns a grabbed crafting material into a shared resource count. Only the owning client checks,
 * each frame, whether the grabbable on this object is held. If it is, the object's tag picks which
 * GameManager counter to raise, and the object is then destroyed on every client.
 */
using UnityEngine;
using Photon.Pun;

public class CraftingMaterial : MonoBehaviourPun
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (photonView.IsMine)
        {
            if (gameObject.GetComponent<OVRGrabbable>().isGrabbed)
            {
                if (gameObject.CompareTag("woodMaterial"))
                {
                    GameManager.manager.AddWood();
                    PhotonNetwork.Destroy(gameObject);
                }

                if (gameObject.CompareTag("steelMaterial"))
                {
                    GameManager.manager.AddSteel();
                    PhotonNetwork.Destroy(gameObject);
                }

                if (gameObject.CompareTag("rubberMaterial"))
                {
                    GameManager.manager.AddRubber();
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }
    }
}
