// Stand-in for the engine: lights keep their settings and light nothing.
namespace UnityEngine
{
	/// <summary>
	/// Unity's LightType also has Spot and area lights, but this stub has only these two.
	/// </summary>
	public enum LightType { Directional = 1, Point = 2 }
	public enum LightShadows { None, Hard, Soft }
	public enum LightRenderMode { Auto, ForceVertex = 2 }

	public sealed class Light : Behaviour
	{
		[SerializeField] LightType mType = LightType.Point;
		[SerializeField] Color mColor = Color.white;
		[SerializeField] float mIntensity = 1f;
		[SerializeField] float mRange = 10f;
		[SerializeField] LightShadows mShadows = LightShadows.None;
		[SerializeField] float mShadowStrength = 1f;
		[SerializeField] LightRenderMode mRenderMode = LightRenderMode.Auto;

		public LightType type { get => mType; set => mType = value; }
		public Color color { get => mColor; set => mColor = value; }
		public float intensity { get => mIntensity; set => mIntensity = value; }
		public float range { get => mRange; set => mRange = value; }
		public LightShadows shadows { get => mShadows; set => mShadows = value; }
		public float shadowStrength { get => mShadowStrength; set => mShadowStrength = value; }
		public LightRenderMode renderMode { get => mRenderMode; set => mRenderMode = value; }
	}
}
