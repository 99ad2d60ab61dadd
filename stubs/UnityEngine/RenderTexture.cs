// Stand-in for the engine: RenderTexture, a render target. Nothing renders into it: it holds what a
// cleared target holds, transparent black (see Texture2D.ReadPixels).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool generateMips { get; set; }

		// Lets go of the target's memory; the stand-in holds none.
		public void Release()
		{
		}

		// The target that ReadPixels reads from; null is the screen.
		public static RenderTexture active { get; set; }
	}
}
