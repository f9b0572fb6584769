// Not a Unity name: the handle through which tests and the example play Unity's part. It steps frames with a
// given delta time, sets the input that the next frame sees, presses UI objects, builds a scene's objects
// with Awake waiting until they are all in place, and resets the whole engine between tests.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float DefaultDeltaTime = 1f / 30f;

		// Runs frames: scene loads asked for, time, input, then the scripts' life cycle.
		public static void Step(int frames = 1, float deltaTime = DefaultDeltaTime)
		{
			for (int i = 0; i < frames; i++)
			{
				SceneManagement.SceneManager.Update();
				Time.Advance(deltaTime);
				Input.NextFrame();
				Engine.Frame();
				SceneManagement.SceneManager.Update();
			}
		}

		// Runs frames until the condition holds; false when it still doesn't after maxSeconds of game time.
		public static bool StepUntil(Func<bool> condition, float maxSeconds = 60f)
		{
			for (float t = 0f; t <= maxSeconds; t += DefaultDeltaTime)
			{
				if (condition())
					return true;
				Step(1, DefaultDeltaTime);
			}
			return condition();
		}

		// Objects created inside build get Awake/OnEnable only once build returns, as a loaded scene's do.
		public static void BuildScene(Action build)
		{
			Engine.Build(build);
		}

		public static void SetTouches(params Touch[] touches)
		{
			Input.next.touches = touches;
		}

		public static void PressKey(KeyCode key)
		{
			Input.next.keysDown.Add(key);
		}

		public static void PressButton(string buttonName)
		{
			Input.next.buttonsDown.Add(buttonName);
		}

		// A finger on a UI object: pointer down, pointer up and click on the components that handle them.
		public static void Press(GameObject target)
		{
			PressDown(target);
			Release(target);
		}

		public static void PressDown(GameObject target)
		{
			foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(target))
				h.OnPointerDown(new PointerEventData(EventSystem.current));
		}

		public static void Release(GameObject target)
		{
			foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(target))
				h.OnPointerUp(new PointerEventData(EventSystem.current));
			foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(target))
				h.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		static T[] Handlers<T>(GameObject target)
		{
			if (!target.activeInHierarchy)
				throw new InvalidOperationException(target.name + " is not active: a player can't press it");
			// A CanvasGroup that doesn't block raycasts lets the finger through: nothing under it is hit.
			if (target.GetComponentsInParent<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts))
				return new T[0];
			return target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToArray();
		}

		public static void ApplicationPause(bool paused)
		{
			Engine.Broadcast("OnApplicationPause", paused);
		}

		public static void ApplicationQuit()
		{
			Engine.Broadcast("OnApplicationQuit", null);
		}

		// Everything back to a fresh start: objects, scenes, time, input and the stand-ins' own state.
		public static void Reset()
		{
			Engine.Reset();
			SceneManagement.SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.ResetForHost();
			Application.ResetForHost();
			Random.ResetForHost();
			Heyzap.HeyzapAds.ResetForHost();
			Assets.SimpleAndroidNotifications.NotificationManager.ResetForHost();
			Purchasing.StandInStore.ResetForHost();
			SavedGames.CloudSavedGames.ResetForHost();
			RenderSettings.ResetForHost();
			PhotonNetwork.ResetForHost();
		}
	}
}
