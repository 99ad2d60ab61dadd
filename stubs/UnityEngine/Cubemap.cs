// Stand-in for the engine: Cubemap. The game only passes cubemaps around; it never reads their faces.
namespace UnityEngine
{
	public sealed class Cubemap : Texture
	{
		public Cubemap() { }
	}
}
