using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Brings new colonists, in the proportions set in the landing permissions, or intruders when the
	// landing ship manager has turned it into an intruder ship.
	public class ColonistShip : LandingShip
	{
		public override void onLanded()
		{
			base.onLanded();

			if (!landIntruders())
			{
				int colonistCount = mSize == Size.Large ? Random.Range(5, 9) : Random.Range(2, 5);
				for (int i = 0; i < colonistCount; ++i)
				{
					Character.create(pickSpecialization(), getSpawnPosition(i), Location.Exterior);
				}
			}
		}

		// Picks a specialization at random, weighted by the landing permission percentages.
		private static Specialization pickSpecialization()
		{
			LandingPermissions landingPermissions = Singleton<LandingShipManager>.getInstance().getLandingPermissions();
			List<Specialization> specializations = SpecializationList.getColonistSpecializations();

			int total = 0;
			for (int i = 0; i < specializations.Count; ++i)
			{
				total += landingPermissions.getSpecializationPercentage(specializations[i]).get();
			}

			int value = Random.Range(0, total);
			for (int i = 0; i < specializations.Count; ++i)
			{
				value -= landingPermissions.getSpecializationPercentage(specializations[i]).get();
				if (value < 0)
				{
					return specializations[i];
				}
			}

			return specializations[0];
		}

		public override Texture2D getIcon()
		{
			return ResourceList.StaticIcons.Male;
		}

		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabColonistShip" + (mSize == Size.Large ? "Large" : "Small"));
		}
	}
}
