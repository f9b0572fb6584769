/*
 * Drives the one-against-one level through PhotonNetwork's host-side helpers, which connect, add
 * or remove an opponent and deliver its RPCs and streams, together with EngineHost's frame steps
 * and button presses, then asserts on UI objects, room state and the log of RPCs the local side
 * sent. The helpers build on each other: StartMatch steps, adds the opponent and calls Ready, and
 * Lose adds a kill on top of StartMatch. Whether the opponent is added before or after the first
 * step decides which side is master client, and that decides who sends the spawn spots.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The one-against-one level: the local player against an opponent the Photon stand-in brings in.
public class MultiplayerTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test connects and loads the level again.
	/// The name check keeps Build from running on other scenes, such as MapWorlds after Exit. It
	/// runs again whenever the level itself is reloaded.
	/// </summary>
	public MultiplayerTests()
	{
		// Connected before the level loads (nothing in the game connects).
		PhotonNetwork.ConnectForHost();
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == MultiplayerScene.Name) MultiplayerScene.Build(); };
		SceneManager.LoadScene(MultiplayerScene.Name);
	}

	/// <summary>
	/// Searches every root's descendants, inactive ones included, so hidden panels like FailPanel
	/// are found. The parent name tells apart objects that share a name, such as the Rematch button
	/// under FailPanel. First throws if nothing matches.
	/// </summary>
	static GameObject Obj(string name, string parent = null)
	{
		return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
			.First(g => g.name == name && (parent == null || g.transform.parent.name == parent));
	}

	/// <summary>
	/// These are looked up on each access rather than cached, so they follow the new scene objects
	/// after a rematch reloads the level.
	/// </summary>
	static MultiplayerInterface Level { get { return Object.FindObjectOfType<MultiplayerInterface>(); } }
	static PhotonView ObservedView { get { return Object.FindObjectOfType<PlayerObserved>().photonView; } }
	static GameObject Opponent { get { return GameObject.FindGameObjectWithTag("Human"); } }

	/// <summary>
	/// Gives one entry per sent RPC with its arguments joined by commas, so Length counts the sends
	/// and SetEnemyLife(200) reads "200".
	/// </summary>
	static string[] Sent(string method)
	{
		return PhotonNetwork.SentRpcs.Where(r => r.methodName == method).Select(r => string.Join(",", r.args)).ToArray();
	}

	/// <summary>
	/// Flips the order of the two ready signals. The opponent's OpponentIsReady arrives on the
	/// PlayerReady toggle's own PhotonView, and the closing step lets the level react to both.
	/// </summary>
	static void Ready(bool opponentFirst)
	{
		PhotonView toggleView = Level.PlayerReady.GetComponent<PhotonView>();
		if (opponentFirst)
			PhotonNetwork.DeliverRpcForHost(toggleView, "OpponentIsReady", true);
		EngineHost.Press(Level.PlayerReady.gameObject);
		if (!opponentFirst)
			PhotonNetwork.DeliverRpcForHost(toggleView, "OpponentIsReady", true);
		EngineHost.Step();
	}

	static void StartMatch()
	{
		// Stepping before the opponent joins leaves the local side as the room's master client, so
		// it sends PrepareSceneRPC once both are ready.
		EngineHost.Step();
		PhotonNetwork.AddOpponentForHost();
		EngineHost.Step();
		Ready(false);
	}

	static void Lose()
	{
		StartMatch();
		// The kill arrives on the observed player's view, and two steps pass before tests look for
		// the FailPanel buttons.
		PhotonNetwork.DeliverRpcForHost(ObservedView, "EnemyKillYou");
		EngineHost.Step(2);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void JoinsARandomRoomAndWaitsForAnOpponent(bool opponentWaiting)
	{
		// With the opponent added before the first frame, the local side joins its room and is not
		// master. Otherwise the local side creates the room, becomes master, and waits with the
		// ready toggle hidden.
		if (opponentWaiting)
			PhotonNetwork.AddOpponentForHost();
		EngineHost.Step();
		if (!opponentWaiting)
		{
			Assert.EndsWith("Buscando contrincante...\n", Level.StateInfo.text);
			Assert.False(Level.PlayerReady.gameObject.activeSelf);
			PhotonNetwork.AddOpponentForHost();
			EngineHost.Step();
		}

		Assert.EndsWith("¡ENCONTRADO!\n\nPulsa el botón cuando estés listo", Level.StateInfo.text);
		Assert.True(Level.PlayerReady.gameObject.activeSelf && Level.EnemyReady.gameObject.activeSelf);
		Assert.Equal(!opponentWaiting, PhotonNetwork.isMasterClient);
		// The full room is closed: no third player joins.
		Assert.False(PhotonNetwork.room.IsOpen || PhotonNetwork.room.IsVisible);
		Assert.False(PhotonNetwork.AddOpponentForHost());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BothReadyTheMasterSendsTheSpawnSpotsAndTheMatchStarts(bool opponentFirst)
	{
		// The local side is master here. After both are ready the two spawns are 100 apart. In the
		// sent spots, index 0 holds our opponent's position and index 2 our player's, and the
		// enemy life sent is 200.
		EngineHost.Step();
		PhotonNetwork.AddOpponentForHost();
		EngineHost.Step();
		Ready(opponentFirst);

		Transform player = GameObject.FindGameObjectWithTag("Player").transform;
		Assert.Equal(100f, Vector3.Distance(player.position, Opponent.transform.position), 3);
		// The other side gets the spots the other way round: its player stands where our opponent does.
		object[] spots = PhotonNetwork.SentRpcs.Single(r => r.methodName == "PrepareSceneRPC").args;
		Assert.Equal(new object[] { Opponent.transform.position, player.position }, new[] { spots[0], spots[2] });
		Assert.False(Obj("InitialInterface").activeSelf);
		Assert.False(Object.FindObjectOfType<InLevelManager>().IsPaused());
		Assert.Equal(new[] { "200" }, Sent("SetEnemyLife"));
		Assert.False(Level.PlayerReady.isOn || Level.EnemyReady.isOn);
	}

	[Fact]
	public void TheOtherPlayerTakesTheSpotsTheMasterSends()
	{
		// The opponent is added before the first step, so the local side is not master: it sends
		// no spots and stays paused until the master's PrepareSceneRPC arrives.
		PhotonNetwork.AddOpponentForHost();
		EngineHost.Step();
		Ready(false);
		Assert.True(Object.FindObjectOfType<InLevelManager>().IsPaused());
		Assert.Empty(Sent("PrepareSceneRPC"));

		// The first Vector3 places the local player and the third places the opponent, as the
		// asserts below check: (0,0,100) and zero.
		PhotonNetwork.DeliverRpcForHost(Level.photonView, "PrepareSceneRPC", new Vector3(0, 0, 100), new Vector3(0, 180, 0), Vector3.zero, Vector3.zero);
		EngineHost.Step();
		Assert.Equal(new Vector3(0, 0, 100), GameObject.FindGameObjectWithTag("Player").transform.position);
		Assert.Equal(Vector3.zero, Opponent.transform.position);
		Assert.False(Object.FindObjectOfType<InLevelManager>().IsPaused());
	}

	[Fact]
	public void ShotsAndHitsTravelAsRpcsAndTheWinnerGets600Coins()
	{
		// Each press of ShootButton sends EnemyShoots, and the 31 steps let each shot finish
		// before the next one. The first two hits send EnemyShootsAndHitsYou and the third sends
		// EnemyKillYou.
		StartMatch();
		// The opponent's character has 3 health: 300 life, three body shots of the sniper rifle.
		PhotonNetwork.DeliverRpcForHost(ObservedView, "SetEnemyLife", 300);
		for (int shot = 1; shot <= 3; shot++)
		{
			EngineHost.Press(Obj("ShootButton"));
			EngineHost.Step(31);
			Assert.Equal(shot, Sent("EnemyShoots").Length);
		}

		Assert.Equal(2, Sent("EnemyShootsAndHitsYou").Length);
		Assert.Single(Sent("EnemyKillYou"));
		Assert.True(Obj("VictoryPanel").activeSelf);
		Restart();
		Assert.Equal(600, Data.Coins);
	}

	[Fact]
	public void TheOpponentsAimShotsAndKillReachThePlayer()
	{
		StartMatch();
		// Spawns the opponent's PlayerObserved so its view can stream rotation and receive the
		// RPCs below.
		PhotonView opponentView = PhotonNetwork.InstantiateForOpponentHost("PlayerObserved", Vector3.zero, Quaternion.identity).GetComponent<PhotonView>();
		EngineHost.Step();
		// The streamed rotation has pitch 10 and yaw 90. After five steps the opponent model takes
		// only the yaw, and its pitch reads 0.
		PhotonNetwork.DeliverStreamForHost(opponentView.GetComponent<PlayerObserved>(), Quaternion.Euler(10, 90, 0));
		EngineHost.Step(5);
		Assert.Equal(90f, Opponent.transform.eulerAngles.y, 3);
		Assert.Equal(0f, Opponent.transform.eulerAngles.x, 3);

		// Each RPC has a visible effect: the shot plays the opponent's AudioSource, the hit sets
		// the Blood image alpha to 1, and the kill shows FailPanel with no coins awarded.
		PhotonNetwork.DeliverRpcForHost(opponentView, "EnemyShoots");
		Assert.True(Opponent.GetComponent<AudioSource>().isPlaying);
		PhotonNetwork.DeliverRpcForHost(opponentView, "EnemyShootsAndHitsYou");
		Assert.Equal(1f, Obj("Blood").GetComponent<Image>().color.a);
		PhotonNetwork.DeliverRpcForHost(opponentView, "EnemyKillYou");
		EngineHost.Step();
		Assert.True(Obj("FailPanel").activeSelf);
		Assert.Equal(0, Data.Coins);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RematchReloadsTheLevelReadyToPlayInTheSameRoom(bool opponentAsksFirst)
	{
		// The local RematchRequest is sent exactly once in both orders. When the local side asks
		// first, the processing screen waits for the opponent's request.
		Lose();
		if (opponentAsksFirst)
			PhotonNetwork.DeliverRpcForHost(ObservedView, "RematchRequest");
		EngineHost.Press(Obj("Rematch", "FailPanel"));
		Assert.Single(Sent("RematchRequest"));
		if (!opponentAsksFirst)
		{
			Assert.Equal("Esperando contrincante...", Obj("ProcessingScreen").GetComponentInChildren<Text>().text);
			PhotonNetwork.DeliverRpcForHost(ObservedView, "RematchRequest");
		}
		EngineHost.Step(2);

		// The reloaded level shows only the ready prompt and keeps both players in the room.
		// Clearing the log makes the PrepareSceneRPC count cover only the new match.
		Assert.Equal("Pulsa el botón cuando estés listo", Level.StateInfo.text);
		Assert.True(Level.PlayerReady.gameObject.activeSelf && !Obj("FailPanel").activeSelf);
		Assert.Equal(2, PhotonNetwork.room.PlayerCount);
		PhotonNetwork.SentRpcs.Clear();
		Ready(false);
		Assert.Single(Sent("PrepareSceneRPC"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RematchWithoutTheOpponentShowsTheRematchError(bool askedBeforeItLeft)
	{
		// Whichever way the opponent leaves, the error popup replaces the processing screen and
		// the state returns to Nothing. A request is sent only if Rematch was pressed before the
		// opponent left.
		Lose();
		if (askedBeforeItLeft)
			EngineHost.Press(Obj("Rematch", "FailPanel"));
		PhotonNetwork.RemoveOpponentForHost();
		if (!askedBeforeItLeft)
			EngineHost.Press(Obj("Rematch", "FailPanel"));
		EngineHost.Step();

		Assert.True(Obj("RematchErrorPopup").activeSelf);
		Assert.False(Obj("ProcessingScreen").activeSelf);
		Assert.Equal(askedBeforeItLeft ? 1 : 0, Sent("RematchRequest").Length);
		Assert.Equal(MultiplayerInterface.MultiplayerState.Nothing, MultiplayerInterface.multiplayerState);
	}

	[Fact]
	public void SearchAgainLeavesTheRoomAndWaitsForANewOpponent()
	{
		Lose();
		// Search leaves the room and joins another one alone, so the level goes back to the
		// searching text with the toggle hidden.
		EngineHost.Press(Obj("Search", "FailPanel"));
		EngineHost.Step(2);

		Assert.EndsWith("Buscando contrincante...\n", Level.StateInfo.text);
		Assert.False(Level.PlayerReady.gameObject.activeSelf);
		Assert.Equal(1, PhotonNetwork.room.PlayerCount);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ExitDisconnectsAndGoesBackToTheMap(bool connectionDroppedFirst)
	{
		Lose();
		// A dropped connection shows ConectionErrorPanel, so its Exit button is pressed instead of
		// the one under FailPanel. Both paths end disconnected in MapWorlds.
		if (connectionDroppedFirst)
			PhotonNetwork.Disconnect();
		EngineHost.Press(Obj("Exit", connectionDroppedFirst ? "ConectionErrorPanel" : "FailPanel"));
		EngineHost.Step(2);

		Assert.False(PhotonNetwork.connected);
		Assert.Equal("MapWorlds", SceneManager.GetActiveScene().name);
	}

	[Theory]
	[InlineData("opponent leaves", "Tu contrincante se ha desconectado\nTú ganas.")]
	[InlineData("opponent leaves after the end", null)]
	[InlineData("connection drops", "Error de conexión.\n")]
	[InlineData("connection drops while searching", "Error de conexión.\n")]
	public void DisconnectsShowTheConnectionErrorPanel(string what, string shown)
	{
		// The end of the case name picks the setup: searching only steps once, with no opponent,
		// "the end" plays Lose, and the others start a match. The start of the name picks whether
		// the opponent leaves or the connection drops.
		if (what.EndsWith("searching"))
			EngineHost.Step();
		else if (what.EndsWith("the end"))
			Lose();
		else
			StartMatch();
		if (what.StartsWith("opponent"))
			PhotonNetwork.RemoveOpponentForHost();
		else
			PhotonNetwork.Disconnect();
		// The step must log no errors. An opponent leaving after the match has ended leaves the
		// panel hidden, which is why shown is null there.
		Assert.Equal("", Errors(() => EngineHost.Step()));

		GameObject panel = Obj("ConectionErrorPanel");
		Assert.Equal(shown != null, panel.activeSelf);
		if (shown != null)
			Assert.Equal(shown, panel.GetComponentInChildren<Text>().text);
	}
}
