/*
 * Met once 250 or more colonists exist while game time is still under sixty full day-night cycles.
 */
namespace Planetbase
{
    public class AchievementExpressColony : Achievement
    {
        public override bool check()
        {
            return Character.getCountOfType<Colonist>() >= 250 && Singleton<Colony>.getInstance().getGameTime() < Singleton<EnvironmentManager>.getInstance().getTime1Day() * 60;
        }
    }
}
