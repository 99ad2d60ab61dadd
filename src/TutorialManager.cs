/*
 * Drives the tutorial as a sequence of stages, each made of numbered message substages followed by
 * tasks for the player. Message and task text go out through the callbacks given to init, and
 * clicking a message advances the substage. When no message remains, the manager waits for the
 * stage's tasks while highlighting matching menu entries and placing arrows over modules. A
 * periodic tick starts the tutorial once characters exist, notices finished stages, and shows an
 * optional well-done message before moving on. Progress is written to the profile, and the game
 * returns to the title screen after the last stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Planetbase
{
	public class TutorialManager
	{
		/// <summary>
		/// Substage values of 0 and up index stage messages; these two negatives mark waiting for
		/// the stage's tasks and showing its well-done message.
		/// </summary>
		private const int SubstageWaitingForAction = -1;
		private const int SubstagePost = -2;

		private const float TickPeriod = 1.687f;

		private float mTickTime = TickPeriod;

		/// <summary>
		/// -1 means the tutorial has not started; getCurrentStage returns null then, and also once
		/// the index passes the last stage.
		/// </summary>
		private int mStageIndex = -1;
		private int mSubstageIndex;

		private GuiMenuSystem mMenuSystem;
		private GuiDefinitions.Callback mMessageCallback;
		private GuiDefinitions.Callback mActionCallback;

		private GameObject mReferenceModule;

		private Tutorial mTutorial;

		private List<GameObject> mSelectionArrows = new List<GameObject>();

		private Vector3 mCameraPos;
		private Vector3 mCameraDirection;

		/// <summary>
		/// Set on the tick that finds the stage done and acted on at the following tick, so the
		/// stage advances about one tick period later.
		/// </summary>
		private bool mTriggerNextStage;

		// Methods

		public TutorialManager()
		{
		}

		public void init(GuiMenuSystem menuSystem, GuiDefinitions.Callback messageCallback, GuiDefinitions.Callback actionCallback)
		{
			mMenuSystem = menuSystem;
			mMessageCallback = messageCallback;
			mActionCallback = actionCallback;

			mTutorial = new BasicTutorial();
			mMenuSystem.setTutorialMode(true);
		}

		public void update(float timeStep)
		{
			// Update current task
			TutorialStage currentStage = getCurrentStage();
			// A stage update returning true re-sends its task message and refreshes the
			// highlights.
			if (null != currentStage &&
				currentStage.update())
			{
				onWaitForAction(currentStage.getMessageTask());
			}

			// mTickTime starts equal to TickPeriod and the test is strict, so the first tick runs
			// on the second update.
			if (mTickTime > TickPeriod)
			{
				tick();
				mTickTime = 0;
			}
			mTickTime += timeStep;
		}

		private TutorialStage getCurrentStage()
		{
			List<TutorialStage> stages = mTutorial.getStages();
			if (mStageIndex >= 0 &&
				mStageIndex < stages.Count)
			{
				return stages[mStageIndex];
			}
			return null;
		}

		private void tick()
		{
			TutorialStage currentStage = getCurrentStage();

			// Start first tutorial message once colonists have landed
			if (-1 == mStageIndex &&
				Character.getCount() > 0 &&
				!CameraManager.getInstance().isCinematic() &&
				!CameraManager.getInstance().isTransitioning())
			{
				// Holds the first message back until a character exists and the camera is in
				// neither a cinematic nor a transition.
				start();
			}

			if (mTriggerNextStage)
			{
				string messagePost = currentStage.getMessagePost();
				// With a post message, the stage stays current, and only the player's click on the
				// well-done message moves on, through onMessageClicked.
				if (null != messagePost)
				{
					// Add "Well done" substage
					mSubstageIndex = SubstagePost;
					mMessageCallback(null);
				}
				else
				{
					nextStage();
				}

				mTriggerNextStage = false;
			}
			else if (SubstageWaitingForAction == mSubstageIndex &&
						currentStage.isDone())
			{
				mTriggerNextStage = true;
			}

			updateSignalingUi();
		}

		private void start()
		{
			mStageIndex = 0;
			nextMessage();
		}

		private void nextStage()
		{
			++mStageIndex;
			mSubstageIndex = 0;
			// nextMessage handles running past the last stage by completing the tutorial.
			nextMessage();

			// Stop blinking UI when proceeding to next stage
			Selection.clear();
			TimeManager.getInstance().setNormalSpeed();
			mMenuSystem.clearTutorialHighlight();
		}

		private void nextSubstage()
		{
			++mSubstageIndex;
			nextMessage();
		}

		public void nextMessage()
		{
			if (mStageIndex < mTutorial.getStages().Count)
			{
				mMenuSystem.clearTutorialHighlight();

				// Get new message
				TutorialStage currentStage = getCurrentStage();
				// A null message marks the end of this stage's message substages.
				string message = currentStage.getMessage(mSubstageIndex);

				// No task message at substage
				if (null != message)
				{
					mMessageCallback(null);
				}
				else
				{
					mSubstageIndex = SubstageWaitingForAction;
					string messageTask = currentStage.getMessageTask();
					if (null != messageTask)
					{
						onWaitForAction(messageTask);
					}
					// Time is unpaused only on entering the waiting state, so the player can act
					// on the task.
					TimeManager.getInstance().unpause();
				}

				// Save tutorial state to profile when we are far enough into the tutorial
				const int StageSaveCond = 3;
				// From the fourth stage on, every message marks the tutorial as played and saves
				// the profile.
				if (mStageIndex >= StageSaveCond)
				{
					Profile profile = Profile.getInstance();
					profile.setTutorialPlayed();
					profile.save();
				}
			}
			else
			{
				onTutorialCompleted();
			}
		}

		private void onTutorialCompleted()
		{
			GameManager.getInstance().setGameStateTitle();

			Profile profile = Profile.getInstance();
			profile.setTutorialCompleted();
			profile.save();

			AchievementManager.getInstance().checkAll();
		}

		private void onWaitForAction(string taskMessage)
		{
			mActionCallback(taskMessage);
			updateSignalingUi();
		}

		public void onSelectionUpdated()
		{
			updateSignalingUi();
		}

		/// <summary>
		/// Returns the size and position from the first build task in the current stage that
		/// matches this module type and has a preset position. Vector3.zero counts as no preset,
		/// and both outputs are zeroed when nothing matches.
		/// </summary>
		public bool isModuleTypePreset(ModuleType moduleType, out int size, out Vector3 position)
		{
			TutorialStage currentStage = getCurrentStage();
			if (null != currentStage)
			{
				int count = currentStage.getTasks().Count;
				for (int i = 0; i < count; ++i)
				{
					TutorialTaskBuildModule buildTask = currentStage.getTasks()[i] as TutorialTaskBuildModule;
					if (null != buildTask &&
						buildTask.getModuleType() == moduleType)
					{
						size = buildTask.getSize();
						position = buildTask.getPresetPosition();
						if (Vector3.zero != position)
						{
							return true;
						}
					}
				}
			}

			position = Vector3.zero;
			size = 0;
			return false;
		}

		public void onPlacingModuleStart(ModuleType moduleType)
		{
			int size;
			Vector3 position;
			if (isModuleTypePreset(moduleType, out size, out position))
			{
				mReferenceModule = moduleType.createModel(size);
				mReferenceModule.name = "Reference module";
				// The ghost is offset by 0.05 on each axis from the preset position and drawn with
				// the under-construction material.
				mReferenceModule.transform.position = position + Vector3.one * 0.05f;
				mReferenceModule.setMaterialRecursive(ResourceList.getInstance().Materials.ComponentUnderConstruction, false);
			}
		}

		public void onPlacingModuleUpdate(bool validPosition)
		{
			if (null != mReferenceModule)
			{
				// The ghost hides while the player's placement is valid and shows otherwise, as a
				// guide to the preset spot.
				mReferenceModule.SetActive(!validPosition);
			}
		}

		public void onPlacingModuleEnd()
		{
			if (null != mReferenceModule)
			{
				UnityEngine.Object.Destroy(mReferenceModule);
				mReferenceModule = null;
			}
		}

		private void updateSignalingUi()
		{
			// Highlights and arrows are rebuilt from scratch on every call, and only while waiting
			// for tasks.
			mMenuSystem.clearTutorialHighlight();
			clearSelectionArrows();

			TutorialStage currentStage = getCurrentStage();
			if (null != currentStage &&
				SubstageWaitingForAction == mSubstageIndex)
			{
				List<TutorialTask> tasks = currentStage.getTasks();
				if (null != tasks)
				{
					int count = tasks.Count;
					for (int i = 0; i < count; ++i)
					{
						TutorialTaskBuildModule buildModule = tasks[i] as TutorialTaskBuildModule;
						if (null != buildModule &&
							!buildModule.isWaiting() &&
							!buildModule.isDone())
						{
							mMenuSystem.highlightModuleType(buildModule.getModuleType());
						}

						TutorialTaskBuildComponent buildComponent = tasks[i] as TutorialTaskBuildComponent;
						if (null != buildComponent &&
							!buildComponent.isWaiting() &&
							!buildComponent.isDone())
						{
							// The component menu is highlighted only when the action menu is
							// enabled, but the arrow over the module is added regardless.
							if (Selection.isActionMenuEnabled())
							{
								mMenuSystem.highlightComponentType(buildComponent.getComponentType());
							}

							addSelectionArrow(buildComponent.getModuleType());
						}

						TutorialTaskRecycleColonyShip recycleColonyShip = tasks[i] as TutorialTaskRecycleColonyShip;
						if (null != recycleColonyShip &&
							!recycleColonyShip.isDone())
						{
							mMenuSystem.highlightRecycleColonyShip(Ship.getFirstOfType<ColonyShip>());
						}

						TutorialTaskHideTops hideTops = tasks[i] as TutorialTaskHideTops;
						if (null != hideTops &&
							!hideTops.isDone())
						{
							mMenuSystem.highlightRenderTops();
						}
					}
				}

				// The faster-speed hint shows while any task is waiting and time runs at 2× or
				// less, the same threshold onIncreaseSpeed uses to clear it.
				if (currentStage.anyTasksWaiting() &&
						TimeManager.getInstance().getTimeScale() <= 2)
				{
					mMenuSystem.highlightFaster();
				}
			}
		}

		public void onMessageClicked(object parameters)
		{
			// Clicking the well-done message moves to the next stage; any other click moves to the
			// next message substage.
			if (SubstagePost == mSubstageIndex)
			{
				nextStage();
			}
			else
			{
				nextSubstage();
			}
		}

		public string getTitle()
		{
			if (SubstagePost == mSubstageIndex)
			{
				return StringList.get("tutorial_well_done");
			}
			// getTitle, getIcon and getMessage all assume a current stage exists.
			return getCurrentStage().getMessageTitle();
		}

		public Texture2D getIcon()
		{
			return getCurrentStage().getIcon();
		}

		public string getMessage()
		{
			if (SubstagePost == mSubstageIndex)
			{
				return getCurrentStage().getMessagePost();
			}
			return getCurrentStage().getMessage(mSubstageIndex);
		}

		public void onIncreaseSpeed()
		{
			if (SubstageWaitingForAction == mSubstageIndex)
			{
				mActionCallback(getCurrentStage().getMessageTask());
				if (TimeManager.getInstance().getTimeScale() > 2)
				{
					mMenuSystem.clearTutorialHighlight();
				}
			}
		}

		private void addSelectionArrow(ModuleType moduleType)
		{
			Module module = Module.findOfType(moduleType);
			if (null != module &&
				!module.isSelected() &&
				module.isBuilt() &&
				module.anyBuiltLinks())
			{
				GameObject modGameObject = module.getGameObject();
				// Only the most recently added arrow is compared, so an arrow is skipped when the
				// previous task already put one on the same module.
				if (0 == mSelectionArrows.Count ||
					mSelectionArrows[mSelectionArrows.Count - 1].transform.parent != modGameObject.transform)
				{
					const float ArrowHeight = Module.FloorHeight + 1.75f;
					Vector3 localPosition = Vector3.up * ArrowHeight;

					// The arrow is parented to the module's object and placed ArrowHeight above
					// its origin in local space, so it moves with the module.
					GameObject newArrow = SpriteManager.add(ResourceList.getInstance().TextureSelectionArrow, 4, 0, Color.white, modGameObject);
					newArrow.transform.localPosition = localPosition;
					mSelectionArrows.Add(newArrow);
				}
			}
		}

		private void clearSelectionArrows()
		{
			int count = mSelectionArrows.Count;
			for (int i = 0; i < count; ++i)
			{
				UnityEngine.Object.Destroy(mSelectionArrows[i]);
			}
			mSelectionArrows.Clear();
		}
	}
}
