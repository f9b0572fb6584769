// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects namespace, which
// ShopInterfaceScript.cs only names in a using.
namespace UnityStandardAssets.ImageEffects
{
	// Placeholder: a namespace exists only if it holds a type.
	internal static class NamespacePlaceholder
	{
	}
}
