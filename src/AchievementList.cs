/*
 * Registers every achievement in a fixed order. AchievementManager checks these entries
 * round-robin, one per tick, so with 24 entries each is re-checked every 24 ticks. The Steam
 * backend also walks this list to restore completed state, so an achievement not added here is
 * never checked or restored.
 */
namespace Planetbase
{
	public class AchievementList : TypeList<Achievement, AchievementList>
	{
		public AchievementList()
		{
			add(new AchievementPlanetaryApprentice());
			add(new AchievementLinkToTheFuture());
			add(new AchievementSpaceFarmer());
			add(new AchievementCapitalist());
			add(new AchievementCyberMiner());
			add(new AchievementRoboColony());
			add(new AchievementHighSpirits());
			add(new AchievementStargazer());
			add(new AchievementSteelDome());
			add(new AchievementExpressOutpost());
			add(new AchievementExpressColony());
			add(new AchievementHoarder());
			add(new AchievementMegastructures());
			add(new AchievementPoliceState());
			add(new AchievementDesertLanding());
			add(new AchievementFrozenLanding());
			add(new AchievementMoonLanding());
			add(new AchievementDesertBase());
			add(new AchievementFrozenBase());
			add(new AchievementMoonBase());
			add(new AchievementGeneticEngineer());
			add(new AchievementOverpopulation());
			add(new AchievementHyperMegalomaniac());
			add(new AchievementAbsoluteDomination());
		}
	}
}
