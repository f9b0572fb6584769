// Stand-in for the parts of the RALNEVAN asset pack that src/RALNEVAN names but does not hold: the
// first-person controller's sensitivities, the weapon base a GenericEnemyBase is shot by, and the vehicle
// controller BasicFunctions looks for up the hierarchy. Plain holders of what their callers read.
using UnityEngine;

namespace RALNEVAN.Characters.FirstPerson
{
	public class RALNEVANFirstPersonController : MonoBehaviour
	{
		public static float XSENSITIBITY = 1f;
		public static float YSENSITIBITY = 1f;
	}
}

namespace RALNEVAN.Generic
{
	public class GenericWeaponBase : MonoBehaviour
	{
		public bool ExplosionExtraForceAllowed;
	}

	public class GenericVehicleController : MonoBehaviour
	{
	}
}
