// Stand-in for the Unity engine (UnityEngine): script attributes read by the editor.
using System;

namespace UnityEngine
{
	// Places a component in the Component menu.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		private string m_sAddComponentMenu;

		public AddComponentMenu(string _MenuName) { m_sAddComponentMenu = _MenuName; }

		public string componentMenu { get { return m_sAddComponentMenu; } }
	}

	// Adds a method to the inspector's context menu.
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;

		public ContextMenu(string _ItemName) { menuItem = _ItemName; }
	}

	// Base of attributes that change how a field is drawn in the inspector.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	// Heading shown above a field in the inspector.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string _Header) { header = _Header; }
	}

	// Hides a public field from the inspector.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class HideInInspector : Attribute
	{
	}

	// Makes a private field serialized.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}

	// Components that AddComponent adds along with this one.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type _RequiredComponent) { m_Type0 = _RequiredComponent; }

		public RequireComponent(Type _RequiredComponent, Type _RequiredComponent2)
		{
			m_Type0 = _RequiredComponent;
			m_Type1 = _RequiredComponent2;
		}

		public RequireComponent(Type _RequiredComponent, Type _RequiredComponent2, Type _RequiredComponent3)
		{
			m_Type0 = _RequiredComponent;
			m_Type1 = _RequiredComponent2;
			m_Type2 = _RequiredComponent3;
		}
	}

	// Runs the script's updates in edit mode too.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
