// Stand-in for the Flurry SDK's MonoSingleton<T>: a MonoBehaviour singleton whose Instance finds the
// scene's one or creates a GameObject holding it (kept across scene loads).
using UnityEngine;

namespace Analytics
{
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
