/*
 * Shows a tutorial window with a titled icon, a scrolling message four icons tall and an OK
 * button. The game is paused while the window exists.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiTutorialMessage : GuiWindow
	{
		public GuiTutorialMessage( string title, string message, Texture2D icon, GuiDefinitions.Callback callback ) :
			base( new GuiLabelItem(title,icon),null,null )
		{
			GuiScrollTextItem scrollTextItem = new GuiScrollTextItem(message);
			scrollTextItem.setHeight( GuiStyles.getIconSize()*4f );
			mRootItem.addChild( scrollTextItem );
			mRootItem.addChild( new GuiButtonItem(StringList.get("ok"),callback) );
			// The same callback handles OK and cancel, so both ways of closing behave alike.
			setOnCancelCallback( callback );
		}

		#region GuiWindow implementation
		public override float getWidth()
		{
			return Screen.height*0.5f;
		}

		/// <summary>
		/// Pairs with destroy, which unpauses. A window that is never destroyed leaves the game
		/// paused.
		/// </summary>
		public override void init()
		{
			Singleton<TimeManager>.getInstance().pause();
		}
		
		public override void destroy()
		{
			Singleton<TimeManager>.getInstance().unpause();
		}
		#endregion
		
	}
}
