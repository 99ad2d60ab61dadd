/*
 * Registers the fixed set of roles in order: five colonist roles, the visitor and intruder, then
 * three robot roles. Colonist and robot roles are also kept in their own lists, while visitor and
 * intruder sit only in the main registry and in static fields.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class SpecializationList : TypeList<Specialization, SpecializationList>
	{
		private List<Specialization> mColonistSpecializations = new List<Specialization>();
		private List<Specialization> mBotSpecializations = new List<Specialization>();

		public static Specialization VisitorInstance;
		public static Specialization IntruderInstance;

		public SpecializationList()
		{
			// These statics are set only when the list is constructed, which getInstance does on
			// first lookup, so they stay null until then.
			VisitorInstance = new Visitor();
			IntruderInstance = new Intruder();

			addColonistSpecialization(new Worker());
			addColonistSpecialization(new Biologist());
			addColonistSpecialization(new Engineer());
			addColonistSpecialization(new Medic());
			addColonistSpecialization(new Guard());

			addSpecialization(VisitorInstance);
			addSpecialization(IntruderInstance);

			addBotSpecialization(new Carrier());
			addBotSpecialization(new Constructor());
			addBotSpecialization(new Driller());
		}

		private void addColonistSpecialization(Specialization specialization)
		{
			mColonistSpecializations.Add(specialization);
			add(specialization);
		}

		private void addBotSpecialization(Specialization specialization)
		{
			mBotSpecializations.Add(specialization);
			add(specialization);
		}

		private void addSpecialization(Specialization specialization)
		{
			add(specialization);
		}

		public static List<Specialization> getColonistSpecializations()
		{
			return getInstance().mColonistSpecializations;
		}

		public static List<Specialization> getBotSpecializations()
		{
			return getInstance().mBotSpecializations;
		}
	}
}
