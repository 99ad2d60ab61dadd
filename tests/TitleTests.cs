// Start-up and the title screens (menus, settings, planets, landing site, load list, credits), run through the host as
// the player does, and the rules under them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Planetbase;
using Xunit;
using static Script;

public class TitleTests
{
	/// <summary>
	/// Builds a regex for one button line: the escaped prefix `[Button] "` plus the text of S(key)
	/// plus ` (`, then a digits-and-commas rectangle and `)`, ending in a newline when enabled or
	/// in " disabled" otherwise. For example, enabled gives a match on `[Button] "New"
	/// (10,20,30,40)` followed by a newline.
	/// </summary>
	static string button(string key, bool enabled) => Regex.Escape("[Button] \"" + S(key) + "\" (") + "[0-9,]+\\)" + (enabled ? "\n" : " disabled");

	// Title menu, once it has slid in
	static readonly string Title = wait("new_game") + "wait 30\n";
	/// <summary>
	/// Each screen script extends Title, so it starts only once the title menu has finished sliding
	/// in; the wait on the back key shows the screen has opened, and the extra frames let it settle
	/// before any click by coordinates.
	/// </summary>
	static readonly string OpenSettings = Title + click("settings") + wait("back") + "wait 40\n";
	static readonly string OpenLoadList = Title + click("load_game") + wait("back") + "wait 40\n";
	// New game, no tutorial, the planet list
	static readonly string OpenPlanets = Title + click("new_game") + click("no") + wait("select_planet") + "wait 5\n";

	/// <summary>
	/// Mirrors the game's files folder under the given home: it takes the last path segment of
	/// Util.getFilesFolder(), puts it under Documents and creates it if missing, so files written
	/// here are the ones the host run reads.
	/// </summary>
	static string filesFolder(string home) => Directory.CreateDirectory(Path.Combine(home, "Documents", Path.GetFileName(Util.getFilesFolder()))).FullName;

	/// <summary>
	/// Paths may include a subfolder such as "Saves/save1.sav"; the subfolder is created first so
	/// the write cannot fail on a missing directory.
	/// </summary>
	static string write(string home, string file, string text)
	{
		string path = Path.Combine(filesFolder(home), file);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		// The full path is returned so tests can check later whether the file still exists.
		return path;
	}

	/// <summary>
	/// Writes the smallest save the load list reads: a version, planet index 1 and a colony name.
	/// </summary>
	static void writeSave(string home, string name, int version, string baseName, DateTime date)
	{
		string path = write(home, "Saves/" + name, "<save-game version=\"" + version + "\"><planet><planet-index value=\"1\" /></planet><colony><name value=\"" + baseName + "\" /></colony></save-game>");
		// The file time is set because the load list shows it as the row's date and orders rows by
		// it, as the load-list test checks.
		File.SetLastWriteTime(path, date);
	}

	/// <summary>
	/// Marks the tutorial as played and gives class D the first `milestones` names; 0 writes an
	/// empty milestones element, and any value above 4 still yields all four.
	/// </summary>
	static void writeProfile(string home, int milestones)
	{
		string[] names = { "MilestoneSurvival", "MilestoneSelfSufficiency", "MilestoneExpansion", "MilestoneStanding" };
		write(home, "Profile/profile.sav", "<profile version=\"8\"><completion><tutorial-played value=\"True\" /><tutorial-completed value=\"False\" /></completion><planets>"
			+ "<planet value=\"PlanetClassD\"><milestones>" + string.Concat(names.Take(milestones).Select(n => "<milestone value=\"" + n + "\" />")) + "</milestones></planet>"
			+ "<planet value=\"PlanetClassF\"><milestones /></planet><planet value=\"PlanetClassM\"><milestones /></planet></planets></profile>");
	}


	[Fact]
	public void StartUpShowsLogoThenTitleMenuWithNoError()
	{
		// Without a home argument the run has no saves, so continue and load must both show as
		// disabled.
		HostResult r = HostRun.Run("wait 20\nscreen\n", frames: 220);
		Assert.Equal(0, r.ExitCode);
		// Twenty frames in, the first capture still shows the logo.
		Assert.Contains("[Texture] \"TextureCompanyLogo\"", screens(r)[0]);
		Assert.Matches(Regex.Escape("[Button] \"" + S("new_game")) + "\" \\(", screens(r)[1]);
		Assert.Matches(button("continue_game", false), screens(r)[1]);
		Assert.Matches(button("load_game", false), screens(r)[1]);
		string log = File.ReadAllText(Path.Combine(r.FilesFolder, "log.txt"));
		Assert.Contains("******* NEW RUN ********", log);
		Assert.DoesNotContain("[ERROR]", log);
	}

	[Fact]
	public void ClickEndsTheLogo()
	{
		// A click at the screen centre during the logo skips it, so the title menu with its quit
		// button appears within 60 frames.
		HostResult r = HostRun.Run("wait 10\nclick 640 360\n", frames: 60);
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[Button] \"" + S("quit") + "\"", r.Output);
	}

	[Fact]
	public void ErrorShowsCrashScreenAndIsLogged()
	{
		string home = HostRun.NewHome();
		// An unreadable profile makes start-up fail, which must bring up the crash screen, exit
		// with code 1 and write [ERROR] to the log.
		write(home, "Profile/profile.sav", "not a profile");
		HostResult r = HostRun.Run("wait \"Mail us the crash\"\nclick \"Quit\"\n", home);
		Assert.Equal(1, r.ExitCode);
		Assert.Contains("ERROR: ", r.Output);
		Assert.Contains("quit by the game", r.Output);
		Assert.Contains("[ERROR]", File.ReadAllText(Path.Combine(r.FilesFolder, "log.txt")));
	}

	[Fact]
	public void SettingsAreShownSavedAndReadBack()
	{
		string home = HostRun.NewHome();
		// An override of a built-in language and a new one, in the files folder
		foreach (string code in new[] { "de", "xx" })
			foreach (string part in new[] { "main", "help", "tutorial" })
				write(home, "Strings/" + code + "_" + part + ".xml", "<strings>" + (part == "main" ? "<string key=\"language_name\">Lang " + code + "</string>" : "") + "</strings>");
		// Quality +, anti-aliasing +, sfx -, music +; language + five times (en de fr es xx: back to en), then - (xx);
		// resolution + last, as a language change rebuilds the rows from the current screen
		string changes = "click 1196 334\nclick 1196 387\nclick 1006 467\nclick 1196 520\n" + string.Concat(Enumerable.Repeat("click 1196 599\n", 5)) + "click 1006 599\nclick 1196 281\nwait 2\nscreen\n";
		// The new language xx defines only language_name, so back on the title the new game button
		// shows its key in brackets, and that is the text this run waits for.
		HostResult r = HostRun.Run(OpenSettings + changes + "click 1100 677\nwait \"[new_game]\"\n", home);
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[Label] \"Lang xx\"", screens(r)[0]);
		string settings = File.ReadAllText(Path.Combine(r.FilesFolder, "Settings", "settings.sav"));
		// The saved file must hold each changed value, including the language last chosen with the
		// minus step.
		foreach (string value in new[] { "<language value=\"xx\"", "<quality value=\"2\"", "<aa value=\"1\"", "<music-volume value=\"9\"", "<sfx-volume value=\"7\"" })
			Assert.Contains(value, settings);

		// Read back in the new language, which has no other strings
		r = HostRun.Run("wait \"[new_game]\"\nwait 30\nclick \"[settings]\"\nwait \"[back]\"\n", home);
		Assert.Equal(0, r.ExitCode);
		// Quality and anti-aliasing show as bracketed keys because xx lacks those strings; 7 and 9
		// are the sound-effect and music volumes.
		foreach (string label in new[] { "1600x900", "[quality_2]", "[anti_aliasing_on]", "7", "9", "Lang xx" })
			Assert.Contains("[Label] \"" + label + "\"", r.Output);
	}

	// The game in German, French and Spanish, chosen in Settings: every table has the English keys, and the title,
	// credits, tutorial suggestion, planets, landing site, a new colony's build menus, an info panel and the help
	// window show no "[key]" for a missing string
	[Theory]
	[InlineData("de", 1)]
	[InlineData("fr", 2)]
	[InlineData("es", 3)]
	public void GameIsShownInEachBuiltInLanguage(string code, int steps)
	{
		// One dictionary merges the main, help and tutorial tables, so a key found in any part
		// already counts as present when later parts are checked.
		Dictionary<string, string> strings = new Dictionary<string, string>();
		foreach (string part in new[] { "main", "help", "tutorial" })
		{
			XElement english = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings", "en_" + part + ".xml")).Root;
			XElement table = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Strings", code + "_" + part + ".xml")).Root;
			foreach (XElement e in table.Elements("string")) strings[e.Attribute("key").Value] = e.Value;
			// Joining the missing English keys into one string means a failure names every missing
			// key instead of only the first.
			Assert.Equal("", string.Join(" ", english.Elements("string").Select(e => e.Attribute("key").Value).Where(key => !strings.ContainsKey(key))));
		}
		// Reading the dictionary with its indexer throws if the table lacks a key the script
		// needs.
		string quoted(string key) => "\"" + strings[key] + "\"";
		// In the order en, de, fr, es, one to three presses of the language plus button pick the
		// language under test; the click at 1100 677 then goes back to the title.
		string script = OpenSettings + string.Concat(Enumerable.Repeat("click 1196 599\n", steps)) + "click 1100 677\n"
			+ "wait " + quoted("new_game") + "\nwait 30\nscreen\nclick " + quoted("credits") + "\nwait 10\nscreen\nclick " + quoted("back") + "\nwait " + quoted("new_game") + "\nwait 30\n"
			+ "click " + quoted("new_game") + "\nwait " + quoted("play_tutorial_suggestion") + "\nscreen\nclick " + quoted("no") + "\nwait " + quoted("select_planet") + "\nwait 5\nscreen\n"
			+ "click 256 360\nwait " + quoted("start_game") + "\nwait 10\nscreen\nclick " + quoted("start_game") + "\nwait " + quoted("press_any_key") + "\nkey Space\nwait " + quoted("build") + "\nwait 5\n"
			// The build menu, its inside and outside lists, the colony ship's panel, the help window
			+ "click 33 33\nwait 5\nscreen\nclick 33 33\nwait 5\nscreen\nkey Escape\nwait 5\nkey X\nwait 5\nscreen\nkey Escape\nwait 5\nkey Escape\nwait 5\n"
			+ "click 640 360\nwait 10\nscreen\nkey F1\nwait 10\nscreen\n";
		// A fresh home keeps a settings file from an earlier run from choosing the language.
		HostResult r = HostRun.Run(script, HostRun.NewHome());
		Assert.Equal(0, r.ExitCode);
		string[] shown = screens(r);
		// The count makes sure the script ran to the end, so the check below cannot pass on too
		// few captures.
		Assert.Equal(11, shown.Length);
		// A missing string is shown as its lowercase key in brackets, such as "[new_game]", and
		// that is the shape this pattern finds.
		foreach (string screen in shown) Assert.DoesNotMatch("\\[[a-z][a-z0-9_]*\\]", screen);
	}

	[Fact]
	public void CreditsScrollAndGoBack()
	{
		HostResult r = HostRun.Run(Title + click("credits") + "wait 10\nscreen\nwait 30\nscreen\n" + click("back") + Title);
		Assert.Equal(0, r.ExitCode);
		// The credits column, centred at three quarters of the screen width
		string credits = "\\[Label\\] \".+\" \\(768,[0-9]+,";
		Assert.Matches(credits, screens(r)[0]);
		// The first credits label must have a different y in the two captures, which shows that
		// the column scrolled over those 30 frames.
		Assert.NotEqual(Regex.Match(screens(r)[0], credits).Value, Regex.Match(screens(r)[1], credits).Value);
		Assert.Contains("[Button] \"" + S("new_game") + "\"", screens(r)[2]);
	}

	[Fact]
	public void LoadListMarksSaveOfOtherVersionNotValid()
	{
		string home = HostRun.NewHome();
		writeSave(home, "save1.sav", Definitions.SavegameVersion, "Alpha", new DateTime(2024, 1, 2, 10, 0, 0));
		// The older-version save has the newer date, so it must still be listed first even though
		// it is not valid.
		writeSave(home, "save2.sav", Definitions.SavegameVersion - 1, "Old", new DateTime(2024, 1, 3, 10, 0, 0));
		// A capture is inserted at the title by cutting the Title prefix off OpenLoadList and
		// running the rest after it.
		HostResult r = HostRun.Run(Title + "screen\n" + OpenLoadList.Substring(Title.Length), home);
		Assert.Equal(0, r.ExitCode);
		Assert.Matches(button("continue_game", true), screens(r)[0]);
		// Rows read base name, file name without extension, and the file date; the invalid row
		// gets "(not valid)" and is disabled.
		Assert.Matches("\"Old - save2 - 03 Jan 10:00 \\(not valid\\)\" \\([0-9,]+\\) disabled\n", screens(r)[1]);
		Assert.Matches("\"Alpha - save1 - 02 Jan 10:00\" \\([0-9,]+\\)\n", screens(r)[1]);
		Assert.True(screens(r)[1].IndexOf("Old - save2") < screens(r)[1].IndexOf("Alpha - save1"));
	}

	[Fact]
	public void SaveIsDeletedOnlyAfterConfirmation()
	{
		string home = HostRun.NewHome();
		writeSave(home, "save1.sav", Definitions.SavegameVersion, "Alpha", DateTime.Now);
		string path = Path.Combine(filesFolder(home), "Saves", "save1.sav");
		// The delete icon of the first row
		HostResult r = HostRun.Run(OpenLoadList + "click 1200 187\nwait 2\nscreen\n" + click("no") + "wait 2\n", home);
		// Only the text before the "(1)" placeholder is compared, since the shown message has the
		// save's name filled in.
		Assert.Contains(S("confirm_save_delete").Split("(1)")[0], screens(r)[0]);
		// Answering no must leave the file on disk.
		Assert.True(File.Exists(path));
		r = HostRun.Run(OpenLoadList + "click 1200 187\n" + click("yes") + "wait 2\n", home);
		Assert.Equal(0, r.ExitCode);
		Assert.False(File.Exists(path));
		Assert.DoesNotContain("Alpha - save1", screens(r).Last());
	}

	[Fact]
	public void NewGameSuggestsTutorialUntilPlayed()
	{
		HostResult r = HostRun.Run(Title + click("new_game") + "wait 2\nscreen\n" + click("no") + wait("select_planet"));
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[Label] \"" + S("play_tutorial_suggestion") + "\"", screens(r)[0]);

		string home = HostRun.NewHome();
		// With the tutorial already marked as played, new game goes straight to the planet list
		// without the suggestion.
		writeProfile(home, 0);
		r = HostRun.Run(Title + click("new_game") + wait("select_planet") + "screen\n", home);
		Assert.Equal(0, r.ExitCode);
		Assert.DoesNotContain(S("play_tutorial_suggestion"), r.Output);
	}

	[Fact]
	public void PlanetsUnlockWithMilestones()
	{
		string home = HostRun.NewHome();
		writeProfile(home, 4);
		// Class M (right) stays locked at 4 milestones, class F (middle) opens
		HostResult r = HostRun.Run(Title + click("new_game") + wait("select_planet") + "wait 5\nmove 1024 360\nclick 1024 360\nwait 20\nscreen\nmove 640 360\nclick 640 360\n" + wait("start_game"), home);
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[Label] \"" + S("select_planet") + "\"", screens(r)[0]);
		// Exactly one planet, class M, may still show the milestone requirement; the text before
		// "(1)" is counted because the number is filled in.
		Assert.Single(Regex.Matches(screens(r)[0], Regex.Escape(S("need_milestones").Split("(1)")[0])));
		Assert.Contains("[Label] \"" + S("planet_class_f") + "\"", screens(r)[1]);
		// The default base name starts with the base word followed by the planet class letter.
		Assert.Contains("[TextField] \"" + S("base") + " F", screens(r)[1]);
	}

	[Fact]
	public void EmptyOrBlankBaseNameDisablesStart()
	{
		// Twelve backspaces are meant to empty the default name, which the first capture confirms.
		string clear = string.Concat(Enumerable.Repeat("key Backspace\n", 12));
		HostResult r = HostRun.Run(OpenPlanets + "move 256 360\nclick 256 360\n" + wait("start_game") + "wait 10\nclick 848 424\n" + clear
			+ "wait 2\nscreen\ntype \"   \"\nwait 2\nscreen\ntype Nova\nwait 2\nscreen\n" + click("back") + "wait 5\n");
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("[TextField] \"\"", screens(r)[0]);
		Assert.Matches(button("start_game", false), screens(r)[0]);
		Assert.Matches(button("start_game", false), screens(r)[1]);
		// Leading spaces are kept, and a name that is not blank enables start, so only an empty or
		// all-blank name disables it.
		Assert.Contains("[TextField] \"   Nova\"", screens(r)[2]);
		Assert.Matches(button("start_game", true), screens(r)[2]);
		Assert.Contains("[Label] \"" + S("select_planet") + "\"", screens(r)[3]);
	}

	[Fact]
	public void QuitEndsTheGame()
	{
		HostResult r = HostRun.Run(Title + click("quit") + "wait 30\n");
		Assert.Equal(0, r.ExitCode);
		Assert.Contains("quit by the game", r.Output);
	}

	[Fact]
	public void SettingValuesWrapAround()
	{
		// A new setting starts at its first value, so going down from "low" wraps to the last
		// value and going up from "high" wraps back to the first.
		Setting setting = new Setting("quality");
		setting.addValue("low");
		setting.addValue("high");
		setting.decreaseValue();
		Assert.Equal("high", setting.getStringValue());
		setting.increaseValue();
		Assert.Equal("low", setting.getStringValue());
	}

	[Fact]
	public void SaveIsValidOnlyWithReadableMetadata()
	{
		string home = HostRun.NewHome();
		// A save is read for its metadata, here planet index 2 and the colony name.
		SaveData good = new SaveData(write(home, "a.sav", "<save-game version=\"8\"><planet><planet-index value=\"2\" /></planet><colony><name value=\"Base\" /></colony></save-game>"), DateTime.Now);
		Assert.True(good.isValid());
		Assert.Equal(2, good.getPlanetIndex());
		Assert.Equal("Base", good.getBaseName());
		Assert.False(new SaveData(write(home, "c.sav", "garbage"), DateTime.Now).isValid());
		// The save parses as XML but has no planet index or name, so it is invalid and its
		// description ends in "(not valid)".
		SaveData noMetadata = new SaveData(write(home, "d.sav", "<save-game version=\"8\"><colony /></save-game>"), DateTime.Now);
		Assert.EndsWith("(not valid)", noMetadata.getDescription());
		Assert.False(noMetadata.isValid());
	}
}
