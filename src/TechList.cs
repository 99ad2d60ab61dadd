/*
 * Fills the tech list with one new instance of each of eight tech types, added in this order.
 */
namespace Planetbase
{
	public class TechList : TypeList<Tech, TechList>
	{
		public TechList()
		{
			add(new TechConstructorBot());
			add(new TechDrillerBot());
			add(new TechGmTomatoes());
			add(new TechGmOnions());
			add(new TechFarmDome());
			add(new TechMassiveStorage());
			add(new TechColossalPanel());
			add(new TechGoliathTurbine());
		}
	}
}
