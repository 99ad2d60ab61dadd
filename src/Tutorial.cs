/*
 * Models a tutorial as an ordered list of stages, each holding an ordered list of tasks and a name
 * from which its string-table keys are built. Stages assemble their title, body, post and
 * task-status text from those keys and highlight game terms in it. Each update pass walks a
 * stage's tasks in order, telling each whether every earlier task is done or waiting, so tasks
 * gated on that flag advance only after those before them. Tasks keep mDone and mWaiting, and
 * several also pass a later mBuilt step, reporting each change by returning true. BasicTutorial
 * fills in the fixed stage sequence with preset build positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Planetbase
{
	public class Tutorial
	{
		/// <summary>
		/// Subclass constructors append stages here; the list order is the order getStages hands
		/// back.
		/// </summary>
		protected List<TutorialStage> mStages = new List<TutorialStage>();

		public Tutorial() {}

		public List<TutorialStage> getStages()
		{
			return mStages;
		}
	};

	public class TutorialStage
	{
		/// <summary>
		/// Distinct single bits (1, 2, 4, 8) so several can be OR-ed into one int.
		/// </summary>
		public const int FlagRequiresCameraMovement = 1 << 0;
		public const int FlagRequiresCameraRotation = 1 << 1;
		public const int FlagRequiresConnection = 1 << 2;
		public const int FlagRequiresRecycleColonyShip = 1 << 3;

		public TutorialStage(string name, Texture2D icon = null)
		{
			mName = name;
			mIcon = icon;
		}

		/// <summary>
		/// Builds a key such as "tutorial_camera_0" for name "camera" and i 0; returns null when
		/// the key is absent rather than failing.
		/// </summary>
		public string getMessage(int i)
		{
			string key = "tutorial_" + mName + "_" + i;
			if(StringList.exists(key))
			{
				return processMessage(StringList.get(key));
			}
			return null;
		}

		private string processMessage(string message)
		{
			// Tokens are taken once from the text as it was passed in, so every highlight call
			// below checks words against the text before any highlighting was added.
			string[] messageTokens = message.Split(Util.Separators);

			// Highlight important things (resources, modules, techs).
			// Module names.
			int count;
			// Highlighting runs over every registered module, component, resource and
			// specialization name in that order, then the two fixed labels.
			count = TypeList<ModuleType, ModuleTypeList>.getCount();
			for(int i = 0; i < count; ++i)
			{
				string name = TypeList<ModuleType, ModuleTypeList>.get()[i].getName();
				Util.smartHighlight(ref message, messageTokens, name);
			}
			// Component names.
			count = TypeList<ComponentType, ComponentTypeList>.getCount();
			for(int i = 0; i < count; ++i)
			{
				string name = TypeList<ComponentType, ComponentTypeList>.get()[i].getName();
				Util.smartHighlight(ref message, messageTokens, name);
			}
			// Resource names.
			count = TypeList<ResourceType, ResourceTypeList>.getCount();
			for(int i = 0; i < count; ++i)
			{
				string name = TypeList<ResourceType, ResourceTypeList>.get()[i].getName();
				Util.smartHighlight(ref message, messageTokens, name);
			}

			// Specialization names.
			count = TypeList<Specialization, SpecializationList>.getCount();
			for(int i = 0; i < count; ++i)
			{
				string name = TypeList<Specialization, SpecializationList>.get()[i].getName(Human.Gender.Unknown);
				Util.smartHighlight(ref message, messageTokens, name);
			}

			// Other interesting words.
			string colonyShipLabel = StringList.get("colony_ship");
			if(message.Contains(colonyShipLabel))
			{
				Util.smartHighlight(ref message, messageTokens, colonyShipLabel);
			}
			string renderingTopsLabel = StringList.get("tooltip_render_tops");
			if(message.Contains(renderingTopsLabel))
			{
				Util.smartHighlight(ref message, messageTokens, renderingTopsLabel);
			}

			return message;
		}

		public string getMessageTitle()
		{
			return StringList.get("tutorial_" + mName + "_title");
		}

		/// <summary>
		/// Three outcomes: with no task waiting, a status list of all tasks (null if the stage has
		/// none); while waiting at normal or slower speed, a hint to speed up; while waiting at
		/// higher speed, a construction-wait message.
		/// </summary>
		public string getMessageTask()
		{
			if(!anyTasksWaiting())
			{
				int taskCount = mTasks.Count;
				if(taskCount > 0)
				{
					string message = string.Empty;
					for(int i = 0; i < taskCount; ++i)
					{
						// Numbering appears only when there are several tasks, e.g. two tasks with
						// the first done read "1. <task> - done" and "2. <task> - pending" on
						// separate lines.
						if(taskCount > 1)
						{
							message += (i + 1) + ". ";
						}
						message += mTasks[i].getString();
						if(mTasks[i].isDone())
						{
							// Mark completed tasks with "done".
							string doneLabel = StringList.get("tutorial_done");
							message += " - " + doneLabel;
							// Each label is highlighted within the text built so far; done tasks
							// use the default highlight colour, waiting and pending ones dimmer
							// colours.
							message = Util.highlightText(message, doneLabel);
						}
						else if(mTasks[i].isWaiting())
						{
							// Mark waiting tasks with "waiting".
							string waitingLabel = StringList.get("tutorial_waiting");
							message += " - " + waitingLabel;
							message = Util.highlightText(message, waitingLabel, GuiStyles.UiColorLowHex);
						}
						else
						{
							// Mark pending tasks with "pending".
							string pendingLabel = StringList.get("tutorial_pending");
							message += " - " + pendingLabel;
							message = Util.highlightText(message, pendingLabel, GuiStyles.UiColorVeryLowHex);
						}
						if(i < taskCount - 1)
						{
							message += '\n';
						}
					}

					// Term highlighting runs once on the whole assembled list so task texts get it
					// too.
					return processMessage(message);
				}
			}
			else if(Singleton<TimeManager>.getInstance().getTimeScale() <= 1.0f)
			{
				return StringList.get("tutorial_increase_speed");
			}
			else
			{
				return StringList.get("tutorial_waiting_for_construction");
			}

			return null;
		}

		/// <summary>
		/// True only when at least one task is waiting and every task that is not waiting is done,
		/// e.g. [done, waiting] is true but [pending, waiting] is false; an empty list is false. A
		/// task that is both done and waiting counts as waiting.
		/// </summary>
		public bool anyTasksWaiting()
		{
			bool anyWaiting = false;
			bool allPreviousDone = true;
			if(mTasks.Count == 0)
			{
				return false;
			}

			for(int i = 0; i < mTasks.Count; ++i)
			{
				if(mTasks[i].isWaiting())
				{
					anyWaiting = true;
				}
				else if(!mTasks[i].isDone())
				{
					allPreviousDone = false;
				}
			}

			return anyWaiting && allPreviousDone;
		}

		public string getMessagePost()
		{
			string key = "tutorial_" + mName + "_post";
			if(StringList.exists(key))
			{
				return processMessage(StringList.get(key));
			}
			return null;
		}

		/// <summary>
		/// An empty task list counts as done, so stages like "welcome" and "final" finish at once.
		/// </summary>
		public bool isDone()
		{
			int taskCount = mTasks.Count;
			for(int i = 0; i < taskCount; ++i)
			{
				if(!mTasks[i].isDone())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when any task reported a change this pass. allPreviousDone reflects only
		/// tasks before the current one: a waiting task does not block later tasks, but any pending
		/// one does.
		/// </summary>
		public bool update()
		{
			bool done = false;
			bool allPreviousDone = true;
			int taskCount = mTasks.Count;
			for(int i = 0; i < taskCount; ++i)
			{
				TutorialTask task = mTasks[i];
				// Done tasks are not updated again but still take part in the allPreviousDone
				// check below.
				if(!task.isDone())
				{
					if(task.update(allPreviousDone))
						done = true;
				}

				// Checked after the update, so a task that finishes in this pass lets the next
				// task proceed in the same pass.
				if(!task.isDone() && !task.isWaiting())
				{
					allPreviousDone = false;
				}
			}

			return done;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public void addTask(TutorialTask tutorialTask)
		{
			mTasks.Add(tutorialTask);
		}

		public List<TutorialTask> getTasks()
		{
			return mTasks;
		}

		private Texture2D mIcon;
		private string mName;
		private string mMessage;
		private List<TutorialTask> mTasks = new List<TutorialTask>();
	};

	public class BasicTutorial : Tutorial
	{
		/// <summary>
		/// Each braced block builds one stage; its name selects the "tutorial_&lt;name&gt;_..."
		/// strings, and tasks are listed in the order they must be completed.
		/// </summary>
		public BasicTutorial()
		{
			{
				// Welcome.
				TutorialStage stage = new TutorialStage("welcome");
				mStages.Add(stage);
			}
			{
				// Camera.
				TutorialStage stage = new TutorialStage("camera");
				stage.addTask(new TutorialTaskPanCamera());
				stage.addTask(new TutorialTaskRotateCamera());
				mStages.Add(stage);
			}
			{
				// Structures.
				TutorialStage stage = new TutorialStage("structures", ResourceList.StaticIcons.BuildInterior);
				// The vector is the preset position handed to the build task and returned by
				// getPresetPosition.
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeOxygenGenerator>(), new Vector3(939.0f, 0.0f, 951.0f)));
				mStages.Add(stage);
			}
			{
				// Power.
				TutorialStage stage = new TutorialStage("power", ResourceList.StaticIcons.PowerGeneration);
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>(), new Vector3(919.0f, 0.0f, 950.0f)));
				mStages.Add(stage);
			}
			{
				// Connections.
				TutorialStage stage = new TutorialStage("connections", ResourceList.StaticIcons.Connection);
				// Only this connect task names its two module types; the later ones without
				// arguments use the connect-all-structures text.
				stage.addTask(new TutorialTaskConnectStructures(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeOxygenGenerator>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Water.
				TutorialStage stage = new TutorialStage("water", ResourceList.StaticIcons.Water);
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeWaterExtractor>(), new Vector3(915.0f, 0.0f, 932.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				mStages.Add(stage);
			}
			{
				// Airlock.
				TutorialStage stage = new TutorialStage("airlock", TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeAirlock>().getIcon());
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeAirlock>(), new Vector3(958.0f, 0.0f, 951.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Canteen.
				TutorialStage stage = new TutorialStage("canteen", TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>().getIcon());
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>(), new Vector3(942.0f, 0.0f, 972.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Components.
				TutorialStage stage = new TutorialStage("components");
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<Table>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>()));
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<VideoScreen>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>()));
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<DrinkingFountain>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>()));
				mStages.Add(stage);
			}
			{
				// Tops.
				TutorialStage stage = new TutorialStage("tops");
				stage.addTask(new TutorialTaskHideTops());
				mStages.Add(stage);
			}
			{
				// Dead ends.
				TutorialStage stage = new TutorialStage("dead_ends", ResourceList.StaticIcons.DeadEnd);
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeDorm>(), new Vector3(923.0f, 0.0f, 976.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<Bunk>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeDorm>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Power storage.
				TutorialStage stage = new TutorialStage("power_storage");
				// Size 1 is passed explicitly; getString shows the sized wording only when 1
				// differs from the module type's minimum size.
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypePowerCollector>(), 1, new Vector3(921.0f, 0.0f, 913.0f)));
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeWindTurbine>(), 1, new Vector3(900.0f, 0.0f, 920.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Food.
				TutorialStage stage = new TutorialStage("food");
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>(), new Vector3(948.0f, 0.0f, 990.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<TomatoPad>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>()));
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<OnionPad>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>()));
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<MealMaker>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeCanteen>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Recycle.
				TutorialStage stage = new TutorialStage("recycle");
				stage.addTask(new TutorialTaskRecycleColonyShip());
				mStages.Add(stage);
			}
			{
				// Mine.
				TutorialStage stage = new TutorialStage("mine");
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeMine>(), new Vector3(984.0f, 0.0f, 948.7f)));
				stage.addTask(new TutorialTaskConnectStructures());
				mStages.Add(stage);
			}
			{
				// Processing plant.
				TutorialStage stage = new TutorialStage("processing_plant");
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeProcessingPlant>(), new Vector3(930.0f, 0.0f, 996.0f)));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<MetalProcessor>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeProcessingPlant>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Bioplastic.
				TutorialStage stage = new TutorialStage("bioplastic");
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<BioplasticProcessor>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeProcessingPlant>()));
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<RicePad>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Spares.
				TutorialStage stage = new TutorialStage("spares");
				// Stages from here on give Vector3.zero as the preset position.
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory>(), Vector3.zero));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<SparesWorkshop>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Sick bay.
				TutorialStage stage = new TutorialStage("health");
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSickBay>(), Vector3.zero));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<SickBayBed>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSickBay>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Medical supplies.
				TutorialStage stage = new TutorialStage("medical_supplies");
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeLab>(), Vector3.zero));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<Workbench>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeLab>()));
				stage.addTask(new TutorialTaskBuildComponent(TypeList<ComponentType, ComponentTypeList>.find<MedicinalPad>(), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>()));
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Accept arrivals.
				TutorialStage stage = new TutorialStage("arrivals");
				stage.addTask(new TutorialTaskBuildModule(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeLandingPad>(), Vector3.zero));
				stage.addTask(new TutorialTaskConnectStructures());
				stage.addTask(new TutorialTaskWaitForConstruction());
				mStages.Add(stage);
			}
			{
				// Final.
				TutorialStage stage = new TutorialStage("final");
				// No tasks, so this stage is done as soon as it is checked.
				mStages.Add(stage);
			}
		}
	};

	public class TutorialTaskPanCamera : TutorialTask
	{
		public TutorialTaskPanCamera() {}

		public override bool update(bool allPreviousDone)
		{
			// A zero vector means "not yet recorded": the first update only samples the camera
			// position, and later updates finish the task once it has moved more than 1 unit. A
			// camera truly at the origin is sampled again on the next call.
			if(mCameraPosition == Vector3.zero)
			{
				mCameraPosition = CameraManager.getInstance().getPosition();
			}
			else if((mCameraPosition - CameraManager.getInstance().getPosition()).magnitude > 1.0f)
			{
				mDone = true;
				return true;
			}
			return false;
		}

		public override string getString()
		{
			return StringList.get("tutorial_task_pan_camera");
		}
		
		private Vector3 mCameraPosition = Vector3.zero;
	};

	/// <summary>
	/// Base class for tutorial steps. update returns true only when it changed the task's state in
	/// that call; the default never changes anything.
	/// </summary>
	public abstract class TutorialTask
	{
		public TutorialTask() {}

		public bool isDone()
		{
			return mDone;
		}

		public bool isWaiting()
		{
			return mWaiting;
		}

		public abstract string getString();
		
		public virtual bool update(bool allPreviousDone)
		{
			return false;
		}

		protected bool mWaiting;
		protected bool mDone;
	};
	
	public class TutorialTaskRotateCamera : TutorialTask
	{
		public TutorialTaskRotateCamera() {}
		
		public override bool update(bool allPreviousDone)
		{
			// Same sampling scheme as panning: the first call records the direction, and a change
			// of more than 5 degrees completes the task.
			if(mCameraDirection == Vector3.zero)
			{
				mCameraDirection = CameraManager.getInstance().getDirection();
			}
			else if(Math.Abs(Vector3.Angle(mCameraDirection, CameraManager.getInstance().getDirection())) > 5.0f)
			{
				mDone = true;
				return true;
			}
			return false;
		}
		
		public override string getString()
		{
			return StringList.get("tutorial_task_rotate_camera");
		}
		
		private Vector3 mCameraDirection = Vector3.zero;
	};

	public class TutorialTaskBuildModule : TutorialTask
	{
		public TutorialTaskBuildModule(ModuleType moduleType, int size, Vector3 presetPosition)
		{
			mModuleType = moduleType;

			// Use the minimum size for the specified module type if the given size is -1.
			if(size == -1)
			{
				size = moduleType.getMinSize();
			}
			mSize = size;

			mPresetPosition = presetPosition;
		}

		/// <summary>
		/// When the position is omitted the [Optional] attribute supplies the default Vector3,
		/// which is the zero vector.
		/// </summary>
		public TutorialTaskBuildModule(ModuleType moduleType, [Optional] Vector3 presetPosition)
		{
			mModuleType = moduleType;
			mSize = moduleType.getMinSize();
			mPresetPosition = presetPosition;
		}
		
		public override bool update(bool allPreviousDone)
		{
			// Two steps, one per call because of the else: placed sets mDone, and a later call
			// that finds it built sets mBuilt; each transition returns true once.
			if(!mDone && Module.isModuleTypePlaced(mModuleType, mSize))
			{
				mDone = true;
				return true;
			}
			else if(!mBuilt && Module.isModuleTypeBuilt(mModuleType, mSize))
			{
				mBuilt = true;
				return true;
			}
			return false;
		}
		
		public override string getString()
		{
			// At minimum size the plain wording is used; otherwise the size name comes from the
			// "size_<n>" string, lowercased, e.g. size 1 reads "size_1".
			if(mSize == mModuleType.getMinSize())
			{
				return StringList.get("tutorial_task_build_module", mModuleType.getName());
			}
			else
			{
				return StringList.get("tutorial_task_build_module_size", mModuleType.getName(), StringList.get("size_" + mSize).ToLower());
			}
		}
		
		public ModuleType getModuleType()
		{
			return mModuleType;
		}

		public Vector3 getPresetPosition()
		{
			return mPresetPosition;
		}

		public int getSize()
		{
			return mSize;
		}

		private bool mBuilt;
		private int mSize;
		private ModuleType mModuleType;
		private Vector3 mPresetPosition;
	};

	public class TutorialTaskConnectStructures : TutorialTask
	{
		/// Parameters constitute two adjacent module types to be connected.
		public TutorialTaskConnectStructures(ModuleType moduleType1 = null, ModuleType moduleType2 = null)
		{
			mModuleType1 = moduleType1;
			mModuleType2 = moduleType2;
		}
		
		public override string getString()
		{
			// Only the first type is checked, so the two types must be given together or not at
			// all, otherwise getName is called on null.
			if(mModuleType1 != null)
			{
				return StringList.get("tutorial_task_connect_structures", mModuleType1.getName(), mModuleType2.getName());
			}
			else
			{
				return StringList.get("tutorial_task_connect_all_structures");
			}
		}
		
		/// <summary>
		/// Both steps wait until every earlier task is done or waiting: the grid connection check
		/// with false sets mDone, then a later call where the check with true passes sets mBuilt;
		/// at most one change per call.
		/// </summary>
		public override bool update(bool allPreviousDone)
		{
			if(!mDone)
			{
				if(allPreviousDone && Grid.isGridConnected(false))
				{
					mDone = true;
					return true;
				}
			}
			if(!mBuilt)
			{
				if(allPreviousDone && Grid.isGridConnected(true))
				{
					mBuilt = true;
					return true;
				}
			}
			return false;
		}

		public ModuleType getModuleType1()
		{
			return mModuleType1;
		}

		public ModuleType getModuleType2()
		{
			return mModuleType2;
		}

		private bool mBuilt;
		private ModuleType mModuleType1;
		private ModuleType mModuleType2;
	};
	
	public class TutorialTaskWaitForConstruction : TutorialTask
	{
		public TutorialTaskWaitForConstruction() {}
		
		public override string getString()
		{
			return StringList.get("tutorial_task_wait_for_construction");
		}
		
		public override bool update(bool allPreviousDone)
		{
			// Completion needs every earlier task done or waiting plus all constructions and
			// construction components built.
			if(!mDone)
			{
				if(allPreviousDone && Construction.allBuilt() && ConstructionComponent.allBuilt())
				{
					mDone = true;
					return true;
				}
			}
			// Waiting is set as soon as earlier tasks allow, which makes the stage show the
			// waiting messages; since the done check comes first, a call that completes the task
			// sets waiting only on the next call.
			if(!mWaiting)
			{
				if(allPreviousDone)
				{
					mWaiting = true;
					return true;
				}
			}
			return false;
		}
	};

	public class TutorialTaskBuildComponent : TutorialTask
	{
		public TutorialTaskBuildComponent(ComponentType componentType, ModuleType moduleType)
		{
			mComponentType = componentType;
			mModuleType = moduleType;
		}
		
		public override bool update(bool allPreviousDone)
		{
			// Same placed-then-built sequence as module tasks; the module type is not checked here
			// and is only exposed through getModuleType.
			if(!mDone && ConstructionComponent.isComponentTypePlaced(mComponentType))
			{
				mDone = true;
				return true;
			}
			else if(!mBuilt && ConstructionComponent.isComponentTypeBuilt(mComponentType))
			{
				mBuilt = true;
				return true;
			}
			return false;
		}
		
		public override string getString()
		{
			return StringList.get("tutorial_task_build_component", mComponentType.getName());
		}
		
		public ComponentType getComponentType()
		{
			return mComponentType;
		}
		
		public ModuleType getModuleType()
		{
			return mModuleType;
		}

		private bool mBuilt;
		private ComponentType mComponentType;
		private ModuleType mModuleType;
	};
}
