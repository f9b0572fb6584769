/*
 * Component whose only message, Awake, has an empty body, so it does nothing.
 */
using UnityEngine;

namespace RALNEVAN.Basics
{
    public class DisableOnStandAlone : MonoBehaviour
    {
        public DisableOnStandAlone()
        {
        }

        private void Awake()
        {
        }
    }
}
