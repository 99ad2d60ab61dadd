/*
 * Shows the localized exit prompt as an exclusive window and pauses game time while it is open.
 * init pauses and destroy unpauses, so the two calls must stay paired.
 */
namespace Planetbase
{
	// User interface window for confirming action of exiting game.
	public class GuiConfirmExitGameWindow : GuiConfirmWindow
	{
		public GuiConfirmExitGameWindow( GuiDefinitions.Callback okCallback ) : base( StringList.get( "confirm_exit" ), okCallback ) {}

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
