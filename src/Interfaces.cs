/*
 * Interfaces for serializing a network view through a stream, and for pooling prefab instances by
 * ID.
 */
using UnityEngine;

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    void Destroy(GameObject gameObject);
}
