/*
 * Describes a per-planet goal whose requirements subclasses set through the protected fields.
 * check() tests those fields against the live colony, and getDescription() turns the same fields
 * into localized text. A zero number or a null array means that requirement is not part of the
 * goal, so both methods skip it.
 */
using System;

namespace Planetbase
{
	public abstract class Milestone : Localizable
	{
		/// <summary>
		/// Base constructors run before the subclass body, so the requirement fields are still
		/// unset here; the strings depend only on the type name.
		/// </summary>
		protected Milestone()
		{
			initStrings();
		}
		
		/// <summary>
		/// Lookup keys come from the runtime class name, with "_text" appended for the text, so
		/// renaming a subclass changes its strings.
		/// </summary>
		public void initStrings()
		{
			mName = StringList.get(Util.camelCaseToLowercase(GetType().Name));
			mText = StringList.get(Util.camelCaseToLowercase(GetType().Name) + "_text");
		}
	
		public string getName()
		{
			return mName;
		}
		
		public string getText()
		{
			return mText;
		}
		
		public ModuleType getFocusModuleType()
		{
			return mFocusModuleType;
		}

		private bool hasFlag(int flag)
		{
			return ((mFlags & flag) != 0);
		}
		
		/// <summary>
		/// Returns false at the first unmet requirement and true only if all enabled ones hold;
		/// e.g. mPopulation 50 with 49 colonists fails here however many techs are acquired.
		/// </summary>
		public bool check()
		{
			// Surviving a day needs at least one day of game time and no fewer colonists than the
			// planet started with.
			if(hasFlag(FlagSurviveOneDay))
			{
				if(Colony.getInstance().getGameTime() < EnvironmentManager.getInstance().getTime1Day())
				{
					return false;
				}
				if(Character.getCountOfType<Colonist>() < PlanetManager.getCurrentPlanet().getStartingHumans())
				{
					return false;
				}
			}
			if(hasFlag(FlagIncreasePopulation))
			{
				// Needs strictly more than the starting count: with 6 starting humans, 6 colonists
				// fail and 7 pass.
				if(global::Planetbase.Character.getCountOfType<Colonist>() <= PlanetManager.getCurrentPlanet().getStartingHumans())
				{
					return false;
				}
			}
			if(mTechs > 0)
			{
				if(TechManager.getInstance().getAcquiredCount() < mTechs)
				{
					return false;
				}
			}
			if(mPopulation > 0)
			{
				if(global::Planetbase.Character.getCountOfType<Colonist>() < mPopulation)
				{
					return false;
				}
			}
			if(mBots > 0)
			{
				if(global::Planetbase.Character.getCountOfType<Bot>() < mBots)
				{
					return false;
				}
			}
			if(mPrestige > 0)
			{
				if(Colony.getInstance().getPrestigeIndicator().getValue() < mPrestige)
				{
					return false;
				}
			}
			if(mPower > 0)
			{
				// Only the largest grid's generation counts, not a sum over grids; having no grid
				// fails the test.
				Grid grid = Grid.getLargest();
				if(grid == null || grid.getTotalPowerGeneration() < mPower)
				{
					return false;
				}
			}
			// Each listed module type needs at least one operational instance; components are
			// checked the same way below.
			if(mRequiredModules != null)
			{
				foreach(ModuleType moduleType in mRequiredModules)
				{
					if(Module.findOperational(moduleType) == null)
					{
						return false;
					}
				}
			}
			if(mRequiredComponents != null)
			{
				foreach(ComponentType componentType in mRequiredComponents)
				{
					if(ConstructionComponent.findOperational(componentType) == null)
					{
						return false;
					}
				}
				
			}
		
			return true;
		}
		
		/// <summary>
		/// Emits one line per enabled requirement; components and then modules share a single
		/// comma-joined "build" line.
		/// </summary>
		public string getDescription()
		{
			string description = string.Empty;
			if(hasFlag(FlagSurviveOneDay))
			{
				description += StringList.get("survive_one_day") + "\n";
			}
			if(hasFlag(FlagIncreasePopulation))
			{
				description += StringList.get("increase_population") + "\n";
			}
			if(mPrestige > 0)
			{
				description += StringList.get("reach_prestige") + ": " + mPrestige + "\n";
			}
			if(mTechs > 0)
			{
				description += StringList.get("acquire_techs", mTechs) + "\n";
			}
			if(mPopulation > 0)
			{
				description += StringList.get("reach_population") + ": " + mPopulation + "\n";
			}
			if(mBots > 0)
			{
				description += StringList.get("build_bots", mBots.ToString()) + "\n";
			}
			if(mPower > 0)
			{
				description += StringList.get("generate_power", Util.powerToString(mPower)) + "\n";
			}
			if(mRequiredComponents != null)
			{
				description += StringList.get("build") + ": ";
				// Stops one short so the last name gets no trailing comma; three components give
				// "A, B, C".
				for(int componentIndex = 0;componentIndex < mRequiredComponents.Length - 1; ++componentIndex)
				{
					description += mRequiredComponents[componentIndex].getName() + ", ";
				}
				description += mRequiredComponents[mRequiredComponents.Length - 1].getName();
			}
			if(mRequiredModules != null)
			{
				// Open the "build" line only if components have not already opened it; otherwise
				// continue it with a comma.
				if(mRequiredComponents == null)
				{
					description += StringList.get("build") + ": ";
				}
				else
				{
					description += ", ";
				}
				for(int moduleIndex = 0;moduleIndex < mRequiredModules.Length - 1; ++moduleIndex)
				{
					description += mRequiredModules[moduleIndex].getName() + ", ";
				}
				description += mRequiredModules[mRequiredModules.Length - 1].getName() + "\n";
			}
		
			return description.Trim();
		}
		
		/// <summary>
		/// Bit values combined in mFlags and tested by hasFlag.
		/// </summary>
		protected const int FlagSurviveOneDay = 1;
		protected const int FlagIncreasePopulation = 2;

		protected string mName;
		protected string mText;
		protected ModuleType[] mRequiredModules;
		protected ComponentType[] mRequiredComponents;
		protected int mPopulation;
		protected int mBots;
		protected int mPower;
		protected int mTechs;
		protected int mFlags;
		protected ModuleType mFocusModuleType;
		protected int mPrestige;
	}
}
