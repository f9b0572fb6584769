/*
 * Base for enemies that keeps every live instance in one static list, adding it in Awake and
 * removing it in OnDestroy, and exposes that list through EnemyList. Subclasses hook in through
 * the protected AwakeExtended and GetShootedExtended. GetShooted first remembers the last non-null
 * weapon, which GetExplosionExtraForceAllowed later reads. The remaining virtuals default to not
 * dead and respawnable, with no-op resurrect, kill and target calls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Generic
{
    public class GenericEnemyBase : MonoBehaviour
    {
        /// <summary>
        /// Shared by every subclass; EnemyList returns this same list object, so removals made by
        /// OnDestroy show up for anyone holding it.
        /// </summary>
        private static List<GenericEnemyBase> enemyList = new List<GenericEnemyBase>();

        protected GenericWeaponBase lastGenericWeaponBase = null;

        public float detectionDistance = 50.0f;

        public float damageWhenAttack = 10.0f;

        public float respawnTime = 6.0f;

        public GenericEnemyBase()
        {
        }

        private void Awake()
        {
            GenericEnemyBase.enemyList.Add(this);
            this.AwakeExtended();
        }

        public static List<GenericEnemyBase> EnemyList
        {
            get
            {
                return GenericEnemyBase.enemyList;
            }
        }

        private void OnDestroy()
        {
            GenericEnemyBase.enemyList.Remove(this);
        }

        public void GetShooted(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage, string zone)
        {
            // A null weapon leaves the previous one in place, so the explosion check keeps using
            // the last real shooter.
            if (actualWeapon)
            {
                this.lastGenericWeaponBase = actualWeapon;
            }
            this.GetShootedExtended(actualWeapon, o, p, strikeSpeed, lifeDamage);
        }

        public bool GetExplosionExtraForceAllowed()
        {
            // Logs and returns false until some weapon has hit this enemy.
            if (!this.lastGenericWeaponBase)
            {
                Debug.Log("There is no lastGenericWeaponBase");
                return false;
            }
            return this.lastGenericWeaponBase.ExplosionExtraForceAllowed;
        }

        protected virtual void AwakeExtended()
        {
        }

        public virtual bool GetDead()
        {
            return false;
        }

        protected virtual void GetShootedExtended(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage)
        {
        }

        public virtual bool GetCanBeRespawned()
        {
            return true;
        }

        public virtual void Resurrect(Vector3 position)
        {
        }

        public virtual void Kill(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, bool forceEnemyExplosion)
        {
        }

        public virtual void SetGeneralTarget(bool hasGT, Vector3 target, float t)
        {
        }
    }
}
