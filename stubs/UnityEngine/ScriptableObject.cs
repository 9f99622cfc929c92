// Stand-in for the Unity engine: ScriptableObject, the base of the game's data assets, and TextAsset.
using System;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A data asset; Resources.Load reads it from its JSON file.
	/// </summary>
	public class ScriptableObject : Object
	{
		/// <summary>A new instance of the type.</summary>
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		/// <summary>A new instance of the type.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = string.Empty;
			return instance;
		}
	}

	/// <summary>
	/// A text file asset.
	/// </summary>
	public class TextAsset : Object
	{
		private readonly string _text;

		/// <summary>An empty text.</summary>
		public TextAsset() : this(string.Empty)
		{
		}

		/// <summary>A text asset holding the text.</summary>
		public TextAsset(string text)
		{
			_text = text;
		}

		/// <summary>The text.</summary>
		public string text
		{
			get { return _text; }
		}

		/// <summary>The text as UTF-8 bytes.</summary>
		public byte[] bytes
		{
			get { return Encoding.UTF8.GetBytes(_text); }
		}
	}
}
