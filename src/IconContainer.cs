/*
 * Holds the game's UI icon textures as serializable public fields, and process() recolors most of
 * them in place so the interface shares one tint scheme. Each Util.applyColor result replaces its
 * field, so process() expects the fields to still hold the assigned source textures when it runs.
 * Two extra icons, Intruder and Unoperated, are not assigned directly but built from other icons
 * during process(), and a few icons get warning colors instead of the shared tint.
 */
using UnityEngine;

namespace Planetbase
{
	// Contains all of the texture icons for the game, and is set up to modify all colored icons to a uniform color
	[System.Serializable]
	public class IconContainer
	{
		/// <summary>
		/// MessageAlert and Meteor are the only fields that process() leaves untouched, so they
		/// keep the texture and colors they were assigned.
		/// </summary>
		public Texture2D MessageAlert;
		public Texture2D SlowProduction;
		public Texture2D FastProduction;
		public Texture2D Quicksave;
		public Texture2D Menu;
		public Texture2D Wind;
		public Texture2D Camera;
		public Texture2D PowerGeneration;
		public Texture2D PowerConsumption;
		public Texture2D WaterGeneration;
		public Texture2D WaterConsumption;
		public Texture2D OxygenGeneration;
		public Texture2D OxygenConsumption;
		public Texture2D RenderTopsOn;
		public Texture2D RenderTopsOff;
		public Texture2D Stats;
		public Texture2D Build;
		public Texture2D BuildExterior;
		public Texture2D BuildInterior;
		public Texture2D Cancel;
		public Texture2D Back;
		public Texture2D Connection;
		public Texture2D Recycle;
		public Texture2D Edit;
		public Texture2D Grids;
		public Texture2D WaterGrid;
		public Texture2D Prestige;
		public Texture2D Welfare;
		public Texture2D PowerStorage;
		public Texture2D Speed;
		public Texture2D Faster;
		public Texture2D Slower;
		public Texture2D Disable;
		public Texture2D Enable;
		public Texture2D Lock;
		public Texture2D Unlock;
		public Texture2D PriorityUp;
		public Texture2D PriorityDown;
		public Texture2D PowerGrid;
		public Texture2D Debug;
		public Texture2D Help;
		public Texture2D DeadEnd;
		public Texture2D BaseManagement;
		public Texture2D Security;
		public Texture2D LandingPermissions;
		public Texture2D Milestone;
		public Texture2D Tech;
		public Texture2D Trade;
		/// <summary>
		/// Not recolored by process(), like MessageAlert.
		/// </summary>
		public Texture2D Meteor;
		public Texture2D Charts;
		public Texture2D Day;
		public Texture2D Night;
		public Texture2D EvolutionUp;
		public Texture2D EvolutionDown;
		public Texture2D Bot;
		public Texture2D Male;
		public Texture2D Female;
		public Texture2D Visitor;
		public Texture2D Death;
		public Texture2D Reload;
		
		// Visitor icon tinted with the highest severity color, built in process()
		[HideInInspector]
		public Texture2D Intruder;
		
		// Male icon tinted with the lowest severity color, built in process()
		[HideInInspector]
		public Texture2D Unoperated;
		
		// These 7 next statuses are used for UI signs
		public Texture2D Oxygen;
		public Texture2D Water;
		public Texture2D Health;
		public Texture2D Condition;
		public Texture2D Sleep;
		public Texture2D Morale;
		public Texture2D Food;

		// This method loops through all of these Texture2Ds and applies a Unity.Color to them all, giving the UI a cohesive color scheme. Some of them aren't modified, as they are supposed to have a unique color.
		public void process()
		{
			Back = Util.applyColor(Back);
			Cancel = Util.applyColor(Cancel);
			Bot = Util.applyColor(Bot);
			// Intruder is made from Visitor and Unoperated from Male while both still hold their
			// source textures; moving these two lines below the Visitor and Male recolors would
			// tint an already tinted texture.
			Intruder = Util.applyColor(Visitor, Sign.SeverityColors[2]);
			Unoperated = Util.applyColor(Male, Sign.SeverityColors[0]);
			// Death takes the same severity color as Intruder rather than the shared tint, and its
			// own field is overwritten directly.
			Death = Util.applyColor(Death, Sign.SeverityColors[2]);
			// Single-argument calls give the shared tint; these three run only after the icons
			// derived from them have been built.
			Male = Util.applyColor(Male);
			Female = Util.applyColor(Female);
			Visitor = Util.applyColor(Visitor);
			Camera = Util.applyColor(Camera);
			Build = Util.applyColor(Build);
			BuildExterior = Util.applyColor(BuildExterior);
			BuildInterior = Util.applyColor(BuildInterior);
			BaseManagement = Util.applyColor(BaseManagement);
			Speed = Util.applyColor(Speed);
			Debug = Util.applyColor(Debug);
			Quicksave = Util.applyColor(Quicksave);
			Menu = Util.applyColor(Menu);
			Help = Util.applyColor(Help);
			RenderTopsOff = Util.applyColor(RenderTopsOff);
			RenderTopsOn = Util.applyColor(RenderTopsOn);
			Wind = Util.applyColor(Wind);
			Day = Util.applyColor(Day);
			Night = Util.applyColor(Night);
			Stats = Util.applyColor(Stats);
			Charts = Util.applyColor(Charts);
			Tech = Util.applyColor(Tech);
			Security = Util.applyColor(Security);
			Slower = Util.applyColor(Slower);
			Faster = Util.applyColor(Faster);
			LandingPermissions = Util.applyColor(LandingPermissions);
			PowerGrid = Util.applyColor(PowerGrid);
			WaterGrid = Util.applyColor(WaterGrid);
			Recycle = Util.applyColor(Recycle);
			Edit = Util.applyColor(Edit);
			Lock = Util.applyColor(Lock);
			Unlock = Util.applyColor(Unlock);
			PriorityUp = Util.applyColor(PriorityUp);
			PriorityDown = Util.applyColor(PriorityDown);
			Connection = Util.applyColor(Connection);
			Enable = Util.applyColor(Enable);
			Disable = Util.applyColor(Disable);
			DeadEnd = Util.applyColor(DeadEnd);
			Trade = Util.applyColor(Trade);
			Grids = Util.applyColor(Grids);
			PowerStorage = Util.applyColor(PowerStorage);
			Milestone = Util.applyColor(Milestone);
			Prestige = Util.applyColor(Prestige);
			Welfare = Util.applyColor(Welfare);
			Reload = Util.applyColor(Reload);
			// The seven status icons for UI signs get the shared tint, like the toolbar icons.
			Oxygen = Util.applyColor(Oxygen);
			Water = Util.applyColor(Water);
			Health = Util.applyColor(Health);
			Condition = Util.applyColor(Condition);
			Sleep = Util.applyColor(Sleep);
			Morale = Util.applyColor(Morale);
			Food = Util.applyColor(Food);
			// Production speed and consumption icons use GuiStyles.UiColorLow while their
			// generation counterparts use the shared tint, so the two directions of each pair look
			// different.
			FastProduction = Util.applyColor(FastProduction, GuiStyles.UiColorLow);
			SlowProduction = Util.applyColor(SlowProduction, GuiStyles.UiColorLow);
			WaterConsumption = Util.applyColor(WaterConsumption, GuiStyles.UiColorLow);
			WaterGeneration = Util.applyColor(WaterGeneration);
			PowerConsumption = Util.applyColor(PowerConsumption, GuiStyles.UiColorLow);
			PowerGeneration = Util.applyColor(PowerGeneration);
			OxygenConsumption = Util.applyColor(OxygenConsumption, GuiStyles.UiColorLow);
			OxygenGeneration = Util.applyColor(OxygenGeneration);
			EvolutionUp = Util.applyColor(EvolutionUp);
			// EvolutionDown gets the stronger UiColorExtremelyLow, unlike EvolutionUp just above.
			EvolutionDown = Util.applyColor(EvolutionDown, GuiStyles.UiColorExtremelyLow);
		}
	}
}
