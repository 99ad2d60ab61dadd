// A new colony and the in-game controls (building, linking, editing, selecting, recycling, the camera and the speed), run
// through the host as the player does, and the
// placement and linking rules under them, run in this process through the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Planetbase;
using UnityEngine;
using Xunit;
using static Script;
using Module = Planetbase.Module;

public static class Play
{
	// Clicks a control by its text or tooltip, then moves the mouse off it so its tooltip box can't be clicked next, and
	// waits out the cool-down after which a click on the world selects again
	public static string click(string key) => "click \"" + S(key) + "\"\nmove 640 5\nwait 10\n";

	// A player who has played the tutorial and reached the milestones (8 unlock every planet)
	public static string NewHome(int milestones = 0)
	{
		string home = HostRun.NewHome();
		string[] names = { "Survival", "SelfSufficiency", "Expansion", "Standing", "Century", "Robotization", "PowerMonger", "Megalomania" };
		string profile = Path.Combine(home, "Documents", Path.GetFileName(Util.getFilesFolder()), "Profile", "profile.sav");
		Directory.CreateDirectory(Path.GetDirectoryName(profile));
		File.WriteAllText(profile, "<profile version=\"8\"><completion><tutorial-played value=\"True\" /><tutorial-completed value=\"False\" /></completion><planets>"
			+ "<planet value=\"PlanetClassD\"><milestones>" + string.Concat(names.Take(milestones).Select(n => "<milestone value=\"Milestone" + n + "\" />")) + "</milestones></planet>"
			+ "<planet value=\"PlanetClassF\"><milestones /></planet><planet value=\"PlanetClassM\"><milestones /></planet></planets></profile>");
		return home;
	}

	// Title -> new game on the planet drawn at x -> past the loading screen and the landing, with the menu shown.
	// The camera then looks at the landed ship in the middle of the screen from in front of it, always at the same
	// distance, so the places below are the same ground beside the ship in every game.
	public static string NewGame(int planetX = 250) => Script.NewGame(planetX, true) + wait("build") + "wait 5\n";

	// Picks a module in the build menus and puts it down at x y (the mouse moves there first so the spot is checked),
	// then goes back from the build menu to the main one
	public static string Place(string moduleType, bool exterior, int x, int y) => click("build") + click(exterior ? "build_exterior" : "build_interior")
		+ "click \"(Build)ModuleType" + moduleType + "\"\nmove " + (x - 2) + " " + y + "\nwait 10\nmove " + x + " " + y + "\nwait 5\nclick " + x + " " + y + "\nwait 5\nkey Escape\nwait 2\n";

	// Clears the selection (a click on empty ground far behind the ship), selects the first module, then the second, and
	// clicks the link button drawn between them
	public static string Link(int x1, int y1, int x2, int y2) => "click 640 150\nwait 10\nclick " + x1 + " " + y1 + "\nwait 10\nclick " + x2 + " " + y2 + "\nwait 10\n" + click("tooltip_link") + "wait 10\n";

	public static HostResult Run(string script, string home)
	{
		HostResult r = HostRun.Run(script, home);
		Assert.True(r.ExitCode == 0, r.Output + r.Errors);
		return r;
	}
}

// Outside: a solar panel (A, left of the ship) and a water extractor (B, right of it), the speed changed first
public class ExteriorColony
{
	public const int AX = 432, BX = 848, Y = 441;
	public readonly string[] Screens;

	public ExteriorColony()
	{
		Screens = screens(Play.Run(Play.NewGame()
			// 0-2: game speed from the menu and its keys
			+ Play.click("menu_speed") + Play.click("menu_faster") + "screen\nkey Equals\nwait 5\nscreen\nkey Minus\nwait 5\nscreen\nkey Escape\nwait 2\n"
			// 3-5: a solar panel picked and held over A with its cost, made larger (R), then cancelled (right button)
			+ Play.click("build") + Play.click("build_exterior") + "click \"(Build)ModuleTypeSolarPanel\"\nmove " + AX + " " + Y + "\nwait 10\nscreen\n"
			+ "key R\nwait 5\nscreen\nclick " + AX + " " + Y + " 1\nwait 5\nscreen\n"
			// 6: A placed, then a water extractor put down on it
			+ "key Escape\nwait 2\n" + Play.Place("SolarPanel", true, AX, Y) + Play.Place("WaterExtractor", true, AX, Y) + "screen\n"
			// 7: B placed and selected at once: its priority raised
			+ Play.Place("WaterExtractor", true, BX, Y) + "click " + (BX + 30) + " " + Y + "\nwait 5\n" + Play.click("tooltip_priority_up") + "screen\n"
			// 8: A and B linked; 9: A once built and linked, the colonists done; 10-11: A disabled, then enabled again
			+ Play.Link(AX - 30, Y, BX + 30, Y) + "screen\nclick " + (AX - 30) + " " + Y + "\nwait 5\n" + wait("tooltip_disable") + "screen\n"
			+ Play.click("tooltip_disable") + "screen\n" + Play.click("tooltip_enable") + "screen\n", Play.NewHome()));
	}
}

// Inside: an oxygen generator (left of the ship) and a lab (right of it) linked, a tissue synthesizer placed in the lab
public class InteriorColony
{
	public readonly string[] Screens;

	public InteriorColony()
	{
		Screens = screens(Play.Run(Play.NewGame() + "key Equals\nwait 5\nkey Equals\nwait 5\n"
			+ Play.Place("OxygenGenerator", false, 432, 441) + "click 400 441\nwait 5\n" + wait("excellent")
			+ "key Escape\nwait 2\nkey Equals\nwait 5\nkey Equals\nwait 5\n"
			+ Play.Place("Lab", false, 848, 441) + Play.Link(400, 441, 848, 455)
			// 0: the lab's edit menu; 1: a tissue synthesizer placed by its wall; 2: it selected while editing
			+ "click 848 455\nwait 5\n" + Play.click("tooltip_edit") + "wait 30\nscreen\n"
			+ "click \"(Build)TissueSynthesizer\"\nmove 680 330\nwait 5\nmove 690 330\nwait 5\nclick 690 330\nwait 10\nscreen\nclick 716 294\nwait 10\nscreen\n"
			// 3: editing ended, roofs hidden (Tab), the synthesizer clicked; 4: roofs shown again, the same spot gives the lab
			+ "key Escape\nwait 10\nkey Escape\nwait 40\nkey Tab\nwait 60\nclick 898 425\nwait 10\nscreen\nkey Escape\nwait 5\nkey Tab\nwait 60\nclick 898 425\nwait 10\nscreen\n"
			// 5: the close-up camera from the lab's panel; 6: ended with Esc
			+ "click 1226 484\nwait 60\nscreen\nkey Escape\nwait 90\nscreen\n"
			// 7: the colony ship selected and recycled: the confirmation; 8: after yes, the ship's place is empty
			+ "click 640 360\nwait 10\n" + Play.click("tooltip_recycle") + "wait 5\nscreen\n" + Play.click("yes") + "wait 10\nclick 640 360\nwait 10\nscreen\n", Play.NewHome()));
	}
}

// The game reached from the title
public class NewColonyTests
{

	// A new colony on an unlocked planet: the ship lands with that planet's colonists and the in-game menu shows
	[Fact]
	public void NewColonyLandsOnAnUnlockedPlanet()
	{
		string screen = screens(Play.Run(Play.NewGame(1030) + "screen\n", Play.NewHome(8)))[0];
		Assert.Contains("[Label] \"4\" (966,15,47,21) tooltip=\"" + S("colonists") + "\"", screen);
		Assert.Contains("[Button] \"\" (12,12,42,42) tooltip=\"" + S("build") + "\"", screen);
	}

	// The tutorial starts on the first planet with its welcome, the other menu items held back
	[Fact]
	public void TutorialStartsWithItsWelcome()
	{
		string screen = screens(Play.Run(wait("new_game") + "wait 30\n" + Play.click("tutorial") + wait("press_any_key")
			+ "click 640 360\n" + wait("tutorial_welcome_title") + "wait 5\nscreen\n", HostRun.NewHome()))[0];
		Assert.Contains("[Label] \"" + S("tutorial_welcome_title") + "\" (", screen);
		Assert.Contains("[Button] \"\" (12,12,42,42) tooltip=\"" + S("build") + "\" image=\"\" disabled", screen);
	}
}

public class ColonyTests : IClassFixture<ExteriorColony>, IClassFixture<InteriorColony>
{
	readonly ExteriorColony mOutside;
	readonly InteriorColony mInside;

	public ColonyTests(ExteriorColony outside, InteriorColony inside)
	{
		mOutside = outside;
		mInside = inside;
	}

	static string button(string tooltip) => "[Button] \"\" (12,12,42,42) tooltip=\"" + tooltip;
	static string label(string text) => "[Label] \"" + text + "\" (";

	// Speed > Faster, then + and - (keys)
	[Fact]
	public void GameSpeedChangesFromMenuAndKeys()
	{
		Assert.Contains(label(S("speed_set") + " x2"), mOutside.Screens[0]);
		Assert.Contains(label(S("speed_set") + " x4"), mOutside.Screens[1]);
		Assert.Contains(label(S("speed_set") + " x2"), mOutside.Screens[2]);
	}

	// The module held at the cursor shows its cost, R makes it larger (dearer), the right button cancels it,
	// and a module put down on another is refused
	[Fact]
	public void ModuleIsPlacedResizedCancelledAndRefusedOnAnother()
	{
		Assert.Contains("tooltip=\"" + S("resource_metal") + "\"", mOutside.Screens[3]);
		Assert.Contains(label(S("hint_placement_size")), mOutside.Screens[3]);
		Assert.Matches("\\[Label\\] \"2\" \\(\\d+,\\d+,72,21\\) tooltip=\"" + S("resource_metal"), mOutside.Screens[3]);
		Assert.Matches("\\[Label\\] \"4\" \\(\\d+,\\d+,72,21\\) tooltip=\"" + S("resource_metal"), mOutside.Screens[4]);
		Assert.DoesNotContain("tooltip=\"" + S("resource_metal") + "\"", mOutside.Screens[5]);
		Assert.Contains(button(S("build_interior")), mOutside.Screens[5]);
		Assert.Contains(label(S("hint_placement_invalid")), mOutside.Screens[6]);
	}

	// A placed module selected shows its panel and pending resources; its priority raised
	[Fact]
	public void PlacedModuleIsInspectedAndItsPriorityRaised()
	{
		Assert.Contains(label(S("water_extractor")), mOutside.Screens[7]);
		Assert.Contains("[Box] \"" + S("pending_resources") + "\"", mOutside.Screens[7]);
		Assert.Contains("tooltip=\"" + S("tooltip_priority_down") + "\"", mOutside.Screens[7]);
	}

	// Two modules selected one after the other get a link button; once the colonists have built them
	// and the link, the first can be disabled and enabled
	[Fact]
	public void ModulesAreLinkedThenDisabledAndEnabled()
	{
		Assert.DoesNotContain("tooltip=\"" + S("tooltip_link") + "\"", mOutside.Screens[8]);
		Assert.Contains(label(S("solar_panel")), mOutside.Screens[9]);
		Assert.Contains(label(S("excellent")), mOutside.Screens[9]);
		Assert.Contains("tooltip=\"" + S("tooltip_disable") + "\"", mOutside.Screens[9]);
		Assert.Contains("tooltip=\"" + S("tooltip_enable") + "\"", mOutside.Screens[10]);
		Assert.Contains("tooltip=\"" + S("tooltip_disable") + "\"", mOutside.Screens[11]);
	}

	// A built, linked lab is edited: its components are offered, one is placed and waits for its resources
	[Fact]
	public void ModuleInteriorIsEditedAndComponentPlaced()
	{
		Assert.Contains("tooltip=\"(Build)TissueSynthesizer\"", mInside.Screens[0]);
		Assert.DoesNotContain(label(S("hint_placement_invalid")), mInside.Screens[1]);
		Assert.Contains(label(S("component_tissue_synthesizer")), mInside.Screens[2]);
		Assert.Contains("[Box] \"" + S("pending_resources") + "\"", mInside.Screens[2]);
	}

	// With the roofs hidden the component inside is picked, with them shown the lab around it
	[Fact]
	public void RoofsHiddenShowWhatIsInside()
	{
		Assert.Contains(label(S("component_tissue_synthesizer")), mInside.Screens[3]);
		Assert.Contains(label(S("lab")), mInside.Screens[4]);
		Assert.DoesNotContain(label(S("component_tissue_synthesizer")), mInside.Screens[4]);
	}

	// The camera button of the lab's panel gives its close-up (black bars, its name), Esc ends it and the game's
	// panels come back
	[Fact]
	public void CloseUpCameraShowsTheModuleAndEnds()
	{
		Assert.Contains("[Label] \"" + S("lab") + "\" (0,0,1280,72)", mInside.Screens[5]);
		Assert.DoesNotContain("(0,0,1280,72)", mInside.Screens[6]);
		Assert.Contains("[Label] \"" + S("lab") + "\" (1065,474,", mInside.Screens[6]);
	}

	// The colony ship is recycled after its confirmation listing what it gives back
	[Fact]
	public void ColonyShipIsRecycledAfterConfirmation()
	{
		Assert.Contains(label(S("colony_ship")), mInside.Screens[7]);
		Assert.Contains(label(S("confirm_recycle")), mInside.Screens[7]);
		Assert.Matches("\\[Label\\] \"14\" \\(\\d+,\\d+,\\d+,21\\) tooltip=\"" + S("resource_metal"), mInside.Screens[7]);
		Assert.DoesNotContain(label(S("colony_ship")), mInside.Screens[8]);
	}
}

// The placement and linking rules that building rests on, and a machine's product chosen by the player in a base finished at once,
// run in this process through the game's own classes
[Collection("Engine")]
public class ColonyRuleTests
{
	// The ground under a screen point (x from the left, y from the top)
	static Vector3 ground(float x, float y)
	{
		RaycastHit hit;
		Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(x, Screen.height - y, 0)), out hit, 500.0f, Constants.LayerMaskTerrain));
		return hit.point;
	}

	// A module of the type (smallest size) at a position, as it is held before placing; placed (and linked) when asked
	static Module module<T>(Vector3 position, bool placed = true, Module linkTo = null) where T : ModuleType
	{
		ModuleType type = TypeList<ModuleType, ModuleTypeList>.find<T>();
		Module module = Module.create(position, type.getMinSize(), type);
		module.setPosition(new Vector3(position.x, 0.0f, position.z));
		if (placed) module.onUserPlaced();
		if (linkTo != null) Module.linkModules(linkTo, module, true);
		return module;
	}

	static bool canPlace(Module module, Vector3 position) => module.canPlaceModule(position, Vector3.up, Module.ValidSizes[module.getSizeIndex()]);

	// Flat directions of the view: to the right of the screen and away from the camera
	static Vector3 right() => flat(Camera.main.transform.right);
	static Vector3 away() => flat(Camera.main.transform.forward);
	static Vector3 flat(Vector3 v) => new Vector3(v.x, 0.0f, v.z).normalized;

	// Module.canPlaceModule: on flat ground near the colony, but not higher up, far from the map's centre, too close
	// to another module or to loose resources, nor where it could link to nothing
	[Fact]
	public void ModulePlaceIsRefusedWhereTheRulesSay()
	{
		InProcess.NewColony();
		Vector3 p = ground(640, 560);
		Module first = module<ModuleTypeSolarPanel>(p - right() * 13.0f);
		Module held = module<ModuleTypeWaterExtractor>(p + right() * 13.0f, false);
		Assert.True(canPlace(held, p + right() * 13.0f));
		Assert.False(canPlace(held, p));	// 13 m from the other's centre
		Assert.False(canPlace(held, p + right() * 13.0f + Vector3.up));	// not ground level
		Assert.False(canPlace(held, new Vector3(1000.0f, 0.0f, 1400.0f)));	// 400 m from the map's centre
		Assert.False(canPlace(held, Ship.getFirstOfType<ColonyShip>().getPosition() - Ship.getFirstOfType<ColonyShip>().getDirection() * 8.0f));	// on the ship's cargo
		Module third = module<ModuleTypeWaterExtractor>(p - right() * 13.0f + away() * 22.0f);
		Assert.False(canPlace(held, p + right() * 13.0f));	// the two others are unlinked: nothing to link it to
		third.destroy();
		Assert.True(canPlace(held, p + right() * 13.0f));
	}

	// Connection.canLink: not two unlinked modules beside a third, not too far, not twice, a dead end (airlock) only
	// once inside, and an unlinked interior module not with the outside
	[Fact]
	public void ModulesLinkOnlyWhereTheRulesSay()
	{
		InProcess.NewColony();
		Vector3 p = ground(640, 560);
		Module oxygen = module<ModuleTypeOxygenGenerator>(p - right() * 20.0f);
		Module airlock = module<ModuleTypeAirlock>(p);
		Assert.True(Connection.canLink(oxygen, airlock));
		Module lab = module<ModuleTypeLab>(p + right() * 20.0f);
		Assert.False(Connection.canLink(oxygen, airlock));	// three modules and neither of these linked
		Assert.False(Connection.canLink(oxygen, lab));	// too far apart
		lab.destroy();
		Module.linkModules(oxygen, airlock, true);
		lab = module<ModuleTypeLab>(p + right() * 20.0f);
		Assert.False(Connection.canLink(airlock, lab));	// the airlock, a dead end, has its one interior link
		Module solar = module<ModuleTypeSolarPanel>(p + away() * 18.0f);
		Assert.True(Connection.canLink(airlock, solar));
		Module.linkModules(airlock, solar, true);
		Assert.False(Connection.canLink(lab, solar));	// an interior module with no links, to the outside
	}

	// A built tissue synthesizer, picked with the roofs hidden, offers its products; the one clicked is made
	[Fact]
	public void MachineMakesTheProductChosenInItsPanel()
	{
		InProcess.NewColony();
		Module oxygen = module<ModuleTypeOxygenGenerator>(ground(300, 500));
		Module lab = module<ModuleTypeLab>(ground(700, 500), true, oxygen);
		ConstructionComponent synthesizer = ConstructionComponent.create(lab, TypeList<ComponentType, ComponentTypeList>.find<TissueSynthesizer>());
		synthesizer.setPosition(lab.getPosition() + (lab.getPosition() - oxygen.getPosition()).normalized);	// by the wall away from the corridor
		Assert.True(lab.canPlaceComponent(synthesizer));
		lab.addComponent(synthesizer);
		synthesizer.onUserPlaced();
		foreach (Buildable buildable in new Buildable[] { oxygen, lab, lab.getLink(0), synthesizer }) buildable.onBuilt();
		Vector3 point = Camera.main.WorldToScreenPoint(synthesizer.getPosition() + Vector3.up * 0.5f);
		List<ProductionItem> products = synthesizer.getComponentType().getProduction();
		InProcess.Run("key Tab\nwait 60\nclick " + (int)point.x + " " + (int)(Screen.height - point.y) + "\nwait 10\nclick \"" + products[1].getName() + "\"\nwait 5\n");
		Assert.Equal(1, synthesizer.getProducedItemIndex());
		Assert.True(TextScreen.Find(products[2].getName()) != null, TextScreen.Print());
	}
}
