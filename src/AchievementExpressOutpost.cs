/*
 * Met once 100 or more colonists exist while game time is still under thirty full day-night cycles
 * of the current planet.
 */
namespace Planetbase
{
    public class AchievementExpressOutpost : Achievement
    {
        public override bool check()
        {
            return Character.getCountOfType<Colonist>() >= 100 && Singleton<Colony>.getInstance().getGameTime() < Singleton<EnvironmentManager>.getInstance().getTime1Day() * 30;
        }
    }
}
