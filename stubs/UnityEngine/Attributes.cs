// Stand-in for the Unity engine: the attributes the game's scripts carry (editor hints; SerializeField marks saved private fields).
using System;

namespace UnityEngine
{
	/// <summary>Saves (and loads from JSON) a private field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Hides a field in the editor.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Base of the editor's field drawers.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	/// <summary>Editor hint for a colour field.</summary>
	public sealed class ColorUsageAttribute : PropertyAttribute
	{
		/// <summary>Editor hint for a colour field.</summary>
		public ColorUsageAttribute(bool showAlpha, bool hdr)
		{
		}
	}

	/// <summary>Editor space before a field.</summary>
	public sealed class SpaceAttribute : PropertyAttribute
	{
	}

	/// <summary>An editor menu entry for a method.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>An editor menu entry for a method.</summary>
		public ContextMenu(string itemName)
		{
		}
	}

	/// <summary>Components that AddComponent adds first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>First required type.</summary>
		public Type m_Type0;

		/// <summary>Second required type.</summary>
		public Type m_Type1;

		/// <summary>Third required type.</summary>
		public Type m_Type2;

		/// <summary>Requires one component type.</summary>
		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	/// <summary>Runs the script in the editor too.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>The editor's menu path for a component.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>The editor's menu path for a component.</summary>
		public AddComponentMenu(string menuName)
		{
		}
	}

	/// <summary>An error of the engine.</summary>
	public class UnityException : Exception
	{
		/// <summary>An error with the message.</summary>
		public UnityException(string message) : base(message)
		{
		}
	}
}
