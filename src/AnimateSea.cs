using UnityEngine;

/// <summary>
/// Scrolls the sea's texture ScrollSpeed units a second. Its colour is set by Atmosphere through
/// the same material.
/// </summary>
public class AnimateSea : MonoBehaviour
{
	public Vector2 ScrollSpeed = new Vector2(0.01f, 0.005f);

	private Material seaMaterial;

	void Start()
	{
		seaMaterial = GetComponent<MeshRenderer>().material;
	}

	void Update()
	{
		seaMaterial.mainTextureOffset += ScrollSpeed * Time.deltaTime;
	}
}
