// Stand-in for Mesh Baker's ShaderTextureProperty: src/DigitalOpus/MB/Core/MB2_Core.cs only names the type.
namespace DigitalOpus.MB.Core
{
	public class ShaderTextureProperty
	{
	}
}
