/*
 * Draws a 100 by 50 pixel progress bar at the screen's top-left while an async level load exists.
 * LoadALevel starts the load and stores the operation; until it does, OnGUI draws nothing.
 */
using System.Collections;
using UnityEngine;

namespace RALNEVAN.Generic
{
    public class GenericLoadingBar : MonoBehaviour
    {
        public Texture2D emptyProgressBar;

        public Texture2D fullProgressBar;

        private AsyncOperation async = null;

        public GenericLoadingBar()
        {
        }

        private IEnumerator LoadALevel(string levelName)
        {
            this.async = Application.LoadLevelAsync(levelName);
            yield return this.async;
        }

        private void OnGUI()
        {
            if (null != this.async)
            {
                GUI.DrawTexture(new Rect(0f, 0f, 100f, 50f), this.emptyProgressBar);
                // progress runs from 0 to 1, so the filled width grows from 0 to 100 pixels over
                // the empty texture.
                GUI.DrawTexture(new Rect(0f, 0f, 100f * this.async.progress, 50f), this.fullProgressBar);
            }
        }
    }
}
