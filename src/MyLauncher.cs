/*
 * Connects to Photon with the project settings. Once the master server answers, it joins or
 * creates a room named "Room 1" for at most two players, and on joining, PhotonNetwork.LoadLevel
 * loads the PrototypeRT scene. Connect must be called to start this chain.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class MyLauncher : MonoBehaviourPunCallbacks
{
    public void Connect()
    {
        //Connect to servers
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();

        var roomOptions = new RoomOptions { MaxPlayers = 2, IsVisible = true, IsOpen = true };
        PhotonNetwork.JoinOrCreateRoom("Room 1", roomOptions, TypedLobby.Default);
    }

    public override void OnJoinedRoom()
    {
        Debug.Log("Room joined!");
        base.OnJoinedRoom();
        PhotonNetwork.LoadLevel("PrototypeRT");
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        Debug.Log("New Player Joined.");
        base.OnPlayerEnteredRoom(newPlayer);
    }
}
