/*
 * Builds a confirmation dialog with a confirm title, the message at double label height, optional
 * resource costs, and a confirm row that runs the callback with the given parameter and flags. The
 * width is read from the base window once every child has been added, and setWidth can override
 * it.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiConfirmWindow : GuiWindow
	{
		private float mWidth;

		public GuiConfirmWindow(string text, GuiDefinitions.Callback okCallback, object parameter = null, ResourceAmounts resourceAmounts = null, int flags = 0 ) : base( 
			new GuiLabelItem( StringList.get( "confirm" ) ) )
		{
			mRootItem.addChild( new GuiWindowSpacing( 1 ) );
			GuiLabelItem label = new GuiLabelItem( text );
			label.setHeight( label.getHeight()*2f );
			mRootItem.addChild( label );
			if( resourceAmounts != null )
			{
				mRootItem.addChild( new GuiResourceAmountsItem( resourceAmounts ) );
			}

			mRootItem.addChild( new GuiWindowSpacing( 1 ) );
			GuiConfirmItem confirmItem = new GuiConfirmItem( okCallback, parameter, flags );
			confirmItem.setHeight( GuiStyles.getIconSizeMedium() );
			mRootItem.addChild( confirmItem );

			// Captured after the last child is added so that it covers the full layout. getWidth
			// returns this stored value and never recomputes it.
			mWidth = base.getWidth();
		}

		public void setTitle( string title )
		{
			mRootItem.setText( title );
		}

		public void setWidth( float width )
		{
			mWidth = width;
		}

		public override float getWidth()
		{
			return mWidth;
		}
	}
}
