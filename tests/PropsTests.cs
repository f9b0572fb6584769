/*
 * Each test builds a small scene inside EngineHost.BuildScene, creating named objects with
 * SceneWiring.Object and filling the fields a script reads, then steps frames and checks
 * transforms, active flags, static lists or UI values. Objects placed under the inactive Prefabs
 * holder serve as assets that scripts clone. Cam makes tagged cameras so scripts that look for the
 * main camera find one. Some checks come right after BuildScene with no step, and these cover work
 * done while the scene is being built.
 */
using System;
using System.Linq;
using DigitalOpus.MB.Core;
using RALNEVAN.Basics;
using RALNEVAN.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static ReskinSystem;

// Scene helpers and props: each script's one job, on objects built as its scene holds them.
public class PropsTests : GameTest
{
	/// <summary>
	/// Passes the name, optional parent and component types to SceneWiring.Object. Add&lt;T&gt;
	/// creates such an object and then adds T to it.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, params Type[] scripts) => SceneWiring.Object(name, parent, scripts);

	static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

	// Where prefab assets wait: out of the scene's life (inactive), cloned into it by Instantiate.
	static Transform Prefabs()
	{
		GameObject holder = Obj("Prefabs");
		holder.SetActive(false);
		return holder.transform;
	}

	/// <summary>
	/// Names the object after its tag. "MainCamera" makes it the camera Unity returns as
	/// Camera.main, while "Untagged" keeps it out of that lookup.
	/// </summary>
	static Camera Cam(Vector3 position, string tag = "MainCamera")
	{
		Camera cam = Add<Camera>(tag);
		cam.transform.position = position;
		cam.tag = tag;
		return cam;
	}

	/// <summary>
	/// Reads activeSelf of the direct children in sibling order, so indexes match creation order.
	/// </summary>
	static bool[] Active(GameObject parent) => parent.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf).ToArray();

	[Fact]
	public void ARotatorPicksItsRandomFactorOnce()
	{
		GenericRotator mill = null;
		EngineHost.BuildScene(() =>
		{
			mill = Add<GenericRotator>("Windmill");
			mill.rotationVector = new Vector3(0, 10, 0);
			mill.multipler = 2;
			mill.maxRandomFactor = 3;
		});
		// Thirty steps make the first second. With 10 degrees per second times a multiplier of 2
		// and a factor up to 3, the yaw lands between 20 and 60. It doubles in the second second,
		// which shows the factor is drawn only once.
		EngineHost.Step(30);
		float firstSecond = mill.transform.eulerAngles.y;
		Assert.InRange(firstSecond, 19.9f, 60.1f);
		EngineHost.Step(30);
		Assert.Equal(2 * firstSecond, mill.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void ChildrenShowWithin400OfTheRegisteredCameraElseOfTheMainOne()
	{
		GameObject city = null, player = null;
		EngineHost.BuildScene(() =>
		{
			Cam(Vector3.zero);
			player = Cam(new Vector3(1000, 0, 0), "Untagged").gameObject;
			player.AddComponent<WeAreTheMainCamera>();
			city = Obj("City", null, typeof(ChildActivationOnDistance));
			for (int i = 0; i < 25; i++)
				Obj("Block", city.transform).transform.position = new Vector3(1390 + i, 0, 0);
		});
		// Blocks sit at x 1390 to 1414, and the registered camera is at x 1000, so the first
		// eleven blocks (distance up to 400, inclusive) show. Once it is destroyed the distance is
		// measured from the main camera at the origin, which is over 1390, and all the blocks
		// hide.
		EngineHost.Step(2);
		Assert.Equal(Enumerable.Range(0, 25).Select(i => i <= 10), Active(city));
		Object.Destroy(player);
		EngineHost.Step(3);
		Assert.DoesNotContain(true, Active(city));
	}

	[Theory]
	[InlineData(0f, 0)]
	[InlineData(100f, 200)]
	public void ChildrenAreKeptWithTheirProbability(float probability, int kept)
	{
		GameObject trees = null;
		EngineHost.BuildScene(() =>
		{
			trees = Obj("Trees");
			trees.AddComponent<ChildRandomActivation>().activationProbability = probability;
			for (int i = 0; i < 200; i++)
				Obj("Tree", trees.transform);
		});
		// Checked with no step, so the choice happens while the scene is built. Probability 0
		// keeps none and 100 keeps all 200 trees.
		Assert.Equal(kept, Active(trees).Count(a => a));
	}

	[Fact]
	public void BonesKeepTheirStartScaleTimesTheMultiplier()
	{
		BonesLateScaler head = null;
		EngineHost.BuildScene(() =>
		{
			head = Add<BonesLateScaler>("Head");
			head.transform.localScale = new Vector3(2, 2, 2);
			head.scaleMultiplier = 1.5f;
		});
		// A start scale of 2 times 1.5 gives 3, and it stays 3 after five frames instead of
		// compounding each frame.
		EngineHost.Step(5);
		Assert.Equal(new Vector3(3, 3, 3), head.transform.localScale);
	}

	[Fact]
	public void DestroyedEnemiesLeaveTheEnemyListAndTheOthersStay()
	{
		GenericEnemyBase[] enemies = null;
		EngineHost.BuildScene(() => enemies = new[] { "Enemy1", "Enemy2", "Enemy3" }.Select(n => Add<GenericEnemyBase>(n)).ToArray());
		// EnemyList is static and keeps creation order. Destroy is deferred to the end of the
		// frame, so a step passes before the list is checked for the removed middle enemy.
		Assert.Equal(enemies, GenericEnemyBase.EnemyList);
		Object.Destroy(enemies[1].gameObject);
		EngineHost.Step();
		Assert.Equal(new[] { enemies[0], enemies[2] }, GenericEnemyBase.EnemyList);
	}

	[Fact]
	public void ACarWithTwoWheelsTurnsThemAndSteersToItsWaypoint()
	{
		CarMovement car = null;
		Transform wheel = null;
		EngineHost.BuildScene(() =>
		{
			car = Add<CarMovement>("Car");
			wheel = Obj("WheelFront", car.transform).transform;
			Obj("WheelBack", car.transform);
			Obj("Body", car.transform);
			car.WayPoints = new[] { Obj("Waypoint").transform };
			car.WayPoints[0].position = new Vector3(20, 0, -20);
		});
		// After 90 steps the car has moved toward the waypoint at x 20, and the front wheel's
		// local rotation has changed.
		EngineHost.Step(90);
		Assert.True(car.transform.position.x > 5);
		Assert.NotEqual(Quaternion.identity, wheel.localRotation);
	}

	// Without an armory window there is nothing to wake and hide again: the stand starts and turns.
	[Fact]
	public void AWeaponStandWithoutArmoryWindowStartsAndTurns()
	{
		WeaponExpositor stand = null;
		EngineHost.BuildScene(() =>
		{
			stand = Add<WeaponExpositor>("WeaponExpositor");
			stand.touchZone = Add<ButtonPressedState>("TouchZone");
			stand.ArmoryParticles = Obj("ArmoryParticles").transform;
		});
		// Thirty steps must pass with no logged errors, even though no armory window is wired, and
		// the stand's yaw must reach 35 within 1.
		Assert.Equal("", Errors(() => EngineHost.Step(30)));
		Assert.Equal(35f, stand.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void BloodSpreadsOnceUnderTheSettledBody()
	{
		Rigidbody hips = null;
		EngineHost.BuildScene(() =>
		{
			// A default box scaled to height 1 puts the ground's top at y 0.5, where the pool must
			// lie.
			Add<BoxCollider>("Ground").transform.localScale = new Vector3(20, 1, 20);
			// The blood prefab gets a renderer, a material with no shader and a single 8x8 texture
			// to pick from.
			FloorBlood blood = Obj("FloorBlood", Prefabs(), typeof(MeshRenderer)).AddComponent<FloorBlood>();
			blood.GetComponent<MeshRenderer>().material = new Material((Shader)null);
			blood.bloodTextures = new Texture[] { new Texture2D(8, 8) };
			blood.transform.localScale = new Vector3(2, 2, 1);
			InvokeFloorBlood body = Add<InvokeFloorBlood>("DeadCitizen");
			body.FloorBlood = blood.gameObject;
			hips = Add<Rigidbody>("Hips", body.transform);
			hips.transform.position = new Vector3(3, 1.5f, 4);
			hips.transform.eulerAngles = new Vector3(0, 90, 0);
			hips.velocity = new Vector3(0, -5, 0);
		});
		// While the hips fall at 5 units per second no blood appears. Once their velocity is
		// zeroed, a single pool appears within 30 steps, 1/70 above the ground top, 0.2 off the
		// hips along x, and facing down.
		EngineHost.Step(60);
		Assert.Empty(Object.FindObjectsOfType<FloorBlood>());
		hips.velocity = Vector3.zero;
		EngineHost.Step(30);
		Transform pool = Assert.Single(Object.FindObjectsOfType<FloorBlood>()).transform;
		Assert.True(Vector3.Distance(new Vector3(3.2f, 0.5f + 1 / 70f, 4), pool.position) < 1e-4f);
		Assert.True(Vector3.Distance(Vector3.down, pool.forward) < 1e-4f);
		// Six hundred more steps still hold one pool, so it spawns only once, and its scale ends
		// at the prefab's (2,2,1) within 0.01.
		EngineHost.Step(600);
		Assert.Single(Object.FindObjectsOfType<FloorBlood>());
		Assert.True(Vector3.Distance(new Vector3(2, 2, 1), pool.localScale) < 0.01f);
	}

	[Fact]
	public void AnObjectIsBroughtInOnAwakeUnlessAlreadyAChild()
	{
		// Level has no Sky child, so it clones one. PlacedLevel already holds a child named Sky, a
		// separate object from the prefab, and so clones nothing, leaving exactly one Sky(Clone).
		EngineHost.BuildScene(() =>
		{
			GameObject sky = Obj("Sky", Prefabs());
			Add<InstanciateOnAwake>("Level").WhatDoIInvokeMySir = sky;
			InstanciateOnAwake placed = Add<InstanciateOnAwake>("PlacedLevel");
			placed.WhatDoIInvokeMySir = sky;
			Obj("Sky", placed.transform);
		});
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Sky(Clone)");
	}

	/// <summary>
	/// Tagged Human with a skinned Body, which mesh bakers can collect, and a Chest hit target with
	/// a half-size BoxCollider.
	/// </summary>
	static GameObject Human(string name, Transform parent = null, HumanMecanim.Actions action = HumanMecanim.Actions.Idle)
	{
		GameObject human = Obj(name, parent, typeof(HumanMecanim), typeof(Animator), typeof(AttachWeapon));
		human.tag = "Human";
		human.GetComponent<HumanMecanim>().action = action;
		Obj("Body", human.transform, typeof(SkinnedMeshRenderer));
		Add<AS_BulletHiter>("Chest", human.transform).gameObject.AddComponent<BoxCollider>().transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		return human;
	}

	/// <summary>
	/// CitizenA is excluded, so CitizenB is the only model left and the result is fixed.
	/// </summary>
	[Fact]
	public void ACitizenTakesARandomModelKeepingItsSettings()
	{
		GameObject citizen = null, area = null;
		EngineHost.BuildScene(() =>
		{
			Transform prefabs = Prefabs();
			GameObject[] models = { Human("CitizenA", prefabs), Human("CitizenB", prefabs) };
			foreach (GameObject model in models)
				model.GetComponent<HumanMecanim>().areaMov = Add<BoxCollider>("Area", model.transform);
			citizen = Human("Citizen", Obj("Street").transform, HumanMecanim.Actions.WalkInsideArea);
			citizen.transform.position = new Vector3(5, 0, 7);
			HumanMecanim human = citizen.GetComponent<HumanMecanim>();
			human.Speed = 3;
			human.areaMov = Add<BoxCollider>("CitizenArea", citizen.transform);
			(area = human.areaMov.gameObject).transform.localScale = new Vector3(30, 1, 30);
			citizen.GetComponent<DamageManager>().Score = 7;
			citizen.GetComponent<AttachWeapon>().useWeapon = false;
			var change = citizen.AddComponent<HumanRandomModelChange>();
			change.DoTheChange = true;
			change.CitizensSpawnerPrefab = Add<CitizensSpawner>("CitizensSpawner", prefabs);
			change.CitizensSpawnerPrefab.Objectman = models;
			change.ExcludeObjectman = new[] { models[0] };
		});
		// After one step the original is destroyed (Unity's null check), and the single clone
		// keeps position, parent, speed, action, area, score and weapon setting. It does not keep
		// the model's own Area child.
		EngineHost.Step();
		Assert.False(citizen);
		HumanMecanim clone = Assert.Single(Object.FindObjectsOfType<HumanMecanim>());
		Assert.Equal(("CitizenB(Clone)", new Vector3(5, 0, 7), "Street"), (clone.name, clone.transform.position, clone.transform.parent.name));
		Assert.Equal((3f, HumanMecanim.Actions.WalkInsideArea, area), (clone.Speed, clone.action, clone.areaMov.gameObject));
		Assert.Null(clone.transform.Find("Area"));
		Assert.Equal((7, false), (clone.GetComponent<DamageManager>().Score, clone.GetComponent<AttachWeapon>().useWeapon));
	}

	// With the change switched off the human keeps its model, so it runs at five times its speed itself.
	[Fact]
	public void ARunnerWhoseModelChangeIsOffRunsFiveTimesFaster()
	{
		HumanMecanim runner = null;
		EngineHost.BuildScene(() =>
		{
			runner = Human("Runner", null, HumanMecanim.Actions.RunForward).GetComponent<HumanMecanim>();
			// DoTheChange is left at its default here, unlike the citizen test that sets it to
			// true.
			runner.gameObject.AddComponent<HumanRandomModelChange>();
		});
		EngineHost.Step();
		Assert.Equal(10f, runner.Speed);
	}

	[Fact]
	public void TheShotHumanLeavesTheCombinedMeshAndTheOthersStay()
	{
		GunHanddle gun = null;
		GameObject shot = null;
		EngineHost.BuildScene(() =>
		{
			// The gun's camera sits at the origin looking down z, so Human2 at (0,0,20) is
			// straight ahead and Human1 at x 5 is not.
			gun = Cam(Vector3.zero).gameObject.AddComponent<GunHanddle>();
			Add<Gun>("Rifle", gun.transform);
			Human("Human1").transform.position = new Vector3(5, 0, 20);
			(shot = Human("Human2")).transform.position = new Vector3(0, 0, 20);
			Add<MeshRenderer>("Wheel", Add<MeshRenderer>("Car", Obj("coches").transform).transform);
			var manager = Add<myMeshBakerManager>("MeshBaker");
			manager.CharactersBaker = Add<MB3_MultiMeshBaker>("CharactersBaker");
			manager.CarsBaker = Add<MB3_MultiMeshBaker>("CarsBaker");
		});
		EngineHost.Step();
		// The bakers are cloned at start, so each is found as "(Clone)" and its baked objects are
		// listed as parent/name. The cars baker takes renderers under coches, including the Wheel
		// nested in Car.
		Func<string, string[]> baked = name => GameObject.Find(name + "(Clone)").GetComponent<MB3_MultiMeshBaker>().BakedObjects.Select(g => g.transform.parent.name + "/" + g.name).ToArray();
		Assert.Equal(new[] { "Human1/Body", "Human2/Body" }, baked("CharactersBaker"));
		Assert.Equal(new[] { "coches/Car", "Car/Wheel" }, baked("CarsBaker"));
		// The shot hits Human2, and two steps later it is destroyed and only Human1's body remains
		// baked.
		Assert.True(gun.Shoot());
		EngineHost.Step(2);
		Assert.False(shot);
		Assert.Equal(new[] { "Human1/Body" }, baked("CharactersBaker"));
	}

	[Fact]
	public void ReskinColoursAndSpritesByNameOrTag()
	{
		ReskinSystem reskin = null;
		Sprite sprite = new Sprite();
		EngineHost.BuildScene(() =>
		{
			reskin = Add<ReskinSystem>("Reskin");
			reskin.ColorChangeObj = new[] { new ColorArr { ObjectName = "Btn", ObjectColor = Color.red }, new ColorArr { ObjectName = "Panel", ObjectColor = Color.green, searchByTag = true } };
			reskin.SpriteChangeObj = new[] { new SpritesArr { ObjectName = "Panel", theTexture = sprite, searchByTag = true } };
			Add<Image>("Btn");
			Obj("Btn");
			Add<Image>("BtnShop");
			Add<Image>("Window").tag = "Panel";
		});
		// Called directly, not through frames. The name rule matches only "Btn" exactly, so
		// BtnShop keeps the default white. The tag rules give the Panel-tagged Window green and
		// the sprite, and the second Btn, which has no Image, causes nothing. The asserts rely on
		// FindObjectsOfType returning Btn, BtnShop, Window.
		reskin.UpdateGameColors();
		reskin.UpdateGameSprites();
		Image[] images = Object.FindObjectsOfType<Image>();
		Assert.Equal(new[] { Color.red, Color.white, Color.green }, images.Select(i => i.color));
		Assert.Equal(new[] { null, null, sprite }, images.Select(i => i.sprite));
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, false, true)]
	[InlineData(RuntimePlatform.Android, true, false)]
	[InlineData(RuntimePlatform.IPhonePlayer, true, true)]
	public void AnItemFollowsItsMirrorOnTheRightPlatforms(RuntimePlatform platform, bool onlyForIOS, bool follows)
	{
		// Android follows only with OnlyForIOS off, and iPhone follows with it on.
		Application.platform = platform;
		EnableIfIAmEnabled mirror = null;
		EngineHost.BuildScene(() =>
		{
			mirror = Add<EnableIfIAmEnabled>("Settings");
			mirror.OtherItem = Obj("RestorePurchases");
			// A follower starts inactive and a non-follower active, so the first assert shows
			// enabling switched it on, and disabling the mirror switches only a follower off.
			mirror.OtherItem.SetActive(!follows);
			mirror.OnlyForIOS = onlyForIOS;
		});
		Assert.True(mirror.OtherItem.activeSelf);
		mirror.gameObject.SetActive(false);
		Assert.Equal(!follows, mirror.OtherItem.activeSelf);
	}

	[Fact]
	public void ButtonsArePressedWhileHeldAndReenabledTogether()
	{
		ButtonPressedState shoot = null;
		GameObject refresh = null;
		Button[] buttons = null;
		EngineHost.BuildScene(() =>
		{
			shoot = Add<ButtonPressedState>("ShootButton");
			Transform weapons = Obj("Weapons").transform;
			var rifles = Add<ButtonsController>("Rifles", Obj("Row1", weapons).transform);
			var pistols = Add<ButtonsController>("Pistols", Obj("Row2", weapons).transform);
			GameObject info = Obj("Info", pistols.transform.parent);
			buttons = new[] { Add<Button>("B1", rifles.transform), Add<Button>("B2", rifles.transform), Add<Button>("B3", pistols.transform), Add<Button>("B4", info.transform) };
			foreach (Button b in buttons)
				b.interactable = false;
			refresh = Obj("Refresh");
			refresh.AddComponent<Button>().onClick.AddListener(rifles.UpdateButtons);
		});
		EngineHost.PressDown(shoot.gameObject);
		Assert.True(shoot.IsPressed());
		EngineHost.Release(shoot.gameObject);
		Assert.False(shoot.IsPressed());
		// One call of UpdateButtons on the rifle row re-enables B1, B2 and B3, the last one under
		// the pistol controller. B4 sits under Info, which has no ButtonsController, and stays
		// off.
		EngineHost.Press(refresh);
		Assert.Equal(new[] { true, true, true, false }, buttons.Select(b => b.interactable));
	}

	[Theory]
	[InlineData("-100", "-100")]
	[InlineData("25000", "25,000")]
	[InlineData("1000000", "1,000,000")]
	public void NumberTextsGetThousandsSeparators(string number, string shown)
	{
		Text coins = null;
		EngineHost.BuildScene(() => coins = Obj("Coins", null, typeof(Text), typeof(TextNumberFormat)).GetComponent<Text>());
		coins.text = number;
		// After three steps thousands get commas, while a three-digit negative stays unchanged.
		EngineHost.Step(3);
		Assert.Equal(shown, coins.text);
	}

	[Fact]
	public void TheSkyboxCameraFollowsItsParentCamera()
	{
		Camera main = null, sky = null;
		GameObject stars = null;
		EngineHost.BuildScene(() =>
		{
			main = Cam(new Vector3(0, 10, 0));
			sky = Add<Camera>("SkyboxCamera", main.transform);
			sky.gameObject.AddComponent<SkyboxChild>();
			sky.transform.localPosition = new Vector3(3, 3, 3);
			stars = Obj("Stars", sky.transform);
		});
		main.fieldOfView = 20;
		// Each step resets the sky camera's local position to zero and copies the parent's field
		// of view. With the parent disabled, the sky camera turns off, its Stars child
		// deactivates, and the field of view is no longer copied, so it stays 20.
		EngineHost.Step();
		Assert.Equal((Vector3.zero, 20f), (sky.transform.localPosition, sky.fieldOfView));
		main.enabled = false;
		main.fieldOfView = 40;
		EngineHost.Step();
		Assert.Equal((false, false, 20f), (sky.enabled, stars.activeSelf, sky.fieldOfView));
	}
}
