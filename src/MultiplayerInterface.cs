using UnityEngine;

/// <summary>
/// Drives matchmaking and the start of an online match. Awake either starts joining a random room
/// or, after a rematch, goes straight to the ready toggles; it then resets the static
/// multiplayerState to Nothing. Joining and the opponent's arrival are detected both by Photon
/// callbacks and by polling in Update, and the connected and opponentJoined flags stop either path
/// from running twice. When both players are ready, the master client picks spawn points and sends
/// them to the other client by RPC, and each side then spawns its networked controller and starts
/// the level.
/// </summary>
public class MultiplayerInterface : Photon.MonoBehaviour
{
    public GameObject MultiplayerLocalControllerPrefab;
    public UnityEngine.UI.Text StateInfo;
    public UnityEngine.UI.Toggle PlayerReady;
    public UnityEngine.UI.Toggle EnemyReady;
    GameObject InitialInterface;
    public GameObject ConectionErrorPanel;
    UnityEngine.UI.Text ConectionErrorText;
    public Transform PositionsParent;
    public Transform EnemyBody;
    public UnityEngine.UI.Text textAUX;

    bool connected = false;
    bool opponentJoined = false;
    /// <summary>
    /// Coins that GiveCoinsToWinner adds to Data.Coins for a win.
    /// </summary>
    int WinnerCoins = 600;
    /// <summary>
    /// Static, so it survives a scene reload. MultiplayerButtons sets it before leaving a room or
    /// disconnecting, and Awake consumes it.
    /// </summary>
    public static MultiplayerState multiplayerState = MultiplayerState.FirstGame;

    void Awake()
    {
        InitialInterface = StateInfo.transform.parent.gameObject;
        InitialInterface.SetActive(true);

        ConectionErrorText = ConectionErrorPanel.GetComponentInChildren<UnityEngine.UI.Text>(true);

        PlayerReady.gameObject.SetActive(false);
        EnemyReady.gameObject.SetActive(false);

        // If Photon is not yet connected, no room is joined here; Update picks the room up once
        // PhotonNetwork.inRoom becomes true.
        if (multiplayerState != MultiplayerState.Rematch)
        {
            StateInfo.text = "Conectando al servidor...\n";
            if (PhotonNetwork.connected)
                PhotonNetwork.JoinRandomRoom();
        }

        if (multiplayerState == MultiplayerState.Rematch)
        {
            connected = true;
            opponentJoined = true;
            StateInfo.text = "Pulsa el botón cuando estés listo";
            PlayerReady.gameObject.SetActive(true);
            EnemyReady.gameObject.SetActive(true);
        }

        // Resetting here means a stale Rematch or AlreadyConnected value never affects a later
        // load.
        multiplayerState = MultiplayerState.Nothing;
    }

    void Update()
    {
        // Polling also covers a room join that did not reach the callback; the guards in
        // OnJoinedRoom and OnPhotonPlayerConnected make repeated calls do nothing.
        if (!connected && PhotonNetwork.inRoom)
            OnJoinedRoom();

        if (connected && !opponentJoined && PhotonNetwork.inRoom && PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
            OnPhotonPlayerConnected(PhotonNetwork.masterClient);
    }

    public void BothPlayersReady()
    {
        PrepareScene();
    }

    void StartGame()
    {
        // Spawns the local networked controller, which carries the PlayerObserved sync, for this
        // client.
        PhotonNetwork.Instantiate(MultiplayerLocalControllerPrefab.name, Vector3.zero, Quaternion.identity, 0);
        ((InLevelManager)FindObjectOfType(typeof(InLevelManager))).StartButton();

        InitialInterface.SetActive(false);
    }

    public virtual void OnJoinedRoom()
    {
        if (!connected)
        {
            connected = true;

            StateInfo.text += "¡HECHO!\n";

            StateInfo.text += "\n";
            StateInfo.text += "Buscando contrincante...\n";

            // A player who joins an already full room gets no player-connected callback for the
            // one already inside, so the check is made directly.
            if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
                OnPhotonPlayerConnected(PhotonNetwork.masterClient);
        }
    }

    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (connected && !opponentJoined && PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
        {
            opponentJoined = true;

            StateInfo.text += "¡ENCONTRADO!\n";

            StateInfo.text += "\n";
            StateInfo.text += "Pulsa el botón cuando estés listo";

            // Hides and closes the full room so that matchmaking puts no third player in it.
            PhotonNetwork.room.IsVisible = false;
            PhotonNetwork.room.IsOpen = false;

            PlayerReady.gameObject.SetActive(true);
            EnemyReady.gameObject.SetActive(true);
        }
    }

    public virtual void OnDisconnectedFromPhoton()
    {
        // Skips the message if it is already shown, or if the disconnect was asked for through the
        // exit button (FirstGame).
        if (ConectionErrorPanel.activeSelf) return;

        if (multiplayerState == MultiplayerState.FirstGame) return;

        ConectionErrorText.text = "Error de conexión.\n";
        ConectionErrorPanel.SetActive(true);
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Once the match has ended, a leaving opponent is not reported.
        if (((InLevelManager)FindObjectOfType(typeof(InLevelManager))).CheckEnd()) return;

        ConectionErrorText.text = "Tu contrincante se ha desconectado\nTú ganas.";
        ConectionErrorPanel.SetActive(true);
    }

    void PrepareScene()
    {
        // Only the master client chooses positions; the other client waits for PrepareSceneRPC.
        if (PhotonNetwork.isMasterClient)
        {
            Transform playerBody = GameObject.FindGameObjectWithTag("Player").transform;

            // Selected a path --> Player path
            Transform path = PositionsParent.GetChild(Random.Range(0, PositionsParent.childCount));

            // Select two different position --> Player and Enemy Positions
            Transform playerTransform = path.GetChild(Random.Range(0, path.childCount));
            Transform enemyTransform;
            // Draws again until the two positions differ, so every path needs at least two
            // children or this never ends.
            do
            {
                enemyTransform = path.GetChild(Random.Range(0, path.childCount));
            } while (enemyTransform == playerTransform);

            if (PhotonNetwork.isMasterClient)
            {
                Transform aux = playerTransform;
                playerTransform = enemyTransform;
                enemyTransform = aux;
            }

            playerBody.position = playerTransform.position;
            playerBody.eulerAngles = playerTransform.eulerAngles;

            EnemyBody.position = enemyTransform.position;
            // Only the yaw is kept for the enemy body, so it stays upright.
            EnemyBody.eulerAngles = new Vector3(0, enemyTransform.eulerAngles.y, 0);

            // Sends the master's enemy placement as the receiver's player placement and the
            // reverse, so both clients see the same two spots from opposite sides.
            photonView.RPC("PrepareSceneRPC", PhotonTargets.Others, EnemyBody.position, EnemyBody.eulerAngles, playerBody.position, playerBody.eulerAngles);

            StartGame();
        }
    }

    [PunRPC]
    void PrepareSceneRPC(Vector3 playerPos, Vector3 playerAngles, Vector3 enemyPos, Vector3 enemyAngles)
    {
        Transform playerBody = GameObject.FindGameObjectWithTag("Player").transform;

        playerBody.position = playerPos;
        playerBody.eulerAngles = playerAngles;

        EnemyBody.position = enemyPos;
        EnemyBody.eulerAngles = new Vector3(0, enemyAngles.y, 0);

        StartGame();
    }

    public void GiveCoinsToWinner()
    {
        Data.Coins += WinnerCoins;
    }

    public enum MultiplayerState
    {
        Nothing,
        FirstGame,
        AlreadyConnected,
        Rematch,
    }
}
