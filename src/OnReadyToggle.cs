using UnityEngine;

/// <summary>
/// Syncs the ready toggles between the two players. Each change of the local toggle is sent to the
/// opponent, and either side starts the match as soon as both toggles are on. On start it asks the
/// opponent for its readiness, in case the opponent set its toggle before this object existed.
/// </summary>
public class OnReadyToggle : Photon.PunBehaviour
{
    UnityEngine.UI.Toggle playerToggle;
    public UnityEngine.UI.Toggle enemyToggle;

    void Awake()
    {
        playerToggle = GetComponent<UnityEngine.UI.Toggle>();
    }

    void Start()
    {
        // The other side replies through OpponentIsReady only if its toggle is already on.
        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            photonView.RPC("IWannaAskIfOpponentIsReadyJustToMakeSureYouKnowMotherFuckerHaHaHaImCrazyOkLetsGo", PhotonTargets.Others);
    }

    public void OnValueChanged()
    {
        photonView.RPC("OpponentIsReady", PhotonTargets.Others, playerToggle.isOn);

        // The opponent may already be ready, in which case this change starts the game.
        if (playerToggle.isOn && enemyToggle.isOn)
            StartGame();
    }

    [PunRPC]
    void OpponentIsReady(bool ready)
    {
        enemyToggle.isOn = ready;

        if (playerToggle.isOn && enemyToggle.isOn)
            StartGame();
    }

    [PunRPC]
    void IWannaAskIfOpponentIsReadyJustToMakeSureYouKnowMotherFuckerHaHaHaImCrazyOkLetsGo()
    {
        if (playerToggle.isOn)
            photonView.RPC("OpponentIsReady", PhotonTargets.Others, true);
    }

    void StartGame()
    {
        // Both clients get here, but MultiplayerInterface.PrepareScene acts only on the master;
        // the other client starts from the master's RPC.
        GameObject.FindGameObjectWithTag("Scripts").GetComponent<MultiplayerInterface>().BothPlayersReady();

        // Clearing both toggles leaves them in the not-ready state for a later rematch.
        playerToggle.isOn = false;
        enemyToggle.isOn = false;
    }
}
