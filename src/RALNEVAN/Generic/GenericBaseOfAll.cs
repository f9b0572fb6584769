/*
 * Holds three boolean flags and no behavior; forceImpostorStoppedIfExists is hidden from the
 * inspector and starts false.
 */
using UnityEngine;

namespace RALNEVAN.Generic
{
    public class GenericBaseOfAll : MonoBehaviour
    {
        [HideInInspector]
        public bool forceImpostorStoppedIfExists = false;

        public bool outofPathVehicle = false;

        public bool makeItRealAllowed = true;

        public GenericBaseOfAll()
        {
        }
    }
}
