/*
 * Drives the intro cutscene, the weather, the music source, the island scene and the typed mission
 * text by building scenes from sceneLoaded handlers and stepping frames, then checks what the
 * game's scripts did. A handler has to be registered before LoadScene, and EngineHost.Step has to
 * run before the scene's objects are looked up. Sfx returns the effects and ambient sources that
 * both the intro and the weather tests read. Flash plays one of the cutscene's animation events
 * and checks its timing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The intro cutscene, the weather, music and sound effects, the island scene and the typed mission text.
public class IntroAndSoundTests : GameTest
{
	/// <summary>
	/// The handler builds the intro's objects when the Intro scene arrives. One Step then lets the
	/// queued load run before the intro camera is looked up.
	/// </summary>
	static SpecialIntroCamera LoadIntro()
	{
		// The handler is never removed, but it only acts on a scene named Intro, so later loads of
		// other scenes pass through it.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Intro") IntroScene.Build(); };
		SceneManager.LoadScene("Intro");
		EngineHost.Step();
		return Object.FindObjectOfType<SpecialIntroCamera>();
	}

	// The effects source first, then the ambient one: the scene's "Ambient" where it has one.
	static AudioSource[] Sfx()
	{
		// The first AudioSource on the SFX object is taken as the effects source. With no Ambient
		// object, all of that object's sources are returned as they are.
		AudioSource[] own = Object.FindObjectOfType<SFX>().GetComponents<AudioSource>();
		GameObject ambient = GameObject.FindGameObjectWithTag("Ambient");
		// The check uses UnityEngine.Object's implicit bool, which is false for null or destroyed
		// objects. With an ambient object the result has exactly two entries: effects at index 0
		// and ambient at index 1, which is how the tests index it.
		return ambient ? new[] { own[0], ambient.GetComponent<AudioSource>() } : own;
	}

	// One of the cutscene's animation events: the screen flashes white and fades back.
	static void Flash(SpecialIntroCamera intro)
	{
		// SendMessage calls FadeTransition on every script of the intro object, as the animation
		// event would.
		intro.SendMessage("FadeTransition");
		// The flash must reach near-full alpha within 16 frames and be fully clear 24 frames
		// later, 40 frames in all.
		EngineHost.Step(16);
		Assert.True(intro.fader.color.a >= 0.9f);
		EngineHost.Step(24);
		Assert.True(intro.fader.color.a <= 0f);
	}

	[Fact]
	public void IntroFlashesThroughItsStepsGuidesTheFirstShotAndItsTitleTapLoadsTheMenu()
	{
		SpecialIntroCamera intro = LoadIntro();
		Assert.True(intro.car1.isPlaying);
		// Seven flashes walk the cutscene through its steps, and each one is expected to fire one
		// Continue trigger, counted below.
		for (int step = 0; step < 7; step++)
			Flash(intro);
		// Nine clips are expected over seven flashes, in this exact order, so the clips are not
		// one per flash.
		Assert.Equal(new[] { "IMPACT_3", "IMPACT_1", "FEMALE_SCREAM", "IMPACT_2", "RADIO_POLICE", "IMPACT_3", "IMPACT_1", "IMPACT_2", "IMPACT_FINAL" }, Sfx()[0].oneShots.Select(c => c.name));
		Assert.Equal(7, intro.GetComponent<Animator>().triggers.Count(t => t == "Continue"));
		Assert.True(intro.car2.isPlaying && intro.introMusic.isPlaying && Sfx()[1].isPlaying);
		// By the end of the cutscene the ambient source has switched to TOP_BUILDING and is
		// playing.
		Assert.Equal("TOP_BUILDING", Sfx()[1].clip.name);

		// The guided shot: the scope zooms in by itself, then the shoot button wakes up and pulses.
		myFPSInputController player = Object.FindObjectOfType<myFPSInputController>();
		// The shoot button stays disabled while the scope zooms in by itself. When it wakes, the
		// slider is at its maximum, the view is below 20 degrees, the intro music has stopped and
		// the sirens are at pitch 0.6.
		Button shoot = intro.shootButton.GetComponent<Button>();
		Assert.True(intro.shootInterface.activeSelf && player.normalCamera.enabled);
		Assert.False(shoot.enabled);
		Assert.True(EngineHost.StepUntil(() => shoot.enabled, 10));
		Assert.Equal(player.ZoomSlider.maxValue, player.ZoomSlider.value);
		Assert.True(player.normalCamera.fieldOfView < 20f);
		Assert.False(intro.introMusic.isPlaying);
		Assert.Equal(0.6f, intro.sirens.pitch, 3);
		EngineHost.Step(5);
		// The scale is sampled five frames in and again ten frames later: it is above 1 and has
		// changed, which is the pulse.
		float scale = intro.shootButton.localScale.x;
		EngineHost.Step(10);
		Assert.True(scale > 1f && intro.shootButton.localScale.x != scale);
		// The skybox camera under the normal camera must share its zoomed field of view.
		Assert.Equal(player.normalCamera.fieldOfView, player.normalCamera.GetComponentInChildren<SkyboxChild>().GetComponent<Camera>().fieldOfView);

		// The shot kills the enemy in bullet time, then the title fades in; a tap completes it, the next loads the menu.
		EngineHost.Press(shoot.gameObject);
		// One frame after the press the normal camera is already off, the hand slide hint is shown
		// and the shoot interface is hidden.
		EngineHost.Step();
		Assert.False(player.normalCamera.enabled);
		Assert.True(intro.HandSlide.activeSelf);
		Assert.False(intro.shootInterface.activeSelf);
		// The first logo image starts to fade in only after the kill. By then the intro is
		// recorded as shown, the music is back and the hint is gone.
		Assert.True(EngineHost.StepUntil(() => intro.gameLogoImg1.color.a > 0f, 30));
		Assert.True(Data.IntroAlreadyShown && intro.introMusic.isPlaying);
		Assert.False(intro.HandSlide.activeSelf);
		// The first tap only completes the title fade and stays in Intro. The second tap loads
		// MainMenu.
		EngineHost.PressButton("Fire1");
		EngineHost.Step(2);
		Assert.True(intro.gameLogoImg3.color.a >= 1f);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		EngineHost.PressButton("Fire1");
		EngineHost.Step(2);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void FirstTapShowsTheSkipButtonWhichJumpsToTheTitle()
	{
		// After two flashes, a tap shows the skip button instead of leaving the scene.
		SpecialIntroCamera intro = LoadIntro();
		Flash(intro);
		Flash(intro);
		// Fire1 is used here as the screen tap.
		EngineHost.PressButton("Fire1");
		EngineHost.Step();
		Assert.True(intro.skipButton.activeSelf);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);

		// Skipping lands on the title at full alpha, with the bands and the skip button hidden and
		// the music and ambient stopped, so one tap then loads the menu.
		EngineHost.Press(intro.skipButton);
		EngineHost.Step(20);
		Assert.False(intro.skipButton.activeSelf || intro.movieBands.activeSelf);
		Assert.Equal(1f, intro.gameLogoImg1.color.a);
		Assert.False(intro.introMusic.isPlaying || Sfx()[1].isPlaying);
		EngineHost.PressButton("Fire1");
		EngineHost.Step(2);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WithEffectsOffNoEffectOrAmbientPlays()
	{
		// Effects are turned off before the scene exists. No one-shot is recorded, and the ambient
		// keeps its CITY clip without playing it.
		Data.FxOn = false;
		SpecialIntroCamera intro = LoadIntro();
		Flash(intro);
		Assert.Empty(Sfx()[0].oneShots);
		Assert.Equal("CITY", Sfx()[1].clip.name);
		Assert.False(Sfx()[1].isPlaying);
	}

	// What the weather reads: the sun, the sea, the player, the action and cinematic cameras, the sounds.
	static Atmosphere LoadWeather(Atmosphere.Weather weather)
	{
		// The scene holds what Atmosphere looks up by tag or type: a Light tagged Light, the sea,
		// the Player, the action camera and the CinematicCamera.
		EngineHost.BuildScene(() =>
		{
			IntroScene.Sounds();
			SceneWiring.Object("Sun", null, typeof(Light)).tag = "Light";
			SceneWiring.Object("Sea", null, typeof(MeshRenderer), typeof(AnimateSea)).GetComponent<MeshRenderer>().material = new Material((Shader)null);
			SceneWiring.Object("Player", null).tag = "Player";
			SceneWiring.Object("ActionCamera", null, typeof(AS_ActionCamera));
			GameObject cinematic = SceneWiring.Object("CinematicCamera", null, typeof(Camera));
			cinematic.tag = "CinematicCamera";
			// The cinematic camera starts disabled, so the rain follows the player until the
			// camera is switched on.
			cinematic.GetComponent<Camera>().enabled = false;
			Atmosphere atmosphere = SceneWiring.Object("Atmosphere", null, typeof(Atmosphere)).GetComponent<Atmosphere>();
			atmosphere.weather = weather;
			// Each skybox is named after its weather value, so the test can compare
			// RenderSettings.skybox.name with weather.ToString().
			atmosphere.DaylightSkyBox = new Material((Shader)null) { name = "Daylight" };
			atmosphere.RainingSkyBox = new Material((Shader)null) { name = "Raining" };
			atmosphere.NightSkyBox = new Material((Shader)null) { name = "Night" };
			SceneWiring.Wire(atmosphere);
		});
		EngineHost.Step();
		return Object.FindObjectOfType<Atmosphere>();
	}

	[Theory]
	[InlineData(Atmosphere.Weather.Daylight, "CITY", 0.3f, 1f, 0.9f)]
	[InlineData(Atmosphere.Weather.Raining, "RAIN", 0.4f, 40 / 255f, 0.5f)]
	[InlineData(Atmosphere.Weather.Night, "NIGHT", 0.4f, 50 / 255f, 0.5f)]
	public void WeatherSetsSkyLightSeaAndAmbient(Atmosphere.Weather weather, string ambient, float intensity, float sunBlue, float seaGrey)
	{
		LoadWeather(weather);
		Light sun = Object.FindObjectOfType<Light>();
		Material sea = Object.FindObjectOfType<AnimateSea>().GetComponent<MeshRenderer>().material;
		// Ten frames let the sea animate, so its texture offset moves off zero.
		EngineHost.Step(10);
		Assert.Equal(weather.ToString(), RenderSettings.skybox.name);
		Assert.Equal(intensity, sun.intensity);
		// The blue channel of the sun and the red channel of the sea are compared to three
		// decimals.
		Assert.Equal(sunBlue, sun.color.b, 3);
		Assert.Equal(seaGrey, sea.color.r, 3);
		Assert.True(sea.mainTextureOffset.x > 0f);
		Assert.Equal(ambient, Sfx()[1].clip.name);
		Assert.True(Sfx()[1].isPlaying);
		// Only rain spawns a RainPrefab clone; daylight and night must leave none.
		Assert.Equal(weather == Atmosphere.Weather.Raining, GameObject.Find("RainPrefab(Clone)") != null);
	}

	// Daylight 70 % of the time, rain 15 %, night the rest.
	[Theory]
	[InlineData(0f, 0.7f, Atmosphere.Weather.Daylight)]
	[InlineData(0.7f, 0.85f, Atmosphere.Weather.Raining)]
	[InlineData(0.85f, 1f, Atmosphere.Weather.Night)]
	public void RandomWeatherFollowsItsChances(float above, float upTo, Atmosphere.Weather expected)
	{
		// Searches seeds 0 to 999 for the first one whose first Random.value lies in (above,
		// upTo]; for example, 0.8 qualifies for the Raining row because 0.7 < 0.8 ≤ 0.85.
		// Reseeding with it relies on Atmosphere's pick being the first draw after the reset.
		// First throws if no seed matches.
		int seed = Enumerable.Range(0, 1000).First(s => { Random.ResetForHost(s); float v = Random.value; return v > above && v <= upTo; });
		Random.ResetForHost(seed);
		Assert.Equal(expected, LoadWeather(Atmosphere.Weather.Random).weather);
	}

	[Fact]
	public void RainFollowsTheViewInUse()
	{
		LoadWeather(Atmosphere.Weather.Raining);
		Transform rain = GameObject.Find("RainPrefab(Clone)").transform;
		// The rain sits 8 units above the view in use: the player at y 2 gives 10, the cinematic
		// camera at y 5 gives 13, and the action camera at y 1 gives 9. Vector3 == compares within
		// Unity's small tolerance.
		GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(10f, 2f, 0f);
		EngineHost.Step();
		Assert.True(rain.position == new Vector3(10f, 10f, 0f));
		Camera cinematic = GameObject.FindGameObjectWithTag("CinematicCamera").GetComponent<Camera>();
		cinematic.transform.position = new Vector3(0f, 5f, 50f);
		cinematic.enabled = true;
		// An enabled cinematic camera takes precedence over the player, and an action bullet takes
		// precedence over the cinematic camera.
		EngineHost.Step();
		Assert.True(rain.position == new Vector3(0f, 13f, 50f));
		AS_ActionCamera action = Object.FindObjectOfType<AS_ActionCamera>();
		action.transform.position = new Vector3(1f, 1f, 1f);
		action.ActionBullet(5f);
		EngineHost.Step();
		Assert.True(rain.position == new Vector3(1f, 9f, 1f));
	}

	[Fact]
	public void MusicPlaysOnlyWithMusicOn()
	{
		// Music is off before the scene is built, yet the source is told to Play while building.
		// After one Step the MusicSource must have stopped it.
		Data.MusicOn = false;
		EngineHost.BuildScene(() =>
		{
			AudioSource source = SceneWiring.Object("Music", null, typeof(AudioSource), typeof(MusicSource)).GetComponent<AudioSource>();
			source.loop = true;
			source.Play();
		});
		EngineHost.Step();
		MusicSource music = Object.FindObjectOfType<MusicSource>();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		Data.MusicOn = true;
		// Changed re-reads the setting and starts playback; Disable stops it even with music on.
		music.Changed();
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		music.Disable();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
	}

	[Theory]
	[InlineData(false, "IslandLightmapped")]
	[InlineData(true, "IslandLightmappedVoid")]
	public void IslandBecomesTheActiveSceneAndOutlivesLoadsUnlessVoid(bool voidScene, string island)
	{
		// The Island object is created only when the island scene loads, with VoidScene taken from
		// the row.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == island) SceneWiring.Object("Island", null, typeof(IslandInScene)).GetComponent<IslandInScene>().VoidScene = voidScene; };
		SceneManager.LoadScene("W1 L1");
		// Loaded additively over W1 L1; after one Step the island must be the active scene.
		SceneManager.LoadScene(island, LoadSceneMode.Additive);
		EngineHost.Step();
		Assert.Equal(island, SceneManager.GetActiveScene().name);
		// A single-mode load of MainMenu unloads the other scenes. The Island object must survive
		// this for the normal island and be gone for the void one.
		SceneManager.LoadScene("MainMenu");
		EngineHost.Step();
		Assert.Equal(!voidScene, GameObject.Find("Island") != null);
	}

	[Fact]
	public void MissionTextTypesOutBeforeStartAndAReplayKeepsStartEnabled()
	{
		// This handler runs on every load in the test, including the reload, so each load builds a
		// fresh text and start button.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			SceneWiring.Object("FlurryManager", null, typeof(FlurryManager));
			GameObject text = SceneWiring.Object("MissionText", null, typeof(Text));
			text.GetComponent<Text>().text = "Kill him";
			text.AddComponent<IntroTextAnimation>().StartButton = SceneWiring.Object("StartButton", null, typeof(Image), typeof(Button)).GetComponent<Button>();
		};
		SceneManager.LoadScene("W3 L7");
		EngineHost.Step();
		Text mission = Object.FindObjectOfType<IntroTextAnimation>().GetComponent<Text>();
		// Right after the load, fewer than three characters are typed. The whole text is out
		// within the wait, while start stays locked for about 20 more frames.
		Assert.True(mission.text.Length < 3);
		Assert.True(EngineHost.StepUntil(() => mission.text == "Kill him", 1));
		Assert.False(Object.FindObjectOfType<Button>().interactable);
		EngineHost.Step(20);
		Assert.True(Object.FindObjectOfType<Button>().interactable);

		// On the second load of the same scene, start is interactable straight away.
		SceneManager.LoadScene("W3 L7");
		EngineHost.Step();
		Assert.True(Object.FindObjectOfType<Button>().interactable);
	}
}
