/*
 * Initializes localization, then after half a second starts loading MainScene in the background,
 * holding back its activation for TimeToWait more seconds before letting the scene switch.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;

public class MidevanSpalshSceneLoader : MonoBehaviour { 

     [SerializeField]
     public string MainScene;
     
     public int TimeToWait;

     IEnumerator Start()
     {
          AutoLocalizingText.Inicialize();
          yield return new WaitForSeconds(.5f);
          AsyncOperation ao = SceneManager.LoadSceneAsync(MainScene);
          ao.allowSceneActivation = false;
          yield return new WaitForSeconds(TimeToWait);
          ao.allowSceneActivation = true;
     }
}
