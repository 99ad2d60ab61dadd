// The game menu, saving and loading, and the in-game windows (help, panels, messages, statistics, milestones and the
// others), run through the host as the player does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Planetbase;
using Xunit;
using static Script;

// One new colony, saved from the game menu; the tests go on from copies of that save
public class SavedColony
{
	/// <summary>
	/// The host run that made the colony. SaveGameWritesTheNextFreeSlotAndTheWholeColony checks its
	/// exit code, output and files folder.
	/// </summary>
	public readonly HostResult Run;
	/// <summary>
	/// Null when the run wrote no save1.sav. runSaved asserts it is not null, so each test that
	/// builds on the save fails there rather than in parsing.
	/// </summary>
	public readonly string SaveText;

	/// <summary>
	/// xUnit creates this fixture once for GameMenuTests through IClassFixture, so every test in
	/// the class shares this one host run and its save.
	/// </summary>
	public SavedColony()
	{
		// F9 during the landing cinematic must not save
		Run = HostRun.Run(NewGame() + "wait 200\nkey F9\n" + wait("build") + "wait 10\nkey Escape\n"
			+ click("save_game") + "wait 5\n");
		// save1 is the slot the first game-menu save is expected to take in a files folder that
		// has no saves yet.
		string path = Path.Combine(Run.FilesFolder, "Saves", "save1.sav");
		SaveText = File.Exists(path) ? File.ReadAllText(path) : null;
	}
}

/// <summary>
/// Each test runs the host with a script of commands. screens(r) returns the screen dumps in the
/// order the script asks for them, so s[0], s[1] and so on follow the order of the "screen"
/// commands. runSaved places save1 first, so the first Save in a test writes save2 and the second
/// writes save3.
/// </summary>
public class GameMenuTests : IClassFixture<SavedColony>
{
	/// <summary>
	/// Builds a regex for one button line: the escaped localized text, then its bounds. An enabled
	/// button must end its line right after the bounds, and a disabled one must be followed by "
	/// disabled". For example, button("save_game", true) matches a line such as [Button]
	/// "&lt;text&gt;" (1,2,3,4) followed by a newline.
	/// </summary>
	static string button(string key, bool enabled) => Regex.Escape("[Button] \"" + S(key) + "\" (") + "[0-9,]+\\)" + (enabled ? "\n" : " disabled");

	// Title -> newest save -> in game
	static readonly string Continue = wait("new_game") + "wait 30\n" + click("continue_game") + wait("press_any_key") + "key Space\n" + wait("build") + "wait 10\n";
	/// <summary>
	/// Escape opens the game menu. The wait lets the write finish before the script goes on.
	/// </summary>
	static readonly string Save = "key Escape\n" + click("save_game") + "wait 5\n";
	/// <summary>
	/// Confirms with "yes" and waits until the title's new_game button shows again, so later clicks
	/// reach the title screen.
	/// </summary>
	static readonly string ExitToTitle = "key Escape\n" + click("exit_game") + click("yes") + wait("new_game") + "wait 30\n";

	readonly SavedColony mColony;
	public GameMenuTests(SavedColony colony) { mColony = colony; }

	/// <summary>
	/// CreateDirectory also returns a folder that already exists, so calling this again for the
	/// same home is harmless. The folder name is the last segment of the game's files folder, under
	/// the home's Documents.
	/// </summary>
	static string saves(string home) => Directory.CreateDirectory(Path.Combine(home, "Documents", Path.GetFileName(Util.getFilesFolder()), "Saves")).FullName;

	// A home holding the colony's save (edited first when asked), run with the script
	HostResult runSaved(string script, Func<XDocument, XDocument> edit = null, string home = null)
	{
		Assert.NotNull(mColony.SaveText);
		// Each run gets a fresh home unless the caller passes one, which it does when it reads the
		// saves back afterwards.
		home = home ?? HostRun.NewHome();
		// Parsed anew on each call, so edits change only this copy and never the shared SaveText.
		XDocument save = XDocument.Parse(mColony.SaveText);
		// As the game writes it: no XML declaration before the root
		File.WriteAllText(Path.Combine(saves(home), "save1.sav"), (edit ?? (d => d))(save).Root.ToString());
		HostResult r = HostRun.Run(script, home);
		// The host's output and errors become the failure message, so a crash inside the game
		// shows up in the test report.
		Assert.True(r.ExitCode == 0, r.Output + r.Errors);
		return r;
	}

	/// <summary>
	/// Moves the colony's game clock. The hint test uses 300 seconds and the milestone test 730
	/// seconds.
	/// </summary>
	static XDocument withGameTime(XDocument save, double seconds)
	{
		save.Root.Element("colony").Element("game-time").SetAttributeValue("value", seconds);
		return save;
	}

	// Built structures as the game saves them: a landing pad linked to a solar panel, a control center and a factory
	// (interior modules keep an oxygen level, the others -1)
	static XDocument withStructures(XDocument save)
	{
		// A finished construction: state 3, build-progress -1, condition 1, time-built 5. The
		// enabled element is written twice, before and after orientation. XElement.Element reads
		// the first one, which is what the grid test's enabled() reads.
		string construction(string type, int id, int x, int z, int oxygen, string rest) => "<construction type=\"" + type + "\"><enabled value=\"True\" />"
			+ "<state value=\"3\" /><build-progress value=\"-1\" /><condition value=\"1\" /><oxygen value=\"" + oxygen + "\" /><id value=\"" + id + "\" />"
			+ "<position x=\"" + x + "\" y=\"0\" z=\"" + z + "\" /><orientation x=\"0\" y=\"0\" z=\"0\" /><enabled value=\"True\" /><time-built value=\"5\" />"
			+ "<locked value=\"False\" /><high-priority value=\"False\" />" + rest + "</construction>";
		// The module type gets the ModuleType prefix. Oxygen defaults to -1 for the modules that
		// are not interior.
		string module(string type, int id, int x, int z, int size, int oxygen = -1) => construction("Module", id, x, z, oxygen,
			"<module-type value=\"ModuleType" + type + "\" /><size-index value=\"" + size + "\" />");
		// Replaces the whole constructions element, so none of the new colony's own constructions
		// stay. The order is pad 900, panel 901, control center 902, factory 903, connection 904.
		// The grid test's expected "False True True True False" follows this order.
		save.Root.Element("constructions").ReplaceWith(XElement.Parse("<constructions>" + module("LandingPad", 900, 1010, 1100, 2) + module("SolarPanel", 901, 1010, 1070, 1)
			+ module("ControlCenter", 902, 1010, 1040, 1, 0) + module("Factory", 903, 1100, 1040, 1, 0)
			+ construction("Connection", 904, 1010, 1085, -1, "<links><id value=\"900\" /><id value=\"901\" /></links>") + "</constructions>"));
		return save;
	}

	// What a save holds of the colony: name, planet, terrain, game time, constructions, characters, resources, ships and the managers
	static void assertSameColony(XDocument expected, XDocument actual)
	{
		// These parts must match as exact XML strings.
		foreach (string part in new[] { "planet", "terrain", "milestones", "techs", "manufacture-limits" })
			Assert.Equal(expected.Root.Element(part).ToString(), actual.Root.Element(part).ToString());
		// Constructions as saved, but for the time since they were built, which goes on with the game's
		string constructions(XDocument d) { XElement c = new XElement(d.Root.Element("constructions")); c.Descendants("time-built").Remove(); return c.ToString(); }
		// Reads time-built for each construction in document order. Both documents keep the same
		// order because the strings above already had to be equal.
		double[] built(XDocument d) => d.Root.Element("constructions").Elements().Select(c => double.Parse(c.Element("time-built").Attribute("value").Value)).ToArray();
		Assert.Equal(constructions(expected), constructions(actual));
		// Zip pairs the constructions by position. Each actual time-built may be ahead of the
		// expected one by 0 to 3 seconds; for example, an expected 5 and an actual 6.2 give 1.2,
		// which is in range.
		Assert.All(built(actual).Zip(built(expected), (a, e) => a - e), t => Assert.InRange(t, 0.0, 3.0));
		Assert.Equal(expected.Root.Element("ship-manager").Element("landing-permissions").ToString(), actual.Root.Element("ship-manager").Element("landing-permissions").ToString());
		Assert.Equal(expected.Root.Element("colony").Element("name").ToString(), actual.Root.Element("colony").Element("name").ToString());
		double time(XDocument d) => double.Parse(d.Root.Element("colony").Element("game-time").Attribute("value").Value);
		// The game clock may have moved on by 0 to 3 seconds between the two saves.
		Assert.InRange(time(actual) - time(expected), 0.0, 3.0);
		// Each character is reduced to type, id, name and specialization, then sorted, so the
		// order in the save does not matter.
		string[] characters(XDocument d) => d.Root.Element("characters").Elements().Select(c => c.Attribute("type").Value + " " + c.Element("id").Attribute("value").Value
			+ " " + c.Element("name").Attribute("value").Value + " " + c.Element("specialization").Attribute("value").Value).OrderBy(s => s).ToArray();
		// Resource ids and types plus the whole inmaterial element, sorted the same way.
		string[] resources(XDocument d) => d.Root.Element("resources").Elements("resource").Select(c => c.Element("id").Attribute("value").Value
			+ " " + c.Element("resource-type").Attribute("value").Value).Append(d.Root.Element("resources").Element("inmaterial").ToString()).OrderBy(s => s).ToArray();
		// Orientations go through Euler angles, so only where the ships are is compared
		string[] ships(XDocument d) => d.Root.Element("ships").Elements().Select(c => c.Attribute("type").Value + " " + c.Element("id").Attribute("value").Value
			+ " " + c.Element("landed").Attribute("value").Value + " " + c.Element("position").ToString()).ToArray();
		Assert.Equal(characters(expected), characters(actual));
		Assert.Equal(resources(expected), resources(actual));
		Assert.Equal(ships(expected), ships(actual));
	}

	/// <summary>
	/// The screens in order: s[0] is placing with the cost shown, and s[1] to s[3] follow three
	/// Escapes. s[4] comes after return_to_game. s[5] is F10 then the close click. s[6] is the exit
	/// confirmation, s[7] comes after "no", and s[8] is the title.
	/// </summary>
	[Fact]
	public void EscapeChainAndGameMenuReturnOrExitToTitle()
	{
		// Placing the first outside structure (its cost follows the mouse), then Escape after Escape
		HostResult r = runSaved(Continue + "click \"" + S("build") + "\"\nwait 3\n" + click("build_exterior") + "wait 3\nclick 33 33\nwait 3\nmove 700 400\nwait 5\nscreen\n"
			+ "key Escape\nwait 3\nscreen\nkey Escape\nwait 3\nscreen\nkey Escape\nwait 3\nscreen\n" + click("return_to_game") + "wait 3\nscreen\n"
			+ "key F10\nwait 3\nclick 765 295\nwait 3\nscreen\nkey F10\n" + click("exit_game") + "wait 3\nscreen\n" + click("no") + "wait 3\nscreen\n" + ExitToTitle + "screen\n");
		string[] s = screens(r);
		string metal = "tooltip=\"" + S("resource_metal") + "\"";
		Assert.Contains(metal, s[0]);
		// The first Escape drops the structure being placed, so its metal cost is gone, but the
		// exterior build menu is still there.
		Assert.DoesNotContain(metal, s[1]);
		Assert.Contains("tooltip=\"" + S("build_exterior"), s[1]);
		Assert.Contains("tooltip=\"" + S("menu_base_management") + "\"", s[2]);
		// The second Escape shuts the build menus without opening the game menu. Only the third
		// Escape opens it.
		Assert.DoesNotContain(S("game_menu") + "\"", s[2]);
		Assert.Contains("[Label] \"" + S("game_menu") + "\"", s[3]);
		Assert.Matches(button("save_game", true), s[3]);
		Assert.Matches(button("exit_game", true), s[3]);
		Assert.DoesNotContain("[Label] \"" + S("game_menu") + "\"", s[4]);
		// The window's close button
		Assert.DoesNotContain("[Label] \"" + S("game_menu") + "\"", s[5]);
		Assert.Contains("[Label] \"" + S("confirm_exit") + "\"", s[6]);
		Assert.DoesNotContain(S("confirm_exit"), s[7]);
		// The title's continue button is enabled now that the colony's save exists.
		Assert.Matches(button("continue_game", true), s[8]);
	}

	[Fact]
	public void SaveGameWritesTheNextFreeSlotAndTheWholeColony()
	{
		// The colony's own run: save1 from the game menu, nothing from F9 during the landing cinematic
		Assert.True(mColony.Run.ExitCode == 0, mColony.Run.Output + mColony.Run.Errors);
		// The F9 during the landing cinematic left no file, and the game menu's save took save1.
		Assert.Equal(new[] { "save1.sav" }, Directory.GetFiles(Path.Combine(mColony.Run.FilesFolder, "Saves")).Select(Path.GetFileName));
		XDocument save = XDocument.Parse(mColony.SaveText);
		Assert.Equal("8", save.Root.Attribute("version").Value);
		// The exact set and order of the save root's children.
		Assert.Equal(new[] { "id-generator", "planet", "milestones", "techs", "environment", "terrain", "camera", "sandstorm", "solar-flare", "colony",
			"ship-manager", "stats", "visitor-events", "game-hints", "meteor-manager", "manufacture-limits", "constructions", "characters", "resources",
			"ships", "interactions", "screenshot" }, save.Root.Elements().Select(e => e.Name.LocalName));
		Assert.Equal(6, save.Root.Element("characters").Elements().Count());
		Assert.Equal("ColonyShip", save.Root.Element("ships").Element("ship").Attribute("type").Value);
		UnityEngine.Texture2D screenshot;
		Serialization.getScreenshot(Path.Combine(mColony.Run.FilesFolder, "Saves", "save1.sav"), out screenshot);
		// The screenshot stored in the save is 135 pixels high.
		Assert.Equal(135, screenshot.height);

		string home = HostRun.NewHome();
		// With save1 present, the first Save goes to save2, as the "saving" label in the screen
		// dump shows, and the second goes to save3.
		HostResult r = runSaved(Continue + Save + "screen\n" + Save, home: home);
		Assert.Contains("[Label] \"" + S("saving_game") + ": save2\"", screens(r)[0]);
		Assert.True(File.Exists(Path.Combine(saves(home), "save3.sav")));
	}

	/// <summary>
	/// quick1 is given the newer time and quick3 the older, and quick2 does not exist. Traced: the
	/// first F9 fills the missing quick2. The second overwrites the oldest, quick3. The third
	/// overwrites quick1, which is now the oldest. The F9 after F2 opens a window would have
	/// overwritten quick2, so written(2) &lt; written(3) shows that nothing was saved.
	/// </summary>
	[Fact]
	public void QuickSaveTakesTheFirstMissingSlotElseTheOldestAndNotWithAWindowOpen()
	{
		string home = HostRun.NewHome();
		string quick(int i) => Path.Combine(saves(home), "quick" + i + ".sav");
		File.WriteAllText(quick(1), mColony.SaveText);
		File.SetLastWriteTime(quick(1), new DateTime(2020, 1, 1));
		File.WriteAllText(quick(3), mColony.SaveText);
		File.SetLastWriteTime(quick(3), new DateTime(2019, 1, 1));
		runSaved(Continue + "key F9\nwait 5\nkey F9\nwait 5\nkey F9\nwait 5\nkey F2\nwait 3\nkey F9\nwait 5\n", home: home);
		DateTime written(int i) => File.GetLastWriteTime(quick(i));
		Assert.True(written(2) < written(3) && written(3) < written(1), written(1) + " " + written(2) + " " + written(3));
		// quick2 was written during this run, not left from before.
		Assert.True(written(2) > DateTime.Now.AddMinutes(-5));
		// No fourth quick slot is made even when all three exist.
		Assert.False(File.Exists(quick(4)));
	}

	[Fact]
	public void SavingIsOffInTheTutorial()
	{
		HostResult r = HostRun.Run(wait("new_game") + "wait 30\n" + click("tutorial") + wait("press_any_key") + "key Space\n" + wait("ok") + "wait 5\nkey F9\nwait 5\n");
		Assert.Equal(0, r.ExitCode);
		// In the tutorial the quicksave button is disabled, and the F9 press makes no Saves folder
		// at all.
		Assert.Contains(" disabled", screens(r).Last().Split('\n').First(l => l.Contains("tooltip=\"" + S("quicksave") + " (")));
		Assert.False(Directory.Exists(Path.Combine(r.FilesFolder, "Saves")));
	}

	[Fact]
	public void ContinueAndTheLoadListBringBackTheSavedColony()
	{
		string home = HostRun.NewHome();
		// Structures, a tech, a milestone, a limit and landing permissions that differ from a new colony's
		Func<XDocument, XDocument> edit = d =>
		{
			// The edits make the loaded colony differ from a new one, so a load that fell back to
			// new-colony values would fail the comparison.
			d.Root.Element("techs").Add(new XElement("tech", new XAttribute("value", "TechDrillerBot")));
			d.Root.Element("milestones").Add(new XElement("milestone", new XAttribute("value", "MilestoneSurvival")));
			d.Root.Element("manufacture-limits").Element("Spares-limit").SetAttributeValue("value", 15);
			XElement permissions = d.Root.Element("ship-manager").Element("landing-permissions");
			permissions.Element("merchants-allowed").SetAttributeValue("value", "False");
			permissions.Element("Worker-percentage").SetAttributeValue("value", 60);
			permissions.Element("Biologist-percentage").SetAttributeValue("value", 10);
			return withStructures(d);
		};
		// After Continue saves save2, the script exits to the title and loads save1 from the list,
		// which is still the edited file. It then saves again to save3.
		runSaved(Continue + Save + ExitToTitle + click("load_game") + wait("back") + "wait 40\nclick \"- save1 -\"\n" + wait("press_any_key") + "key Space\n"
			+ wait("build") + "wait 10\n" + Save, edit, home);
		// edit changes the document it is given, so applying it to a fresh parse gives the
		// expected colony.
		XDocument saved = edit(XDocument.Parse(mColony.SaveText));
		assertSameColony(saved, XDocument.Load(Path.Combine(saves(home), "save2.sav")));
		// Both paths, Continue and the load list, must bring back the same colony.
		assertSameColony(saved, XDocument.Load(Path.Combine(saves(home), "save3.sav")));
	}

	[Fact]
	public void HelpBrowserFollowsLinksBackAndHome()
	{
		// The colony ship stands where the camera looks: select it at once, then its info panel's "?"
		string colonyShip = S("hint_title_colony_ship");
		// The mouse is over the ship before Space, so the click at the same point selects it. The
		// click at 1249,484 is the info panel's "?".
		HostResult r = runSaved(wait("new_game") + "wait 30\n" + click("continue_game") + wait("press_any_key") + "move 640 360\nkey Space\nwait 2\nclick 640 360\nwait 3\n"
			+ "click 1249 484\nwait 3\nscreen\nclick \"" + colonyShip + "\"\nwait 3\nscreen\n" + click("home") + "wait 3\nscreen\n" + click("previous") + "wait 3\nscreen\n"
			+ "key F1\nwait 3\nscreen\nkey F1\nwait 3\nscreen\nkey F2\nwait 3\nclick 844 113\nwait 3\nscreen\n");
		string[] s = screens(r);
		// The topic's title: the first label after the window's title
		string title(string screen) => screen.Split('\n').SkipWhile(l => !l.StartsWith("[Label] \"" + S("help") + "\" (")).Skip(1).First(l => l.StartsWith("[Label]"));
		Assert.StartsWith("[Label] \"" + S("colony_ship") + "\" (", title(s[0]));
		Assert.StartsWith("[Label] \"" + colonyShip + "\" (", title(s[1]));
		Assert.Contains("[Button] \"" + S("previous") + "\"", s[1]);
		// The home page lists topics such as the power grid and has no home button of its own.
		Assert.Contains("[Button] \"" + S("power_grid") + "\"", s[2]);
		Assert.DoesNotContain("\"" + S("home") + "\"", s[2]);
		// "previous" goes back from the home page to the topic visited before it.
		Assert.StartsWith("[Label] \"" + colonyShip + "\" (", title(s[3]));
		// F1 closes the help window while it is open, and pressing it again opens it on its own
		// page.
		Assert.DoesNotContain("[Label] \"" + S("help") + "\"", s[4]);
		Assert.StartsWith("[Label] \"" + S("help") + "\" (", title(s[5]));
		// The Statistics window's "?" opens its topic
		Assert.StartsWith("[Label] \"" + S("stats") + "\" (", title(s[6]));
	}

	[Fact]
	public void SidePanelSwitchesBetweenColonyAndResources()
	{
		// Alt works with the game menu open too
		HostResult r = runSaved(Continue + "key Escape\nwait 3\nkey LeftAlt\nwait 3\nkey Escape\nwait 3\nscreen\nclick \"" + S("tooltip_switch_panel") + "\"\nwait 3\nscreen\n");
		string[] s = screens(r);
		Assert.Contains("tooltip=\"" + S("resource_meal_plural") + "\"", s[0]);
		Assert.DoesNotContain("tooltip=\"" + S("colonists") + "\"", s[0]);
		Assert.Contains("tooltip=\"" + S("colonists") + "\"", s[1]);
		Assert.DoesNotContain("tooltip=\"" + S("resource_meal_plural") + "\"", s[1]);
	}

	[Fact]
	public void ClickingAHintMessageOpensItsHelp()
	{
		// Five minutes in, with the colony ship still there, the game hints at recycling it
		string hint = S("game_hint") + ": " + S("hint_title_colony_ship");
		// The script waits for the hint text to appear, then 20 more steps before the first screen
		// dump.
		HostResult r = runSaved(Continue + "wait \"" + hint + "\"\nwait 20\nscreen\nclick \"" + hint + "\"\nwait 3\nscreen\n", d => withGameTime(d, 300));
		string[] s = screens(r);
		Assert.Contains("tooltip=\"" + S("tooltip_message") + "\"", s[0]);
		Assert.Contains("[Label] \"" + S("hint_title_colony_ship") + "\"", s[1]);
		// Clicking the message opens its help topic and removes the message.
		Assert.DoesNotContain("[Label] \"" + hint + "\"", s[1]);
	}

	[Fact]
	public void StatsWindowCountsTheColony()
	{
		HostResult r = runSaved(Continue + "key F2\nwait 3\nscreen\nkey F2\nwait 3\nkey F5\nwait 3\n" + click("menu_base_management") + "wait 3\nscreen\n");
		string[] s = screens(r);
		XDocument save = XDocument.Parse(mColony.SaveText);
		// The statistics window title starts with the colony's name from the save, followed by " -
		// ".
		Assert.Contains("[Label] \"" + save.Root.Element("colony").Element("name").Attribute("value").Value + " - ", s[0]);
		int workers = save.Root.Element("characters").Elements().Count(c => c.Element("specialization").Attribute("value").Value == "Worker");
		int meals = save.Root.Element("resources").Elements("resource").Count(c => c.Element("resource-type").Attribute("value").Value == "Meal");
		// Finds the first line carrying the tooltip and requires the count label on that same
		// line. The worker and meal counts are taken from the save itself.
		Assert.Contains("[Label] \"" + workers + "\" ", s[0].Split('\n').First(l => l.Contains("tooltip=\"" + S("specialization_worker_plural") + "\"")));
		Assert.Contains("[Label] \"" + meals + "\" ", s[0].Split('\n').First(l => l.Contains("tooltip=\"" + S("resource_meal_plural") + "\"")));
		// F2 pressed a second time closes the statistics window.
		Assert.DoesNotContain("[Label] \"" + S("stats") + "\"", s[1]);
		// With no landing pad, no control center and no factory, their windows stay shut
		Assert.DoesNotContain("[Label] \"" + S("landing_permissions") + "\"", s[1]);
		foreach (string window in new[] { "landing_permissions", "security_controls", "manufacture_limits" })
			Assert.Contains(" disabled", s[1].Split('\n').First(l => l.Contains("tooltip=\"" + S(window) + " (")));
	}

	[Fact]
	public void ChartsCheckboxesAddAndControlClickKeepsOne()
	{
		HostResult r = runSaved(Continue + "key F3\nwait 3\nscreen\nclick \"" + S("resource_metal") + "\"\nwait 3\nscreen\nkeydown LeftControl\nclick \"" + S("specialization_worker") + "\"\nkeyup LeftControl\nwait 3\nscreen\n");
		// Counts highlighted checkboxes. At first one is ticked, a plain click adds a second, and
		// a control-click leaves only the one clicked.
		int ticked(string screen) => Regex.Matches(screen, "image=\"ButtonHighlight\"").Count;
		string[] s = screens(r);
		Assert.Equal(1, ticked(s[0]));
		Assert.Equal(2, ticked(s[1]));
		Assert.Equal(1, ticked(s[2]));
	}

	[Fact]
	public void GridWindowDisablesWhatIsNotVitalAndEnablesAll()
	{
		string home = HostRun.NewHome();
		// The click at 542,203 is the button whose tooltip s[0] shows for disabling non-vital
		// structures, and the result goes to save2. The click at 661,203 then goes to save3.
		HostResult r = runSaved(Continue + "key F4\nwait 3\nscreen\nclick 542 203\nwait 3\nkey F4\nwait 3\n" + Save + "key F4\nwait 3\nclick 661 203\nwait 3\nkey F4\nwait 3\n" + Save,
			withStructures, home);
		Assert.Contains("tooltip=\"" + S("tooltip_disable_non_vital_structures") + "\"", screens(r)[0]);
		string enabled(string save) => string.Join(" ", XDocument.Load(Path.Combine(saves(home), save)).Root.Element("constructions").Elements().Select(c => c.Element("enabled").Attribute("value").Value));
		// The solar panel makes power: it stays on; the control center and factory are on no grid with the others
		Assert.Equal("False True True True False", enabled("save2.sav"));
		// After the second button every construction is enabled again.
		Assert.Equal("True True True True True", enabled("save3.sav"));
	}

	[Fact]
	public void LandingPermissionsBalanceToAHundredResetAndAreSaved()
	{
		string home = HostRun.NewHome();
		// With withStructures there is a landing pad, so F5 opens the permissions window. Here the
		// permissions are the new colony's own, not edited ones.
		HostResult r = runSaved(Continue + "key F5\nwait 3\nclick \"+\"\nwait 3\nscreen\nclick 607 529\nwait 3\nscreen\nclick \"+\"\nwait 3\n" + click("tooltip_permission_merchants")
			+ click("tooltip_permission_colonists") + "wait 3\nscreen\nkey F5\nwait 3\n" + Save, withStructures, home);
		string[] s = screens(r);
		// Takes the percentage from the label whose tooltip ends with the specialization's plural
		// name.
		string percent(string screen, string specialization) => Regex.Match(screen, "\\[Label\\] \"([0-9]+%)\" \\([0-9,]+\\) tooltip=\"[^\"]* " + S(specialization) + "\"").Groups[1].Value;
		Assert.Equal("45% 25%", percent(s[0], "specialization_worker_plural") + " " + percent(s[0], "specialization_biologist_plural"));
		// The click at 607,529 sets 40% and 30%. One more "+" brings 45% and 25% again, which are
		// the values saved.
		Assert.Equal("40% 30%", percent(s[1], "specialization_worker_plural") + " " + percent(s[1], "specialization_biologist_plural"));
		// At least one "+" is disabled once the percentages reach that state.
		Assert.Matches("\\[Button\\] \"\\+\" \\([0-9,]+\\) disabled", s[2]);
		XElement permissions = XDocument.Load(Path.Combine(saves(home), "save2.sav")).Root.Element("ship-manager").Element("landing-permissions");
		// Both toggles clicked in the window are saved as False, with the percentages shown
		// before.
		Assert.Equal("False False 45 25", string.Join(" ", new[] { "colonists-allowed", "merchants-allowed", "Worker-percentage", "Biologist-percentage" }
			.Select(e => permissions.Element(e).Attribute("value").Value)));
	}

	[Fact]
	public void AlertLevelsShowTheirOverlay()
	{
		HostResult r = runSaved(Continue + "key F6\nwait 3\n" + click("tooltip_red_alert") + "wait 3\nscreen\n" + click("tooltip_yellow_alert") + "wait 3\nscreen\n"
			+ click("tooltip_no_alert") + "wait 3\nkey F6\nwait 3\nscreen\n", withStructures);
		string[] s = screens(r);
		// Each alert level lays its own overlay over the full 1280x720 screen.
		Assert.Contains("[Texture] \"OverlayRedAlert\" (0,0,1280,720)", s[0]);
		Assert.Contains("[Texture] \"OverlayYellowAlert\" (0,0,1280,720)", s[1]);
		// With no alert and the window shut, no overlay of any kind remains.
		Assert.DoesNotContain("Overlay", s[2]);
	}

	[Fact]
	public void ManufactureLimitsStepDownFromUnlimitedAndAreSaved()
	{
		string home = HostRun.NewHome();
		HostResult r = runSaved(Continue + "key F7\nwait 3\nscreen\nclick \"-\"\nwait 3\nclick \"-\"\nwait 3\nscreen\nkey F7\nwait 3\n" + Save, withStructures, home);
		string[] s = screens(r);
		// The line right after the first "-" button, which is that row's limit label.
		string first(string screen) => screen.Split('\n').SkipWhile(l => !l.StartsWith("[Button] \"-\"")).Skip(1).First();
		Assert.StartsWith("[Label] \"" + S("infinity") + "\"", first(s[0]));
		// Two "-" clicks from unlimited show 90, and the MedicalSupplies limit is saved as 90.
		Assert.StartsWith("[Label] \"90\"", first(s[1]));
		Assert.Equal("90", XDocument.Load(Path.Combine(saves(home), "save2.sav")).Root.Element("manufacture-limits").Element("MedicalSupplies-limit").Attribute("value").Value);
	}

	[Fact]
	public void TechsWindowShowsTheAcquiredTechsEnabled()
	{
		// Only TechDrillerBot is added. The constructor bot stays unacquired and serves as the
		// disabled example.
		HostResult r = runSaved(Continue + "key F8\nwait 3\nscreen\n", d => { d.Root.Element("techs").Add(new XElement("tech", new XAttribute("value", "TechDrillerBot"))); return d; });
		string[] lines = screens(r)[0].Split('\n');
		Assert.DoesNotContain(" disabled", lines.First(l => l.StartsWith("[Label] \"" + S("tech_driller_bot") + "\"")));
		Assert.Contains(" disabled", lines.First(l => l.StartsWith("[Label] \"" + S("tech_constructor_bot") + "\"")));
	}

	[Fact]
	public void SurvivingADayReachesTheMilestoneShownInItsWindow()
	{
		// The message's (1) placeholder is replaced by the milestone's name.
		string message = S("milestone_x_reached").Replace("(1)", S("milestone_survival"));
		// The colony starts at 730 seconds of game time. The script clicks the milestone message
		// when it shows, then after a long wait opens the milestones window from the base
		// management menu.
		HostResult r = runSaved(Continue + "click \"" + message + "\"\nwait 90\nscreen\nwait 420\n" + click("menu_base_management") + click("milestones") + "wait 3\nscreen\n",
			d => withGameTime(d, 730));
		string[] s = screens(r);
		Assert.Contains("[Label] \"" + S("milestone_survival_text") + "\"", s[0]);
		Assert.Contains("[Label] \"" + S("milestone_survival") + "\" ", s[1].Split('\n').First(l => l.Contains("image=\"TextureMilestoneGaugeCompleted\"")));
		// The milestone is also written to the player's profile, not only to the save.
		Assert.Contains("MilestoneSurvival", File.ReadAllText(Path.Combine(r.FilesFolder, "Profile", "profile.sav")));
	}
}

// The security alarm of the security controls, through the game's own classes in this process
[Collection("Engine")]
public class SecurityAlarmTests
{
	[Fact]
	public void AnAlertStartsOneAlarmLoopAndNoAlertFadesItOut()
	{
		// Runs against the game's own classes in the test process, so loops() counts real
		// AudioSources.
		SecurityManager security = new SecurityManager();
		// Counts sources that are playing and looping. The difference from before gives the
		// alarm's loops.
		int loops() => UnityEngine.Object.FindObjectsOfType<UnityEngine.AudioSource>().Count(a => a.isPlaying && a.loop);
		int before = loops();
		security.setAlertState(AlertState.YellowAlert);
		// Going from yellow to red must not start a second loop: only one is added overall.
		security.setAlertState(AlertState.RedAlert);
		Assert.Equal(before + 1, loops());
		security.setAlertState(AlertState.NoAlert);
		// The audio player is advanced by one second so the fade-out can finish before the count.
		AudioPlayer.getInstance().update(1.0f);
		Assert.Equal(before, loops());
		// With no alert, going outside is allowed again.
		Assert.True(security.isGoingOutsideAllowed());
	}
}
