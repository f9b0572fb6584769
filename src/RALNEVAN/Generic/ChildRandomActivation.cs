using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Randomly keeps or hides each direct child once, at Awake.
    /// </summary>
    public class ChildRandomActivation : MonoBehaviour
    {
        public float activationProbability = 50;

        public ChildRandomActivation()
        {
        }

        private void Awake()
        {
            foreach (Transform child in base.gameObject.transform)
            {
                // Random.Range with ints returns 0..99, so a child is active when the roll is below
                // activationProbability. A value of 50 activates 50 rolls out of 100.
                child.gameObject.SetActive(Random.Range(0, 100) < this.activationProbability);
            }
        }
    }
}
