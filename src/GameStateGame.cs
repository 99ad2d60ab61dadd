using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Main game state
	/// </summary>
	public class GameStateGame : GameState
	{
		/// <summary>
		/// Mode/state that the game state machine is in
		/// </summary>
		private enum Mode
		{
			Idle,
			PlacingModule,
			EditingModule,		// Editing a module's interior
			PlacingComponent,
			CloseCamera,
		}

		// UI etc
		private GuiToast mToast;
		private GuiToast mTutorialToast;
		private GuiMenuSystem mMenuSystem;
		private GuiGeneralPanel mGeneralPanel;
		private GuiResourcePanel mGuiResourcePanel;
		private GameGui mGameGui;
		private GuiInfoPanel mInfoPanel;
		private ResourceAmounts mCost;
		private GuiRenderer mGuiRenderer;
		private GuiAlertRenderer mGuiAlertRenderer;

		// Module placement
		private int mCurrentModuleSize;
		private ModuleType mPlacedModuleType;
		private Module mActiveModule;

		// Component placement
		private ComponentType mPlacedComponentType;
		private ConstructionComponent mPlacedComponent;

		private float mSelectionCooldown;
		private bool mRenderTops = true;
		private Mode mMode = Mode.Idle;
		private TutorialManager mTutorialManager;

		private string mLoadGameFile;
		private string mSavePath;
		private XmlNode mRootNode;
		private bool mGameOver = false;
		private float mTimeSinceAutosave = 0.0f;

		private Loader mLoader;
		private Texture2D mLinkButtonIcon;


		// Stats
		private static PerformanceTimer mGuiRenderUpdateTimer = new PerformanceTimer("GUI Render Update");
		private static PerformanceTimer mResourcePanelTimer = new PerformanceTimer("GUI Resource Panel", 1);
		private static PerformanceTimer mGuiMenuTimer = new PerformanceTimer("GUI Main Menu", 1);
		private static PerformanceTimer mFixedUpdateTimer = new PerformanceTimer("FixedUpdate");
		private static PerformanceTimer mEnvironmentTimer = new PerformanceTimer("Environment Manager");
		private static PerformanceTimer mCharacterUpdateTimer = new PerformanceTimer("Character Update All");
		private static PerformanceTimer mConstructionUpdateTimer = new PerformanceTimer("Construction Update All");
		private static PerformanceTimer mInteractionUpdateTimer = new PerformanceTimer("Interaction Update");


		/// <summary>
		/// New game (or the tutorial) on the given planet, with terrain from the seed
		/// </summary>
		public GameStateGame(int seed, int planetIndex, bool tutorial)
		{
			init(planetIndex);
			TerrainGenerator.getInstance().setSeed(seed);
			if(tutorial)
			{
				mTutorialManager = new TutorialManager();
			}

			mLoader.addStage(stageInitStart);
			mLoader.addStage(stageTerrainGenerationStart);
			mLoader.addStage(stageTerrainGeneration);
			mLoader.addStage(stageInitNewGame);
			mLoader.addStage(stageInitEnd);
		}

		/// <summary>
		/// Game loaded from a save file
		/// </summary>
		public GameStateGame(string loadGameFile, int planetIndex)
		{
			init(planetIndex);
			mLoadGameFile = loadGameFile;

			mLoader.addStage(stageInitStart);
			mLoader.addStage(stageLoadGameStart);
			mLoader.addStage(stageTerrainGenerationStart);
			mLoader.addStage(stageTerrainGeneration);
			mLoader.addStage(stageLoadGame1);
			mLoader.addStage(stageLoadGame2);
			mLoader.addStage(stageLoadGame3);
			mLoader.addStage(stageLoadGameConstructionsStart);
			mLoader.addStage(stageLoadGameConstructions);
			mLoader.addStage(stageLoadGameEnd);
			mLoader.addStage(stageInitEnd);
		}

		private void init(int planetIndex)
		{
			// The loading screen shows the planet before the first stage runs
			PlanetManager.getInstance().setCurrentPlanetIndex(planetIndex);
			mLoader = new Loader();
			mGuiRenderer = new GuiRenderer();
			mGuiAlertRenderer = new GuiAlertRenderer();
			mMenuSystem = new GuiMenuSystem();
		}

		/// <summary>
		/// Attempts to find a nice starting position
		/// </summary>
		private Vector3 findStartPosition()
		{
			Vector3 startPos = TerrainGenerator.getInstance().getCenter();

			Vector3 minHeightPosition = startPos;

			minHeightPosition.y = getStartPosHeight(minHeightPosition);

			for(int z=-140; z<=140; z+=20)
			{
				for(int x=-140; x<=140; x+=20)
				{
					Vector3 pos = startPos + new Vector3(x, 0.0f, z);
					float height = getStartPosHeight(pos);
					if(height < minHeightPosition.y)
					{
						minHeightPosition = new Vector3(pos.x, height, pos.z);
					}
				}
			}

			return minHeightPosition;
		}

		/// <summary>
		/// Gets a position's height for the starting spot finder
		/// </summary>
		private float getStartPosHeight(Vector3 thisPos)
		{
			const float R = 20.0f;

			Vector3 pos1 = new Vector3();
			Vector3 pos2 = new Vector3();
			Vector3 pos3 = new Vector3();
			Vector3 pos4 = new Vector3();
			Vector3 pos5 = new Vector3();

			Vector3 otherPos1 = new Vector3(0.0f, 50.0f, 0.0f);
			Vector3 otherPos2 = new Vector3(-R, 50.0f, -R);
			Vector3 otherPos3 = new Vector3(-R, 50.0f, R);
			Vector3 otherPos4 = new Vector3(R, 50.0f, R);
			Vector3 otherPos5 = new Vector3(R, 50.0f, -R);

			if(PhysicsUtil.findFloor(thisPos + otherPos1, out pos1) && PhysicsUtil.findFloor(thisPos + otherPos2, out pos2) && PhysicsUtil.findFloor(thisPos + otherPos3, out pos3) && PhysicsUtil.findFloor(thisPos + otherPos4, out pos4) && PhysicsUtil.findFloor(thisPos + otherPos5, out pos5))
			{
				return ((pos1 + pos2 + pos3 + pos4 + pos5) * 0.2f).y;
			}

			Debug.LogWarning("Not hit while trying to find pos to spawn: " + thisPos);

			return float.PositiveInfinity;
		}

		/// <summary>
		/// Load the game!
		/// </summary>
		public override bool load()
		{
			return mLoader.runStage();
		}

		/// <summary>
		/// Starting point of new game
		/// </summary>
		bool stageInitStart()
		{
			SoundList.getInstance();
			Construction.setOnBuiltCallback(onConstructionBuilt);

			// Create GUI
			mGameGui = new GameGui(onWindowCancel);

			return true;
		}

		/// <summary>
		/// Startup for new game
		/// </summary>
		bool stageInitNewGame()
		{
			EnvironmentManager.getInstance().setTimeOfDay(0.075f);

			if(inTutorial())
			{
				// The tutorial's preset spots lie on flat ground beside its landing place; where the terrain's
				// numbers raise hills there, the ground round the spots is levelled
				TerrainGenerator.getInstance().flatten(new Vector3(942.0f, 0.0f, 954.0f), 75.0f, 0.0f);
			}
			// Make sure navigation graph is good to go
			initNavGraph(TerrainGenerator.getInstance().getCenter());

			// Pretend placing module
			TerrainGenerator.getInstance().updateNavigation();

			CameraManager.getInstance().onNewGame();

			if(mTutorialManager != null)
			{
				mTutorialManager.init(mMenuSystem, onTutorialMessage, onTutorialAction);
			}

			// The tutorial's ship lands beside its preset spots
			Vector3 startPos = inTutorial() ? new Vector3(960.0f, 0.0f, 935.0f) : findStartPosition();
			if(startPos == Vector3.zero)
			{
				Debug.LogWarning("Could not find position to spawn");
			}

			// Find navigation node to spawn nearby and move towards
			NavigationNode spawnNode = NavigationGraph.getExterior().findNearestNode(startPos, 1, null);
			if(spawnNode != null)
			{
				Vector3 nodePos = spawnNode.getPosition();
				startPos.x = nodePos.x;
				startPos.z = spawnNode.getPosition().z;
			}
			else
			{
				Debug.LogWarning("Could not find node to spawn colony ship near pos: "+startPos);
			}

			startPos -= Vector3.forward * 1.0f;	// Looks better for the retraction cinematic

			Planet planet = PlanetManager.getCurrentPlanet();
			ResourceAmounts startingResources = planet.getStartingResources();

			if(inTutorial())
			{
				// Add to enough of each resource for all the buildings
				startingResources.add(new ResourceAmount((ResourceType)ResourceTypeList.BioplasticInstance, 10));
				startingResources.add(new ResourceAmount((ResourceType)ResourceTypeList.MetalInstance, 10));
				startingResources.add(new ResourceAmount((ResourceType)ResourceTypeList.MealInstance, 10));
			}

			// Create colony ship
			ColonyShip.create(startPos + Vector3.up*100.0f, startPos, startingResources);

			MusicManager.getInstance().onGameNewGame(PlanetManager.getCurrentPlanet().getInitialMusicTrack());

			return true;
		}

		/// <summary>
		/// Startup aspects that are on after new game and loading are complete
		/// </summary>
		bool stageInitEnd()
		{
			VisitorEventManager.getInstance().init(onTransmissionMessageClick);
			MilestoneManager.getInstance().init(onMilestone);
			TechManager.getInstance().init(onTech);
			GameHintManager.getInstance().init(onHelp);

			CameraManager.getInstance().onGameStart();
			mMenuSystem.init(this);

			ShortcutManager.getInstance().addShortcut(KeyCode.LeftAlt, onCycleMiniPanel);

			updateMiniPanelVisibility();

			return true;
		}

		
		/// <summary>
		/// Load a game, starting with the planet and terrain
		/// </summary>
		public bool stageLoadGameStart()
		{
			mRootNode = Serialization.beginLoad(mLoadGameFile);
			
			// Need these first, so PlanetManager knows what planet we're on.
			PlanetManager.getInstance().deserialize(mRootNode["planet"]);
			TerrainGenerator.getInstance().deserialize(mRootNode["terrain"]);

			return true;
		}

		public bool stageTerrainGenerationStart()
		{
			TerrainGenerator.getInstance().startGeneration();
			return true;
		}

		public bool stageTerrainGeneration()
		{
			return TerrainGenerator.getInstance().generate();
		}

		/// <summary>
		/// First step in a load game
		/// </summary>
		public bool stageLoadGame1()
		{
			MusicManager.getInstance().onGameLoadGame();

			// Make sure navigation graph is good to go
			initNavGraph(TerrainGenerator.getInstance().getCenter());

			TerrainGenerator.getInstance().updateNavigation();

			return true;
		}

		/// <summary>
		/// Second step in a load game
		/// </summary>
		public bool stageLoadGame2()
		{
			IdGenerator.getInstance().deserialize(mRootNode["id-generator"]);
			MilestoneManager.getInstance().deserialize(mRootNode["milestones"]);
			TechManager.getInstance().deserialize(mRootNode["techs"]);

			EnvironmentManager.getInstance().deserialize(mRootNode["environment"]);
			SandstormManager.getInstance().deserialize(mRootNode["sandstorm"]);
			SolarFlareManager.getInstance().deserialize(mRootNode["solar-flare"]);
			Colony.getInstance().deserialize(mRootNode["colony"]);
			CameraManager.getInstance().deserialize(mRootNode["camera"]);
			LandingShipManager.getInstance().deserialize(mRootNode["ship-manager"]);
			ManufactureLimits.getInstance().deserialize(mRootNode["manufacture-limits"]);
			StatsCollector.getInstance().deserialize(mRootNode["stats"]);
			VisitorEventManager.getInstance().deserialize(mRootNode["visitor-events"]);
			Resource.deserializeAll(mRootNode["resources"]);

			return true;
		}

		/// <summary>
		/// Third step in a load game
		/// </summary>
		public bool stageLoadGame3()
		{
			GameHintManager.getInstance().deserialize(mRootNode["game-hints"]);
			MeteorManager.getInstance().deserialize(mRootNode["meteor-manager"]);

			return true;
		}

		public bool stageLoadGameConstructionsStart()
		{
			Construction.startDeserializing(mRootNode["constructions"]);

			return true;
		}

		public bool stageLoadGameConstructions()
		{
			return Construction.deserialize();
		}

		/// <summary>
		/// Last step in a load game, almost the same as 2nd half of a new game.
		/// </summary>
		public bool stageLoadGameEnd()
		{
			Ship.deserializeAll(mRootNode["ships"]);

			// Needs to be after, since initialises references to other constructions
			Character.deserializeAll(mRootNode["characters"]);
			Interaction.deserializeAll(mRootNode["interactions"]);

			ConstructionComponent.onPostLoad();
			Construction.onPostLoad();

			Serialization.endLoad();

			return true;
		}


		public override void onStartUpdating()
		{
			EnvironmentManager.getInstance().refreshAmbientSound();
		}

		/// <summary>
		/// Save the game to file
		/// </summary>
		public void saveGame(string path)
		{
			// Save to temporary path first in case there's an error
			string tmpPath = Util.getTempSavePath(path);

			bool success = false;

			try
			{
				XmlNode rootNode = Serialization.beginSave(tmpPath, "save-game");

				IdGenerator.getInstance().serialize(rootNode, "id-generator");
				PlanetManager.getInstance().serialize(rootNode, "planet");
				MilestoneManager.getInstance().serialize(rootNode, "milestones");
				TechManager.getInstance().serialize(rootNode, "techs");
				EnvironmentManager.getInstance().serialize(rootNode, "environment");
				TerrainGenerator.getInstance().serialize(rootNode, "terrain");
				CameraManager.getInstance().serialize(rootNode, "camera");
				SandstormManager.getInstance().serialize(rootNode, "sandstorm");
				SolarFlareManager.getInstance().serialize(rootNode, "solar-flare");
				Colony.getInstance().serialize(rootNode, "colony");
				LandingShipManager.getInstance().serialize(rootNode, "ship-manager");
				StatsCollector.getInstance().serialize(rootNode, "stats");
				VisitorEventManager.getInstance().serialize(rootNode, "visitor-events");
				GameHintManager.getInstance().serialize(rootNode, "game-hints");
				MeteorManager.getInstance().serialize(rootNode, "meteor-manager");
				ManufactureLimits.getInstance().serialize(rootNode, "manufacture-limits");
				Construction.serializeAll(rootNode, "constructions");
				Character.serializeAll(rootNode, "characters");
				Resource.serializeAll(rootNode, "resources");
				Ship.serializeAll(rootNode, "ships");
				Interaction.serializeAll(rootNode, "interactions");

				Serialization.saveScreenshot();
				Serialization.endSave();

				success = true;
			}
			catch(System.IO.IOException e)
			{
				addToast(StringList.get("error_could_not_save_file") + ": " + e.Message, 3.0f);
				File.Delete(tmpPath);
			}

			if(success)
			{
				addToast(StringList.get("saving_game") + ": " + Path.GetFileNameWithoutExtension(path), 3.0f);

				// Save was successful, so damn the old one
				File.Delete(path);

				File.Move(tmpPath, path);
			}
		}

		/// <summary>
		/// Low-level startup
		/// </summary>
		private void initNavGraph(Vector3 startPosition)
		{
			// Setup interior navigation graph
			NavigationGraph.getInterior().clear();
			NavigationGraph.getExterior().createGrid(startPosition);
		}

		/// <summary>
		/// Clean up after game
		/// </summary>
		public override void destroy()
		{
			Selection.clear();
			ConstructionComponent.clear();
			LandingShipManager.destroyInstance();
			ShortcutManager.destroyInstance();
			MessageLog.destroyInstance();
			MilestoneManager.destroyInstance();
			TimeManager.destroyInstance();
			Colony.destroyInstance();
			StatsCollector.destroyInstance();
			SandstormManager.destroyInstance();
			SolarFlareManager.destroyInstance();
			EnvironmentManager.destroyInstance();
			SecurityManager.destroyInstance();
			IdGenerator.destroyInstance();

			Grid.clear();
			TerrainGenerator.destroyInstance();
			VisitorEventManager.destroyInstance();
			MeteorManager.destroyInstance();
			GameHintManager.destroyInstance();
			TechManager.destroyInstance();
			HelpManager.destroyInstance();
			AchievementManager.destroyInstance();
			ManufactureLimits.destroyInstance();
			Character.destroyAll();
			Interaction.destroyAll();
			Construction.destroyAll();
			SpriteManager.destroyAll();
			Resource.destroyAll();
			Ship.destroyAll();
			MusicManager.getInstance().onGameEnd();
			AudioPlayer.getInstance().stopLoopingSounds();
			ParticleManager.getInstance().clear();
		}

		/// <summary>
		/// Update called on the fixed time step
		/// </summary>
		public override void fixedUpdate(float timeStep, int frameIndex)
		{
			mFixedUpdateTimer.start();

			float unscaledTimeStep = timeStep;
			timeStep *= TimeManager.getInstance().getTimeScale();

			updateAutoSave(unscaledTimeStep);
			MusicManager.getInstance().update(unscaledTimeStep);

			if(mTutorialManager != null)
			{
				mTutorialManager.update(unscaledTimeStep);
			}

			ShortcutManager.getInstance().update(unscaledTimeStep);

			if(TimeManager.getInstance().getTimeScale() > 0.0f)
			{
				LandingShipManager.getInstance().update(timeStep);
				MessageLog.getInstance().update(unscaledTimeStep);
				Colony.getInstance().update(timeStep, unscaledTimeStep);
				StatsCollector.getInstance().update(timeStep);

				Grid.updateAll(unscaledTimeStep);
				NavigationGraph.update();

				if(!inTutorial())
				{
					if(PlanetManager.getInstance().getCurrentPlanetIndex() == 0)
					{
						GameHintManager.getInstance().update(timeStep);
					}

					MilestoneManager.getInstance().update(unscaledTimeStep);
					VisitorEventManager.getInstance().update(timeStep);
					MeteorManager.getInstance().update(timeStep);
					SandstormManager.getInstance().update(timeStep);
					SolarFlareManager.getInstance().update(timeStep);
				}
				
				mConstructionUpdateTimer.start();
				Construction.updateAll(timeStep, frameIndex);
				mConstructionUpdateTimer.stop();

				mCharacterUpdateTimer.start();
				Character.updateAll(timeStep, frameIndex);
				mCharacterUpdateTimer.stop();

				Ship.updateAll(timeStep, frameIndex);
				Resource.updateAll(timeStep, frameIndex);

				mInteractionUpdateTimer.start();
				Interaction.updateAll(timeStep);
				mInteractionUpdateTimer.stop();

				mEnvironmentTimer.start();
				EnvironmentManager.getInstance().update(timeStep, false);
				if(inTutorial())
				{
					EnvironmentManager.getInstance().setTimeOfDay(0.1f);
				}
				mEnvironmentTimer.stop();
			}

			TerrainGenerator.getInstance().update();
			mGameGui.update(frameIndex);
			if(mGuiResourcePanel != null)
			{
				mGuiResourcePanel.update();
			}
			if(mGeneralPanel != null)
			{
				mGeneralPanel.update(unscaledTimeStep);
			}
			
			if(!mGameOver && Colony.getInstance().getColonistCount() == 0 && Colony.getInstance().getGameTime() > 60.0)
			{
				// Only end the game if it a) hasn't been already and
				// b) there are no colonists for some time (they're either all dead, or they left and we don't know about it
				onGameOver();
			}

			if(mMode == Mode.CloseCamera)
			{
				CloseCameraCinematic closeCamera = CameraManager.getInstance().getCinematic() as CloseCameraCinematic;
				if(closeCamera != null)
				{
					Selectable selectable = closeCamera.getSelectable();
					if(!selectable.isCloseCameraAvailable())
					{
						// End close camera if the selected object can no longer accommodate it
						endCloseCamera();
					}
				}
			}

			mGuiAlertRenderer.update(SecurityManager.getInstance().getAlertState(), unscaledTimeStep);

			mFixedUpdateTimer.stop();
		}

		/// <summary>
		/// Main update, time without time scale is passed in
		/// </summary>
		public override void update(float timeStep)
		{
			// Note: cinematic may or may not be finished at this point
			if(!CameraManager.getInstance().isCinematic())
			{
				if(!mGameGui.isWindowVisible())
				{
					updateUi();
				}

				if(mToast != null)
				{
					if(mToast.update(timeStep))
					{
						mToast = null;
					}
				}

				if(mActiveModule != null && mMode == Mode.PlacingModule)
				{
					mActiveModule.showLinkableModules();
				}

				if(Input.GetKeyUp(KeyCode.Escape))
				{
					GuiMenu currentMenu = mMenuSystem.getCurrentMenu();

					if(mGameGui.isWindowVisible())
					{
						mGameGui.setWindow(null);
					}
					else if(mMode == Mode.PlacingComponent)
					{
						cancelComponentPlacement();
					}
					else if(mMode == Mode.PlacingModule)
					{
						cancelModulePlacement();
					}
					else if(mMode == Mode.EditingModule)
					{
						endEditingModule();
					}
					else if(currentMenu != null && mMenuSystem.getCurrentMenu().getBackItem() != null)
					{
						AudioPlayer.getInstance().play(SoundListMenu.getInstance().ButtonClickMenuSwitch);
						currentMenu.getBackItem().invokeCallback();
					}
					else if(Selection.getSelected() != null)
					{
						clearSelection();
					}
					else
					{
						AudioPlayer.getInstance().play(SoundListMenu.getInstance().ButtonClick);
						onGameMenu(null);
					}
				}
			}
			else if(Input.GetKeyUp(KeyCode.Escape) && mMode == Mode.CloseCamera)
			{
				endCloseCamera();
			}
		}

		public override bool isEndOfFramePending()
		{
			return mSavePath != null || Module.anyVideoScreensPending();
		}

		public override void onEndOfFrame()
		{
			checkSaveGame();
			Module.checkPendingVideoScreens();
		}

		public override bool isCameraFixed()
		{
			return false;
		}

		/// <summary>
		/// Renders the UI
		/// </summary>
		public override void onGui()
		{
			renderCinematicUi();

			if(Input.GetKey(KeyCode.Space))
			{
				return;		// Effectively used to hide the UI for screenshots
			}

			mGuiRenderUpdateTimer.start();

			if(!CameraManager.getInstance().isCinematic())
			{
				bool useEvent = false;
				if(Selection.isLinkable())
				{
					renderLinkButton();
				}

				mGameGui.render(mGuiRenderer, onHelp);

				// Don't show left/top panels when the window is exclusive meaning no user interaction is possible anyway
				GuiWindow window = mGameGui.getWindow();
				bool exclusiveWindow = window != null && window.getExclusivity() != GuiWindow.Exclusivity.NonExclusive;
				if(ShortcutManager.getInstance().onGuiEvent(Event.current, exclusiveWindow))
				{
					return;
				}

				if(window == null || window.getExclusivity() != GuiWindow.Exclusivity.Exclusive)
				{
					if(mGeneralPanel != null)
					{
						mGuiRenderer.renderGeneralPanel(mGeneralPanel, onCycleMiniPanel);
					}

					mResourcePanelTimer.start();
					if(mGuiResourcePanel != null)
					{
						mGuiRenderer.renderResourcePanel(mGuiResourcePanel, onCycleMiniPanel);
					}
					mResourcePanelTimer.stop();
				}

				if(window == null || window.getExclusivity() == GuiWindow.Exclusivity.NonExclusive)
				{
					if(mCost != null && !mGameGui.isWindowVisible())
					{
						renderCostUi();
					}

					mGuiMenuTimer.start();

					GuiMenu currentMenu = mMenuSystem.getCurrentMenu();

					if(currentMenu != null)
					{
						mGuiRenderer.renderMenu(currentMenu);
					}
					mGuiMenuTimer.stop();

					float messagesBottomHeight = Screen.height;	// Max distance from bottom where the last message is to be drawn

					mGuiRenderer.renderMessageLog(MessageLog.getInstance(), messagesBottomHeight);

					if(mInfoPanel != null)
					{
						mGuiRenderer.renderInfoPanel(mInfoPanel, onHelp, onCloseCamera, onPanelCallback, messagesBottomHeight);
					}

					if(mToast != null)
					{
						mGuiRenderer.renderToast(mToast);
					}
					else if(mTutorialToast != null)
					{
						mGuiRenderer.renderToast(mTutorialToast);
					}
				}
				
				if(useEvent)
				{
					mSelectionCooldown = 0.25f;
				}

				mGuiAlertRenderer.render(SecurityManager.getInstance().getAlertState());

				if(Event.current != null && Event.current.type == EventType.Used)
				{
					mSelectionCooldown = 0.25f;
				}

				mGuiRenderer.renderTooltip();
			}

			mGuiRenderUpdateTimer.stop();
		}

		/// <summary>
		/// Render any GUI that applies to the cinematic camera
		/// </summary>
		private void renderCinematicUi()
		{
			Cinematic cinematic = CameraManager.getInstance().getCinematic();
			if(cinematic != null)
			{
				mGuiRenderer.renderBlackBars(cinematic.getBlackBars(), CameraManager.getInstance().getCinematic());

				float fade = cinematic.getFade();
				if(fade > 0.0f)
				{
					mGuiRenderer.renderFade(fade);
				}
			}
		}

		private void onWindowCancel(object parameter)
		{
			mSelectionCooldown += 0.25f;	// Prevent next click being used to select an object
			mGameGui.setWindow(null);
		}

		private void renderLinkButton()
		{
			if(mMode == Mode.Idle)
			{
				Vector3 selectedPos = Selection.getSelected().getPosition();
				Vector3 linkPos = Selection.getLinkTarget().getPosition();
				Vector3 direction = linkPos - selectedPos;
				direction.y = 0.0f;
				direction.Normalize();

				selectedPos += direction * Selection.getSelected().getRadius();
				linkPos -= direction * Selection.getLinkTarget().getRadius();

				selectedPos = Camera.main.WorldToScreenPoint(selectedPos);
				selectedPos.y = Screen.height - selectedPos.y;
				linkPos = Camera.main.WorldToScreenPoint(linkPos);
				linkPos.y = Screen.height - linkPos.y;

				Vector3 midPoint = (selectedPos + linkPos) * 0.5f;

				if(mLinkButtonIcon == null)
				{
					mLinkButtonIcon = ResourceList.StaticIcons.Connection;
					int iconSize = GuiStyles.getIconSize();
					if(mLinkButtonIcon.width < iconSize)
					{
						mLinkButtonIcon = Util.createRescaled(mLinkButtonIcon, iconSize, iconSize);
					}
				}
				int size = GuiStyles.getIconSize();
				Rect rect = new Rect(midPoint.x-size*0.5f, midPoint.y-size*0.5f, size, size);

				GUIContent content = new GUIContent();
				content.image = mLinkButtonIcon;
				content.tooltip = StringList.get("tooltip_link");

				if(mGuiRenderer.renderButton(rect, content, null))
				{
					onButtonLink(null);
					mSelectionCooldown = 0.25f;		// Need a cool-down so the new connection isn't deselected as the mouse button is released!
				}
			}
		}

		private void renderCostUi()
		{
			if(mCost != null && mCost.getCount() > 0)
			{
				// To the bottom-right of the cursor
				mGuiRenderer.renderResourceAmounts(mCost, Input.mousePosition.x + Screen.height * 0.05f, Screen.height - Input.mousePosition.y, int.MaxValue);
			}
		}

		private void setRenderTops(bool renderTops)
		{
			Construction.setRenderTops(renderTops);
		}
		
		/// <summary>
		/// Update the GUI
		/// </summary>
		private void updateUi()
		{
			// Use mouse-up instead of mouse-click to prevent placing module where the Resume button was
			if(mSelectionCooldown > 0.0f)
			{
				mSelectionCooldown -= Time.deltaTime;
			}

			if(mSelectionCooldown <= 0.0f)
			{
				float scroll = Input.GetAxisRaw("Zoom");

				if(mMode == Mode.Idle || mMode == Mode.EditingModule)
				{
					if(mSelectionCooldown <= 0.0f)
					{
						if(Input.GetMouseButtonUp(0))
						{
							bool mouseOverUi = false;
							if(mInfoPanel != null)
							{
								Rect panelRect = mInfoPanel.getRect(Screen.height);
								if(panelRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)))
								{
									mouseOverUi = true;
								}
							}
							
							GuiMenu currentMenu = mMenuSystem.getCurrentMenu();
							if(currentMenu != null)
							{
								Rect menuRect = currentMenu.getRect();
								if(menuRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)))
								{
									mouseOverUi = true;
								}
							}

							if(!mouseOverUi)
							{
								updateSelection();
							}
						}
					}
				}
				else if(mMode == Mode.PlacingModule)
				{
					tryPlaceModule();

					if(Input.GetMouseButtonUp(0))
					{
						placeModule();
					}
					else if(scroll <= -0.1f || Input.GetKeyUp(KeyCode.F))
					{
						if(mCurrentModuleSize > mPlacedModuleType.getMinSize())
						{
							mCurrentModuleSize--;
						}
					}
					else if(scroll >= 0.1f || Input.GetKeyUp(KeyCode.R))
					{
						if(mCurrentModuleSize < mPlacedModuleType.getMaxSize())
						{
							mCurrentModuleSize++;
						}
					}

					if(Input.GetMouseButtonUp(1))
					{
						cancelModulePlacement();
					}
				}
				else if(mMode == Mode.PlacingComponent)
				{
					tryPlaceComponent();

					if(Input.GetMouseButtonUp(0))
					{
						if(mPlacedComponent != null && mPlacedComponent.isValidPosition())
						{
							placeComponent();
						}
						else
						{
							AudioPlayer.getInstance().play(SoundList.getInstance().ButtonClickWrong);
							cancelComponentPlacement();
							addToast(StringList.get("hint_placement_invalid"), 3.0f);
						}
					}
					else if(Input.GetMouseButtonUp(1))
					{
						cancelComponentPlacement();
					}
				}
			}
		}

		/// <summary>
		/// Start placing a module, changes the flow of the game and UI
		/// </summary>
		private void startPlacingModule(ModuleType type)
		{
			CameraManager.getInstance().lockZoom();
			Selection.clear();
			mMode = Mode.PlacingModule;
			mPlacedModuleType = type;
			mSelectionCooldown = 0.25f;		// Need a cool-down so the selection isn't deselected as the keys are released!
			mCurrentModuleSize = type.getDefaultSize();

			mMenuSystem.setMenuNone();

			string message = string.Empty;

			if(mPlacedModuleType.getMaxSize() != mPlacedModuleType.getMinSize())
			{
				message += StringList.get("hint_placement_size") + "\n";
			}

			if(Construction.getCount() > 0)
			{
				if(mPlacedModuleType.isExterior())
				{
					message += StringList.get("hint_placement_exterior") + "\n";
				}
				else
				{
					message += StringList.get("hint_placement_interior") + "\n";
				}
			}

			if(mPlacedModuleType.hasFlag(ModuleType.FlagMine))
			{
				message += StringList.get("hint_placement_mine") + "\n";
			}

			if(message.Length > 0)
			{
				addToast(message.Trim(), float.MaxValue);
			}

			if(inTutorial())
			{
				mTutorialManager.onPlacingModuleStart(type);
			}
		}

		/// <summary>
		/// Place a module in the world
		/// </summary>
		private void placeModule()
		{
			if(mActiveModule != null)
			{
				if(mActiveModule.isValidPosition())
				{
					mActiveModule.onUserPlaced();
					mActiveModule.playSound(SoundList.getInstance().ConstructionPlace);

					mCost = null;
					onModulePlacementEnd();
				}
				else
				{
					AudioPlayer.getInstance().play(SoundList.getInstance().ButtonClickWrong);
					mActiveModule.destroy();
					onModulePlacementEnd();
					addToast(StringList.get("hint_placement_invalid"), 3.0f);
				}
			}
		}
		
		/// <summary>
		/// Cancel any placement that is active
		/// </summary>
		private void cancelModulePlacement()
		{
			if(mActiveModule != null)
			{
				mActiveModule.destroy();
			}
			
			onModulePlacementEnd();
		}

		/// <summary>
		/// Call after any placement is complete or cancelled
		/// </summary>
		private void onModulePlacementEnd()
		{
			CameraManager.getInstance().unlockZoom();
			
			mActiveModule = null;
			mMode = Mode.Idle;
			mCost = null;
			mMenuSystem.setBuildMenu();
			removeToast();

			if(inTutorial())	// Must be last
			{
				mTutorialManager.onPlacingModuleEnd();
			}
		}

		/// <summary>
		/// Start editing a module's layout
		/// </summary>
		private void startEditingModule()
		{
			mActiveModule = Selection.getSelected() as Module;
			if(mActiveModule != null)
			{
				mMenuSystem.setEditMenu(mActiveModule);
				
				mMode = Mode.EditingModule;
				Construction construction = Selection.getSelectedConstruction();

				CameraManager.getInstance().focusOnPosition(construction.getPosition(), construction.getRadius() + 10.0f);
				construction.setRenderTop(false);
			}
		}

		/// <summary>
		/// End editing a module
		/// </summary>
		private void endEditingModule()
		{
			cancelComponentPlacement();
			mActiveModule.setRenderTop(mRenderTops);

			CameraManager.getInstance().unfocus();
			mMenuSystem.setActionMenu();
			mMode = Mode.Idle;
			mCost = null;
			mActiveModule = null;
		}

		/// <summary>
		/// Start placing a new component in the interior of a module, for the component type given
		/// </summary>
		private void startPlacingComponent(ComponentType componentType)
		{
			if(mPlacedComponent != null)
			{
				cancelComponentPlacement();
			}

			mMode = Mode.PlacingComponent;
			mPlacedComponentType = componentType;
			mPlacedComponent = null;
			
			if(inTutorial())
			{
				addToast(StringList.get("hint_component_placement_tutorial"), float.MaxValue);
			}
			else
			{
				addToast(StringList.get("hint_component_placement"), float.MaxValue);
			}
		}

		/// <summary>
		/// Place a component in the interior of the module
		/// </summary>
		private void placeComponent()
		{
			mActiveModule.addComponent(mPlacedComponent);
			mPlacedComponent.onUserPlaced();
			mPlacedComponent.playSound(SoundList.getInstance().ComponentPlace);

			// If shift is down keep placing this component type
			bool shiftDown = Input.GetKey(KeyCode.LeftShift) || (Input.GetKey(KeyCode.RightShift));
			ComponentType newComponentType = null;
			if(shiftDown && mPlacedComponent != null)
			{
				if(!inTutorial())
				{
					newComponentType = mPlacedComponent.getComponentType();
				}
			}

			onComponentPlacementEnd();

			if(newComponentType != null)
			{
				startPlacingComponent(newComponentType);
			}
		}

		/// <summary>
		/// Cancel the component being placed (if any)
		/// </summary>
		private void cancelComponentPlacement()
		{
			if(mPlacedComponent != null)
			{
				mPlacedComponent.destroy();
			}
			
			onComponentPlacementEnd();
		}

		/// <summary>
		/// Call to quit placing a component, regardless of how it ended
		/// </summary>
		private void onComponentPlacementEnd()
		{
			mCost = null;
			mMode = Mode.EditingModule;
			mPlacedComponent = null;
			mPlacedComponentType = null;
			removeToast();
		}
		
		/// <summary>
		/// Attempt to select objects at the mouse cursor
		/// </summary>
		private void updateSelection()
		{
			PerformanceTimer timer = new PerformanceTimer();
			timer.start();

			List<SelectionInfo> potentialSelections = new List<SelectionInfo>();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit raycastHit;
			float selectionDistance;

			if(mMode != Mode.EditingModule)
			{
				// Characters 
				Character character = Character.selectionCast(ray, out selectionDistance);
				if(character != null)
				{
					potentialSelections.Add(new SelectionInfo(character, selectionDistance));
				}
				
				// Construction components (attached directly to the parent construction, so it doesn't need to be found, have to do this via colliders)
				ConstructionComponent component = ConstructionComponent.selectionCastAll(ray, out selectionDistance);
				if(component != null)
				{
					potentialSelections.Add(new SelectionInfo(component, selectionDistance));
				}
				
				// Construction/(ship)/(empty minable resource space)
				if(Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, Constants.LayerMaskResources | Constants.LayerMaskConstructions | Constants.LayerMaskInteriorFloors | Constants.LayerMaskShips | Constants.LayerMaskExteriorFloors))
				{
					if(raycastHit.collider != null)	// Can it be null?
					{
						GameObject hitObject = raycastHit.collider.gameObject;
						GameObject rootObject = hitObject.transform.root.gameObject;
						if(rootObject != null)
						{
							// Root object - might be something larger
							Ship ship = Ship.find(rootObject);
							if(ship != null)
							{
								potentialSelections.Add(new SelectionInfo(ship, raycastHit.distance));
							}
							
							Construction construction = Construction.find(rootObject);
							if(construction != null)
							{
								potentialSelections.Add(new SelectionInfo(construction, raycastHit.distance));
							}

							if(hitObject.transform.parent != null)
							{
								Resource resource = Resource.find(hitObject.transform.parent.gameObject);
								if(resource != null)
								{
									potentialSelections.Add(new SelectionInfo(resource, raycastHit.distance));
								}
							}
						}
					}
				}
			}
			else
			{
				// Interior components
				ConstructionComponent component = mActiveModule.componentSelectionCast(ray, out selectionDistance);
				if(component != null)
				{
					potentialSelections.Add(new SelectionInfo(component, selectionDistance));
				}
			}

			if(potentialSelections.Count == 0)
			{
				Selection.clear();
			}
			else
			{
				int count = potentialSelections.Count;
				float minDist = float.PositiveInfinity;
				Selectable minSelectable = null;

				// Find nearest
				for(int i=0; i<count; i++)
				{
					float distance = potentialSelections[i].getDistance();

					if(distance < minDist)
					{
						minSelectable = potentialSelections[i].getSelectable();
						minDist = distance;
					}
				}

				if(minSelectable != null)
				{
					if(minSelectable.isSelected())
					{
						Selection.clear();
					}
					
					minSelectable.setSelected(true);
					minSelectable.playSound(SoundList.getInstance().ConstructionSelect);
				}
			}

			MerchantShip merchantShip = Selection.getSelected() as MerchantShip;
			if(merchantShip != null && merchantShip.canTrade())
			{
				mGameGui.setWindow(new GuiMerchantWindow(merchantShip));
			}

			if(Selection.getSelected() == null)
			{
				if(mMode == Mode.EditingModule)
				{
					mMenuSystem.setEditMenu(mActiveModule);
				}
				else
				{
					mMenuSystem.setMainMenu();
				}

				mInfoPanel = null;
			}
			else
			{
				mInfoPanel = new GuiInfoPanel(Selection.getSelected());
				mMenuSystem.setActionMenu();
			}

			if(inTutorial())
			{
				mTutorialManager.onSelectionUpdated();
			}

			timer.check("Updating selection", 2);
		}

		/// <summary>
		/// While active this will be called to ensure the module being placed is OK and also confirm the mouse button has been pressed, to place the module
		/// </summary>
		private void tryPlaceModule()
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit raycastHit;
			int layerMask = Constants.LayerMaskTerrain;		// Ground only
			if(Physics.Raycast(ray, out raycastHit, 150.0f, layerMask))
			{
				float size = Module.ValidSizes[mCurrentModuleSize];

				if(mActiveModule == null)
				{
					mActiveModule = Module.create(raycastHit.point, mCurrentModuleSize, mPlacedModuleType);
					mActiveModule.setRenderTop(mRenderTops);
					mActiveModule.setValidPosition(false);		// More work is required to determine if it's valid later
					mCost = mActiveModule.calculateCost();
				}

				// User can change size using mouse wheel
				if(mCurrentModuleSize != mActiveModule.getSizeIndex())
				{
					mActiveModule.changeSize(mCurrentModuleSize);
					mCost = mActiveModule.calculateCost();
					mActiveModule.setValidPosition(false);		// More work is required to determine if it's valid later
				}

				// Check if position is valid
				bool validPosition = mActiveModule.canPlaceModule(raycastHit.point, raycastHit.normal, size);

				// Check tutorial
				if(inTutorial())
				{
					snapToTutorialPosition(ref raycastHit, ref validPosition);
				}
				
				Vector3 flatPos = raycastHit.point;
				flatPos.y = 0.0f;

				// Only update position if it has really changed, this helps decouple mouse sensitivity from placement sensitvity
				if(!mActiveModule.isValidPosition() || validPosition || (flatPos-mActiveModule.getPosition()).magnitude > 5.0f)
				{
					mActiveModule.setValidPosition(validPosition);
					mActiveModule.setPosition(flatPos);
				}
			}
		}

		/// <summary>
		/// Call this from inside tryPlaceModule if in the tutorial, modify things so the placement is tutorial-based
		/// </summary>
		private void snapToTutorialPosition(ref RaycastHit hit, ref bool validPosition)
		{
			int presetSize = mCurrentModuleSize;
			Vector3 snappedPos;
			if(mTutorialManager.isModuleTypePreset(mActiveModule.getModuleType(), out presetSize, out snappedPos))
			{
				// This module has a specific placement for its position and size
				Vector3 diff = snappedPos - hit.point;
				diff.y = 0.0f;
				bool sizeIsRight = mCurrentModuleSize == presetSize;
				bool inRightSpot = diff.sqrMagnitude <= 1.0f;

				if(!sizeIsRight || !inRightSpot)
				{
					// No
					validPosition = false;
				}
				else
				{
					// Yes, so "snap" to the preset position, which is judged by the preset alone
					hit.point = snappedPos;
					validPosition = true;
				}
			}

			// Update the tutorial, so it can check if the module is in the right spot
			mTutorialManager.onPlacingModuleUpdate(mActiveModule.isValidPosition());
		}

		/// <summary>
		/// Try to place a component in the interior of the module
		/// </summary>
		private void tryPlaceComponent()
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit raycastHit;
			int layerMask = Constants.LayerMaskInteriorFloors;		// Interior component collider, which is a box aligned with the module's grid
			if(Physics.Raycast(ray, out raycastHit, 100.0f, layerMask))
			{
				Module module = mActiveModule;

				// Start over
				if(mPlacedComponent == null)
				{
					mPlacedComponent = ConstructionComponent.create(mActiveModule, mPlacedComponentType);
					// The component is the module's child: no local rotation lines it up with the module's grid
					mPlacedComponent.setRotation(0.0f);
					mCost = mPlacedComponent.calculateCost();
				}

				mPlacedComponent.setPosition(raycastHit.point);
				mPlacedComponent.setValidPosition(module.canPlaceComponent(mPlacedComponent));
			}
		}

		public bool shouldRenderTops()
		{
			return mRenderTops;
		}

		public void onButtonBuildModule(object parameter)
		{
			startPlacingModule(parameter as ModuleType);
		}
		
		public void onButtonEdit(object parameter)
		{
			startEditingModule();
		}
		
		public void onButtonPlaceComponent(object parameter)
		{
			startPlacingComponent(parameter as ComponentType);
		}
		
		public void onButtonCancelEdit(object parameter)
		{
			endEditingModule();
		}

		public void onButtonLink(object parameter)
		{
			if(mMode == Mode.Idle && Selection.isLinkable())
			{
				Module.linkModules(Selection.getSelected() as Module, Selection.getLinkTarget() as Module, mRenderTops);

				mMenuSystem.setMainMenu();
				Selection.getSelected().playSound(SoundList.getInstance().ConnectionPlace);
				clearSelection();
			}
		}

		/// <summary>
		/// Clears the selection and updates the menus
		/// </summary>
		private void clearSelection()
		{
			Selection.clear();
			mInfoPanel = null;
			mMenuSystem.setMainMenu();
		}

		public void onButtonRecycle(object parameter)
		{
			bool isRecyclable;
			if(Selection.isDeleteable(out isRecyclable))
			{
				if(isRecyclable)
				{
					// Ensure there is at least some metal to recycle
					Selectable selectable = Selection.getSelected();
					if(selectable != null)
					{
						ResourceAmounts recycleAmounts = Selection.getSelected().calculateRecycleAmounts();
						if(recycleAmounts != null && recycleAmounts.getCount() > 0)
						{
							mGameGui.setWindow(new GuiConfirmWindow(StringList.get("confirm_recycle"), onRecycle, null, recycleAmounts));
						}
						else
						{
							onRecycle(null);
						}
					}
				}
			}
		}

		public void onButtonRenderTops(object parameter)
		{
			// Also check no game speed, as this will cause a big lag delay
			if(!TimeManager.getInstance().isPaused())
			{
				mRenderTops = !mRenderTops;
				setRenderTops(mRenderTops);
				AudioPlayer.getInstance().play(mRenderTops ? SoundList.getInstance().RoofsOn : SoundList.getInstance().RoofsOff);
			}
		}

		/// <summary>
		/// Adds text that is shown for a limited time
		/// </summary>
		private void addToast(string text, float timeLeft = 3.0f)
		{
			mToast = new GuiToast(text, timeLeft);
		}

		private void removeToast()
		{
			mToast = null;
		}

		private void increaseSpeed()
		{
			TimeManager.getInstance().increaseSpeed();

			if(mTutorialManager != null)
			{
				mTutorialManager.onIncreaseSpeed();
			}

			addToast(StringList.get("speed_set") + " x" + TimeManager.getInstance().getTimeScale());
		}

		private void decreaseSpeed()
		{
			TimeManager.getInstance().decreaseSpeed();
			addToast(StringList.get("speed_set") + " x" + TimeManager.getInstance().getTimeScale());
		}

		public void onButtonFaster(object parameter)
		{
			increaseSpeed();
		}

		public void onButtonSlower(object parameter)
		{
			decreaseSpeed();
		}

		/// <summary>
		/// Run at the end of the frame where a save game has been requested
		/// </summary>
		private void checkSaveGame()
		{
			if(mSavePath != null)
			{
				saveGame(mSavePath);

				mGameGui.setWindow(null);
				mSavePath = null;
			}
		}

		public void onRecycle(object parameter)
		{
			Selectable selectable = Selection.getSelected();

			if(selectable != null)
			{
				selectable.playSound(SoundList.getInstance().ConstructionRecycle);
			}

			Selection.deleteSelected();

			if(mMode == Mode.EditingModule)
			{
				mMenuSystem.setEditMenu(mActiveModule);
			}
			else
			{
				mMenuSystem.setMainMenu();
			}

			mInfoPanel = null;
			mGameGui.setWindow(null);
		}

		public void onQuickSave(object parameter)
		{
			if(isSaveAllowed())
			{
				mSavePath = Planetbase.SaveData.getQuicksavePath();
			}
		}

		public void onSaveGame(object parameter)
		{
			if(isSaveAllowed())
			{
				mGameGui.setWindow(null);
				mSavePath = Planetbase.SaveData.getSavePath();
			}
		}

		private void onExitGamePrompt(object parameter)
		{
			mGameGui.setWindow(null);
			mGameGui.setWindow(new GuiConfirmExitGameWindow(onExitGameForReal));
		}

		private void onExitGameForReal(object parameter)
		{
			GameManager.getInstance().setGameStateTitle();
		}

		private void onReturnToGame(object parameter)
		{
			mGameGui.setWindow(null);
		}

		private void onCycleMiniPanel(object parameter)
		{
			AudioPlayer.getInstance().play(SoundListMenu.getInstance().ButtonClickMenuSwitch);
			mGameGui.cyclePanels();
			updateMiniPanelVisibility();
		}

		private void updateMiniPanelVisibility()
		{
			if(mGameGui.isMiniPanelVisible(GameGui.FlagMiniPanelGeneral))	// Left
			{
				if(mGeneralPanel == null)
				{
					mGeneralPanel = new GuiGeneralPanel();
				}

				if(mGameGui.isMiniPanelVisible(GameGui.FlagMiniPanelResources))	// Top left
				{
					mGuiResourcePanel = new GuiResourcePanel(5, GuiStyles.getIconSize());
				}
				else
				{
					mGuiResourcePanel = null;
				}
			}
			else if(mGameGui.isMiniPanelVisible(GameGui.FlagMiniPanelResources))
			{
				mGeneralPanel = null;
				mGuiResourcePanel = new GuiResourcePanel(7, 0.0f);
			}
		}

		public void onGameMenu(object parameter)
		{
			if(mGameGui.getWindow() as GuiGameMenu != null)
			{
				mGameGui.setWindow(null);
			}
			else
			{
				GuiGameMenu window = new GuiGameMenu();

				window.addButton("save_game", onSaveGame, isSaveAllowed());
				window.addButton("exit_game", onExitGamePrompt, true);
				window.addButton("return_to_game", onReturnToGame, true);

				mGameGui.setWindow(window);
			}
		}

		public bool isSaveAllowed()
		{
			return !mGameOver && !inTutorial() && (!mGameGui.isWindowVisible() || mGameGui.getWindow() as GuiGameMenu != null) && !CameraManager.getInstance().isCinematic();
		}

		private void onDebugMenu(object parameter)
		{
			DebugManager.getInstance().toggle();
		}

		private void onConsole(object parameter)
		{
		}

		public void onHelp(object parameter)
		{
			string helpId = (parameter != null) ? parameter as string : "help";
			
			GuiWindow window = mGameGui.getWindow();

			if(window as GuiHelpWindow != null && parameter == null)
			{
				mGameGui.setWindow(null);
			}
			else
			{
				string previousHelpId = null;
				if(window != null && window as GuiHelpWindow != null)
				{
					previousHelpId = ((GuiHelpWindow)window).getHelpItemId();
				}

				mGameGui.setWindow(new GuiHelpWindow(HelpManager.getInstance().findItem(helpId), onHelp, previousHelpId));
			}
		}

		public void onCloseCamera(object parameter)
		{
			if(mMode == Mode.Idle)
			{
				mMode = Mode.CloseCamera;
				CameraManager.getInstance().setCinematic(new CloseCameraCinematic((Selectable)parameter, mRenderTops));
				TimeManager.getInstance().setNormalSpeed();
			}
		}

		public void endCloseCamera()
		{
			mMode = Mode.Idle;
			((CloseCameraCinematic)CameraManager.getInstance().getCinematic()).finish();
			Selection.clear();		// Avoid it being selected again
		}

		private void onMilestone(object parameter)
		{
			Milestone milestone = (Milestone)parameter;
			string message = StringList.get("milestone_x_reached", milestone.getName());
			MessageLog.getInstance().addMessage(new Message(message, ResourceList.StaticIcons.Milestone, onMilestoneMessageClick, parameter, Message.FlagImportant));
		}

		private void onTech(object parameter)
		{
			Tech tech = (Tech)parameter;
			string message = StringList.get("tech_x_acquired", tech.getName());
			MessageLog.getInstance().addMessage(new Message(message, ResourceList.StaticIcons.Tech, onTechMessageClick, parameter, Message.FlagImportant));
		}

		private void onMilestoneMessageClick(object parameter)
		{
			if(mMode == Mode.Idle)
			{
				Milestone milestone = (Milestone)parameter;
				CameraManager.getInstance().setCinematic(new MilestoneCinemetic(milestone, mRenderTops));
			}
		}

		private void onTechMessageClick(object parameter)
		{
			mGameGui.setWindow(new GuiTechsWindow());
		}

		private void onTransmissionMessageClick(object parameter)
		{
			VisitorEvent event_ = (VisitorEvent)parameter;
			mGameGui.setWindow(new GuiTransmissionWindow(event_, onEventAccepted, parameter));
		}

		private void onEventAccepted(object parameter)
		{
			VisitorEventManager.getInstance().onEventAccepted((VisitorEvent)parameter);
			mGameGui.setWindow(null);
		}

		private void onGridsControls(object parameter)
		{
			toggleWindow<GuiGridWindow>();
		}

		/// <remarks>
		/// Templated version so it is possible to add sub-classes around the GuiGameControls, e.g. GuiGridControls
		/// </remarks>
		public void toggleWindow<T>(object parameter = null) where T : GuiWindow, new()
		{
			mGameGui.toggleWindow<T>(parameter);
		}

		public void onPanelCallback(object window)
		{
			mGameGui.toggleWindow((GuiWindow)window);
		}

		public override bool shouldShowLoadingScreen()
		{
			return true;
		}

		public override float getLoadingWaitTime()
		{
			return 1.1f;
		}

		public void onTutorialMessage(object message)
		{
			mGameGui.setWindow(new GuiTutorialMessage(mTutorialManager.getTitle(), mTutorialManager.getMessage(), mTutorialManager.getIcon(), onTutorialMessageClicked));
			mTutorialToast = null;
			mMenuSystem.setMainMenu();
			if(mMode == Mode.EditingModule)
			{
				endEditingModule();
			}
		}

		public void onTutorialAction(object message)
		{
			mTutorialToast = new GuiToast((string)message, float.MaxValue);
		}

		public void onTutorialMessageClicked(object message)
		{
			mGameGui.setWindow(null);
			mTutorialManager.onMessageClicked(null);
		}

		private void onGameOver()
		{
			mGameOver = true;
			mMenuSystem.setSetSaveGameAllowed(false);
			mGameGui.setWindow(new GuiGameOverWindow(onWindowCancel));
		}

		public bool inTutorial()
		{
			return mTutorialManager != null;
		}

		private void updateAutoSave(float unscaledTimeStep)
		{
			if(isSaveAllowed() && mGameGui.getWindow() == null && !TimeManager.getInstance().isPaused())
			{
				mTimeSinceAutosave += unscaledTimeStep;
				if(mTimeSinceAutosave > GameplayConstants.AutoSaveFrequency)
				{
					mSavePath = Planetbase.SaveData.getAutosavePath();
					mTimeSinceAutosave = 0.0f;
				}
			}
		}

		public void onConstructionBuilt(object parameter)
		{
			Construction construction = (Construction)parameter;

			// If something linked to this is selected, show the actionmenu to disconnect
			for(int linkIndex = 0, linkCount = construction.getLinkCount(); linkIndex<linkCount; ++linkIndex)
			{
				if(construction.isSelected())
				{
					mMenuSystem.setActionMenu();
					break;
				}

				if(construction.getLink(linkIndex).isSelected())
				{
					mMenuSystem.setActionMenu();
					break;
				}
			}
		}
	}
}
