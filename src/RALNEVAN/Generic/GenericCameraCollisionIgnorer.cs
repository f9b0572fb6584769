/*
 * Component with no fields or behavior beyond its empty constructor.
 */
using UnityEngine;

namespace RALNEVAN.Generic
{
    public class GenericCameraCollisionIgnorer : MonoBehaviour
    {
        public GenericCameraCollisionIgnorer()
        {
        }
    }
}
