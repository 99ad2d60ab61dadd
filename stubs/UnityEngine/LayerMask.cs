// Stand-in for the engine: LayerMask. Only the engine's built-in layers have names; the ones a
// project names in its settings are unnamed here, and an unnamed layer's name is empty, as in the engine.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] sBuiltinNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < sBuiltinNames.Length ? sBuiltinNames[layer] : "";
		}
	}
}
