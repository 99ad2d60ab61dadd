using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace Planetbase
{
	public class GameHintManager : Singleton<GameHintManager>
	{
		private const float TickPeriod = 2.15f;

		private float mTickTime = TickPeriod; // Make sure to tick first frame

		private GuiDefinitions.Callback mHelpCallback;

		private List<GameHint> mHints = new List<GameHint>();

		private HashSet<string> mShownHints = new HashSet<string>();

		public GameHintManager()
		{
			// Colony link
			add(new GameHint("connection", GameHint.FlagNoConnections, 40f));

			// Expansion link
			add(new GameHint("connection", GameHint.FlagNoConnections, 70f));

			// Extension link
			add(new GameHint("connection", GameHint.FlagNoConnections, 100f));

			// Power grid when a second solar panel is built
			add(new GameHint("power_grid", 0, 120f, new ModuleType[] { TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>() }));

			// Landing permissions
			add(new GameHint("landing_permissions", new ModuleType[] { TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeLandingPad>() }));

			add(new GameHint("security_controls", GameHint.FlagOnDisaster, 0f));

			// Security controls when module is built
			add(new GameHint("security_controls", new ModuleType[] { TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeControlCenter>() }));

			// Oxygen flow if the first outdoor module has been built (wait to prevent confusion with extension connection)
			add(new GameHint("oxygen_flow", 0, 180f, new ModuleType[] { TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeOxygenGenerator>() }));

			// Colony ship purchase when requirements have been met (wait a bit so the amount of resources can be understood)
			add(new GameHint("colony_ship", GameHint.FlagColonyShip, 240f));

			// Resources if no purchases have been made for a while (wait a bit so that ship requirements can be understood before telling them to buy ships)
			add(new GameHint("resources", 0, 1800f));

			// Manufacture limits if some components have been manufactured (compoents which aren't needed shouldn't be produced to prevent hauler overflow)
			add(new GameHint("manufacture_limits", 0, 0f, new ModuleType[] { TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory>() }));

			GameHint hint = new GameHint("Guard", 0, 0f);
			hint.setPrestige(0.075f);
			add(hint);
		}

		public void init(GuiDefinitions.Callback helpCallback)
		{
			mHelpCallback = helpCallback;
		}

		private void add(GameHint gameHint)
		{
			mHints.Add(gameHint);
		}

		public void update(float timeStep)
		{
			mTickTime += timeStep;
			if (mTickTime > TickPeriod)
			{
				tick();
				mTickTime = 0;
			}
		}

		private void tick()
		{
			int count = mHints.Count;
			for (int i = 0; i < count; ++i)
			{
				GameHint gameHint = mHints[i];
				HelpItem helpItem = gameHint.getHelpItem();
				if (!mShownHints.Contains(gameHint.getId()) &&
					gameHint.isRelevant())
				{
					Message message = new Message(StringList.get("game_hint") + ": " + helpItem.getTitle(), ResourceList.StaticIcons.Help, onClick, helpItem.getId());
					message.setTargetIcon(helpItem.getIcon());
					MessageLog.getInstance().addMessage(message);

					mShownHints.Add(gameHint.getId());
				}
			}
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name, null);

			string shownHints = string.Empty;
			foreach (string gameHint in mShownHints)
			{
				shownHints += gameHint + " ";
			}

			Serialization.serializeString(node, "shown-hints", shownHints);
		}

		public void deserialize(XmlNode node)
		{
			if (null != node)
			{
				string shownHints = Serialization.deserializeString(node["shown-hints"]);
				string[] hints = shownHints.Split(' ');
				foreach (string id in hints)
				{
					if (id.Length > 0)
					{
						mShownHints.Add(id);
					}
				}
			}
		}

		public void onClick(object parameter)
		{
			mHelpCallback(parameter);
		}
	}
}
