/*
 * Picks the scene's weather at start, at random unless one is set in the inspector. It then sets
 * the ambient sound, skybox, light and sea color to match. For rain it also spawns the rain
 * prefab, and Update keeps it 8 units above whichever view is active: the action camera, else the
 * cinematic camera, else the player. Start finds the light by its "Light" tag and the sea through
 * the AnimateSea component, so both must exist in the scene.
 */
using UnityEngine;

public class Atmosphere : MonoBehaviour {


	public enum Weather{Random, Daylight, Raining, Night};
	public Weather weather = Weather.Random;

	// Use this for initialization
	void Start () {
		if (weather == Weather.Random) {
			// A roll up to 0.7 gives daylight. Above that, 0.7 is subtracted and a remainder up to
			// 0.15 gives rain, and anything else gives night. For example, 0.8 becomes 0.1, which
			// gives Raining.
			float rnd = Random.value;

			if (rnd <= daylightRandom)
				weather = Weather.Daylight;
			else {
				rnd -= daylightRandom;
				if (rnd <= rainingtRandom)
					weather = Weather.Raining;
				else
					weather = Weather.Night;
			}
		}

		Light sun = GameObject.FindGameObjectWithTag ("Light").GetComponent<Light>();
		Material seaMat = FindObjectOfType<AnimateSea> ().GetComponent<MeshRenderer> ().material;

		switch (weather) {
		case Weather.Daylight:
			SFX.Instance.PlayAmbient(SFX.AmbientSound.CITY);

			RenderSettings.skybox = DaylightSkyBox;
			sun.intensity = 0.3f;

			//sea itself
			seaMat.color = new Color (0.90f, 0.90f, 0.90f);
			break;
		case Weather.Raining:
			SFX.Instance.PlayAmbient(SFX.AmbientSound.RAIN);

			RenderSettings.skybox = RainingSkyBox;

			sun.color = new Color (40 / 255f, 40 / 255f, 40 / 255f);
			sun.intensity = 0.4f;

			// Only the rain case looks up the player and both cameras; Update reads them only
			// while it is raining.
			player = GameObject.FindGameObjectWithTag ("Player").transform;
			actionCam = FindObjectOfType<AS_ActionCamera>().GetComponent<Camera> ();
			cinematicCam = GameObject.FindGameObjectWithTag ("CinematicCamera").GetComponent<Camera> ();
			RainInstantiated = Instantiate<GameObject> (RainPrefab).transform;

			RainInstantiated.position = player.position;
			RainInstantiated.position += new Vector3 (0, 8, 0);
			seaMat.color = Color.gray;
			break;
		case Weather.Night:
			SFX.Instance.PlayAmbient(SFX.AmbientSound.NIGHT);

			RenderSettings.skybox = NightSkyBox;

			sun.color = new Color (0, 0, 50 / 255f);
			sun.intensity = 0.4f;

			seaMat.color = Color.gray;
			break;
		}
	}
	public Material DaylightSkyBox;
	public Material RainingSkyBox;
	public Material NightSkyBox;
	public GameObject RainPrefab;
	private Transform RainInstantiated;

	private Transform player;
	private Camera actionCam;
	private Camera cinematicCam;

	private float daylightRandom = 0.7f;
	private float rainingtRandom = 0.15f;
	private float nightRandom = 0.15f;


	void Update()
	{

		if (weather == Weather.Raining) {
			if (!actionCam.enabled) {
				if (cinematicCam.enabled) {
					RainInstantiated.position = cinematicCam.transform.position + new Vector3 (0f, 8f, 0f);
				} else {
					RainInstantiated.position = player.position + new Vector3 (0, 8, 0);
				}
			} else {
				RainInstantiated.position = actionCam.transform.position + new Vector3 (0, 8, 0);
		}
	}
	}
}
