// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime), Photon Chat's settings (Photon.Chat)
// and the Photon client's enums (ExitGames.Client.Photon): one client against an in-process
// stand-in server that holds the rooms. Callbacks come at the next frame, RPCs run at once on
// this client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ExitGames.Client.Photon
{
    public enum DebugLevel { ERROR }
    public enum ConnectionProtocol { Udp }
}

namespace Photon.Realtime
{
    public class RoomInfo
    {
        public string Name { get; }
        public RoomInfo(string name) { Name = name; }
    }

    public class Player
    {
        public string NickName = "";
    }

    public class AppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public ExitGames.Client.Photon.DebugLevel NetworkLogging;
        public ExitGames.Client.Photon.ConnectionProtocol Protocol;
        public bool EnableProtocolFallback = true;
        public string Server;
        public int Port;
        public bool IsBestRegion => string.IsNullOrEmpty(FixedRegion);
        public bool IsDefaultNameServer => string.IsNullOrEmpty(Server);
    }

    // The stand-in server: the rooms that players have open. The host opens one as another
    // player would.
    public static class StandInServer
    {
        public static readonly List<RoomInfo> Rooms = new List<RoomInfo>();

        public static void OpenRoom(string name)
        {
            Rooms.Add(new RoomInfo(name));
            Pun.PhotonNetwork.RoomListChanged();
        }
    }
}

namespace Photon.Chat
{
    public class ChatAppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public ExitGames.Client.Photon.DebugLevel NetworkLogging;
        public ExitGames.Client.Photon.ConnectionProtocol Protocol;
        public bool EnableProtocolFallback;
        public string Server;
        public ushort Port;
    }
}

namespace Photon.Pun
{
    public class PunRPC : Attribute { }

    public enum RpcTarget { All }

    public class ServerSettings : ScriptableObject
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnJoinedRoom() { }
    }

    public class PhotonView : MonoBehaviour
    {
        static int lastViewID;
        internal Player owner;

        public Player Owner => owner;

        // Each view is numbered as it wakes, so a number sent in an RPC finds the same object.
        public int ViewID { get; private set; }

        /// <summary>
        /// Ids here run 1, 2, 3 in waking order on this one client, while PUN gives scene views ids
        /// set in the editor and gives instantiated views ids from the owner's own range.
        /// </summary>
        void Awake() => ViewID = ++lastViewID;

        public static PhotonView Find(int viewID) =>
            Engine.Live().SelectMany(o => o.components).OfType<PhotonView>().FirstOrDefault(v => v.ViewID == viewID);

        // Views this client instantiated, and scene views while this client is master.
        public bool IsMine => owner != null ? owner == PhotonNetwork.LocalPlayer : PhotonNetwork.IsMasterClient;

        // Runs the [PunRPC] method of that name on this view's object, on this client.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            bool found = false;
            // The target is not read and nothing reaches other clients, while PUN with
            // RpcTarget.All also sends the call to everyone else in the room.
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC)) && m.GetParameters().Length == parameters.Length);
                if (method == null) continue;
                found = true;
                Engine.Invoke(method, script, parameters);
            }
            if (!found) Debug.LogError("RPC method '" + methodName + "' not found on " + gameObject.name);
        }
    }

    public static class PhotonNetwork
    {
        internal static readonly Player LocalPlayer = new Player();
        static readonly List<Action<MonoBehaviourPunCallbacks>> callbacks = new List<Action<MonoBehaviourPunCallbacks>>();
        static bool inLobby;
        static string room;

        public static ServerSettings PhotonServerSettings = new ServerSettings();
        public static bool IsMasterClient { get; private set; }

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        static void Queue(Action<MonoBehaviourPunCallbacks> callback) => callbacks.Add(callback);

        internal static void Dispatch()
        {
            List<Action<MonoBehaviourPunCallbacks>> due = callbacks.ToList();
            callbacks.Clear();
            foreach (Action<MonoBehaviourPunCallbacks> callback in due)
                foreach (MonoBehaviourPunCallbacks target in Targets())
                    callback(target);
        }

        static List<MonoBehaviourPunCallbacks> Targets() =>
            Engine.Live().SelectMany(o => o.components).OfType<MonoBehaviourPunCallbacks>().Where(b => b.enabled).ToList();

        internal static void RoomListChanged()
        {
            if (!inLobby) return;
            List<RoomInfo> rooms = StandInServer.Rooms.ToList();
            Queue(t => t.OnRoomListUpdate(rooms));
        }

        /// <summary>
        /// The server settings are never read and the connect always succeeds here, while PUN's
        /// connect can return false.
        /// </summary>
        public static bool ConnectUsingSettings()
        {
            Queue(t => t.OnConnectedToMaster());
            return true;
        }

        /// <summary>
        /// No connection is needed first here, while PUN's JoinLobby returns false unless the
        /// client is on the master server.
        /// </summary>
        public static bool JoinLobby()
        {
            inLobby = true;
            Queue(t => t.OnJoinedLobby());
            RoomListChanged();
            return true;
        }

        public static bool CreateRoom(string roomName)
        {
            // A taken name gives false at once here, while PUN sends the request and reports the
            // failure later through OnCreateRoomFailed.
            if (StandInServer.Rooms.Any(r => r.Name == roomName))
            {
                Debug.LogError("CreateRoom failed: a room named " + roomName + " exists");
                return false;
            }
            StandInServer.Rooms.Add(new RoomInfo(roomName));
            return Enter(roomName, true);
        }

        public static bool JoinRoom(string roomName)
        {
            if (StandInServer.Rooms.All(r => r.Name != roomName))
            {
                Debug.LogError("JoinRoom failed: no room named " + roomName);
                return false;
            }
            return Enter(roomName, false);
        }

        static bool Enter(string roomName, bool master)
        {
            inLobby = false;
            room = roomName;
            IsMasterClient = master;
            Queue(t => t.OnJoinedRoom());
            return true;
        }

        // Leaves the room; a room this client made closes with it.
        public static void Disconnect()
        {
            if (IsMasterClient) StandInServer.Rooms.RemoveAll(r => r.Name == room);
            room = null;
            inLobby = IsMasterClient = false;
            // No OnDisconnected callback follows and callbacks still queued are dropped, while PUN
            // raises OnDisconnected after a disconnect.
            callbacks.Clear();
        }

        public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

        // This client owns the copy's views before it wakes.
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone(Resources.Load<GameObject>(prefabName), null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (PhotonView view in Engine.Tree(clone).SelectMany(o => o.components).OfType<PhotonView>()) view.owner = LocalPlayer;
            Engine.Wake(clone);
            return clone;
        }
    }
}
