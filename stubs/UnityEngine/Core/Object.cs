// Stand-in for Unity's UnityEngine.Object: the base of everything the engine owns. An object compares equal
// to null once destroyed, Destroy takes effect at the end of the frame, and Instantiate clones a whole
// hierarchy the way Unity does (serialized fields copied, references inside the clone pointed at the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		internal bool destroyed;
		static int nextId = 1;
		int instanceId = nextId++;

		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// The flags are only stored. A root object with DontSave is still destroyed by a
		/// single-mode scene load in this stub, while Unity keeps such objects when a new scene
		/// loads.
		/// </summary>
		public HideFlags hideFlags { get; set; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		// --- Destroy ---

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Engine.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null)
				return;
			go.transform.root.gameObject.sceneHandle = Scene.DontDestroyHandle;
		}

		// --- Find ---

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		// --- Instantiate ---

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, false, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Clone(original, parent, worldPositionStays, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, false, Tuple.Create(position, rotation));
		}

		static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> placement)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// An asset (Material, Sprite, ...): a member-wise copy.
				var copy = (Object)original.MemberwiseClone();
				copy.instanceId = nextId++;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneHierarchy(source, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component c)
					CopyFields(c, (Component)pair.Value, map);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			if (parent != null)
				t.SetParent(parent, worldStays);
			if (placement != null)
			{
				t.position = placement.Item1;
				t.rotation = placement.Item2;
			}
			Engine.Activate(clone);
			return map[original] as Object;
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name, source, map);
			foreach (Transform child in source.transform)
			{
				GameObject childClone = CloneHierarchy(child.gameObject, map);
				childClone.transform.SetParentRaw(clone.transform);
			}
			return clone;
		}

		// Copies a component's fields into its clone: every field of the engine's own components, the serialized
		// fields (public or [SerializeField]) of scripts, as Unity's serializer does.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool script = from is MonoBehaviour && !(from.GetType().Namespace ?? "").StartsWith("UnityEngine");
			for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				if (type == typeof(Behaviour))
				{
					((Behaviour)to).enabledRaw = ((Behaviour)from).enabledRaw;
					continue;
				}
				if (type == typeof(MonoBehaviour) || type == typeof(Transform))
					continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !IsSerialized(f))
						continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
				return value;
			if (map.TryGetValue(value, out object mapped))
				return mapped;
			if (value is Object)
				return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in list)
					copy.Add(CloneValue(item, map));
				return copy;
			}
			// A public or [SerializeField] field holding an instance of a class that is neither
			// [Serializable] nor from UnityEngine makes the clone share that same instance.
			// Unity's serializer skips such a field, so the clone keeps the value its constructor
			// gave it.
			if (!type.IsSerializable && !(type.Namespace ?? "").StartsWith("UnityEngine"))
				return value;
			object clone = RuntimeHelpers.GetUninitializedObject(type);
			map[value] = clone;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized)
						f.SetValue(clone, CloneValue(f.GetValue(value), map));
			return clone;
		}
	}
}
