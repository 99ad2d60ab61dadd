/*
 * Builds the colony statistics window, and rebuilds it on every tick. The constructor and update()
 * both call updateUi(), which clears the root item and recreates every section from live colony
 * data, so no earlier item is reused. The sections hold welfare and prestige indicators, then
 * human counts, then bot counts, then resource totals laid out in rows of four.
 * addSpecializationItem() supplies each per-role count label, including any armed count.
 */
using UnityEngine;

namespace Planetbase
{
	/**
	 * Shows statistics about what's going on in colony.
	 */
	public class GuiStatsWindow : GuiWindow
	{
		//--------------------------------------------------------------------------
		/**
		 * Constructor.
		 */
		public GuiStatsWindow() : base(new GuiLabelItem(StringList.get("stats"), ResourceList.StaticIcons.Stats))
		{
			mHelpId = "stats";
			
			// Fills the window once at construction so that it has content before the first
			// update() call.
			updateUi();
		}

		//--------------------------------------------------------------------------
		/**
		 * Handles per tick updates.
		 */
		public override void update()
		{
			// Rebuilds the whole item tree on every tick, so counts and totals stay current
			// without any change tracking.
			updateUi();
		}


		//--------------------------------------------------------------------------
		/**
		 * Updates user interface.
		 */
		private void updateUi()
		{
			// The four sections are created first and attached to the root below in display order;
			// their children are added afterwards.
			GuiSectionItem overallStatus = new GuiSectionItem(StringList.get("overall_status"));
			GuiSectionItem humansSection = new GuiSectionItem(StringList.get("humans"));
			GuiSectionItem botsSection = new GuiSectionItem(StringList.get("bots"));
			GuiSectionItem resourcesSection = new GuiSectionItem(StringList.get("resources"));

			// Reset content first
			mRootItem.clear();

			Colony colony = Singleton<Colony>.getInstance();
			mRootItem.addChild(new GuiLabelItem(colony.getName() + " - " + Util.getLocationString(colony.getLatitude(), colony.getLongitude())));
			mRootItem.addChild(overallStatus);
			mRootItem.addChild(humansSection);
			mRootItem.addChild(botsSection);
			mRootItem.addChild(resourcesSection);

			//
			// Overall status
			//
			{
				// Both indicators are passed to GuiIndicatorItem as objects rather than as copied
				// values, and both rows use the medium icon size as their height.
				Indicator welfareIndicator = Singleton<Colony>.getInstance().getWelfareIndicator();
				Indicator prestigeIndicator = Singleton<Colony>.getInstance().getPrestigeIndicator();
				
				GuiIndicatorItem welfareItem = new GuiIndicatorItem(welfareIndicator);
				welfareItem.setHeight(GuiStyles.getIconSizeMedium());
				GuiIndicatorItem prestigeItem = new GuiIndicatorItem(prestigeIndicator);
				prestigeItem.setHeight(GuiStyles.getIconSizeMedium());

				overallStatus.addChild(welfareItem);
				overallStatus.addChild(prestigeItem);
			}

			//
			// Humans
			//
			{
				GuiRowItem rowItem = new GuiRowItem(5);
				humansSection.addChild(rowItem);
				rowItem.addChild(new GuiLabelItem(Character.getCountOfType<Colonist>().ToString(), ResourceList.StaticIcons.Male, StringList.get("colonists")));
				rowItem.addChild(new GuiLabelItem(Character.getCountOfType<Guest>().ToString(), ResourceList.StaticIcons.Visitor, StringList.get("visitors")));
			}
			{
				GuiRowItem rowItem = new GuiRowItem(5);
				humansSection.addChild(rowItem);
				// Human roles share one row. Each call appends a single label for that role.
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Worker>(), rowItem);
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Biologist>(), rowItem);
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Engineer>(), rowItem);
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Medic>(), rowItem);
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Guard>(), rowItem);
			}

			//
			// Bots
			//
			{
				GuiRowItem rowItem = new GuiRowItem(5);
				botsSection.addChild(rowItem);
				// The total bot label comes first, followed by one label for each bot role.
				rowItem.addChild(new GuiLabelItem(Character.getCountOfType<Bot>().ToString(), ResourceList.StaticIcons.Bot, StringList.get("bots")));
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Carrier>(), rowItem);
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Constructor>(), rowItem);
				addSpecializationItem(TypeList<Specialization, SpecializationList>.find<Driller>(), rowItem);
			}

			//
			// Resources
			//
			{
				// Resource labels wrap after every four entries. For example, 10 resource types
				// fill rows of 4, 4 and 2.
				const int MaxRowItemCount = 4;
				int rowItemCount = 0;
				GuiRowItem rowItem = new GuiRowItem(MaxRowItemCount);
				resourcesSection.addChild(rowItem);

				ResourceAmounts resourceAmounts = Resource.getTotalAmounts();

				foreach (ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get())
				{
					rowItem.addChild(new GuiLabelItem(resourceAmounts.getAmount(resourceType).ToString(), resourceType.getIcon(), resourceType.getNamePlural()));
					++rowItemCount;

					// Once a row holds four labels, a new row is attached and the counter restarts
					// at zero.
					if (rowItemCount >= MaxRowItemCount)
					{
						rowItem = new GuiRowItem(MaxRowItemCount);
						resourcesSection.addChild(rowItem);
						rowItemCount = 0;
					}
				}
			}
		}

		//--------------------------------------------------------------------------
		public override float getWidth()
		{
			// The width scales with screen height, so the window keeps its proportions. At a
			// height of 1080 it is 756.
			return Screen.height * 0.7f;
		}


		//--------------------------------------------------------------------------
		/**
		 * Adds a row item with specialization count.
		 */
		private void addSpecializationItem(Specialization specialization, GuiWindowItem parentItem)
		{
			// Returns a label whose text is the role's count, followed by the armed count in
			// brackets when that is above zero. For example, 12 medics with 3 armed show "12 (3)",
			// and the tooltip ends with the armed text and 3. With no armed members, only the
			// count and plural name are shown.
			int armedCount = Character.getArmedCount(specialization);
			string countText = Character.getCountOfSpecialization(specialization).ToString();
			string tooltip = specialization.getNamePlural();
			
			if(armedCount > 0)
			{
				countText += " (" + armedCount + ")";
				tooltip += " (" + StringList.get("tooltip_armed") + ": " + armedCount + ")";
			}

			parentItem.addChild(new GuiLabelItem(countText, specialization.getIcon(), tooltip));
		}
	}
}
