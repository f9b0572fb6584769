// Stand-in for Photon PUN's PhotonNetwork, Room and PhotonPlayer (the game's multiplayer server):
// one local client and no networking. Nothing in src connects, so a run connects with
// PhotonNetwork.ConnectForHost() (PUN's ConnectUsingSettings). The host or a test plays the opponent
// with the ...ForHost methods; what the local client sends to Others is kept in SentRpcs.
// Callbacks reach every MonoBehaviour by name through reflection, as PUN sends them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	public class SentRpc
	{
		public string methodName;
		public object[] args;
	}

	internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	internal static readonly PhotonPlayer local = new PhotonPlayer();
	// The opponent: in the room, or (while we are in none) waiting in its own open room.
	static PhotonPlayer opponent;
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();

	public static bool connected { get; private set; }
	public static Room room { get; private set; }
	public static bool inRoom { get { return room != null; } }
	public static PhotonPlayer masterClient { get { return room == null ? null : room.master; } }
	public static bool isMasterClient { get { return room != null && room.master == local; } }

	public static void JoinRandomRoom()
	{
		if (!connected || inRoom)
		{
			Debug.LogError("JoinRandomRoom needs a connection and no room");
			return;
		}
		// Joins the waiting opponent's room (it is the master there), else makes one.
		room = new Room(opponent != null ? opponent : local);
		room.players.Add(local);
		Send("OnJoinedRoom");
	}

	public static void LeaveRoom()
	{
		if (room == null)
			return;
		room = null;
		opponent = null;
		Send("OnLeftRoom");
	}

	public static void Disconnect()
	{
		if (!connected)
			return;
		connected = false;
		LeaveRoom();
		Send("OnDisconnectedFromPhoton");
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Spawn(prefabName, position, rotation, local);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner)
	{
		GameObject instance = Object.Instantiate(prefabs[prefabName], position, rotation) as GameObject;
		foreach (PhotonView view in instance.GetComponentsInChildren<PhotonView>(true))
			view.owner = owner;
		return instance;
	}

	static void Send(string methodName, params object[] args)
	{
		foreach (UnityEngine.MonoBehaviour behaviour in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = behaviour ? behaviour.GetType().GetMethod(methodName, AnyInstance) : null;
			if (method != null)
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
		}
	}

	// ---- Host side (not PUN names) ----

	public static void ConnectForHost()
	{
		connected = true;
	}

	// PhotonNetwork.Instantiate clones this prefab by its name.
	public static void RegisterPrefabForHost(GameObject prefab)
	{
		prefabs[prefab.name] = prefab;
	}

	// The opponent joins our room if it is open, visible and not full (OnPhotonPlayerConnected);
	// while we are in no room it waits in its own, which JoinRandomRoom then joins. False if it can't join.
	public static bool AddOpponentForHost()
	{
		if (room != null && (!room.IsOpen || !room.IsVisible || room.PlayerCount >= room.MaxPlayers))
			return false;
		opponent = new PhotonPlayer();
		if (room == null)
			return true;
		room.players.Add(opponent);
		Send("OnPhotonPlayerConnected", opponent);
		return true;
	}

	// The opponent leaves (OnPhotonPlayerDisconnected); the local player becomes the master.
	// A dropped connection is PhotonNetwork.Disconnect(): src handles no OnConnectionFail.
	public static void RemoveOpponentForHost()
	{
		PhotonPlayer gone = opponent;
		opponent = null;
		if (room == null || !room.players.Remove(gone))
			return;
		room.master = local;
		Send("OnPhotonPlayerDisconnected", gone);
	}

	// The opponent's PhotonNetwork.Instantiate as it arrives here: its views are not ours.
	public static GameObject InstantiateForOpponentHost(string prefabName, Vector3 position, Quaternion rotation)
	{
		return Spawn(prefabName, position, rotation, opponent);
	}

	// The opponent's RPC on this view: runs the [PunRPC] methods of that name on the view's object.
	public static void DeliverRpcForHost(PhotonView view, string methodName, params object[] args)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour behaviour in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, AnyInstance);
			if (method != null && method.IsDefined(typeof(PunRPC), true))
			{
				method.Invoke(behaviour, args);
				found = true;
			}
		}
		if (!found)
			Debug.LogError("No [PunRPC] method " + methodName + " on " + view.gameObject.name);
	}

	// The opponent's stream: the observable reads these values.
	public static void DeliverStreamForHost(IPunObservable observable, params object[] values)
	{
		observable.OnPhotonSerializeView(new PhotonStream(false, values), new PhotonMessageInfo());
	}

	public static void ResetForHost()
	{
		connected = false;
		room = null;
		opponent = null;
		prefabs.Clear();
		SentRpcs.Clear();
	}
}

// Rooms the stand-in makes hold two players: a duel.
public class Room
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;

	internal Room(PhotonPlayer master)
	{
		this.master = master;
		if (master != PhotonNetwork.local)
			players.Add(master);
		IsOpen = true;
		IsVisible = true;
	}

	public int PlayerCount { get { return players.Count; } }
	public int MaxPlayers { get { return 2; } }
	public bool IsOpen { get; set; }
	public bool IsVisible { get; set; }
}

public class PhotonPlayer
{
}
