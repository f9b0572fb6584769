// Stand-in for Unity's inspector and component attributes. They carry no behaviour here except
// SerializeField (read by JsonUtility) and RequireComponent (its type is kept for whoever reads it).
// No limits on where they go (src places some on methods); RequireComponent may repeat.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
