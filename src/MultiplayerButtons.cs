/*
 * Runs the end-of-match buttons for an online game. Rematch is a two-sided handshake: each side
 * sets its own flag and tells the other through PlayerObserved, and the side that ends up with
 * both flags restarts the level. Search and Exit write the shared
 * MultiplayerInterface.multiplayerState before leaving the room or disconnecting, and the Photon
 * callbacks here read that state to choose what to do next. SetPlayerObserved must be called
 * before the rematch button is used.
 */
using UnityEngine;

public class MultiplayerButtons : Photon.PunBehaviour
{
    public GameObject ProcessingScreen;
    public PopUp RematchErrorPopup;
    /// <summary>
    /// Set when the local player presses rematch; opponentWantsRematch is set by the RPC from the
    /// other side.
    /// </summary>
    private bool playerWantsRematch = false;
    private bool opponentWantsRematch = false;
    ChangeSceneButtons changeSceneButtons;
    PlayerObserved playerObserved;

    void Start()
    {
        changeSceneButtons = (ChangeSceneButtons)FindObjectOfType(typeof(ChangeSceneButtons));
    }

    public void OnRematchButton()
    {
        // A rematch needs the opponent still in the room. With MaxPlayers 2 and only this player
        // left, PlayerCount is 1, so the error popup is shown instead.
        if (PhotonNetwork.room.PlayerCount != PhotonNetwork.room.MaxPlayers)
        {
            RematchErrorPopup.PopItUp();
            return;
        }

        // MultiplayerInterface.Awake reads the Rematch state to skip matchmaking and show the
        // ready toggles straight away.
        MultiplayerInterface.multiplayerState = MultiplayerInterface.MultiplayerState.Rematch;
        playerObserved.AskForRematchRequest();

        playerWantsRematch = true;
        ProcessingScreen.GetComponentInChildren<UnityEngine.UI.Text>(true).text = "Esperando contrincante...";
        ProcessingScreen.SetActive(true);

        // If the opponent's request already arrived, this click completes the handshake; otherwise
        // RematchRequestRPC completes it later.
        if (opponentWantsRematch)
            Rematch();
    }

    public void OnSearchButton()
    {
        // AlreadyConnected tells OnLeftRoom to restart the level once the room has been left.
        MultiplayerInterface.multiplayerState = MultiplayerInterface.MultiplayerState.AlreadyConnected;
        PhotonNetwork.LeaveRoom();
        ProcessingScreen.GetComponentInChildren<UnityEngine.UI.Text>(true).text = "Procesando...";
        ProcessingScreen.SetActive(true);
    }

    public void OnExitButton()
    {
        // FirstGame makes OnDisconnectedFromPhoton return to the previous map, and it also stops
        // MultiplayerInterface from showing its connection-error panel.
        MultiplayerInterface.multiplayerState = MultiplayerInterface.MultiplayerState.FirstGame;
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
            ProcessingScreen.GetComponentInChildren<UnityEngine.UI.Text>(true).text = "Desconectando...";
            ProcessingScreen.SetActive(true);
        }
        else
        {
            changeSceneButtons.GoToPreviousMap();
        }
    }

    public override void OnLeftRoom()
    {
        // Reacts only to a leave started by the search button.
        if (MultiplayerInterface.multiplayerState == MultiplayerInterface.MultiplayerState.AlreadyConnected)
            changeSceneButtons.GetComponent<InLevelManager>().RestartButton();
    }

    public override void OnDisconnectedFromPhoton()
    {
        if (MultiplayerInterface.multiplayerState == MultiplayerInterface.MultiplayerState.FirstGame)
            changeSceneButtons.GoToPreviousMap();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Only a pending rematch request is cancelled here. The flags and the state are reset so
        // that a later press starts a new handshake.
        if (playerWantsRematch)
        {
            RematchErrorPopup.PopItUp();
            ProcessingScreen.SetActive(false);
            playerWantsRematch = false;
            opponentWantsRematch = false;
            MultiplayerInterface.multiplayerState = MultiplayerInterface.MultiplayerState.Nothing;
        }
    }

    /// <summary>
    /// Reached through PlayerObserved's RematchRequest RPC when the opponent presses rematch.
    /// </summary>
    public void RematchRequestRPC()
    {
        opponentWantsRematch = true;
        if (playerWantsRematch)
            Rematch();
    }

    void Rematch()
    {
        changeSceneButtons.GetComponent<InLevelManager>().RestartButton();
    }

    public void SetPlayerObserved(PlayerObserved script)
    {
        playerObserved = script;
    }
}
