namespace Planetbase
{
	// Module type names without the ModuleType prefix, for sound definitions set in the editor.
	public enum ModuleName
	{
		OxygenGenerator,
		WaterExtractor,
		SolarPanel,
		WindTurbine,
		PowerCollector,
		WaterTank,
		Airlock,
		Cabin,
		Dorm,
		Canteen,
		Bar,
		BioDome,
		MultiDome,
		SickBay,
		Lab,
		Storage,
		ProcessingPlant,
		Factory,
		RoboticsFacility,
		ControlCenter,
		Mine,
		LandingPad,
		Starport,
		RadioAntenna,
		Telescope,
		AntiMeteorLaser,
		Signpost,
		Monolith
	}
}
