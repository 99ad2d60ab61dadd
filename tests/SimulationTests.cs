// The colony that lives by itself: work, needs, ships, trade, events, disasters, milestones,
// achievements, statistics, game over, the tutorial, hints and signposts. The player's part runs through the host;
// the rules underneath run in this process through the game's own classes (one engine, games chained by the game).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Planetbase;
using UnityEngine;
using Xunit;
using Module = Planetbase.Module;
using static Script;

// Tests that run the engine in the test process share it, so they must not run in parallel with each other
[CollectionDefinition("Engine")]
public class EngineCollection { }

[Collection("Engine")]
public class SimulationTests
{
	// What the player placed the colonists build, with the colony ship's materials
	[Fact]
	public void ColonistsBuildWhatWasPlaced()
	{
		InProcess.NewColony();
		Module oxygen = place<ModuleTypeOxygenGenerator>(0, 0, 1);
		place<ModuleTypeAirlock>(0, 20, 0, oxygen);
		place<ModuleTypeSolarPanel>(22, 0, 1, oxygen);
		place<ModuleTypeWaterExtractor>(0, -20, 0, oxygen);
		bool completed = false;
		Assert.True(until(() => (completed |= messageShown(S("message_structures_completed"))) && all<Construction>(typeof(Construction), "mConstructions").All(c => c.isBuilt()), 4000));
	}

	// Colonists and bots carry loose resources into storage, and repair what is damaged; the colony saved then
	// goes on from the title's Continue
	[Fact]
	public void ColonistsAndBotsStoreResourcesAndRepairAndTheSavedColonyGoesOn()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		place<ModuleTypeStorage>(-20, 0, 1, oxygen);
		buildAll();
		Character bot = Character.create(TypeList<Specialization, SpecializationList>.find<Carrier>(), Ship.getFirstOfType<ColonyShip>().getPosition() + new Vector3(5, 0, 5), Location.Exterior);
		Indicator condition = field<Indicator>(oxygen, "mConditionIndicator");
		condition.setValue(0.3f);
		bool carried = false, stored = false, repaired = false;
		Assert.True(until(() =>
		{
			carried |= bot.isLoaded();
			stored |= all<Resource>(typeof(Resource), "mResources").Any(r => r.getState() == Resource.State.Stored);
			repaired |= condition.getValue() > 0.9f;
			return carried && stored && repaired;
		}, 3000), carried + " " + stored + " " + repaired + " " + state());

		run("key F9\nwait 5\n");
		HostResult r = HostRun.Run(wait("new_game") + "wait 30\n" + click("continue_game") + wait("press_any_key") + "key Space\nwait 600\n", Environment.GetEnvironmentVariable("HOME"));
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[Label] \"6\" ", r.Output);
		Assert.DoesNotContain("[ERROR]", File.ReadAllText(Path.Combine(r.FilesFolder, "log.txt")));
	}

	// Paths outside go round the ground that a structure blocks, and take their way again once it is freed
	[Fact]
	public void ExteriorPathsGoRoundBlockedGround()
	{
		InProcess.NewColony();
		NavigationGraph graph = NavigationGraph.getExterior();
		Vector3 center = Ship.getFirstOfType<ColonyShip>().getPosition() + new Vector3(0, 0, -80);
		// Across the ground from 30 m west of the center to 30 m east of it
		NavigationPath across()
		{
			NavigationPath p = graph.calculatePath(null, center + new Vector3(-30, 0, 0), center + new Vector3(30, 0, 0), 0);
			for (int i = 0; i < 20 && p.getStatus() == NavigationPath.Status.Processing; i++) NavigationGraph.update();
			Assert.Equal(NavigationPath.Status.Full, p.getStatus());
			return p;
		}
		float nearest(NavigationPath p) => p.getNodes().Min(n => new Vector2(n.getPosition().x - center.x, n.getPosition().z - center.z).magnitude);
		string way(NavigationPath p) => string.Join(" ", p.getNodes().Select(n => n.getPosition()));
		NavigationPath free = across();
		Assert.True(nearest(free) < 12);
		graph.addBlocker(center, 12);
		Assert.True(nearest(across()) >= 12);
		graph.removeBlocker(center, 12);
		Assert.Equal(way(free), way(across()));
	}

	// Paths from two structures may meet at a small one: the second link's sweep passes beside the first path
	[Fact]
	public void PathsMayMeetAtASmallStructure()
	{
		InProcess.NewColony();
		Module water = place<ModuleTypeWaterExtractor>(0, 0, 0);
		place<ModuleTypeWindTurbine>(-15, -12, 1, water);
		Module collector = place<ModuleTypePowerCollector>(6, -19, 1);
		Assert.True(Connection.canLink(collector, water));
	}

	// Colonists mine ore, and fill and operate the machine that turns ore into metal
	[Fact]
	public void ColonistsMineAndOperate()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		place<ModuleTypeMine>(25, 30, 1, sAirlock);
		Module plant = place<ModuleTypeProcessingPlant>(-20, 0, 1, oxygen);
		ConstructionComponent processor = place<MetalProcessor>(plant);
		buildAll();
		ResourceType ore = TypeList<ResourceType, ResourceTypeList>.find<Ore>();
		var given = new HashSet<Resource>();
		for (int i = 0; i < 2; i++) given.Add(Resource.create(ore, plant.getPosition() + new Vector3(2, 0, i), Location.Interior));
		foreach (Resource resource in given) resource.drop(Resource.State.Idle);
		bool mined = false, operated = false;
		Assert.True(until(() =>
		{
			mined |= all<Resource>(typeof(Resource), "mResources").Any(r => r.getResourceType() == ore && !given.Contains(r));
			operated |= processor.anyInteractions() && given.All(r => r.isEmbedded() || r.isDestroyed());
			return mined && operated;
		}, 3000), mined + " " + operated + " " + state());
	}

	// A meal maker, which needs no operator, turns the vegetables carried into it into meals (a new component
	// has no wear that would hold its production back)
	[Fact]
	public void MealMakerTurnsVegetablesIntoMeals()
	{
		InProcess.NewColony();
		Module canteen = place<ModuleTypeCanteen>(-20, 0, 1, baseColony());
		place<MealMaker>(canteen);
		buildAll();
		ResourceType vegetables = TypeList<ResourceType, ResourceTypeList>.find<Vegetables>();
		for (int i = 0; i < 3; i++) Resource.create(vegetables, canteen.getPosition() + new Vector3(2, 0, i), Location.Interior).drop(Resource.State.Idle);
		Assert.True(until(() => Resource.getTotalAmounts().getAmount(vegetables) < 3, 3000), state());
	}

	// Needs are met where the colony offers it: a meal at a table, a drink at a fountain, a bunk, a sick bay bed
	[Fact]
	public void ColonistsEatDrinkSleepAndHealInTheBase()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		Module storage = place<ModuleTypeStorage>(-20, 0, 1, oxygen);
		Module canteen = place<ModuleTypeCanteen>(-20, 20, 1, storage);
		place<Table>(canteen);
		place<DrinkingFountain>(canteen);
		place<Bunk>(place<ModuleTypeDorm>(-20, -20, 1, storage));
		place<SickBayBed>(place<ModuleTypeSickBay>(-40, 0, 1, storage));
		buildAll();

		List<Character> colonists = characters<Colonist>();
		CharacterIndicator[] needs = { CharacterIndicator.Nutrition, CharacterIndicator.Hydration, CharacterIndicator.Sleep, CharacterIndicator.Health };
		for (int i = 0; i < needs.Length; i++) indicator(colonists[i], needs[i]).setValue(0.3f);
		Assert.True(until(() => Enumerable.Range(0, needs.Length).All(i => indicator(colonists[i], needs[i]).getValue() > 0.45f), 3000), state());
	}

	// Ships land only where the landing permissions let them
	[Fact]
	public void ShipsLandByTheLandingPermissions()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		place<ModuleTypeLandingPad>(0, 45, 2, sAirlock);
		buildAll();
		LandingPermissions permissions = LandingShipManager.getInstance().getLandingPermissions();
		permissions.getColonistRefBool().set(false);
		setField(LandingShipManager.getInstance(), "mTimeSinceLastColonistLanding", 10000f);
		Assert.False(until(() => Ship.getFirstOfType<ColonistShip>() != null, 300));

		permissions.getColonistRefBool().set(true);
		Assert.True(until(() => Colony.getInstance().getColonistCount() > 6, 2000));

		// The ship takes off and is gone once its stay time, 30 s, has passed
		LandingShip ship = Ship.getFirstOfType<ColonistShip>();
		Assert.True(until(() => typeof(LandingShip).GetField("mState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ship).ToString() == "TakingOff", 2000));
		double takeOff = Colony.getInstance().getGameTime();
		Assert.True(until(() => ship.isDestroyed(), 1000));
		Assert.InRange(Colony.getInstance().getGameTime() - takeOff, 29, 31);
	}

	// A landed merchant is clicked, goods are moved in its window, and the trade is carried out by the colonists
	[Fact]
	public void MerchantTradesThroughItsWindow()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		Module pad = place<ModuleTypeLandingPad>(0, 45, 2, sAirlock);
		place<ModuleTypeStarport>(30, 50, 4, pad);
		place<ModuleTypeSolarPanel>(44, 0, 1, sSolar);
		buildAll();
		LandingShipManager.getInstance().trySpawnMerchantShip();
		MerchantShip merchant = Ship.getFirstOfType<MerchantShip>();
		Assert.True(until(() => merchant.canTrade(), 1500));

		CameraManager.getInstance().focusOnPosition(merchant.getPosition(), 40);
		run("wait 120\n");
		Vector3 point = Camera.main.WorldToScreenPoint(merchant.getPosition() + Vector3.up * 3);
		run("move " + (int)point.x + " " + (int)(Screen.height - point.y) + "\nclick " + (int)point.x + " " + (int)(Screen.height - point.y) + "\nwait 5\n");
		Assert.NotNull(TextScreen.Find(S("merchant_stock")));

		// The merchant's cheapest goods for the base's dearest resources, as many as the merchant asks
		string bought = goodsItem("merchant_stock").Tooltip.Split(':')[0];
		Func<int> owned = () => all<Resource>(typeof(Resource), "mResources").Count(r => r.getName() == bought) + all<Character>(typeof(Character), "mCharacters").Count(c => c.getSpecialization().getName() == bought)
			+ TypeList<Tech, TechList>.get().Count(t => t.getName() == bought && TechManager.getInstance().isAcquired(t));
		int before = owned();
		run(clickItemBelow("merchant_stock", true));
		for (int i = 0; i < 30 && !TextScreen.Items.Any(item => item.Text == S("trade") && item.Enabled); i++) run(clickItemBelow("base_stock", false));
		run(clickButtonOf("trade"));
		// The base's goods are carried to the ship before the merchant's are handed over
		Assert.True(merchant.isTrading());
		Assert.True(until(() => field<bool>(merchant, "mDone"), 4000));
		Assert.True(owned() > before);
	}

	// The cheapest or dearest goods item of a section of the merchant window (its icon button), and a click on it
	static TextScreen.Item goodsItem(string sectionKey, bool dearest = false)
	{
		TextScreen.Item section = TextScreen.Find(S(sectionKey));
		var items = TextScreen.Items.Where(i => i.Kind == "Button" && i.Tooltip != null && i.Tooltip.Length > 0 && i.Rect.y > section.Rect.y && i.Rect.y < section.Rect.y + section.Rect.height);
		Func<TextScreen.Item, int> value = i => int.Parse(System.Text.RegularExpressions.Regex.Match(i.Tooltip, "[0-9]+").Value);
		return dearest ? items.OrderByDescending(value).First() : items.OrderBy(value).First();
	}

	static string clickItemBelow(string sectionKey, bool cheapestOne) => clickAt(goodsItem(sectionKey, !cheapestOne));

	// Clicks the icon button of a labelled item in a window
	static string clickButtonOf(string key)
	{
		TextScreen.Item label = TextScreen.Find(S(key));
		return clickAt(TextScreen.Items.Where(i => i.Kind == "Button" && i.Rect.y == label.Rect.y && i.Rect.x < label.Rect.x).OrderBy(i => label.Rect.x - i.Rect.x).First());
	}

	static string clickAt(TextScreen.Item item) => "click " + (int)(item.Rect.x + item.Rect.width / 2) + " " + (int)(item.Rect.y + item.Rect.height / 2) + "\nwait 2\n";

	// A visitor transmission is clicked in the message log, accepted, and its ship lands with the visitors; helped,
	// they go back to it, and when it leaves the colony's prestige grows by the event's reward, kept through a save and a
	// load
	[Fact]
	public void TransmissionAcceptedBringsVisitorsWhoLeaveTheirPrestigeReward()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		place<ModuleTypeLandingPad>(0, 45, 2, sAirlock);
		buildAll();
		VisitorEventType type = TypeList<VisitorEventType, VisitorEventTypeList>.find<VisitorEventFugitives>();
		VisitorEventManager.getInstance().onEventTriggered(new VisitorEvent(type, 4));
		run(click("message_incoming_transmission") + wait("transmission") + click("yes"));
		Assert.True(until(() => Character.getCountOfType<Guest>() == 4, 1500));
		// The colony meets their needs
		foreach (Character guest in characters<Guest>())
			foreach (Indicator need in field<Indicator[]>(guest, "mIndicators")) if (need != null) need.setValue(need.getMax());
		float structures = Module.calculateTotalPrestige();
		Assert.True(until(() => Colony.getInstance().getPrestigeIndicator().getValue() == structures + type.getPrestigeReward(), 3000), state());

		run("key F9\nwait 5\n");
		GameManager.getInstance().setGameStateGameContinue();
		run(wait("press_any_key") + "key Space\nwait 60\n");
		Assert.Equal(structures + type.getPrestigeReward(), Colony.getInstance().getPrestigeIndicator().getValue());

		// The autosave falls due in the step the next event comes in, when that is a frame's last step: that save has no
		// pending event, and loads (a ship small enough for the landing pad, come when the pad is free, so that the event is
		// not held back)
		Assert.True(until(() => LandingShipManager.findLandingModule(LandingShip.Size.Regular) != null, 3000));
		object game = field<GameState>(GameManager.getInstance(), "mGameState");
		VisitorEventManager events = VisitorEventManager.getInstance();
		Assert.True(until(() =>
		{
			if (field<VisitorEvent>(events, "mNextEvent") == null) return true;
			setField(game, "mTimeSinceAutosave", GameplayConstants.AutoSaveFrequency);
			setField(events, "mNextEvent", new VisitorEvent(type, 4));
			setField(events, "mNextEventTime", 0f);
			return false;
		}, 4));
		GameManager.getInstance().setGameStateGameContinue();
		run(wait("press_any_key") + "key Space\nwait 60\n");
		// (the autosaves made here are removed: the autosave test starts from none)
		foreach (string autosave in Directory.GetFiles(SaveData.FolderName, "auto*.sav")) File.Delete(autosave);
	}

	// The police state achievement is earned with twenty armed guards, and not with nineteen
	[Fact]
	public void PoliceStateNeedsTwentyArmedGuards()
	{
		InProcess.NewColony();
		Achievement policeState = TypeList<Achievement, AchievementList>.find<AchievementPoliceState>();
		Specialization guard = TypeList<Specialization, SpecializationList>.find<Guard>();
		List<Character> guards = Enumerable.Range(0, 20).Select(i => Character.create(guard, Ship.getFirstOfType<ColonyShip>().getPosition() + new Vector3(i, 0, 10), Location.Exterior)).ToList();
		foreach (Character armed in guards.Skip(1)) armed.setArmed(true);
		Assert.False(until(() => AchievementManager.getInstance().isAchievementCompleted(policeState), 800));
		guards[0].setArmed(true);
		Assert.True(until(() => AchievementManager.getInstance().isAchievementCompleted(policeState), 800));
	}

	// Landed intruders are fled from while there is no alert, and fought on red alert
	[Fact]
	public void IntrudersAreFoughtOnRedAlert()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		place<ModuleTypeLandingPad>(0, 45, 2, sAirlock);
		buildAll();
		setField(LandingShipManager.getInstance(), "mTimeToNextIntruder", -1f);
		LandingShipManager.getInstance().trySpawnColonistShip();
		Assert.True(until(() => messageShown(S("message_intruders")), 1500), state());
		Func<bool> attacking = () => characters<Colonist>().Any(c => c.getCurrentAiRule() is AiRuleGoAttackIntruder);
		Assert.False(until(attacking, 200));

		SecurityManager.getInstance().setAlertState(AlertState.RedAlert);
		Assert.True(until(attacking, 600));
	}

	// A sandstorm (desert planet) and a solar flare (moon) come when their timers run out, not at once: each is
	// announced and sets the speed back to 1x
	[Fact]
	public void SandstormsAndSolarFlaresComeOnTheirTimers()
	{
		InProcess.NewColony(0);
		Assert.False(until(() => SandstormManager.getInstance().isSandstormInprogress(), 200));
		Assert.True(until(() => SandstormManager.getInstance().isSandstormInprogress(), 2000));
		Assert.Equal(1, TimeManager.getInstance().getTimeScale());
		Assert.True(messageShown(S("message_sandstorm_now")));

		InProcess.NewColony(2);
		Assert.False(until(() => SolarFlareManager.getInstance().isSolarFlareInprogress(), 200));
		setField(SolarFlareManager.getInstance(), "mTimeToNextSolarFlare", 1f);
		EnvironmentManager.getInstance().setTimeOfDay(0.1f);
		Assert.True(until(() => SolarFlareManager.getInstance().isSolarFlareInprogress(), 10));
		Assert.Equal(1, TimeManager.getInstance().getTimeScale());
		Assert.True(messageShown(S("message_solar_flare_now")));
	}

	// On the moon meteors keep falling and land; one that falls on a structure hits it
	[Fact]
	public void MeteorsFallAndHitWhatIsBelow()
	{
		InProcess.NewColony(2);
		Module oxygen = baseColony();
		Func<GameObject[]> meteors = () => field<List<GameObject>>(MeteorManager.getInstance(), "mMeteors").ToArray();
		Assert.True(until(() => meteors().Length > 0, 400));
		// Meteors come by game time: at 4x speed the next one falls within a quarter of its period in frames
		Func<int> spawned = () => field<int>(MeteorManager.getInstance(), "mIndex");
		int count = spawned();
		Assert.True(until(() => spawned() > count, (int)(field<float>(MeteorManager.getInstance(), "mMeteorFrequency") * 30 / 4) + 2));
		GameObject first = meteors()[0];
		Assert.True(until(() => first == null, 1500));

		MeteorManager.getInstance().spawnMeteor(oxygen.getPosition());
		Assert.True(until(() => messageShown(S("message_meteor_hit").Replace(" (1)", "")), 600));
	}

	// A new colony left to itself: its colonists come out of the colony ship, hints and a
	// sandstorm come, they run out of oxygen outside; with no colonist left the game is over, and OK leads back to the
	// title
	[Fact]
	public void NewColonyLeftToItselfEndsInGameOver()
	{
		string speedUp = "key Equals\nkey Equals\n";
		HostResult r = HostRun.Run(NewGame() + "wait 300\n" + speedUp + string.Concat(Enumerable.Repeat("wait 150\nscreen\n" + speedUp, 40))
			+ wait("game_over_title") + "screen\n" + click("ok") + wait("new_game"));
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[Label] \"6\" ", r.Output);
		Assert.Contains("\"" + S("game_hint") + ": ", r.Output);
		Assert.Contains("\"" + S("message_sandstorm_now") + "\"", r.Output);
		Assert.Contains("\"" + S("game_over_text") + "\"", r.Output);
	}

	// The tutorial from the title through every stage, each by what its text asks the player to do: modules put down
	// on the spots it marks (the last four where the player likes, beside the base), linked, built, furnished, the tops
	// hidden, the colony ship recycled; at its end the game goes back to the title, the tutorial kept as completed in
	// the profile
	[Fact]
	public void TutorialIsPlayedThroughToItsEnd()
	{
		InProcess.Scene();
		GameManager.getInstance().setGameStateTitle();
		act(wait("tutorial") + click("tutorial") + wait("press_any_key") + "key Space\n");
		ok("welcome", 2);
		ok("camera");
		act("keydown D\nwait 30\nkeyup D\nkeydown Q\nwait 30\nkeyup Q\nkeydown E\nwait 30\nkeyup E\n");
		ok("structures");
		Module oxygen = build<ModuleTypeOxygenGenerator>(939, 951);
		ok("power");
		Module solar = build<ModuleTypeSolarPanel>(919, 950);
		ok("connections");
		link(solar, oxygen);
		ok("well_done");
		ok("water");
		Module water = build<ModuleTypeWaterExtractor>(915, 932);
		link(water, solar);
		ok("airlock");
		Module airlock = build<ModuleTypeAirlock>(958, 951);
		link(airlock, oxygen);
		ok("canteen");
		Module canteen = build<ModuleTypeCanteen>(942, 972);
		link(canteen, oxygen);
		ok("components");
		// the colonists get hungry soon, and eat only at a table: it is built before the others take the builder
		furnish(canteen, "Table");
		Assert.True(until(() => ConstructionComponent.allBuilt(), 20000), state());
		furnish(canteen, "VideoScreen", "DrinkingFountain");
		ok("tops");
		if (field<GameStateGame>(GameManager.getInstance(), "mGameState").shouldRenderTops()) act("key Tab\nwait 10\n");
		ok("dead_ends");
		// the drinking fountain too is built before the next structure takes the builder
		Assert.True(until(() => Construction.allBuilt() && ConstructionComponent.allBuilt(), 20000), state());
		Module dorm = build<ModuleTypeDorm>(923, 976);
		link(dorm, canteen);
		furnish(dorm, "Bunk");
		ok("power_storage");
		link(build<ModuleTypePowerCollector>(921, 913, 1), water);
		link(build<ModuleTypeWindTurbine>(900, 920, 1), water);
		ok("food");
		Module dome = build<ModuleTypeBioDome>(948, 990);
		link(dome, canteen);
		furnish(dome, "TomatoPad", "OnionPad");
		furnish(canteen, "MealMaker");
		ok("well_done");
		ok("recycle");
		ColonyShip ship = Ship.getFirstOfType<ColonyShip>();
		look(ship.getPosition());
		select(ship);
		// the recycle button by its key: the task text also says "Recycle"
		act("key Delete\nwait 5\n" + click("yes"));
		ok("mine");
		link(build<ModuleTypeMine>(984, 948.7f), airlock);
		ok("processing_plant");
		Module plant = build<ModuleTypeProcessingPlant>(930, 996);
		link(plant, dome);
		furnish(plant, "MetalProcessor");
		ok("bioplastic");
		furnish(plant, "BioplasticProcessor");
		furnish(dome, "RicePad");
		ok("spares");
		Module factory = build<ModuleTypeFactory>(948, 930);
		link(factory, oxygen);
		furnish(factory, "SparesWorkshop");
		ok("health");
		Module sickBay = build<ModuleTypeSickBay>(970, 925);
		link(sickBay, factory);
		furnish(sickBay, "SickBayBed");
		ok("medical_supplies");
		Module lab = build<ModuleTypeLab>(950, 912);
		link(lab, factory);
		furnish(lab, "Workbench");
		furnish(dome, "MedicinalPad");
		ok("arrivals");
		link(build<ModuleTypeLandingPad>(970, 905), lab);
		ok("final");
		act(wait("new_game"));
		Assert.True(Profile.getInstance().isTutorialCompleted());
		Assert.Contains("<tutorial-completed value=\"True\"", File.ReadAllText(Path.Combine(Util.getFilesFolder(), "Profile", "profile.sav")));
	}

	// The player puts the time back to normal speed while placing and linking
	const string Slower = "key KeypadMinus\nwait 2\nkey KeypadMinus\nwait 2\n";

	// Clicks the OK of a tutorial stage's message (or of its "well done"), as many times as it has pages
	static void ok(string stage, int pages = 1)
	{
		string title = S(stage == "well_done" ? "tutorial_well_done" : "tutorial_" + stage + "_title");
		for (int i = 0; i < pages; i++)
		{
			// While the colonists work, time goes faster, as the tutorial asks
			Assert.True(until(() => TextScreen.Items.Any(item => item.Text == title), 20000), title + "\n" + state());
			act(click("ok") + "wait 5\n" + Slower);
		}
	}

	static Vector3 floor(float x, float z)
	{
		PhysicsUtil.findFloor(new Vector3(x, 100, z), out Vector3 floor);
		return floor;
	}

	// The screen point of the position, as the input script counts it (y from the top)
	static string screenAt(Vector3 position)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(position);
		return (int)Math.Round(point.x) + " " + (int)Math.Round(Screen.height - point.y);
	}

	// The mouse over the position, where a module or component being placed follows it
	static string moveTo(Vector3 position) => "move " + screenAt(position) + "\nwait 5\n";

	static string clickAt(Vector3 position) => moveTo(position) + "click " + screenAt(position) + "\nwait 10\n";

	// A click where the mouse already is, which is where the placed module or component shows as fitting
	static string clickHere() => "click " + (int)Input.mousePosition.x + " " + (int)(Screen.height - Input.mousePosition.y) + "\n";

	// Pans the camera with the keys until the position is near the middle of the screen
	static void look(Vector3 position)
	{
		for (int i = 0; i < 200; i++)
		{
			Transform camera = Camera.main.transform;
			Vector3 forward = new Vector3(camera.forward.x, 0, camera.forward.z).normalized, right = new Vector3(forward.z, 0, -forward.x);
			Vector3 offset = position - camera.position;
			// how far ahead on the ground the middle of the screen is
			float ahead = offset.y / camera.forward.y * new Vector2(camera.forward.x, camera.forward.z).magnitude;
			float x = Vector3.Dot(offset, right), z = Vector3.Dot(offset, forward) - ahead;
			string keys = (x > 8 ? "D" : x < -8 ? "A" : "") + (z > 8 ? "W" : z < -8 ? "S" : "");
			if (keys == "") return;
			act(string.Concat(keys.Select(k => "keydown " + k + "\n")) + "wait 2\n" + string.Concat(keys.Select(k => "keyup " + k + "\n")));
		}
		Assert.Fail("camera can't look at " + position);
	}

	// Builds a module from the build menu (made larger by the steps given) on the spot the tutorial marks, or, where the
	// player chooses, at the first spot round the one given where it shows as fitting
	static Module build<T>(float x, float z, int larger = 0) where T : ModuleType
	{
		ModuleType type = TypeList<ModuleType, ModuleTypeList>.find<T>();
		Vector3 given = floor(x, z);
		look(given);
		// the build button by its place: the tutorial's task text also says "Build"; a click just after a selection
		// waits for its cooldown
		act("wait 10\nclick 33 33\nwait 5\nclick " + (type.isExterior() ? "81" : "33") + " 33\nwait 5\nclick \"(Build)" + typeof(T).Name + "\"\nwait 10\n"
			+ string.Concat(Enumerable.Repeat("key R\n", larger)));
		object game = field<object>(GameManager.getInstance(), "mGameState");
		// (where the menu was clicked the module may already show as fitting, far away)
		for (int spot = 0; spot == 0 || (spot < 64 && field<Module>(game, "mActiveModule")?.isValidPosition() != true); spot++)
		{
			Vector3 point = given + Quaternion.Euler(0, spot * 45, 0) * Vector3.forward * (spot / 8 * 2), screen = Camera.main.WorldToScreenPoint(point);
			// only spots on the screen
			if (new Rect(0, 0, Screen.width, Screen.height).Contains(new Vector2(screen.x, screen.y))) act(moveTo(point) + "wait 2\n");
		}
		act(clickHere() + "wait 5\nkey Escape\nwait 2\n");
		Module module = Module.findOfType(type);
		Assert.True(module != null, typeof(T).Name + " not placed\n" + TextScreen.Print());
		return module;
	}

	static void select(Selectable selectable)
	{
		// first the middle, then nearer the wall (with the tops hidden the middle may show a component); where something
		// taller stands in the way, the camera is moved aside
		for (int i = 0; i < 18 && Selection.getSelected() != selectable; i++)
		{
			if (i == 9) act("keydown A\nwait 15\nkeyup A\nwait 5\n");
			act(clickAt(selectable.getPosition() + Vector3.up * 2 + Quaternion.Euler(0, i * 90, 0) * Vector3.forward * (i % 9 == 0 ? 0 : selectable.getRadius() * (i % 9 < 5 ? 0.7f : 0.4f))));
		}
		Assert.True(Selection.getSelected() == selectable, selectable.getName() + " not selected: " + Selection.getSelected()?.getName() + " at " + Selection.getSelected()?.getPosition());
	}

	static void link(Module a, Module b)
	{
		look((a.getPosition() + b.getPosition()) * 0.5f);
		// with the tops hidden a click in a structure takes what is inside it: they are shown again first
		if (!field<GameStateGame>(GameManager.getInstance(), "mGameState").shouldRenderTops()) act("key Tab\nwait 10\n");
		// a colonist walking past may take a click: the player clicks again
		for (int i = 0; i < 8 && !a.isLinkedTo(b); i++)
		{
			select(i % 2 == 0 ? a : b);
			select(i % 2 == 0 ? b : a);
			act("wait 2\n");
			if (TextScreen.Find(S("tooltip_link")) != null) act(click("tooltip_link") + "wait 10\n");
		}
		Assert.True(a.isLinkedTo(b), a.getName() + " not linked to " + b.getName() + "\n" + TextScreen.Print());
	}

	// Selects the module, opens its edit menu and puts each component down at the first spot inside where it shows as
	// fitting
	static void furnish(Module module, params string[] components)
	{
		// only a built module, linked inside, can be edited: time goes faster until then
		Assert.True(until(() => module.isActionMenuEnabled(), 20000), state());
		act(Slower);
		look(module.getPosition());
		select(module);
		act(click("tooltip_edit") + "wait 30\n");
		object game = field<object>(GameManager.getInstance(), "mGameState");
		foreach (string component in components)
		{
			act("click \"(Build)" + component + "\"\nwait 5\n");
			int spot = 0;
			for (; spot < 64 && field<ConstructionComponent>(game, "mPlacedComponent")?.isValidPosition() != true; spot++)
				act(moveTo(module.getPosition() + Quaternion.Euler(0, spot * 45 + spot / 8 * 22.5f, 0) * Vector3.forward * (module.getRadius() * (spot / 8) / 8)) + "wait 2\n");
			// editing ends with the last one, before the tutorial's next message
			act(clickHere() + "wait 5\n" + (component == components.Last() ? "key Escape\nwait 5\n" : ""));
			Assert.True(field<ConstructionComponent>(game, "mPlacedComponent") == null, component + " not placed\n" + TextScreen.Print());
		}
	}

	// Achievements go to Steam when its client runs (SteamAppId set), else to the game's own list
	[Fact]
	public void AchievementsGoToSteamWhenItRunsAndToTheGamesOwnListOtherwise()
	{
		Environment.SetEnvironmentVariable("SteamAppId", "480");
		try
		{
			InProcess.NewColony();
			Assert.Equal("AchievementInterfaceSteam", AchievementManager.getInstance().getInterfaceName());
			Assert.True(until(() => Steamworks.SteamUserStats.GetAchievement("AchievementDesertLanding", out bool achieved) && achieved, 1000));
		}
		finally
		{
			Environment.SetEnvironmentVariable("SteamAppId", null);
		}
		InProcess.NewColony();
		Assert.Equal("AchievementInterfaceDebug", AchievementManager.getInstance().getInterfaceName());
		Assert.True(until(() => AchievementManager.getInstance().isAchievementCompleted(TypeList<Achievement, AchievementList>.find<AchievementDesertLanding>()), 1000));
	}

	// Statistics are sampled six times a game day: colonists, resources, the power balance
	[Fact]
	public void StatisticsAreSampledSixTimesADay()
	{
		InProcess.NewColony();
		baseColony();
		Dictionary<string, CountHistory> data = StatsCollector.getInstance().getData();
		List<int> colonists = data[typeof(Colonist).Name].getList();
		int samples = colonists.Count;
		Assert.True(until(() => colonists.Count > samples, 1000));
		double sampled = Colony.getInstance().getGameTime();
		Assert.True(until(() => colonists.Count > samples + 1, 1000));
		float period = (EnvironmentManager.getInstance().getDayTime() + EnvironmentManager.getInstance().getNightTime()) / StatsCollector.RefreshesPerDay;
		Assert.InRange(Colony.getInstance().getGameTime() - sampled, period - 1, period + 1);
		Assert.Equal(6, colonists.Last());
		Assert.True(data[StatsCollector.StatPowerBalance].getList().Last() > 0);
	}

	// After 15 minutes of play with no window open the game autosaves; an open window holds the clock
	[Fact]
	public void AutosaveComesAfterFifteenMinutesWithNoWindowOpen()
	{
		InProcess.NewColony();
		object game = field<GameState>(GameManager.getInstance(), "mGameState");
		setField(game, "mTimeSinceAutosave", GameplayConstants.AutoSaveFrequency - 1f);
		string auto1 = Path.Combine(SaveData.FolderName, "auto1.sav");
		run("key F2\nwait 60\n");
		Assert.False(File.Exists(auto1));
		run("key F2\nwait 60\n");
		Assert.True(File.Exists(auto1));
		Assert.True(new SaveData(auto1, DateTime.Now).isValid() && new SaveData(auto1, DateTime.Now).getPlanetIndex() == 0);
	}

	// A signpost's video screen shows the colony name, as the game writes it into the screen's text scene at the end
	// of the frame the signpost appears in
	[Fact]
	public void SignpostShowsTheColonyName()
	{
		InProcess.NewColony();
		Colony.getInstance().setName("Outpost Nine");
		GameObject textScene = ResourceList.getInstance().PrefabSignpostTextScene;
		if (textScene.GetComponent<TextSceneTexts>() == null) textScene.AddComponent<TextSceneTexts>();
		place<ModuleTypeSignpost>(0, 0, 0);
		buildAll();
		Assert.Equal("OUTPOST NINE", TextSceneTexts.Last[0].text);
	}

	// Keeps the text meshes of the last text scene made from the signpost's prefab
	class TextSceneTexts : MonoBehaviour
	{
		public static TextMesh[] Last;
		void Awake() { Last = gameObject.GetComponentsInChildren<TextMesh>(); }
	}

	// While a telescope is operated from the control center, the anti-meteor laser locks on to falling meteors (as
	// often as the interception chance says) and destroys them in the air
	[Fact]
	public void AntiMeteorLaserShootsMeteorsDown()
	{
		InProcess.NewColony(2);
		Module oxygen = baseColony();
		place<TelescopeConsole>(place<ModuleTypeControlCenter>(-20, 0, 1, oxygen));
		place<ModuleTypeTelescope>(-20, 30, 2, sAirlock);
		Module laser = place<ModuleTypeAntiMeteorLaser>(20, 30, 1, sAirlock);
		place<ModuleTypeSolarPanel>(44, 0, 1, sSolar);
		buildAll();
		// Meteors fall where the laser can reach while the telescope is operated, until one is picked by chance
		GameObject target = null;
		Assert.True(until(() => Colony.getInstance().getDisasterInterceptionChance() > 0, 2000), state());
		for (int i = 0; i < 40 && target == null; i++)
		{
			if (Colony.getInstance().getDisasterInterceptionChance() > 0) MeteorManager.getInstance().spawnMeteor(laser.getPosition());
			until(() => (target = field<GameObject>(laser, "mTargetMeteor")) != null, 20);
		}
		Assert.NotNull(target);
		MeteorBehaviour meteor = target.GetComponent<MeteorBehaviour>();
		Assert.True(until(() => target == null, 300));
		Assert.False(field<bool>(meteor, "mCollided"));
	}

	// A colonist with a status sign over the head (low health) is selected by a click on it, again and again
	[Fact]
	public void ColonistsWithASignAreSelected()
	{
		InProcess.NewColony();
		Character colonist = characters<Colonist>()[0];
		indicator(colonist, CharacterIndicator.Health).setValue(0.25f);
		Assert.True(until(() => colonist.hasSign(SignType.Health), 300));
		TimeManager.getInstance().setNormalSpeed();
		int selected = 0;
		for (int i = 0; i < 6; i++)
		{
			Vector3 point = Camera.main.WorldToScreenPoint(colonist.getPosition() + Vector3.up);
			run("move " + (int)point.x + " " + (int)(Screen.height - point.y) + "\nclick " + (int)point.x + " " + (int)(Screen.height - point.y) + "\nwait 10\n");
			if (Selection.getSelected() == colonist) selected++;
		}
		Assert.True(selected >= 3, selected + " " + state());
	}

	// Charged power collectors cover the shortfall through the night, with their release sound
	[Fact]
	public void ChargedPowerCollectorsCoverTheNight()
	{
		InProcess.NewColony();
		Module oxygen = baseColony();
		Module collector = place<ModuleTypePowerCollector>(-20, 0, 1, oxygen);
		Module[] collectors = { collector, place<ModuleTypePowerCollector>(-20, 20, 1, collector), place<ModuleTypePowerCollector>(-20, -20, 1, collector) };
		buildAll();
		foreach (Module module in collectors) field<Indicator>(module, "mPowerStorageIndicator").setValue(module.getPowerStorageCapacity());
		bool released = false;
		Assert.True(until(() => (released |= collectors.Any(c => field<int>(c, "mReleaseSoundId") != -1)) && EnvironmentManager.getInstance().isDay(), 9000), state());
		Assert.Equal(6, Colony.getInstance().getColonistCount());
	}

	// ---- the game in this process ----

	static void run(string script) => InProcess.Run(script);

	// Plays the input script with no frames after it, as a player goes on at once
	static void act(string script)
	{
		InputScript input = new InputScript(script);
		while (!input.IsFinished)
		{
			input.ApplyFrame();
			EngineLoop.Frame();
		}
		Assert.False(ErrorManager.hasErrorOcurred());
	}

	// Runs frames at 4x (as a player speeds up again after a disaster) until the condition holds (true) or the frames
	// are used up (false)
	static bool until(Func<bool> condition, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			while (TimeManager.getInstance().getTimeScale() == 1 || TimeManager.getInstance().getTimeScale() == 2) TimeManager.getInstance().increaseSpeed();
			EngineLoop.Frame();
			Assert.False(ErrorManager.hasErrorOcurred());
			if (condition()) return true;
		}
		return false;
	}

	static bool messageShown(string text)
	{
		MessageLog log = MessageLog.getInstance();
		return Enumerable.Range(0, log.getMessageCount()).Any(i => log.getMessage(i).getDescription().Contains(text));
	}

	static string state() => "t=" + Colony.getInstance().getGameTime() + " scale=" + TimeManager.getInstance().getTimeScale() + " tod=" + EnvironmentManager.getInstance().getTimeOfDay() + " storm=" + SandstormManager.getInstance().isSandstormInprogress() + "\n" + string.Join("\n", all<Character>(typeof(Character), "mCharacters").Select(c => c.getName() + " " + c.getState() + " " + c.getLocation() + " " + c.getPosition() + " " + c.getCurrentAiRule() + " " + c.getLoadedResource() + " " + indicator(c, CharacterIndicator.Oxygen)?.getValue()))
		+ "\n" + string.Join("\n", all<Construction>(typeof(Construction), "mConstructions").Select(c => c.getName() + " " + c.getPosition() + " built=" + c.isBuilt() + " op=" + c.isOperational() + " links=" + c.getLinkCount()));

	static T field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	static void setField(object o, string name, object value) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	static Indicator indicator(Character c, CharacterIndicator which) => field<Indicator[]>(c, "mIndicators")[(int)which];
	static List<Character> characters<T>() => Character.getCountOfType<T>() == 0 ? new List<Character>()
		: ((Dictionary<Type, List<Character>>)typeof(Character).GetField("mTypeCharacters", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))[typeof(T)];

	// A module placed by the player beside the colony ship (dx, dz from a spot next to it), linked to another; a mine
	// goes to the nearest slope that the game's placement rules accept for it
	static Module place<T>(float dx, float dz, int size, Module linkTo = null) where T : ModuleType
	{
		Vector3 position = Ship.getFirstOfType<ColonyShip>().getPosition() + new Vector3(60 + dx, 0, dz);
		Module module = Module.create(position, size, TypeList<ModuleType, ModuleTypeList>.find<T>());
		for (int i = 0; i < 400 && module.hasFlag(ModuleType.FlagMine); i++)
		{
			Vector3 candidate = position + Quaternion.Euler(0, i * 37, 0) * Vector3.forward * (i / 4);
			if (PhysicsUtil.findFloor(candidate + Vector3.up * 50, out Vector3 floor, out Vector3 normal) && module.canPlaceModule(floor, normal, Module.ValidSizes[size])
				&& Connection.canLink(linkTo, module, linkTo.getPosition(), new Vector3(floor.x, 0, floor.z)))
			{
				position = floor;
				break;
			}
		}
		position.y = 0;
		module.setPosition(position);
		module.onUserPlaced();
		if (linkTo != null) Module.linkModules(linkTo, module, true);
		return module;
	}

	// A component placed by the player in a module, at the first free spot
	static ConstructionComponent place<T>(Module module) where T : ComponentType
	{
		ConstructionComponent component = ConstructionComponent.create(module, TypeList<ComponentType, ComponentTypeList>.find<T>());
		int spot = 0;
		do component.setPosition(module.getPosition() + Quaternion.Euler(0, spot * 45, 0) * new Vector3(0, 0, spot == 0 ? 0 : 3 + spot / 8));
		while (!module.canPlaceComponent(component) && ++spot < 17);
		Assert.True(spot < 17);
		module.addComponent(component);
		component.onUserPlaced();
		return component;
	}

	static List<T> all<T>(Type type, string name) => ((System.Collections.IList)type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Cast<T>().ToList();

	// Finishes what was placed at once, as if built
	static void buildAll()
	{
		foreach (Construction construction in all<Construction>(typeof(Construction), "mConstructions")) if (!construction.isBuilt()) construction.onBuilt();
		foreach (ConstructionComponent component in all<ConstructionComponent>(typeof(ConstructionComponent), "mComponents")) if (!component.isBuilt()) component.onBuilt();
		until(() => false, 60);	// the grid is worked out in the next updates
	}

	static Module sAirlock, sSolar;

	// Puts the first sandstorm off (it would force the colony indoors for part of the day)
	static void noSandstormToday() => setField(SandstormManager.getInstance(), "mTimeToNextSandstorm", 10000f);

	// The usual first base, built: an oxygen generator with an airlock, solar panels and a water extractor; no sandstorm
	// today
	static Module baseColony()
	{
		Module oxygen = place<ModuleTypeOxygenGenerator>(0, 0, 1);
		sAirlock = place<ModuleTypeAirlock>(0, 20, 0, oxygen);
		sSolar = place<ModuleTypeSolarPanel>(22, 0, 1, oxygen);
		place<ModuleTypeSolarPanel>(22, -22, 1, sSolar);
		place<ModuleTypeWaterExtractor>(0, -20, 0, oxygen);
		buildAll();
		noSandstormToday();
		return oxygen;
	}
}
