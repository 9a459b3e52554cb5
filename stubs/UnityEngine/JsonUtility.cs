// Stand-in for Unity's JsonUtility: fields-only JSON with Unity's rules, handed on to Newtonsoft.Json (headless).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Headless;

namespace UnityEngine
{
	public static class JsonUtility
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			Culture = CultureInfo.InvariantCulture,
		};
		internal static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

		/// <summary>
		/// Unity returns an empty string for null and throws for engine objects other than
		/// MonoBehaviour and ScriptableObject. This stub has neither check, so null gives the text
		/// null.
		/// </summary>
		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj, Settings);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
		}

		// Serialized fields only (Unity's rules), without engine base-class fields or object references.
		sealed class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return Serial.Fields(objectType, false).Where(f => !RefsObjects(f.FieldType)).Cast<MemberInfo>().ToList();
			}

			static bool RefsObjects(Type t)
			{
				return typeof(Object).IsAssignableFrom(t) || (t.IsArray || Serial.IsList(t)) && typeof(Object).IsAssignableFrom(Serial.Element(t));
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				p.Ignored = false;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					c.CreatorParameters.Clear();
					c.OverrideCreator = args => RuntimeHelpers.GetUninitializedObject(objectType);
				}
				return c;
			}
		}
	}
}
