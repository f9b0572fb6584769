/*
 * Turns the object's direct children on or off by their distance to the camera, checking at most
 * 20 children per frame in round-robin batches. A full pass over N children therefore takes
 * ceil(N/20) frames. The list is captured once in Awake, so children added later are never
 * checked.
 */
using System.Collections.Generic;
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.Generic
{
    public class ChildActivationOnDistance : MonoBehaviour
    {
        public float workingDistanceForChilds = 400;

        private int jump = 20;

        private int jumpIndex = 0;

        private List<GameObject> childList = new List<GameObject>();

        public ChildActivationOnDistance()
        {
        }

        private void Awake()
        {
            foreach (Transform child in base.gameObject.transform)
            {
                this.childList.Add(child.gameObject);
            }
        }

        private void Update()
        {
            Camera main = Camera.main;
            if (WeAreTheMainCamera.RealCamera)
            {
                main = WeAreTheMainCamera.RealCamera;
            }
            if (!main)
            {
                return;
            }
            // Example with 45 children: successive frames cover indices 0-19, 20-39 and then
            // 40-44, after which jumpIndex wraps to 0.
            int index = this.jumpIndex * this.jump;
            while (index < Mathf.Min((this.jumpIndex + 1) * this.jump, this.childList.Count))
            {
                // A child exactly at workingDistanceForChilds stays active; inactive children are
                // still checked because the list holds their objects directly.
                this.childList[index].SetActive(Vector3.Distance(this.childList[index].transform.position, main.transform.position) <= this.workingDistanceForChilds);
                index++;
            }
            this.jumpIndex++;
            // With no children this resets on every frame, so the loop never runs.
            if ((this.jumpIndex * this.jump) >= this.childList.Count)
            {
                this.jumpIndex = 0;
            }
        }
    }
}
