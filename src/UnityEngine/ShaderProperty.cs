/*
 * Caches the integer IDs that Unity's Shader.PropertyToID returns for shader property names, so
 * material and shader calls can pass an int instead of a string each time. Two names are also kept
 * as strings for calls that take a name.
 */
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// All members are static and set once per run before first use; the IDs hold within one run of
	/// the player but not between runs, so they should not be saved.
	/// </summary>
	public class ShaderProperty
	{
		public static readonly int MainTex = Shader.PropertyToID("_MainTex");
		public static readonly int ScrollTex = Shader.PropertyToID("_ScrollTex");
		/// <summary>
		/// Field names differ from the property strings in several places: NormalTex is _BumpMap,
		/// TintTex is _TintMap and MainColor is _Color, so search by the string when matching a
		/// shader.
		/// </summary>
		public static readonly int NormalTex = Shader.PropertyToID("_BumpMap");
		public static readonly int Cube = Shader.PropertyToID("_Cube");
		public static readonly int ReflectionCube = Shader.PropertyToID("_ReflectionCube");
		public static readonly int OpacityTex = Shader.PropertyToID("_OpacityTex");
		public static readonly int TintTex = Shader.PropertyToID("_TintMap");
		public static readonly int ColorEmissionTex = Shader.PropertyToID("_ColorEmissionTex");
		public static readonly int SunRampTex = Shader.PropertyToID("_SunRampTex");
		public static readonly int MainColor = Shader.PropertyToID("_Color");
		public static readonly int Tint = Shader.PropertyToID("_Tint");
		public static readonly int SkinTint = Shader.PropertyToID("_SkinTint");
		public static readonly int HairTint = Shader.PropertyToID("_HairTint");
		public static readonly int HatTint = Shader.PropertyToID("_HatTint");
		public static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
		public static readonly int PrimaryTint = Shader.PropertyToID("_PrimaryTint");
		public static readonly int SecondaryTint = Shader.PropertyToID("_SecondaryTint");
		public static readonly int TintR = Shader.PropertyToID("_TintR");
		public static readonly int TintG = Shader.PropertyToID("_TintG");
		public static readonly int TintB = Shader.PropertyToID("_TintB");
		public static readonly int CameraPos = Shader.PropertyToID("_CameraPos");
		public static readonly int Progress = Shader.PropertyToID("_Progress");
		public static readonly int AmbientLight = Shader.PropertyToID("_AmbientLight");
		public static readonly int SunPos = Shader.PropertyToID("_SunPos");
		public static readonly int HeightTile = Shader.PropertyToID("_HeightTile");
		public static readonly int CloudTile = Shader.PropertyToID("_CloudTile");
		public static readonly int OutlineWidth = Shader.PropertyToID("_OutlineWidth");
		/// <summary>
		/// Each string must match the shader's property name exactly, including case, or the lookup
		/// yields an ID that no shader property uses.
		/// </summary>
		public static readonly int Plugged = Shader.PropertyToID("_Plugged");
		public static readonly int FullColor = Shader.PropertyToID("_FullColor");
		public static readonly int EmptyColor = Shader.PropertyToID("_EmptyColor");
		public static readonly int FillRatio = Shader.PropertyToID("_FillRatio");
		public static readonly int SunVector = Shader.PropertyToID("_SunVector");
		public static readonly int SunLightColor = Shader.PropertyToID("_SunLightColor");
		public static readonly int AmbientLightColor = Shader.PropertyToID("_AmbientLightColor");
		public static readonly int Scale = Shader.PropertyToID("_Scale");
		public static readonly int YOffset = Shader.PropertyToID("_YOffset");
		public static readonly int BloomFactor = Shader.PropertyToID("_BloomFactor");
		public static readonly int SkyColor = Shader.PropertyToID("_SkyColor");
		public static readonly int HorizonColor = Shader.PropertyToID("_HorizonColor");
		public static readonly int GradientFactor = Shader.PropertyToID("_GradientFactor");
		public static readonly int ShineFactor = Shader.PropertyToID("_ShineFactor");
		public static readonly int ScatteringIntensity = Shader.PropertyToID("_ScatteringIntensity");
		public static readonly int ScatteringHeightFalloff = Shader.PropertyToID("_ScatteringHeightFalloff");


		/// <summary>
		/// Holds the same names as NormalTex and OpacityTex in string form, so renaming a property
		/// in a shader means changing both the ID field and this string.
		/// </summary>
		public static readonly string NormalTexName = "_BumpMap";
		public static readonly string OpacityTexName = "_OpacityTex";
	}
}
