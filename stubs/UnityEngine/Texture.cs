// Stand-in for the engine: Texture, the base of the image assets. Nothing is uploaded or drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected Texture() { }

		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}
}
