// Stand-in for Photon PUN's PhotonView, Photon.MonoBehaviour/PunBehaviour, PhotonStream,
// PhotonMessageInfo, PhotonTargets, the PunRPC attribute and PUN's Vector3 AlmostEquals extension.
// RPCs from here are not run: they are kept in PhotonNetwork.SentRpcs (see PhotonNetwork.cs).
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnLeftRoom()
		{
		}

		public virtual void OnDisconnectedFromPhoton()
		{
		}

		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{
		}
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	// Null for a scene object, which the master client controls.
	internal PhotonPlayer owner;

	public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.local; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.LogError("RPCs can only be sent in rooms: " + methodName);
			return;
		}
		PhotonNetwork.SentRpcs.Add(new PhotonNetwork.SentRpc { methodName = methodName, args = parameters });
	}
}

public enum PhotonTargets
{
	Others
}

public class PhotonStream
{
	internal readonly List<object> values;
	int next;

	public PhotonStream(bool write, object[] incomingData)
	{
		isWriting = write;
		values = write ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting { get; private set; }

	public void Serialize(ref Quaternion obj)
	{
		if (isWriting)
			values.Add(obj);
		else
			obj = (Quaternion)values[next++];
	}
}

public struct PhotonMessageInfo
{
}

public class PunRPC : System.Attribute
{
}

public static class Extensions
{
	public static bool AlmostEquals(this Vector3 target, Vector3 second, float sqrMagnitudePrecision)
	{
		return (target - second).sqrMagnitude < sqrMagnitudePrecision;
	}
}
