// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime), which can't be had here: a small working
// replacement for the client, with an in-process stand-in for its room server. The other player's
// copies live in their own process; the host reports a player entering with PhotonNetwork.AddPlayer
// and gives that player's objects to it with PhotonView.TransferOwnership.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player { }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible, IsOpen;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    /// <summary>A room on the stand-in server; the first player in is its master client.</summary>
    public class Room
    {
        public Room(string name, int maxPlayers) { Name = name; MaxPlayers = maxPlayers; }
        public string Name { get; }
        public int MaxPlayers { get; }
        public List<Player> Players { get; } = new List<Player>();
        public Player MasterClient => Players.FirstOrDefault();

        /// <summary>Refuses a player once MaxPlayers are in.</summary>
        internal bool Join(Player player)
        {
            if (MaxPlayers > 0 && Players.Count >= MaxPlayers) return false;
            Players.Add(player);
            return true;
        }
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { All }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>Values in the order they were sent; a writing stream's ToArray feeds a reading one.</summary>
    public class PhotonStream
    {
        readonly List<object> values;
        int next;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            values = new List<object>(incomingData ?? new object[0]);
        }

        public bool IsWriting { get; }
        public void SendNext(object obj) => values.Add(obj);
        public object ReceiveNext() => values[next++];
        public object[] ToArray() => values.ToArray();
    }

    public struct PhotonMessageInfo
    {
        /// <summary>The sender's PhotonNetwork.Time when it wrote the update.</summary>
        public readonly double timestamp;
        public PhotonMessageInfo(double timestamp) => this.timestamp = timestamp;
    }

    public static class PhotonNetwork
    {
        static readonly Dictionary<string, Room> server = new Dictionary<string, Room>();
        static readonly Queue<Action<MonoBehaviourPunCallbacks>> callbacks = new Queue<Action<MonoBehaviourPunCallbacks>>();

        /// <summary>Prefabs by name, as the engine's resources would hold them; not in any scene.</summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        public static Player LocalPlayer { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static bool IsMasterClient => CurrentRoom != null && CurrentRoom.MasterClient == LocalPlayer;
        public static bool AutomaticallySyncScene { get; set; }
        public static double Time => UnityEngine.Time.time;

        public static bool ConnectUsingSettings()
        {
            LocalPlayer = new Player();
            callbacks.Enqueue(c => c.OnConnectedToMaster());
            return true;
        }

        /// <summary>Joins the room, or creates it with these options when there is none.</summary>
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!server.TryGetValue(roomName, out Room room))
                server[roomName] = room = new Room(roomName, roomOptions.MaxPlayers);
            if (!room.Join(LocalPlayer))
            {
                UnityEngine.Debug.LogError("JoinOrCreateRoom failed: " + roomName + " is full.");
                return false;
            }
            CurrentRoom = room;
            callbacks.Enqueue(c => c.OnJoinedRoom());
            return true;
        }

        /// <summary>Host: another player enters the room, as the server would report it; null when refused.</summary>
        public static Player AddPlayer()
        {
            var player = new Player();
            if (!CurrentRoom.Join(player)) return null;
            callbacks.Enqueue(c => c.OnPlayerEnteredRoom(player));
            return player;
        }

        /// <summary>Host: leaves the room and the server, and forgets the queued callbacks.</summary>
        public static void Disconnect()
        {
            server.Clear();
            callbacks.Clear();
            CurrentRoom = null;
            LocalPlayer = null;
            AutomaticallySyncScene = false;
        }

        public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

        /// <summary>A copy of the registered prefab, owned by the local player and awake at once.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            if (CurrentRoom == null)
            {
                UnityEngine.Debug.LogError("PhotonNetwork.Instantiate needs a joined room: " + prefabName);
                return null;
            }
            GameObject copy = UnityEngine.Object.Instantiate(Prefabs[prefabName], position, rotation);
            foreach (var view in copy.GetComponentsInChildren<PhotonView>())
            {
                view.Owner = LocalPlayer;
                view.viewID = ++PhotonView.lastViewID;
            }
            return copy;
        }

        /// <summary>Takes a networked object out of the room; only a client whose copy it is may.</summary>
        public static void Destroy(GameObject targetGo)
        {
            if (!targetGo.GetComponent<PhotonView>().IsMine)
            {
                UnityEngine.Debug.LogError("PhotonNetwork.Destroy refused: " + targetGo.name + " is not this client's.");
                return;
            }
            UnityEngine.Object.Destroy(targetGo);
        }

        /// <summary>Queued callbacks go to every enabled MonoBehaviourPunCallbacks, from the frame loop.</summary>
        internal static void Dispatch()
        {
            while (callbacks.Count > 0)
            {
                var callback = callbacks.Dequeue();
                foreach (var target in Engine.Behaviours<MonoBehaviourPunCallbacks>().Where(b => b.enabled))
                    try { callback(target); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>Null for a scene object, which the master client owns.</summary>
        public Player Owner { get; internal set; }
        public bool IsMine => Owner == null ? PhotonNetwork.IsMasterClient : Owner == PhotonNetwork.LocalPlayer;

        public void TransferOwnership(Player newOwner) => Owner = newOwner;

        internal static int lastViewID;
        internal int viewID;

        /// <summary>The same on every client: a scene object's is given on first use, a copy's by PhotonNetwork.Instantiate.</summary>
        public int ViewID => viewID != 0 ? viewID : viewID = ++lastViewID;

        public static PhotonView Find(int viewID) =>
            Engine.Objects.SelectMany(g => g.components.OfType<PhotonView>()).FirstOrDefault(v => v.ViewID == viewID);

        /// <summary>
        /// Runs the [PunRPC] method of that name on this object's scripts, here and now. The
        /// parameters must be values the network can carry, so no engine objects.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (parameters.OfType<UnityEngine.Object>().Any())
                throw new ArgumentException("RPC " + methodName + " cannot send an engine object.");
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var script in gameObject.components.OfType<MonoBehaviour>())
            {
                var method = script.GetType().GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC)));
                if (method == null) continue;
                method.Invoke(script, parameters);
                return;
            }
            UnityEngine.Debug.LogError("RPC method '" + methodName + "' not found on " + gameObject.name + ".");
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
    }
}
