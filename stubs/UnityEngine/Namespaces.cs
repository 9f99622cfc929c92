// Stand-in for the Unity engine: the namespaces UnityEngine.UI and UnityEngine.iOS, imported by src but with no type used.
namespace UnityEngine.UI
{
	/// <summary>Keeps the namespace UnityEngine.UI in the assembly (src imports it, uses none of its types).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.iOS
{
	/// <summary>Keeps the namespace UnityEngine.iOS in the assembly (src imports it, uses none of its types).</summary>
	internal static class NamespaceMarker
	{
	}
}
