/*
 * Component holding a single public isActive flag, true by default, and no behavior.
 */
using UnityEngine;

namespace RALNEVAN.Generic
{
    public class GenericIndicator : MonoBehaviour
    {
        public bool isActive = true;

        public GenericIndicator()
        {
        }
    }
}
