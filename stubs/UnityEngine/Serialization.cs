// Stand-in for the Unity engine: its serialization rules, used to read assets from JSON and to copy objects in Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unity's serialization: public and [SerializeField] instance fields of plain values, engine objects,
	/// [Serializable] classes, arrays and lists. Reads JSON into objects and copies objects field by field.
	/// </summary>
	internal static class Serialization
	{
		private const int MaxDepth = 10;
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		/// <summary>The fields Unity would save for the type, base classes included.</summary>
		public static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					{
						yield return f;
					}
				}
			}
		}

		/// <summary>The type with the full name (or, failing that, the short name) in any loaded assembly.</summary>
		public static Type FindType(string name)
		{
			lock (_types)
			{
				if (_types.TryGetValue(name, out Type cached))
				{
					return cached;
				}
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				Type found = assemblies.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null)
					?? assemblies.SelectMany(SafeTypes).FirstOrDefault(t => t.Name == name);
				_types[name] = found;
				return found;
			}
		}

		private static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		#region Copy

		/// <summary>Copies the saved fields of source onto target; engine objects found in map are replaced by their copies.</summary>
		public static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo field in Fields(source.GetType()))
			{
				if (TryCopy(field.GetValue(source), field.FieldType, map, depth, out object copy))
				{
					field.SetValue(target, copy);
				}
			}
		}

		private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = value;
			if (value == null)
			{
				// A null value is copied as null when the field's type is a saved kind. Unity's
				// serializer does not keep null for these fields: a null list or array comes back
				// empty, and a null [Serializable] class field comes back as a new instance.
				return IsSerializable(type);
			}
			if (value is Object obj)
			{
				copy = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
				return true;
			}
			Type valueType = value.GetType();
			// Every struct value is copied as it stands, whatever its type. Unity copies a struct
			// field only when the struct is one of its built-in value types or is marked
			// [Serializable].
			if (valueType.IsPrimitive || valueType.IsEnum || value is string || valueType.IsValueType)
			{
				return true;
			}
			if (depth >= MaxDepth)
			{
				return false;
			}
			if (value is Array array)
			{
				Type element = valueType.GetElementType();
				Array result = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					TryCopy(array.GetValue(i), element, map, depth + 1, out object item);
					result.SetValue(item, i);
				}
				copy = result;
				return true;
			}
			if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = valueType.GetGenericArguments()[0];
				IList result = (IList)Activator.CreateInstance(valueType);
				foreach (object item in (IList)value)
				{
					TryCopy(item, element, map, depth + 1, out object itemCopy);
					result.Add(itemCopy);
				}
				copy = result;
				return true;
			}
			if (valueType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(valueType))
			{
				object result = Activator.CreateInstance(valueType, true);
				CopyFields(value, result, map, depth + 1);
				copy = result;
				return true;
			}
			return false;
		}

		private static bool IsSerializable(Type type)
		{
			return type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray
				|| (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				|| (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false));
		}

		#endregion

		#region JSON

		/// <summary>Sets the fields (or else the public properties) of target named in the JSON object.</summary>
		public static void Populate(object target, JsonElement json, Prefab prefab)
		{
			if (json.ValueKind != JsonValueKind.Object)
			{
				return;
			}
			Type type = target.GetType();
			List<FieldInfo> fields = Fields(type).ToList();
			foreach (JsonProperty property in json.EnumerateObject())
			{
				FieldInfo field = fields.FirstOrDefault(f => f.Name == property.Name);
				if (property.Name == "$type")
				{
					continue;
				}
				if (field != null)
				{
					field.SetValue(target, FromJson(property.Value, field.FieldType, prefab));
					continue;
				}
				// Unity's serialization fills only fields and never calls property setters. This
				// stub goes further: a JSON name with no saved field of that name is written
				// through a writable public property of the same name.
				PropertyInfo setter = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
				if (setter != null && setter.CanWrite)
				{
					setter.SetValue(target, FromJson(property.Value, setter.PropertyType, prefab));
				}
				else
				{
					Debug.LogWarning("Resources: " + type.FullName + " has no field " + property.Name);
				}
			}
			FillEmptyCollections(target);
		}

		/// <summary>As Unity's loading does, a saved list or array field that the data leaves out is empty, not null.</summary>
		public static void FillEmptyCollections(object target)
		{
			foreach (FieldInfo field in Fields(target.GetType()))
			{
				if (field.GetValue(target) != null)
				{
					continue;
				}
				if (field.FieldType.IsArray)
				{
					field.SetValue(target, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				}
				else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
				{
					field.SetValue(target, Activator.CreateInstance(field.FieldType));
				}
			}
		}

		/// <summary>The JSON value as the type: numbers, strings, enums (name or number), engine objects (a path in the prefab or a resource path), arrays, lists and classes.</summary>
		public static object FromJson(JsonElement json, Type type, Prefab prefab)
		{
			if (json.ValueKind == JsonValueKind.Null || json.ValueKind == JsonValueKind.Undefined)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			Type nullable = Nullable.GetUnderlyingType(type);
			if (nullable != null)
			{
				type = nullable;
			}
			if (type == typeof(string))
			{
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			}
			if (type == typeof(bool))
			{
				return json.ValueKind == JsonValueKind.True || (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0d);
			}
			if (type.IsEnum)
			{
				return json.ValueKind == JsonValueKind.String
					? Enum.Parse(type, json.GetString(), true)
					: Enum.ToObject(type, json.GetInt64());
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				double number = json.ValueKind == JsonValueKind.String ? double.Parse(json.GetString(), System.Globalization.CultureInfo.InvariantCulture) : json.GetDouble();
				return Convert.ChangeType(number, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return ObjectFromJson(json, type, prefab);
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				List<object> items = json.EnumerateArray().Select(e => FromJson(e, element, prefab)).ToList();
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(items[i], i);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement e in json.EnumerateArray())
				{
					list.Add(FromJson(e, element, prefab));
				}
				return list;
			}
			object instance = Activator.CreateInstance(type, true);
			Populate(instance, json, prefab);
			return instance;
		}

		private static object ObjectFromJson(JsonElement json, Type type, Prefab prefab)
		{
			if (json.ValueKind == JsonValueKind.String)
			{
				string path = json.GetString();
				Object inPrefab = prefab?.Resolve(path, type);
				return inPrefab ?? Resources.Load(path, type);
			}
			if (json.ValueKind == JsonValueKind.Object && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject go = Prefab.Build(json);
				return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			Populate(asset, json, prefab);
			return asset;
		}

		#endregion
	}

	/// <summary>
	/// A prefab built from its JSON description: {"name", "active", "tag", "layer", "components":[{"type", "fields"}], "children":[...]}.
	/// </summary>
	internal sealed class Prefab
	{
		private readonly GameObject _root;

		private Prefab(GameObject root)
		{
			_root = root;
		}

		/// <summary>Builds the GameObject tree (an asset, outside the scene) and sets the components' fields.</summary>
		public static GameObject Build(JsonElement json)
		{
			List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
			GameObject root = BuildObject(json, fields);
			Prefab prefab = new Prefab(root);
			foreach (KeyValuePair<Component, JsonElement> pair in fields)
			{
				Serialization.Populate(pair.Key, pair.Value, prefab);
			}
			foreach (Component component in root.GetComponentsInChildren<Component>(true))
			{
				Serialization.FillEmptyCollections(component);
			}
			return root;
		}

		private static GameObject BuildObject(JsonElement json, List<KeyValuePair<Component, JsonElement>> fields)
		{
			GameObject go = new GameObject(json.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject", true);
			if (json.TryGetProperty("active", out JsonElement active))
			{
				go._activeSelf = active.GetBoolean();
			}
			if (json.TryGetProperty("tag", out JsonElement tag))
			{
				go.tag = tag.GetString();
			}
			if (json.TryGetProperty("layer", out JsonElement layer))
			{
				go.layer = layer.GetInt32();
			}
			if (json.TryGetProperty("components", out JsonElement components))
			{
				foreach (JsonElement entry in components.EnumerateArray())
				{
					string typeName = entry.GetProperty("type").GetString();
					Type type = Serialization.FindType(typeName);
					if (type == null)
					{
						Debug.LogError("Resources: no component type " + typeName);
						continue;
					}
					Component component = type == typeof(Transform) ? go.transform : Scene.CreateComponent(go, type);
					if (entry.TryGetProperty("fields", out JsonElement values))
					{
						fields.Add(new KeyValuePair<Component, JsonElement>(component, values));
					}
				}
			}
			if (json.TryGetProperty("children", out JsonElement children))
			{
				foreach (JsonElement childJson in children.EnumerateArray())
				{
					GameObject child = BuildObject(childJson, fields);
					child.transform._parent = go.transform;
					go.transform._children.Add(child.transform);
				}
			}
			return go;
		}

		/// <summary>The object of the prefab at the path "child/grandchild" ("" is the root), as the type; null when none.</summary>
		public Object Resolve(string path, Type type)
		{
			Transform t = path.Length == 0 ? _root.transform : _root.transform.Find(path);
			if (ReferenceEquals(t, null))
			{
				return null;
			}
			if (type == typeof(GameObject))
			{
				return t.gameObject;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return t.gameObject.GetComponent(type);
			}
			return null;
		}
	}
}
