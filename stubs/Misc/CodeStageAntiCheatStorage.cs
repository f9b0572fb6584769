// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.Storage namespace, which
// ShopInterfaceScript.cs only names in a using.
namespace CodeStage.AntiCheat.Storage
{
	// Placeholder: a namespace exists only if it holds a type.
	internal static class NamespacePlaceholder
	{
	}
}
