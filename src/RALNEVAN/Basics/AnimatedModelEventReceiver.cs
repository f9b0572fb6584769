/*
 * Component with five public methods, each taking one float argument and doing nothing, so calls
 * to any of them by name succeed without effect.
 */
using UnityEngine;

namespace RALNEVAN.Basics
{
    public class AnimatedModelEventReceiver : MonoBehaviour
    {
        public AnimatedModelEventReceiver()
        {
        }

        public void ExecuteEvent(float theValue)
        {
        }

        public void ExecuteEventNoUpperTransition(float theValue)
        {
        }

        public void ItemUsed(float theValue)
        {
        }

        public void TurnoffCollider(float theValue)
        {
        }

        public void footStep(float theValue)
        {
        }
    }
}
