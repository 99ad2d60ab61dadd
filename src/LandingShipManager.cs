/*
 * Schedules colonist, merchant and visitor ship landings and decides when a colonist or visitor
 * ship carries intruders. update turns frame time into fixed ticks. Each tick reads prestige,
 * welfare and population, scales each ship period by them, and advances a timer for each ship kind
 * only while that kind is permitted and no sandstorm or solar flare is active. A separate intruder
 * countdown runs faster at higher prestige. Once it goes negative, the next colonist or visitor
 * ship that actually finds a landing module is flagged and the countdown is reset. The timers and
 * permissions are saved and restored through serialize and deserialize.
 */
using System;
using System.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Planetbase
{
	public class LandingShipManager : Singleton<LandingShipManager>
	{
		// Members

		private const float TickTime = 1.1372f;

		/// <summary>
		/// Each landing timer counts up in tick units and is zeroed when its ship is attempted,
		/// whether or not a landing module is then found.
		/// </summary>
		private float mTimeSinceLastVisitorLanding;
		private float mTimeSinceLastColonistLanding;
		private float mTimeSinceLastMerchantLanding;
		/// <summary>
		/// Counts down to the next tick; because it starts at zero, the first update ticks
		/// immediately.
		/// </summary>
		private float mTickTime;
		/// <summary>
		/// Counts down; once below zero, the next colonist or visitor ship that spawns gets
		/// intruders.
		/// </summary>
		private float mTimeToNextIntruder;

		/// <summary>
		/// getLandingPermissions hands out this same instance, so changes made through it take
		/// effect on the next tick.
		/// </summary>
		private LandingPermissions mLandingPermissions = new LandingPermissions();

		// Methods

		public LandingShipManager()
		{
			// Seeds the intruder countdown with a randomized period before any tick runs.
			resetIntruderTimer();
		}

		public void update(float timeStep)
		{
			mTickTime -= timeStep;
			if (mTickTime <= 0f)
			{
				// Always passes the fixed TickTime rather than the accumulated frame time, so any
				// overshoot past zero is dropped and every timer advances by exactly 1.1372 per
				// tick.
				tick(TickTime);
				mTickTime = TickTime;
			}
		}

		private void tick(float timeStep)
		{
			// A sandstorm freezes every timer, including the intruder countdown, while a solar
			// flare alone still lets the intruder countdown advance.
			if (SandstormManager.getInstance().isSandstormInprogress())
			{
				return;
			}

			int colonistCount = Character.getCountOfType<Colonist>();

			float prestigeRatio = Colony.getInstance().getPrestigeIndicator().getRatio();
			float welfareRatio = Colony.getInstance().getWelfareIndicator().getRatio();

			float badPlaceMultiplier = 1f;
			// Each of these factors is 1.25 at a ratio of 0 and 0.75 at a ratio of 1, so prestige
			// 1 and welfare 1 give 0.75 × 0.75 = 0.5625 before the population factor; lower ratios
			// lengthen every period.
			badPlaceMultiplier *= 1.25f - prestigeRatio * 0.5f;
			badPlaceMultiplier *= 1.25f - welfareRatio * 0.5f;
			// This factor falls from 1.25 with no characters to 0.25 at 400 or more characters,
			// since 400 × 0.0025 = 1.
			badPlaceMultiplier *= 1.25f - Mathf.Clamp01(Character.getCount() * 0.0025f);

			float colonistCountMultiplier = 1f;
			if (colonistCount > GameplayConstants.PopulationSoftLimit)
			{
				// Lerp clamps its fraction, so the colonist period grows from 1× at the soft limit
				// to 2.5× at 100 over it and stays at 4× from 200 over.
				colonistCountMultiplier *= Mathf.Lerp(1f, 4f, (colonistCount - GameplayConstants.PopulationSoftLimit) / 200f);
			}

			// Keep track of the time until the next intruders
			if (mLandingPermissions.areColonistsAllowed() ||
				mLandingPermissions.areVisitorsAllowed())
			{
				if (prestigeRatio > PlanetManager.getCurrentPlanet().getIntruderMinPrestige())
				{
					// At a prestige ratio of 0.5 the countdown drops 2.5 times faster than tick
					// time.
					mTimeToNextIntruder -= timeStep * Mathf.Lerp(1f, 4f, prestigeRatio);
				}
			}

			// Colonist ships
			bool solarFlareInprogress = SolarFlareManager.getInstance().isSolarFlareInprogress();
			bool sandstormInprogress = SandstormManager.getInstance().isSandstormInprogress();
			if (!solarFlareInprogress && !sandstormInprogress &&
				colonistCount < GameplayConstants.PopulationHardLimit &&
				welfareRatio > GameplayConstants.MinStatusForColonistLanding &&
				mLandingPermissions.areColonistsAllowed())
			{
				mTimeSinceLastColonistLanding += timeStep;
				// Colonist ships use both the bad-place and the population multiplier; merchants
				// and visitors use only the bad-place one.
				if (mTimeSinceLastColonistLanding > GameplayConstants.ColonistShipPeriod * badPlaceMultiplier * colonistCountMultiplier)
				{
					mTimeSinceLastColonistLanding = 0;
					trySpawnColonistShip();
				}
			}

			// Merchant ships
			if (!solarFlareInprogress &&
				!sandstormInprogress &&
				mLandingPermissions.areMerchantsAllowed())
			{
				mTimeSinceLastMerchantLanding += timeStep;
				if (mTimeSinceLastMerchantLanding > GameplayConstants.MerchantShipPeriod * badPlaceMultiplier)
				{
					mTimeSinceLastMerchantLanding = 0;
					trySpawnMerchantShip();
				}
			}

			// Visitor ships
			if (!solarFlareInprogress &&
				!sandstormInprogress &&
				welfareRatio > 0.5f &&
				prestigeRatio > GameplayConstants.MinPrestigeForVisitorLanding &&
				mLandingPermissions.areVisitorsAllowed())
			{
				mTimeSinceLastVisitorLanding += timeStep;
				if (mTimeSinceLastVisitorLanding > GameplayConstants.VisitorShipPeriod * badPlaceMultiplier)
				{
					mTimeSinceLastVisitorLanding = 0;
					trySpawnVisitorShip();
				}
			}
		}

		public void generateVisitorEvent(VisitorEvent visitorEvent)
		{
			LandingShip.Size size = visitorEvent.getShipSize();
			Module landingModule = findLandingModule(size);
			if (null != landingModule)
			{
				// When no suitable landing module is found, nothing is created and the event is
				// not kept for a later try.
				VisitorShip visitor = LandingShip.create<VisitorShip>(landingModule, size, visitorEvent.getVisitorEventType().getShipType());
				visitor.setVisitorEvent(visitorEvent);
			}
		}

		public void trySpawnColonistShip()
		{
			LandingShip.Size size = LandingShip.Size.Regular;
			// A large ship is considered only when some operational module can take one; otherwise
			// the size stays Regular.
			if (null != findLandingModule(LandingShip.Size.Large))
			{
				size = Random.Range(0, 2) == 0 ? LandingShip.Size.Regular : LandingShip.Size.Large;
			}

			// The search is repeated with the chosen size, and its random centre may yield a
			// different module than the check above.
			Module landingModule = findLandingModule(size);
			if (null != landingModule)
			{
				LandingShip landingShip = LandingShip.create<ColonistShip>(landingModule, size, VisitorShipType.Count);
				
				// Reset timer when the timer has expired
				if (mTimeToNextIntruder < 0)
				{
					// Only a ship that actually spawns uses up the expired countdown; if no module
					// was found, it stays negative for the next colonist or visitor ship.
					resetIntruderTimer();

					// Ship contains criminals
					landingShip.setIntruders();
				}
			}
		}

		public static int getExtraIntruders()
		{
			// The thresholds add up: a prestige excess of 0.6 over the planet minimum passes all
			// three checks and adds 1 + 2 + 3 = 6 to the planet's base count, while 0.2 adds just
			// 1.
			const float IntruderMinStep = 0.1f;

			Planet currentPlanet = PlanetManager.getCurrentPlanet();
			float prestige = Colony.getInstance().getPrestigeIndicator().getRatio() - currentPlanet.getIntruderMinPrestige();
			int extraIntruders = currentPlanet.getExtraIntruders();

			if (prestige > IntruderMinStep * 1f)
			{
				++extraIntruders;
			}
			if (prestige > IntruderMinStep * 3f)
			{
				extraIntruders += 2;
			}
			if (prestige > IntruderMinStep * 5f)
			{
				extraIntruders += 3;
			}

			return extraIntruders;
		}

		private void resetIntruderTimer()
		{
			// The float overload of Random.Range spreads the period up to 1800 either side of
			// IntruderPeriod.
			mTimeToNextIntruder = GameplayConstants.IntruderPeriod + Random.Range(-1800f, 1800f);
		}

		public void trySpawnMerchantShip()
		{
			// Merchants always use a large ship, so they need a module with a ConnectorEntrance
			// path.
			LandingShip.Size size = LandingShip.Size.Large;

			Module landingModule = findLandingModule(size);
			if (null != landingModule)
			{
				LandingShip.create<MerchantShip>(landingModule, size, VisitorShipType.Merchant);
			}
		}

		public void trySpawnVisitorShip()
		{
			const VisitorShipType type = VisitorShipType.Count;
			ModuleType starportModuleType = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStarport>();
			// Visitors only arrive once a starport is built; without one this call does nothing,
			// even though the caller has already zeroed the visitor timer.
			if (Module.isModuleTypeBuilt(starportModuleType))
			{
				LandingShip.Size size = Random.Range(0, 2) == 0 ? LandingShip.Size.Regular : LandingShip.Size.Large;
				VisitorShip visitor;

				Module landingModule = findLandingModule(size);
				if (null != landingModule)
				{
					visitor = LandingShip.create<VisitorShip>(landingModule, size, type);

					// Reset timer when the timer has expired
					if (mTimeToNextIntruder < 0)
					{
						resetIntruderTimer();

						// Ship contains criminals
						visitor.setIntruders();
					}
				}
			}
		}

		/// <summary>
		/// Large ships can only use ConnectorEntrance, while regular ships try ConnectorFront first
		/// and fall back to ConnectorEntrance. A null result means no operational module offers the
		/// needed path. Each lookup is centred on a random point from
		/// MathUtil.randFlatVector(1000f).
		/// </summary>
		public static Module findLandingModule(LandingShip.Size size)
		{
			Vector3 center = MathUtil.randFlatVector(1000f);
			if (LandingShip.Size.Large == size)
			{
				return Module.findOperational(center, (int)ModulePath.ConnectorEntrance, 0);
			}

			Module module = Module.findOperational(center, (int)ModulePath.ConnectorFront, 0);
			if (null == module)
			{
				module = Module.findOperational(center, (int)ModulePath.ConnectorEntrance, 0);
			}
			return module;
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, "ship-manager", name);

			Serialization.serializeFloat(node, "time-since-last-colonist-landing", mTimeSinceLastColonistLanding);
			Serialization.serializeFloat(node, "time-since-last-visitor-landing", mTimeSinceLastVisitorLanding);
			Serialization.serializeFloat(node, "time-since-last-merchant-landing", mTimeSinceLastMerchantLanding);
			Serialization.serializeFloat(node, "time-to-next-intruder", mTimeToNextIntruder);

			mLandingPermissions.serialize(node, "landing-permissions");
		}

		/// <summary>
		/// Reads back the four timers and the permissions child under the same names that serialize
		/// writes.
		/// </summary>
		public void deserialize(XmlNode node)
		{
			mTimeSinceLastColonistLanding = Serialization.deserializeFloat(node["time-since-last-colonist-landing"]);
			mTimeSinceLastVisitorLanding = Serialization.deserializeFloat(node["time-since-last-visitor-landing"]);
			mTimeSinceLastMerchantLanding = Serialization.deserializeFloat(node["time-since-last-merchant-landing"]);
			mTimeToNextIntruder = Serialization.deserializeFloat(node["time-to-next-intruder"]);

			mLandingPermissions.deserialize(node["landing-permissions"]);
		}

		public LandingPermissions getLandingPermissions()
		{
			return mLandingPermissions;
		}
	}
}
