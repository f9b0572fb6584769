/*
 * Rotates its object every frame by rotationVector degrees per second in local space, independent
 * of frame rate.
 */
using UnityEngine;

namespace RALNEVAN.LowPolyCharacterPack
{
    public class Rotator : MonoBehaviour
    {
        public Vector3 rotationVector = Vector3.zero;

        public Rotator()
        {
        }

        private void Update()
        {
            base.transform.Rotate(this.rotationVector * Time.deltaTime);
        }
    }
}
