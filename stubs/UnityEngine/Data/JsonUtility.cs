// Stand-in for Unity's JsonUtility and ISerializationCallbackReceiver: Unity's serializer rules
// (public and [SerializeField] fields, nested [Serializable] types, arrays and List<T>, enums as
// numbers; no properties, dictionaries, static, readonly or [NonSerialized] fields), with the
// JSON text itself written and read by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldsResolver(),
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		});

		public static string ToJson(object obj)
		{
			if (obj == null)
			{
				return "";
			}
			StringWriter text = new StringWriter();
			JsonTextWriter writer = new JsonTextWriter(text);
			serializer.Serialize(writer, obj);
			return text.ToString();
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		// The object is made with its constructor (so its field initializers run) and then filled:
		// fields missing from the JSON keep those defaults.
		public static object FromJson(string json, Type type)
		{
			object obj = Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			serializer.Populate(new StringReader(json), objectToOverwrite);
		}

		private class UnityFieldsResolver : DefaultContractResolver
		{
			protected override JsonContract CreateContract(Type objectType)
			{
				JsonContract contract = base.CreateContract(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					contract.OnSerializingCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return contract;
			}

			// Fields only, base class fields first, as Unity writes them.
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				List<Type> chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					chain.Insert(0, t);
				}
				List<JsonProperty> properties = new List<JsonProperty>();
				foreach (Type t in chain)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)) || !IsSerializable(field.FieldType, true))
						{
							continue;
						}
						JsonProperty property = CreateProperty(field, memberSerialization);
						property.Readable = true;
						property.Writable = true;
						// Unity replaces a list on reading; Newtonsoft would append to the existing one.
						if (field.FieldType.IsGenericType)
						{
							property.ObjectCreationHandling = ObjectCreationHandling.Replace;
						}
						properties.Add(property);
					}
				}
				return properties;
			}

			private static bool IsSerializable(Type type, bool allowCollection)
			{
				if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				{
					return true;
				}
				if (type.IsArray)
				{
					return allowCollection && type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), false);
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					return allowCollection && IsSerializable(type.GetGenericArguments()[0], false);
				}
				// A [Serializable] class or struct of the game's own; the framework's types
				// (Dictionary, DateTime...) are not serialized by Unity.
				return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.Assembly != typeof(object).Assembly;
			}
		}
	}
}
