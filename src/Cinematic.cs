/*
 * Defines a base for in-game cinematics in which every hook has a neutral default. The update
 * hooks do nothing, fade and black bars report 0, and both texts return null, so a subclass
 * overrides only the parts it uses.
 */
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// ゲーム内シネマティック映像の基底クラス
	/// </summary>
	public abstract class Cinematic
	{
		/// <summary>
		/// Protected, so only subclasses can construct it; it sets no state.
		/// </summary>
		protected Cinematic()
		{
		}

		/// <summary>
		/// フレーム毎に実行されます。
		/// </summary>
		/// <param name="timeStep">前フレームからの時間（秒）</param>
		public virtual void update(float timeStep)
		{	
		}

		/// <summary>
		/// 固定間隔の更新の度に実行されます。
		/// </summary>
		/// <param name="timeStep">前回の更新からの時間（秒）</param>
		public virtual void fixedUpdate(float timeStep)
		{	
		}
		
		/// <summary>
		/// シーンのフェードイン／アウトの度合を取得します。
		/// </summary>
		/// <returns>フェードの度合（0=フェードなし）</returns>
		public virtual float getFade()
		{
			return 0.0f;
		}
		
		/// <summary>
		/// 上下に表示される黒帯の高さを取得します。
		/// </summary>
		/// <returns>どの程度黒帯が表示されるかを画面比で表示（0=無し、0.5=半分黒）</returns>
		public virtual float getBlackBars()
		{
			// By the documented scale, 0.5 means bars covering half the screen height in total.
			return 0.0f;
		}

		/// <summary>
		/// シネマティックで表示する主テキストを取得する
		/// </summary>
		/// <returns>シネマティックで表示する主テキスト</returns>
		public virtual string getText()
		{
			// Null is the default, and stands for no main text here.
			return null;
		}
		
		/// <summary>
		/// シネマティックで表示する副テキストを取得する
		/// </summary>
		/// <returns>シネマティックで表示する副テキスト</returns>
		public virtual string getSubText()
		{
			return null;
		}
	}
}
