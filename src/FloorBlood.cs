/*
 * Shows a random blood texture and grows the decal from zero to its original scale, each frame
 * closing 0.4·deltaTime of the remaining gap, so spreading slows near full size.
 */
using UnityEngine;

public class FloorBlood : MonoBehaviour {

	public Texture[] bloodTextures;

	private Vector3 originalScale;
	private float spreadingSpeed = 0.4f;

	void Awake () {
		GetComponent<MeshRenderer>().material.mainTexture = bloodTextures[Random.Range(0, bloodTextures.Length)];
		originalScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {

		transform.localScale = Vector3.Lerp(transform.localScale, originalScale, Time.deltaTime * spreadingSpeed);
		
	}
}
