/*
 * Instantiates the assigned prefab on Awake unless a child with its name already exists.
 */
using UnityEngine;

public class InstanciateOnAwake : MonoBehaviour {

    public GameObject WhatDoIInvokeMySir;

	// Use this for initialization
	void Awake () {
        if (transform.Find(WhatDoIInvokeMySir.name) == null) {
            Instantiate(WhatDoIInvokeMySir);
        }
	}
}
