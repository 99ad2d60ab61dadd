/*
 * Builds a side-panel model for one selected object. The constructor takes a one-time snapshot of
 * the selectable's icon, texts, indicators, resources and help entry. It adds pending costs for
 * buildables, needed products for merchant ships and production data for construction components.
 * Most getters return that snapshot; the description, component and related panel are read live
 * from the selectable. getRect places the panel against the right screen edge above a caller-given
 * baseline.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Planetbase
{
	public class GuiInfoPanel
	{
		/// <summary>
		/// Fields that are not filled here stay at their defaults: null, false or a zero
		/// Specialization value. For example, a selection that is not a Buildable has null pending
		/// resources.
		/// </summary>
		public GuiInfoPanel( Selectable selectable )
		{
			mSelectable = selectable;
			mIcon = selectable.getIcon();
			mTitle = selectable.getName();
			mSubtitle = selectable.getSubtitle();
			mIndicators = selectable.getIndicators();
			mResourceContiner = selectable.getResourceContainer();
			mDescriptionItems = selectable.getDescriptionItems();
			// Resolves the help entry once, by the selectable's help id.
			mHelpItem = Singleton<HelpManager>.getInstance().findItem( selectable.getHelpId() );
			Buildable buildable = selectable as Buildable;
			if(buildable!=null)
			{
				mPendingResources = buildable.getPendingConstructionCosts();
			}
			MerchantShip merchantShip = selectable as MerchantShip;
			if(merchantShip!=null)
			{
				mPendingProducts = merchantShip.getNeededProducts();
			}
			ConstructionComponent component = selectable as ConstructionComponent;
			if(component!=null)
			{
				ComponentType componentType = component.getComponentType();
				// The flags and lists come from the component's type rather than the instance, so
				// every component of one type shows the same production data.
				mAlternativeConsumption = componentType.hasFlag( ComponentType.FlagAlternativeConsumption );
				mAlternativeProduction = componentType.hasFlag( ComponentType.FlagAlternativeProduction );
				mResourceConsumption = componentType.getResourceConsumption();
				mOperatorSpecialization = componentType.getOperatorSpecialization();
				mProduction = componentType.getProduction();
			}
		}

		/// <summary>
		/// Height is 11 small icons plus 1.5 margins, and width is 6 icons plus 1.5 margins. The
		/// panel is inset one margin from the right edge and sits one margin above the baseline.
		/// With icon 64, small icon 32, margin 8, screen width 1920 and baseline 1000, this gives
		/// height 364, width 396, x 1516 and y 628.
		/// </summary>
		public Rect getRect( float baseline )
		{
			Rect rect = new Rect();
			float iconSize = GuiStyles.getIconSize();
			float baseMargin = GuiStyles.getIconMargin();
			float singlePanelHeight = GuiStyles.getIconSizeSmall();
			rect.height = singlePanelHeight*11f + baseMargin*1.5f;
			rect.width = iconSize*6f + baseMargin*1.5f;
			rect.x = Screen.width - rect.width - baseMargin;
			rect.y = baseline - rect.height - baseMargin;
			return rect;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public string getTitle()
		{
			return mTitle;
		}

		public string getSubtitle()
		{
			return mSubtitle;
		}

		public string getDescription()
		{
			// Fetched on each call instead of being cached, so the text follows changes to the
			// selection.
			return mSelectable.getDescription();
		}

		public ICollection<Indicator> getIndicators()
		{
			return mIndicators;
		}

		public ResourceContainer getResourceContainer()
		{
			return mResourceContiner;
		}

		public IEnumerable<DescriptionItem> getDescriptionItems()
		{
			return mDescriptionItems;
		}

		public ResourceAmounts getPendingResources()
		{
			return mPendingResources;
		}

		public ProductAmounts getPendingProducts()
		{
			return mPendingProducts;
		}

		public List<ResourceType> getResourceConsumption()
		{
			return mResourceConsumption;
		}

		public List<ProductionItem> getProduction()
		{
			return mProduction;
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public ConstructionComponent getComponent()
		{
			return mSelectable as ConstructionComponent;
		}

		public Specialization getOperatorSpecialization()
		{
			return mOperatorSpecialization;
		}

		/// <summary>
		/// Returns true only for a built construction component whose type has either a production
		/// list or a consumption list. Unbuilt components and other selectables return false.
		/// </summary>
		public bool needsProductionDiagram()
		{
			// Add a production diagram if it's a built component with production.
			ConstructionComponent component = getComponent();
			if(component!=null && component.isBuilt())
			{
				return mProduction!=null || mResourceConsumption!=null;
			}
			return false;
		}

		public bool isAlternativeProduction()
		{
			return mAlternativeProduction;
		}

		public bool isAlternativeConsumption()
		{
			return mAlternativeConsumption;
		}

		public HelpItem getHelpItem()
		{
			return mHelpItem;
		}

		/// <summary>
		/// Returns Panel.Invalid for anything other than a built module, including modules still
		/// under construction.
		/// </summary>
		public ModuleType.Panel getRelatedPanel()
		{
			Module module = mSelectable as Module;
			if(module!=null && module.isBuilt())
			{
				return module.getModuleType().getRelatedPanel();
			}
			return ModuleType.Panel.Invalid;
		}

		Selectable mSelectable;

		Texture2D mIcon;
		string mTitle;
		string mSubtitle;
		ICollection<Indicator> mIndicators;
		IEnumerable<DescriptionItem> mDescriptionItems;
		ResourceContainer mResourceContiner;
		HelpItem mHelpItem;
		ResourceAmounts mPendingResources;
		ProductAmounts mPendingProducts;
		bool mAlternativeConsumption;
		bool mAlternativeProduction;
		Specialization mOperatorSpecialization;
		List<ResourceType> mResourceConsumption;
		List<ProductionItem> mProduction;
	}
}
