/*
 * Holds a named, ordered list of menu items, an optional back item, a column count and a
 * last-level flag. It computes the pixel rect its icon grid needs from the item count and the
 * column count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Contains lists of information to build graphical user interface menus.
	public class GuiMenu
	{
		private const int FlagLastLevel = 1<<0;

		private bool mLastLevel;
		private string mName;
		private GuiMenuItem mBackItem;
		private List<GuiMenuItem> mItems = new List<GuiMenuItem>();
		private bool mHasCancelIten;
		private int mColumns;

		public GuiMenu( string name, int columns = 5, int flags = 0 )
		{
			mName = name;
			mColumns = columns;
			// Only bit 0 of flags is read; any other bits are ignored.
			mLastLevel = ( flags & FlagLastLevel ) != 0;
		}

		public void clear()
		{
			mItems.Clear();
		}

		public void addItem( GuiMenuItem menuItem )
		{
			mItems.Add( menuItem );
		}

		// Adds a back item.
		public void addBackItem( GuiDefinitions.Callback callback )
		{
			mBackItem = new GuiMenuItem( ResourceList.StaticIcons.Back, 
				StringList.get( "back" ),
				callback,
				null,
				GuiMenuItem.FlagMenuSwitch );
			// The back item is also appended to mItems, so it counts in getItemCount and getRect,
			// and each further call adds another one.
			mItems.Add( mBackItem );
		}

		public GuiMenuItem getBackItem()
		{
			return mBackItem;
		}

		public List<GuiMenuItem> getItems()
		{
			return mItems;
		}

		public GuiMenuItem getItem( int i )
		{
			return mItems[i];
		}

		public int getItemCount()
		{
			return mItems.Count;
		}

		public bool hasCancelItem()
		{
			return mHasCancelIten;
		}

		public string getName()
		{
			return mName;
		}

		public int getColumns()
		{
			return mColumns;
		}

		public bool isLastlevel()
		{
			return mLastLevel;
		}

		// Determines the preferred rect to use to render this menu.
		// Returns a rect with values relative to the menu's layout.
		public Rect getRect()
		{
			int itemCount = mItems.Count;
			float iconSize = GuiStyles.getIconSize();
			float iconMargin = GuiStyles.getIconMargin()*0.5f;

			// Clamped to two so that an empty menu or a one-item menu is sized as if it held two
			// items.
			if( itemCount < 2 )
			{
				itemCount = 2;
			}

			int columns = Mathf.Min( itemCount, mColumns );
			// This counts the rows beyond the first, which is added separately as the lone
			// iconSize term in the height. With 5 columns, 5 items give 0 and 6 items give 1.
			int rows = ( itemCount - 1 )/mColumns;

			Rect result = new Rect();
			result.x = iconMargin;
			result.y = iconMargin;
			// If getIconMargin returns 8 (iconMargin 4) and iconSize is 64, then 7 items in 5
			// columns give a width of 64*5 + 4*6 + 4 = 348 and a height of 64*1 + 4*2 + 64 + 8 =
			// 144.
			result.width = iconSize*columns + iconMargin*( columns + 1 ) + iconMargin;
			result.height = iconSize*rows + iconMargin*( rows + 1 ) + iconSize + iconMargin*2f;
			return result;
		}
	}
}
