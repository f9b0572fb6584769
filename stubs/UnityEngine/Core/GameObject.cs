// Stand-in for Unity's GameObject: a named, tagged holder of components in a transform hierarchy, which can be
// switched on and off (Awake/OnEnable/OnDisable run as in Unity) and found by name or tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal int sceneHandle;
		bool active = true;
		Transform _transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(new Transform());
			Engine.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		// A clone's shell: the same component types as the source, fields copied afterwards by Instantiate.
		internal GameObject(string name, GameObject source, Dictionary<object, object> map)
		{
			this.name = name;
			active = source.active;
			tag = source.tag;
			layer = source.layer;
			map[source] = this;
			foreach (Component c in source.components)
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(copy);
				if (c is Transform st)
					((Transform)copy).SetLocal(st.localPosition, st.localRotation, st.localScale);
				map[c] = copy;
			}
			Engine.Register(this);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t)
			{
				if (_transform != null)
				{
					t.TakeOver(_transform);
					components.Remove(_transform);
				}
				_transform = t;
				components.Insert(0, c);
			}
			else
			{
				components.Add(c);
			}
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when a tag is set that is not
		/// defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			Engine.ChangeActivation(this, () => active = value);
		}

		// --- Components ---

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			// Only the first type named by each RequireComponent is added here, while Unity also
			// adds the second and third (m_Type1, m_Type2).
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
				Engine.Awaken(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		// The object asked is always searched, as Unity documents; its children only while active, unless includeInactive.
		IEnumerable<object> InChildren(Type type, bool includeInactive)
		{
			foreach (Component c in GetComponents(type))
				yield return c;
			foreach (Transform child in _transform.children.ToList())
				if (includeInactive || child.gameObject.activeInHierarchy)
					foreach (object c in child.gameObject.InChildren(type, includeInactive))
						yield return c;
		}

		public T GetComponentInParent<T>()
		{
			// Ancestors are searched here whether active or not, while Unity's
			// GetComponentInParent by default returns components only from active objects.
			for (Transform t = _transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>()
		{
			var found = new List<T>();
			for (Transform t = _transform; t != null; t = t.parent)
				found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		// --- Messages ---

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				received |= Engine.Call(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// --- Find ---

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= 0 && t.parent != null && t.parent.name == path[i]; i--)
					t = t.parent;
				if (i < 0 && (!name.StartsWith("/") || t.parent == null))
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			return Engine.AllGameObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}
	}
}
