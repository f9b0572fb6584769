using UnityEngine;

/// <summary>
/// Links the local player to the copy of the opponent shown on this client. It streams the camera
/// rotation and eases the received rotation onto the opponent body, and it turns shots, hits, kills
/// and rematch requests into RPCs that reach the matching handler on the other client. Awake finds
/// the scene objects by tag and registers this script with them, so the objects tagged Human,
/// Player and Scripts must exist when it runs.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class PlayerObserved : Photon.PunBehaviour, IPunObservable
{
    /// <summary>
    /// Rotation interpolation state: onUpdateRot is where the body was when the last packet
    /// arrived, latestCorrectRot is the received target, and fraction is the progress from 0 to 1.
    /// </summary>
    Quaternion latestCorrectRot, onUpdateRot;
    float fraction;
    Transform player, FPSmain;
    Transform enemyBody;
    EnemyAttackMecanim enemyAttack;
    InLevelManager inLevelManager;
    MultiplayerButtons multiplayerButtons;

	void Awake()
    {
        enemyBody = GameObject.FindGameObjectWithTag("Human").transform;
        enemyAttack = enemyBody.GetComponent<EnemyAttackMecanim>();
        enemyBody.GetComponent<DamageManager>().SetMultiplayerScript(this);

        player = GameObject.FindGameObjectWithTag("Player").transform;
        FPSmain = player.transform.Find("FPSmain");
        player.GetComponent<myFPSInputController>().SetMultiplayerScript(this);

        multiplayerButtons = GameObject.FindGameObjectWithTag("Scripts").GetComponent<MultiplayerButtons>();
        multiplayerButtons.SetPlayerObserved(this);
    }

    void Start()
    {
        latestCorrectRot = enemyBody.rotation;
        onUpdateRot = enemyBody.rotation;

        // Tells the other client how much life to give its copy of this player; the saved Health
        // is multiplied by 100.
        photonView.RPC("SetEnemyLife", PhotonTargets.Others, Data.GetCharacterSaveData().Health*100);

        inLevelManager = player.GetComponent<myFPSInputController>().inLevelManager;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // The owner writes the rotation of its FPSmain camera child.
            Quaternion bodyRot = FPSmain.rotation;
            stream.Serialize(ref bodyRot);
        }
        else
        {
            Quaternion bodyRot = Quaternion.identity;
            stream.Serialize(ref bodyRot);

            latestCorrectRot = bodyRot;
            // Each packet restarts the blend from the body's current rotation, so a new target
            // causes no jump.
            onUpdateRot = enemyBody.rotation;
            fraction = 0;
        }
    }

    public void Shoot()
    {
        photonView.RPC("EnemyShoots", PhotonTargets.Others);
    }

    public void ShootInTarget()
    {
        photonView.RPC("EnemyShootsAndHitsYou", PhotonTargets.Others);
    }

    public void KillTheTarget()
    {
        // The killer credits its own coins before telling the victim that it lost.
        multiplayerButtons.GetComponent<MultiplayerInterface>().GiveCoinsToWinner();
        photonView.RPC("EnemyKillYou", PhotonTargets.Others);
    }

    public void AskForRematchRequest()
    {
        photonView.RPC("RematchRequest", PhotonTargets.Others);
    }

    #region PUN RPC

    [PunRPC]
    void EnemyShoots()
    {
        enemyAttack.AttackMultiplayer();
    }

    [PunRPC]
    void EnemyShootsAndHitsYou()
    {
        inLevelManager.ShowBlood();
    }

    [PunRPC]
    void EnemyKillYou()
    {
        inLevelManager.YouLose();
    }

    [PunRPC]
    void SetEnemyLife(int health)
    {
        enemyBody.GetComponent<DamageManager>().hp = health;
    }

    [PunRPC]
    void RematchRequest()
    {
        multiplayerButtons.RematchRequestRPC();
    }

    #endregion

    public void Update()
    {
        // Only the remote copy is interpolated; the owner's rotation comes from its own input.
        if (photonView.isMine) return;

        // Quaternion.Lerp clamps t to 1, so at 9 per second the body reaches the received rotation
        // about 0.11 s after each packet.
        fraction += Time.deltaTime * 9;
        enemyBody.rotation = Quaternion.Lerp(onUpdateRot, latestCorrectRot, fraction);

        // Removes pitch and roll from the streamed camera rotation, so the body only turns about
        // the vertical axis.
        enemyBody.eulerAngles = new Vector3(0, enemyBody.eulerAngles.y, 0);
    }
}
