/*
 * Component with no fields or behavior beyond its empty constructor.
 */
using UnityEngine;

namespace RALNEVAN.Extra
{
    public class RALNEVANWeaponRigReference : MonoBehaviour
    {
        public RALNEVANWeaponRigReference()
        {
        }
    }
}
