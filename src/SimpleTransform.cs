/*
 * Holds a position and rotation apart from any scene object, so a camera pose can be captured from
 * a Transform, blended, re-aimed and written back. The Transform constructor captures the pose and
 * interpolate overwrites it with a blend of two others. focusOn recomputes it in place starting
 * from the current position, and apply pushes it onto a Transform.
 */
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// 位置と向きを保存するために使用されるクラス
	/// </summary>
	public class SimpleTransform
	{
		/// <summary>
		/// 現在の位置
		/// </summary>
		private Vector3 mPosition;
		/// <summary>
		/// 現在の方向
		/// </summary>
		private Quaternion mOrientation;

		/// <summary>
		/// コンストラクタ
		/// 位置と向きは初期化されていない点に注意
		/// </summary>
		public SimpleTransform()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="position">初期位置</param>
		/// <param name="orientation">初期向き</param>
		public SimpleTransform(Vector3 position, Quaternion orientation)
		{
			mPosition = position;
			mOrientation = orientation;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="transform">位置と向きを取得するもとになるトランスフォーム</param>
		public SimpleTransform(Transform transform)
		{
			// Reads world-space position and rotation rather than local ones, so apply later
			// restores the same world pose.
			mPosition = transform.position;
			mOrientation = transform.rotation;
		}

		/// <summary>
		/// 位置情報を取得します
		/// </summary>
		/// <returns>位置情報</returns>
		public Vector3 getPosition()
		{
			return mPosition;
		}

		/// <summary>
		/// 向きの情報を取得します
		/// </summary>
		/// <returns>向き情報</returns>
		public Quaternion getRotation()
		{
			return mOrientation;
		}

		/// <summary>
		/// 2つのシンプルトランスフォームの間を補完します。  
		/// 位置は線形補完、向きは球状線形補完されます。
		/// </summary>
		/// <param name="from">変化前のオブジェクトの位置、向き</param>
		/// <param name="to">変化後のオブジェクトの位置、向き</param>
		/// <param name="t">0から1.変化後の位置、向きが採用される度合い</param>
		public void interpolate(SimpleTransform from, SimpleTransform to, float t)
		{
			// Unity's Lerp and Slerp clamp t to 0..1, so t = 1.5 yields exactly the to pose.
			mPosition = Vector3.Lerp(from.mPosition, to.mPosition, t);
			mOrientation = Quaternion.Slerp(from.mOrientation, to.mOrientation, t);
		}

		/// <summary>
		/// このトランスフォームの情報をトランスフォームに適用する
		/// </summary>
		/// <param name="transform">SimpleTransformの情報を適用するトランスフォーム</param>
		public void apply(Transform transform)
		{
			transform.position = mPosition;
			transform.rotation = mOrientation;
		}

		/// <summary>
		/// 注視点を斜め上から見るように位置と向きを設定する
		/// </summary>
		/// <param name="position">注視点</param>
		/// <param name="distance">注視点からトランスフォームのポジションがどの程度離れているか</param>
		public void focusOn(Vector3 position, float distance)
		{
			// Horizontal direction from the current position toward the target, with y zeroed so
			// the pull-back stays level. If the camera is straight above the target this vector is
			// zero, and the camera is then placed directly above the target.
			Vector3 dir = (new Vector3(position.x - mPosition.x, 0.0f, position.z - mPosition.z)).normalized;
			mPosition = position - dir * distance;
			// Worked example: with the target at (0,0,0), the camera at (10,5,0) and distance 4,
			// dir is (-1,0,0). The camera moves to (4,0,0), then rises to (4,4,0) and looks down
			// at 45 degrees. The old height is discarded.
			mPosition.y += distance;
			// Uses the default world up axis, so the resulting rotation has no roll.
			mOrientation = Quaternion.LookRotation((position - mPosition).normalized);
		}

		/// <summary>
		/// 現在の位置、向きを文字列で返す
		/// </summary>
		/// <returns>現在の位置と向き</returns>
		public override string ToString()
		{
			return "[" + mPosition + ", " + mOrientation + "]";
		}
	};
}
