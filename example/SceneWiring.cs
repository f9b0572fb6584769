using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Unity's part when it loads a scene: the fields a script's inspector holds are filled before Awake. Here a
// scene builder wires what it cares about by hand, and Wire gives every other serialized reference left empty
// what the scene would hold: an object or a component on a child named after the field, a blank asset, the
// scene's own instance of another script, empty arrays and strings (Unity never leaves those null).
public static class SceneWiring
{
	public static T Wire<T>(T script) where T : MonoBehaviour
	{
		for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (Serialized(f) && IsMissing(f.GetValue(script)))
					f.SetValue(script, Make(f.FieldType, f.Name, script.transform));
		return script;
	}

	static bool Serialized(FieldInfo f)
	{
		return !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
	}

	static bool IsMissing(object value)
	{
		return value == null || (value is UnityEngine.Object o && !o);
	}

	static object Make(Type type, string name, Transform parent)
	{
		if (type == typeof(string))
			return "";
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			return Activator.CreateInstance(type);
		if (type == typeof(GameObject))
			return Child(name, parent);
		if (type == typeof(Transform))
			return Child(name, parent).transform;
		if (typeof(Component).IsAssignableFrom(type))
		{
			if (!(type.Namespace ?? "").StartsWith("UnityEngine"))
				return UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
			if (type.IsAbstract)
				return null;
			return Child(name, parent).AddComponent(type);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract)
		{
			ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
			var asset = (UnityEngine.Object)ctor.Invoke(new object[ctor.GetParameters().Length]);
			asset.name = name;
			return asset;
		}
		if (!type.IsValueType && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(type);
		return null;
	}

	static GameObject Child(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	// A new object under parent (or at the root) with the given scripts, their fields wired.
	public static GameObject Object(string name, Transform parent, params Type[] scripts)
	{
		GameObject go = parent == null ? new GameObject(name) : Child(name, parent);
		foreach (Type t in scripts)
			go.AddComponent(t);
		return go;
	}
}
