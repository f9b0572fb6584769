// Stand-in for the sniper kit's Enemy: the older enemy behaviour, which EnemyAttack switches off when the enemy turns to
// shoot. It holds no behaviour of its own here.
using UnityEngine;

public class Enemy : MonoBehaviour
{
}
