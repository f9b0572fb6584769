/*
 * Static helpers that walk a Transform hierarchy. One searches upward through parents for a
 * GenericVehicleController, one searches downward depth-first for a transform by name, and one
 * adds a velocity to every non-kinematic Rigidbody under a root. Each call walks the live
 * hierarchy again, with nothing cached.
 */
using UnityEngine;

namespace RALNEVAN.Basics
{
    public class BasicFunctions : MonoBehaviour
    {
        public BasicFunctions()
        {
        }

        public static Generic.GenericVehicleController GetParentGenericVehicleController(Transform t)
        {
            // Starts at t itself, so a controller on t wins over one on any parent; returns null
            // once the root has been passed.
            for (Transform transform = t.transform; transform != null; transform = transform.parent)
            {
                Generic.GenericVehicleController component = transform.gameObject.GetComponent<Generic.GenericVehicleController>();
                if (component)
                {
                    return component;
                }
            }
            return null;
        }

        public static Transform GetTransformInChildsByName(Transform mainTransform, string name)
        {
            // Checks each node before its children, so the result is the first match in
            // depth-first pre-order; null when nothing matches.
            if (mainTransform.gameObject.name == name)
            {
                return mainTransform;
            }
            foreach (Transform transform in mainTransform)
            {
                Transform found = GetTransformInChildsByName(transform, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void AddExtraVelocityToAllChilds(Transform src, Vector3 velocity)
        {
            // Kinematic bodies are skipped, but the recursion still descends into their children,
            // and src itself is included.
            if (src.gameObject.GetComponent<Rigidbody>() && !src.gameObject.GetComponent<Rigidbody>().isKinematic)
            {
                src.gameObject.GetComponent<Rigidbody>().velocity += velocity;
            }
            foreach (Transform transform in src)
            {
                AddExtraVelocityToAllChilds(transform, velocity);
            }
        }
    }
}
