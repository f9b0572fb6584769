/*
 * Coroutine-driven offset that rises linearly from 0 to BobAmount over BobDuration seconds, falls
 * back to 0 over the same time and ends at exactly 0. Callers start DoBobCycle and poll Offset()
 * while it runs.
 */
using UnityEngine;
using System.Collections;

namespace RALNEVAN.Extra
{
    [System.Serializable]
    public class RALNEVANLerpControlled
    {
        public float BobDuration = 0.0f;

        public float BobAmount = 0.0f;

        private float m_Offset = 0f;

        public RALNEVANLerpControlled()
        {
        }

        public float Offset()
        {
            return this.m_Offset;
        }

        public IEnumerator DoBobCycle()
        {
            float t = 0f;
            // Each pass waits for the next fixed update. With BobDuration 0 both loops are
            // skipped, so no division by zero happens and the offset is simply reset. Example:
            // BobAmount 0.1 and duration 0.5 give 0.05 at t 0.25.
            while (t < this.BobDuration)
            {
                this.m_Offset = Mathf.Lerp(0f, this.BobAmount, t / this.BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            t = 0f;
            while (t < this.BobDuration)
            {
                this.m_Offset = Mathf.Lerp(this.BobAmount, 0f, t / this.BobDuration);
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            this.m_Offset = 0f;
        }
    }
}
