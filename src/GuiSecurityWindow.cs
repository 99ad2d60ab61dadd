/*
 * Builds a window whose three checkboxes act as a radio group for the alert state: none, yellow or
 * red. Each checkbox gets its own new RefBool seeded from the SecurityManager state, so the boxes
 * are not bound to the manager. The handlers push the choice with setAlertState and untick the
 * other two boxes. Unticking the active box ticks it again, so one box always stays ticked.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A security controls window for GUI windows.
	/// </summary>
	public class GuiSecurityWindow : GuiWindow
	{
		public GuiSecurityWindow()
			: base(new GuiLabelItem(StringList.get("security_controls"), ResourceList.StaticIcons.Security))
		{
			mHelpId           = "security_controls";
			GuiSectionItem alertStateSection = new GuiSectionItem(StringList.get("alert_state"));

			// The yellow and red icons are tinted with the low and extremely-low UI colours; no
			// alert keeps its plain icon.
			mNoAlertItem    = new GuiLabelItem(StringList.get("no_alert"), ResourceUtil.loadIconColor("Security/icon_no_alert"), StringList.get("tooltip_no_alert"));
			mYellowAlertItem   = new GuiLabelItem(StringList.get("yellow_alert"), ResourceUtil.loadIconColor("Security/icon_yellow_alert", GuiStyles.UiColorLow), StringList.get("tooltip_yellow_alert"));
			mRedAlertItem   = new GuiLabelItem(StringList.get("red_alert"), ResourceUtil.loadIconColor("Security/icon_red_alert", GuiStyles.UiColorExtremelyLow), StringList.get("tooltip_red_alert"));
			AlertState alertState = Singleton<SecurityManager>.getInstance().getAlertState();
			// Only the box matching the current alert state starts ticked.
			mNoAlertItem.addCheckbox(new RefBool(alertState == AlertState.NoAlert), onNoAlert);
			mYellowAlertItem.addCheckbox(new RefBool(alertState == AlertState.YellowAlert), onYellowAlert);
			mRedAlertItem.addCheckbox(new RefBool(alertState == AlertState.RedAlert), onRedAlert);

			alertStateSection.addChild(mNoAlertItem);
			alertStateSection.addChild(mYellowAlertItem);
			alertStateSection.addChild(mRedAlertItem);

			mRootItem.addChild(alertStateSection);
		}

		public override float getWidth()
		{
			return Screen.height * 0.6f;
		}

		private void onNoAlert(object parameter)
		{
			bool ticked = mNoAlertItem.isTicked();
			if(ticked)
			{
				Singleton<SecurityManager>.getInstance().setAlertState(AlertState.NoAlert);
				mYellowAlertItem.setTicked(false);
				mRedAlertItem.setTicked(false);
			}
			else
			{
				// Clicking the active state re-ticks it instead of leaving no state selected; the
				// manager is not called.
				mNoAlertItem.setTicked(true);
			}
		}

		private void onYellowAlert(object parameter)
		{
			bool ticked = mYellowAlertItem.isTicked();
			if(ticked)
			{
				Singleton<SecurityManager>.getInstance().setAlertState(AlertState.YellowAlert);
				mNoAlertItem.setTicked(false);
				mRedAlertItem.setTicked(false);
			}
			else
			{
				// Same rule as onNoAlert: the active box cannot be unticked.
				mYellowAlertItem.setTicked(true);
			}
		}

		private void onRedAlert(object parameter)
		{
			bool ticked = mRedAlertItem.isTicked();
			if(ticked)
			{
				// Setting red alert in the manager comes before the other two boxes are cleared.
				Singleton<SecurityManager>.getInstance().setAlertState(AlertState.RedAlert);
				mNoAlertItem.setTicked(false);
				mYellowAlertItem.setTicked(false);
			}
			else
			{
				// Same rule as onNoAlert: the active box cannot be unticked.
				mRedAlertItem.setTicked(true);
			}
		}

		// Private
		private GuiLabelItem    mNoAlertItem;
		private GuiLabelItem    mYellowAlertItem;
		private GuiLabelItem    mRedAlertItem;
	}
}
