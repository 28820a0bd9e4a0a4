/*
 * Spawns the local player over the network when the scene starts. If a headset is present, a VR
 * player appears at vrSpawn. Otherwise a desktop player appears at desktopSpawn with identity
 * rotation and collision detection off on its CharacterController. PhotonNetwork.Instantiate finds
 * prefabs by name, so each prefab's name must match a networked resource.
 */
using UnityEngine;
using Photon.Pun;

public class OSChooser : MonoBehaviourPunCallbacks
{
	bool vrPlayer = false;
	bool desktopPlayer = false;

	public GameObject vrPlayerPrefab;
	public GameObject desktopPlayerPrefab;

	public GameObject desktopSpawn;
    public GameObject vrSpawn;

	public void Start()
	{
		if (OVRManager.isHmdPresent)
		{
			Debug.Log("Creating Vr Player");
			PhotonNetwork.Instantiate(vrPlayerPrefab.name, vrSpawn.transform.position, transform.rotation, 0);
			setVrPlayer(true);
        }
		else
		{
			Debug.Log("Creating Desktop Player");
			GameObject newPlayer = PhotonNetwork.Instantiate(desktopPlayerPrefab.name, desktopSpawn.transform.position, Quaternion.identity, 0);
			newPlayer.GetComponent<CharacterController>().detectCollisions = false;
			setDesktopPlayer(true);
		}
	}

	public void setVrPlayer(bool b)
	{
		vrPlayer = b;
		Debug.Log("vrPlayer set to True.");
		Debug.Log(vrPlayer);
    }

    public void setDesktopPlayer(bool b)
	{
		desktopPlayer = b;
		Debug.Log("desktopPlayer set to True.");
		Debug.Log(desktopPlayer);
	}
}
