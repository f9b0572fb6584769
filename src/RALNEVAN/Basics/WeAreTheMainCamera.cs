/*
 * Publishes the Camera on its object through a static property: Awake stores it, OnDestroy clears
 * it, and RealCamera falls back to Camera.main while none is stored or the stored one was
 * destroyed. With several instances the last Awake wins.
 */
using UnityEngine;

namespace RALNEVAN.Basics
{
    public class WeAreTheMainCamera : MonoBehaviour
    {
        public WeAreTheMainCamera()
        {
        }

        private void Awake()
        {
            realCamera = base.gameObject.GetComponent<Camera>();
        }

        public static Camera RealCamera
        {
            get
            {
                if (!realCamera)
                {
                    return Camera.main;
                }
                return realCamera;
            }
        }

        private void OnDestroy()
        {
            realCamera = null;
        }

        private static Camera realCamera = null;
    }
}
