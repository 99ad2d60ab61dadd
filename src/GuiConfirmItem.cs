/*
 * Holds a confirmation callback, the argument to pass it and option bits. callback() calls the
 * delegate with the stored argument, and hasFlag tests one bit such as FlagSilentYes.
 */
namespace Planetbase
{
	public class GuiConfirmItem : GuiWindowItem
	{
		public const int FlagSilentYes = 1;
		private int mFlags;
		private object mParameter;
		private GuiDefinitions.Callback mCallback;
		public GuiConfirmItem (GuiDefinitions.Callback callback, object parameter, int flags = 0)
		{
			this.mCallback = callback;
			this.mParameter = parameter;
			this.mFlags = flags;
		}
		public void callback ()
		{
			this.mCallback (this.mParameter);
		}
		public bool hasFlag (int flag)
		{
			return (this.mFlags & flag) != 0;
		}
	}
}
