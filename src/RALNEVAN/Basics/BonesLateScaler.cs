/*
 * Sets its object's local scale every LateUpdate, after animation has run, to scaleMultiplier
 * times the local scale captured at Start; for example, 2 with (1,1,1) gives (2,2,2).
 */
using UnityEngine;

namespace RALNEVAN.Basics
{
    public class BonesLateScaler : MonoBehaviour
    {
        public float scaleMultiplier = 1f;

        private Vector3 baseScale = Vector3.one;

        public BonesLateScaler()
        {
        }

        private void Start()
        {
            this.baseScale = base.gameObject.transform.localScale;
        }

        private void LateUpdate()
        {
            base.gameObject.transform.localScale = this.scaleMultiplier * this.baseScale;
        }
    }
}
