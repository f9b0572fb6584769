/*
 * Spins its object every frame by rotationVector degrees per second, scaled by multipler and by a
 * random factor picked once at Start between 1 and maxRandomFactor.
 */
using UnityEngine;

namespace RALNEVAN.Generic
{
    public class GenericRotator : MonoBehaviour
    {
        private float actualRandomFactor = 1f;

        public float maxRandomFactor = 1.0f;

        public Vector3 rotationVector = Vector3.zero;

        public float multipler = 1.0f;

        public GenericRotator()
        {
        }

        private void Start()
        {
            this.actualRandomFactor = Random.Range(1f, this.maxRandomFactor);
        }

        private void Update()
        {
            // Example: factor 1.5, multipler 2 and rotationVector (0,90,0) turn the object 270
            // degrees per second around its local Y axis.
            base.transform.Rotate(((this.actualRandomFactor * this.multipler) * this.rotationVector) * Time.deltaTime);
        }
    }
}
