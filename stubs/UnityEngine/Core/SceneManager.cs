// Stand-in for Unity's SceneManager: scenes by name. Loading one destroys the objects of the loaded scenes
// (except DontDestroyOnLoad ones), makes the new scene active and raises sceneLoaded, where the host builds
// the scene's objects (Awake and OnEnable run once the handler has built them all, fields in place).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal const int DontDestroyHandle = -1;
		internal int handle;

		public string name
		{
			get { return SceneManager.NameOf(handle); }
		}

		public bool IsValid()
		{
			return SceneManager.NameOf(handle) != null;
		}

		public GameObject[] GetRootGameObjects()
		{
			int h = handle;
			return Engine.AllGameObjects().Where(go => go.transform.parent == null && go.sceneHandle == h).ToArray();
		}

		public override bool Equals(object other)
		{
			return other is Scene s && s.handle == handle;
		}

		public override int GetHashCode()
		{
			return handle;
		}
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<int, string>> loaded = new List<KeyValuePair<int, string>>();
		static readonly List<KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>> pending = new List<KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>>();
		static int nextHandle = 1;
		internal static int ActiveHandle;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		static SceneManager()
		{
			Reset();
		}

		internal static void Reset()
		{
			loaded.Clear();
			pending.Clear();
			sceneLoaded = null;
			sceneUnloaded = null;
			ActiveHandle = nextHandle++;
			loaded.Add(new KeyValuePair<int, string>(ActiveHandle, "Untitled"));
		}

		internal static string NameOf(int handle)
		{
			if (handle == Scene.DontDestroyHandle)
				return "DontDestroyOnLoad";
			return loaded.Where(s => s.Key == handle).Select(s => s.Value).FirstOrDefault();
		}

		public static Scene GetActiveScene()
		{
			return new Scene { handle = ActiveHandle };
		}

		public static Scene GetSceneAt(int index)
		{
			return new Scene { handle = loaded[index].Key };
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene { handle = loaded.Where(s => s.Value == name).Select(s => s.Key).FirstOrDefault() };
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.IsValid() || scene.handle == Scene.DontDestroyHandle)
				return false;
			ActiveHandle = scene.handle;
			return true;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		/// <summary>
		/// Any scene name loads here and raises sceneLoaded. Unity logs an error and loads nothing
		/// for a scene that is not in the build settings.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			pending.Add(new KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>(new AsyncOperation(), new KeyValuePair<string, LoadSceneMode>(sceneName, mode)));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			pending.Add(new KeyValuePair<AsyncOperation, KeyValuePair<string, LoadSceneMode>>(op, new KeyValuePair<string, LoadSceneMode>(sceneName, mode)));
			return op;
		}

		// Between frames: a load asked for completes, an async one once it may activate (it holds at 0.9 until then).
		internal static void Update()
		{
			while (pending.Count > 0)
			{
				var next = pending[0];
				AsyncOperation op = next.Key;
				if (!op.allowSceneActivation)
				{
					op.progress = 0.9f;
					return;
				}
				pending.RemoveAt(0);
				Load(next.Value.Key, next.Value.Value);
				op.Complete();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.AllGameObjects())
					if (go.transform.parent == null && go.sceneHandle != Scene.DontDestroyHandle)
						Engine.DestroyNow(go);
				foreach (var old in loaded.ToList())
				{
					loaded.Remove(old);
					sceneUnloaded?.Invoke(new Scene { handle = old.Key });
				}
			}
			var scene = new Scene { handle = nextHandle++ };
			loaded.Add(new KeyValuePair<int, string>(scene.handle, sceneName));
			int previous = ActiveHandle;
			ActiveHandle = scene.handle;
			Engine.Build(() => sceneLoaded?.Invoke(scene, mode));
			if (mode == LoadSceneMode.Additive && NameOf(previous) != null)
				ActiveHandle = previous;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
