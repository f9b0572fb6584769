/*
 * Tracks contact with one flag: any collision entering sets it true and any exit sets it false,
 * even while other contacts remain.
 */
using UnityEngine;

namespace RALNEVAN.Basics
{
    public class IsGroundedDetector : MonoBehaviour
    {
        public bool IsOnGrounded = true;

        public IsGroundedDetector()
        {
        }

        private void OnCollisionEnter(Collision collision)
        {
            this.IsOnGrounded = true;
        }

        private void OnCollisionExit(Collision collision)
        {
            this.IsOnGrounded = false;
        }
    }
}
