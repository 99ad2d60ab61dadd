/*
 * Builds a window with one row per managed resource type and one row for bots. Each row pairs an
 * icon label with an amount selector bound to that entry's RefInt in the ManufactureLimits
 * singleton. The selectors have no change callback, so edits reach the limits only through the
 * shared RefInt. Each selector runs from 0 to 100 with progressive steps, and one press past 100
 * gives infinity, stored as int.MaxValue.
 */
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A resource manufacture limits window for GUI windows.
	/// </summary>
	public class GuiManufactureLimitsWindow : GuiWindow
	{
		public GuiManufactureLimitsWindow() : base(new GuiLabelItem(StringList.get("manufacture_limits"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory>().getIcon()))
		{
			mHelpId               = "manufacture_limits";

			// Resources.
			foreach(ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get())
			{
				// Only resource types flagged Managed get a limit row.
				if(resourceType.hasFlag(ResourceType.Flags.Managed))
				{
					string resourceTooltip          = StringList.get("tooltip_manufacture_limit", resourceType.getNamePlural());
					RefInt manufactureLimitResource = Singleton<ManufactureLimits>.getInstance().getResourceLimit(resourceType);

					GuiRowItem resourceRow          = new GuiRowItem(2);
					resourceRow.addChild(new GuiLabelItem(resourceType.getNamePlural(), resourceType.getIcon(), resourceTooltip));

					// With FlagProgressiveStep set, the step of 5 passed here is not used by
					// onMinus or onPlus.
					GuiAmountSelector quantityResourceSelector = new GuiAmountSelector(0, 100, 5, manufactureLimitResource, null, GuiAmountSelector.FlagHasInfinity | GuiAmountSelector.FlagProgressiveStep);
					quantityResourceSelector.setTooltip(resourceTooltip);

					resourceRow.addChild(quantityResourceSelector);
					mRootItem.addChild(resourceRow);
				}
			}

			// Bots.
			string botTooltip          = StringList.get("tooltip_manufacture_limit", StringList.get("bots"));
			// Bots are not in the resource type list, so their limit gets a separate row after the
			// loop.
			RefInt manufactureLimitBot = Singleton<ManufactureLimits>.getInstance().getBotLimit();

			GuiRowItem botRow          = new GuiRowItem(2);
			botRow.addChild(new GuiLabelItem(StringList.get("bots"), ResourceList.StaticIcons.Bot, botTooltip));

			GuiAmountSelector quantityBotSelector = new GuiAmountSelector(0, 100, 5, manufactureLimitBot, null, GuiAmountSelector.FlagHasInfinity | GuiAmountSelector.FlagProgressiveStep);
			quantityBotSelector.setTooltip(botTooltip);

			botRow.addChild(quantityBotSelector);
			mRootItem.addChild(botRow);
		}

		public override float getWidth()
		{
			return Screen.height * 0.5f;
		}
	}
}
