/*
 * Keeps extra rendering parameters for each quality level and serves the set for the active level
 * through a lazily created shared instance. Each level's record takes its defaults from field
 * initializers. The component holds one record per level and registers itself as the shared
 * instance whenever it is constructed.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// 各画質のパラメータを管理するクラス
	/// </summary>
	[Serializable]
	public class ExtraQualityLevelSettings
	{
		/// <summary>
		/// ポイントライトのシャドウオンオフ
		/// </summary>
		public bool PointLightShadows = false;
		
		/// <summary>
		/// 太陽光のソフトシャドウオンオフ
		/// </summary>
		public bool SunSoftShadows = false;

		/// <summary>
		/// レイヤーの描画距離の係数
		/// </summary>
		public float LayerDistanceFactor = 1.0f;
		
		/// <summary>
		/// テレインのピクセルエラー
		/// </summary>
		public float TerrainPixelError = 5.0f;
		
		/// <summary>
		/// シェーダー最大LOD
		/// </summary>
		public int ShaderMaximumLod = 1000;
	}

	/// <summary>
	/// 各クオリティのパラメータを取得するクラス
	/// </summary>
	public class ExtraQualitySettings : MonoBehaviour
	{
		/// <summary>
		/// シングルトン用インスタンス
		/// </summary>
		private static ExtraQualitySettings mInstance;
		
		/// <summary>
		/// 各クオリティのパラメータ
		/// </summary>
		public ExtraQualityLevelSettings[] QualityLevels = new ExtraQualityLevelSettings[Definitions.QualityLevels];

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ExtraQualitySettings()
		{
			// Runs on every construction, so whichever instance was created last becomes the
			// shared one.
			mInstance = this;
		}

		/// <summary>
		/// このクラスのインスタンスを取得する
		/// </summary>
		/// <returns>このクラスのインスタンス</returns>
		public static ExtraQualitySettings getInstance()
		{
			if(mInstance == null)
			{
				// Reached only when no instance exists yet. The per-level records then come from
				// the prefab's serialized data rather than the four empty slots.
				mInstance = Instantiate(ResourceUtil.loadPrefab("Prefabs/Misc/PrefabExtraQualitySettings")).GetComponent<ExtraQualitySettings>();
			}
			return mInstance;
		}

		/// <summary>
		/// 現在のクオリティのクオリティパラメータクラスを取得する。
		/// </summary>
		/// <returns>現在のクオリティレベルのExtraQualityLevelSettingsクラスインスタンス</returns>
		public static ExtraQualityLevelSettings getQualityLevelSettings()
		{
			// Indexes by Unity's active quality level, so level 2 reads QualityLevels[2]. The
			// array needs an entry for every level the project defines.
			return getInstance().QualityLevels[QualitySettings.GetQualityLevel()];
		}
	}
}
