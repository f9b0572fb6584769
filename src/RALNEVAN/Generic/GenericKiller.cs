/*
 * Forwards each collision entry to a protected virtual whose base body is empty; damage and
 * realKillerTransform are not read here.
 */
using UnityEngine;

namespace RALNEVAN.Generic
{
    public class GenericKiller : MonoBehaviour
    {
        public float damage = 100f;

        public Transform realKillerTransform = null;

        public GenericKiller()
        {
        }

        private void OnCollisionEnter(Collision col)
        {
            this.OnCollisionEnterExtended(col);
        }

        protected virtual void OnCollisionEnterExtended(Collision col)
        {
        }
    }
}
