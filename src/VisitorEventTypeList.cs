/*
 * Registers the six visitor event types with the TypeList registry when constructed, in the order
 * of the add calls below.
 */
using UnityEngine;

namespace Planetbase
{
	public class VisitorEventTypeList : TypeList<VisitorEventType, VisitorEventTypeList>
	{
		public VisitorEventTypeList()
		{
			add(new VisitorEventInjuredMiners());
			add(new VisitorEventWoundedSoldiers());
			add(new VisitorEventFugitives());
			add(new VisitorEventStrandedTravellers());
			add(new VisitorEventIrradiatedWorkers());
			add(new VisitorEventSpatialAccidentVictims());
		}
	}
}
