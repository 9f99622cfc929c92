// Stand-in for the Unity engine: Resources, reading the game's assets from Resources/<path>.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets from Resources/&lt;path&gt;.json in the program's folder: a prefab (GameObject, or a component of it) from its
	/// description, any other type by its fields. Art with no file (textures, materials, meshes, sounds...) loads as a blank object.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		/// <summary>The asset at the path (type from the file: a prefab, or the class named like the file).</summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>The asset at the path, of the type.</summary>
		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>The asset at the path, of the type; null when there is none.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (_loaded.TryGetValue(key, out Object cached) && cached)
			{
				return cached;
			}
			Object asset = Read(path, systemTypeInstance);
			if (asset != null)
			{
				if (string.IsNullOrEmpty(asset.name))
				{
					asset.name = Path.GetFileName(path);
				}
				_loaded[key] = asset;
			}
			return asset;
		}

		private static Object Read(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
			{
				return Placeholder(path, type);
			}
			string text = File.ReadAllText(file);
			if (type == typeof(TextAsset))
			{
				return new TextAsset(text);
			}
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				JsonElement json = document.RootElement;
				bool isPrefab = json.ValueKind == JsonValueKind.Object && (json.TryGetProperty("components", out _) || json.TryGetProperty("children", out _));
				if (type == typeof(Object))
				{
					// An asset whose file name is not its type names the type in "$type".
					JsonElement typeName;
					string assetType = json.ValueKind == JsonValueKind.Object && json.TryGetProperty("$type", out typeName) ? typeName.GetString() : Path.GetFileName(path);
					type = isPrefab ? typeof(GameObject) : Serialization.FindType(assetType);
					if (type == null)
					{
						Debug.LogError("Resources.Load: no type for " + path);
						return null;
					}
				}
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					GameObject go = Prefab.Build(json);
					return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
				}
				return (Object)Serialization.FromJson(json, type, null);
			}
		}

		private static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(GameObject))
			{
				return new GameObject(name, true);
			}
			if (typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true);
				return type == typeof(Transform) ? go.transform : Scene.CreateComponent(go, type);
			}
			bool art = typeof(Texture).IsAssignableFrom(type) || type == typeof(Material) || type == typeof(Mesh) || type == typeof(AudioClip)
				|| type == typeof(Shader) || type == typeof(Font);
			if (art)
			{
				Object blank = (Object)Activator.CreateInstance(type, true);
				blank.name = name;
				return blank;
			}
			return null;
		}

		/// <summary>Does nothing (nothing to free).</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		/// <summary>An operation that is already done (nothing to free).</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.Finish();
			return operation;
		}

		/// <summary>The objects of the type in the scene (inactive too) and among the loaded assets.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			IEnumerable<Object> inScene = Scene.Objects().SelectMany(go => go._components.Cast<Object>().Prepend(go));
			return inScene.Concat(_loaded.Values).OfType<T>().Where(o => o).Distinct().ToArray();
		}

		/// <summary>Forgets the loaded assets.</summary>
		internal static void Reset()
		{
			_loaded.Clear();
		}
	}
}
