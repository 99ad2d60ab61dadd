/*
 * Builds the landing permissions window. It has checkboxes for colonist, merchant and visitor
 * ships bound to the LandingPermissions RefBools, then one row per colonist specialization with a
 * desired-percentage selector and the current share among colonists. The selectors write into the
 * permissions' RefInts, and onChange then rebalances them so they sum to 100 again. onToggle
 * enables or disables the whole specialization section from the colonist checkbox. The three
 * specialization lists are filled in the order of SpecializationList.getColonistSpecializations(),
 * and onToggle and onChange rely on that index alignment.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Planetbase
{
	public class GuiLandingPermissions : GuiWindow
	{
		public GuiLandingPermissions()
			: base(new GuiLabelItem(StringList.get("landing_permissions"), ResourceList.StaticIcons.LandingPermissions))
		{
			mHelpId           = "landing_permissions";

			// Fetched once and cached for onChange; onReset fetches it from the singleton again.
			LandingPermissions landingPermissions = Singleton<LandingShipManager>.getInstance().getLandingPermissions();
			mLandingPermissions = landingPermissions;

			// Ship types.
			GuiSectionItem guiSectionShipTypes = new GuiSectionItem(StringList.get("ship_types"));

			mColonistsLabelItem = new GuiLabelItem(StringList.get("colonist"), ResourceList.StaticIcons.Male, StringList.get("tooltip_permission_colonists"));
			guiSectionShipTypes.addChild(mColonistsLabelItem);
			// Only the colonist checkbox gets a callback, because it gates the specialization
			// section.
			mColonistsLabelItem.addCheckbox(landingPermissions.getColonistRefBool(), onToggle, mColonistsLabelItem);

			GuiLabelItem merchantLabel = new GuiLabelItem(StringList.get("merchant"), ResourceList.StaticIcons.Trade, StringList.get("tooltip_permission_merchants"));
			guiSectionShipTypes.addChild(merchantLabel);
			merchantLabel.addCheckbox(landingPermissions.getMerchantRefBool());

			GuiLabelItem visitorLabel = new GuiLabelItem(StringList.get("visitor"), ResourceList.StaticIcons.Male, StringList.get("tooltip_permission_visitors"));
			guiSectionShipTypes.addChild(visitorLabel);
			visitorLabel.addCheckbox(landingPermissions.getVisitorRefBool());
			ModuleType requiredModuleType = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStarport>();
			// Without a built starport, the visitor checkbox is shown unticked and disabled, and
			// its tooltip names the required module.
			if(!Module.isModuleTypeBuilt(requiredModuleType))
			{
				visitorLabel.setTicked(false);
				visitorLabel.setEnabled(false);
				visitorLabel.setTooltip(StringList.get("tooltip_permission_visitors") + " (" + StringList.get("tooltip_requires", requiredModuleType.getName()) + ")");
			}

			// Colonist specializations.
			GuiSectionItem guiSectionSpecializations = new GuiSectionItem(StringList.get("specializations"));

			mRootItem.addChild(guiSectionShipTypes);
			mRootItem.addChild(guiSectionSpecializations);

			// The header row has three columns: blank over the names, then "desired" and
			// "current".
			GuiRowItem row = new GuiRowItem(3);
			row.addChild(new GuiLabelItem(string.Empty));
			mDesiredItem = new GuiLabelItem(StringList.get("desired"));
			row.addChild(mDesiredItem);
			mCurrentItem = new GuiLabelItem(StringList.get("current"));
			row.addChild(mCurrentItem);

			guiSectionSpecializations.addChild(row);

			int iconSize = GuiStyles.getIconSizeSmall();
			foreach(Specialization specialization in SpecializationList.getColonistSpecializations())
			{
				GuiRowItem specializationRow = new GuiRowItem(3);
				guiSectionSpecializations.addChild(specializationRow);

				GuiLabelItem specializationLabel = new GuiLabelItem(specialization.getName(Human.Gender.Unknown), specialization.getIcon(), StringList.get("tooltip_specialization_percentages"));
				specializationLabel.setHeight(iconSize);
				specializationRow.addChild(specializationLabel);
				mSpecializationLabelItems.Add(specializationLabel);

				// Range 0 to 100 in steps of 5, shown with a percent sign.
				GuiAmountSelector specializationSelector = new GuiAmountSelector(0, 100, 5, landingPermissions.getSpecializationPercentage(specialization), onChange, GuiAmountSelector.FlagShowPercentages);
				specializationSelector.setHeight(iconSize);
				specializationSelector.setTooltip(StringList.get("tooltip_specialization_target", specializationSelector.getCurrent().ToString() + "%", specialization.getNamePlural()));
				specializationRow.addChild(specializationSelector);
				mSpecializationAmountSelectors.Add(specializationSelector);

				// The current share uses integer division, e.g. 3 of 8 colonists gives 37, shown
				// as "37% (3)". These labels are built once here and not refreshed by this class.
				int currentPercentage = getSpecializationPercentage(specialization);
				int currentValue      = Character.getCountOfSpecialization(specialization);
				string currentString  = currentPercentage + "% (" + currentValue + ")";
				GuiLabelItem specializationCurrentLabel = new GuiLabelItem(currentString);
				specializationCurrentLabel.setHeight(iconSize);
				specializationCurrentLabel.setTooltip(StringList.get("tooltip_specialization_current", currentValue.ToString(), specialization.getNamePlural(), currentPercentage.ToString() + "%"));
				specializationRow.addChild(specializationCurrentLabel);
				mSpecializationCurrentItems.Add(specializationCurrentLabel);
			}

			GuiRowItem buttonsRow = new GuiRowItem(3);
			mResetItem = new GuiLabelItem(string.Empty, ResourceList.getInstance().Icons.Reload, StringList.get("tooltip_reset_defaults"));
			mResetItem.addCallback(onReset);
			buttonsRow.addChild(new GuiWindowSpacing(1.0f));
			buttonsRow.addChild(mResetItem);
			guiSectionSpecializations.addChild(buttonsRow);

			// Running the toggle handler once makes the initial enabled state match the colonist
			// checkbox.
			onToggle(null);
		}

		private void onReset(object parameter)
		{
			// After restoring the defaults, onChange runs for each selector so the values are
			// rebalanced to 100 and every tooltip shows the new target.
			Singleton<LandingShipManager>.getInstance().getLandingPermissions().reset();
			for(int i = 0; i < mSpecializationAmountSelectors.Count; ++i)
			{
				onChange(mSpecializationAmountSelectors[i]);
			}
		}

		public int getSpecializationPercentage(Specialization specialization)
		{
			int count = Character.getCountOfType<Colonist>();
			if(count > 0)
			{
				// The count check avoids division by zero when there are no colonists. Truncation
				// means the shares can sum to less than 100, e.g. three equal groups give 33 each.
				return 100 * Character.getCountOfSpecialization(specialization) / Character.getCountOfType<Colonist>();
			}

			return 0;
		}

		public void onToggle(object parameter)
		{
			foreach(GuiLabelItem specializationLabel in mSpecializationLabelItems)
			{
				specializationLabel.setEnabled(mColonistsLabelItem.isTicked());
			}

			bool ticked = mColonistsLabelItem.isTicked();
			mDesiredItem.setEnabled(ticked);
			mCurrentItem.setEnabled(ticked);
			mResetItem.setEnabled(ticked);

			// This loop relies on the label, selector and current-label lists having the same
			// length and order.
			for(int i = 0; i < mSpecializationLabelItems.Count; ++i)
			{
				mSpecializationAmountSelectors[i].setEnabled(ticked);
				mSpecializationCurrentItems[i].setEnabled(ticked);
			}
		}

		/// <summary>
		/// The sum is read from the permissions' RefInts, the same ones the selectors write to, so
		/// it already includes the change just made. Any excess is taken from the selectors after
		/// the changed one, wrapping round, each lowered no further than 0. Any shortfall is added
		/// the same way, each raised no higher than 100. The changed selector is reached last.
		/// </summary>
		public void onChange(object parameter)
		{
			// Adjust the specialization values so that they sum to 100.
			int specializationSum = 0;
			int specializationCount = SpecializationList.getColonistSpecializations().Count;
			foreach (Specialization specialization in SpecializationList.getColonistSpecializations())
			{
				specializationSum += mLandingPermissions.getSpecializationPercentage(specialization).get();
			}

			// Every caller passes a selector from this list. If the selector were not found,
			// IndexOf would return -1 and the walk would start at index 0.
			int changedIndex           = mSpecializationAmountSelectors.IndexOf((GuiAmountSelector)parameter);
			int difference             = specializationSum - 100;
			int i                      = (changedIndex + 1) % specializationCount;
			while(difference > 0)
			{
				GuiAmountSelector selector = mSpecializationAmountSelectors[i];
				int amount = selector.getCurrent();
				if(amount > 0)
				{
					// Example: four specializations at 25, with the first raised to 30, give a sum
					// of 105 and a difference of 5, so the second drops from 25 to 20.
					int adjustment = Mathf.Min(difference, amount);
					difference -= adjustment;
					selector.setCurrent(amount - adjustment);
				}

				i = (i + 1) % specializationCount;
			}
			while(difference < 0)
			{
				GuiAmountSelector selector = mSpecializationAmountSelectors[i];
				int amount = selector.getCurrent();
				if(amount < 100)
				{
					// Example: the first lowered from 25 to 20 gives a sum of 95 and a difference
					// of -5, so the second rises from 25 to 30.
					int adjustment = Mathf.Min(-difference, 100 - amount);
					difference += adjustment;
					selector.setCurrent(amount + adjustment);
				}

				i = (i + 1) % specializationCount;
			}

			// All tooltips are rebuilt because the rebalancing may have changed selectors other
			// than the one the user touched.
			for(i = 0; i < mSpecializationAmountSelectors.Count; ++i)
			{
				GuiAmountSelector specializationSelector = mSpecializationAmountSelectors[i];
				Specialization specialization = SpecializationList.getColonistSpecializations()[i];
				specializationSelector.setTooltip(StringList.get("tooltip_specialization_target", specializationSelector.getCurrent().ToString() + "%", specialization.getNamePlural()));
			}
		}

		public override float getWidth()
		{
			// The width scales with screen height, so the window keeps its proportions across
			// resolutions.
			return Screen.height * 0.5f;
		}

		// Private
		private LandingPermissions          mLandingPermissions;
		private GuiLabelItem				mColonistsLabelItem;
		private GuiLabelItem				mManualLabelItem;
		private GuiLabelItem				mPercentagesLabelItem;
		private GuiLabelItem				mDesiredItem;
		private GuiLabelItem				mCurrentItem;
		private GuiLabelItem				mResetItem;
		private List<GuiLabelItem>          mSpecializationLabelItems = new List<GuiLabelItem>();
		private List<GuiLabelItem>          mSpecializationCurrentItems = new List<GuiLabelItem>();
		private List<GuiAmountSelector>     mSpecializationAmountSelectors = new List<GuiAmountSelector>();
	}
}
