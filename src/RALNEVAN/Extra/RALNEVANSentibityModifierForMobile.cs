/*
 * On Start, copies its two inspector values into static sensitivity fields of
 * RALNEVANFirstPersonController, so they apply to every controller and the last instance to start
 * wins.
 */
using UnityEngine;
using RALNEVAN.Characters.FirstPerson;

namespace RALNEVAN.Extra
{
    [System.Serializable]
    public class RALNEVANSentibityModifierForMobile : MonoBehaviour
    {
        public float XSentibity = 1.0f;

        public float YSentibity = 0.25f;

        public RALNEVANSentibityModifierForMobile()
        {
        }

        private void Start()
        {
            RALNEVANFirstPersonController.XSENSITIBITY = this.XSentibity;
            RALNEVANFirstPersonController.YSENSITIBITY = this.YSentibity;
        }
    }
}
