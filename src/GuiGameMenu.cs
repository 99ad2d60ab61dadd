/*
 * Shows a game menu that callers fill with one title-font button per localized key, each of which
 * can be disabled. The window is exclusive and pauses game time from init until destroy, so both
 * must run for time to resume.
 */
using UnityEngine;

namespace Planetbase
{
	// User interface window.
	public class GuiGameMenu : GuiWindow
	{
		public GuiGameMenu() : base( new GuiLabelItem( StringList.get( "game_menu" ) ) ) {}

		public void addButton( string key, GuiDefinitions.Callback callback, bool enabled )
		{
			GuiButtonItem button = new GuiButtonItem(
				StringList.get( key ),
				callback,
				FontType.Title
			);
			button.setEnabled( enabled );
			mRootItem.addChild( button );
		}

		public override void onCancel()
		{
			base.onCancel();
		}

		public override void init()
		{
			Singleton<TimeManager>.getInstance().pause();
		}

		public override void destroy()
		{
			Singleton<TimeManager>.getInstance().unpause();
		}

		public override GuiWindow.Exclusivity getExclusivity()
		{
			return GuiWindow.Exclusivity.Exclusive;
		}
	}
}
