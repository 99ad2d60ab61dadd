/*
 * Drives the game through a sequence of GameState objects. The set methods only store the next
 * state, and update swaps it in at its start: it destroys the old state, and creates or destroys
 * the shared title scene only when entering or leaving title states. Each state goes through
 * Loading, where its load runs every frame until it returns true. It then either starts Updating
 * at once, or waits on the loading screen as Loaded until onGui sees a key or click after the
 * state's wait time. While Updating, update, fixedUpdate and onGui call the state's hooks, and a
 * fade-in counts down.
 */
using UnityEngine;

namespace Planetbase
{
	// Runs the current game state: start-up, state switches, loading screen, fades, and the per frame calls from GameBehaviour.
	public class GameManager : Singleton<GameManager>
	{
		private enum State
		{
			Loading,
			Loaded,		// Loading screen waiting for a key press
			Updating,
		}

		/// <summary>
		/// mFade falls from 1 to 0 over this many seconds; with a 0.25 s step it goes 1, 0.75, 0.5,
		/// 0.25, 0.
		/// </summary>
		private const float FadeTime = 1.0f;

		private GameState mGameState;
		private GameState mNextGameState;
		private State mState;
		private ScreenRenderer mScreenRenderer;
		private float mFade;
		private float mLoadedTime;
		/// <summary>
		/// Passed to the state's fixedUpdate, wrapped by the mask after each fixed step, and reset
		/// to 0 whenever a state starts.
		/// </summary>
		private int mFrameIndex;

		public GameManager()
		{
			// Start-up: logging first so anything below can crash properly
			ErrorManager.init();
			Profile profile = Profile.getInstance();
			profile.load();
			StringList.init();

			// Set before initQualitySettings, because the extra settings it applies follow the
			// current quality level.
			QualitySettings.SetQualityLevel(profile.getQualitySetting());
			initQualitySettings();
			CameraManager.getInstance().setAntiAliasingEnabled(profile.getAaSetting() == 1);

			mScreenRenderer = new ScreenRenderer();
			// With no previous state, the title scene is created here only if the first state is a
			// title state.
			startState(new GameStateLogo(), null);
		}

		// Applies the extra settings of the current quality level.
		public static void initQualitySettings()
		{
			Shader.globalMaximumLOD = ExtraQualitySettings.getQualityLevelSettings().ShaderMaximumLod;
		}

		public void setGameStateTitle()
		{
			mNextGameState = new GameStateTitle(mGameState);
		}

		public void setLocationSelect()
		{
			mNextGameState = new GameStateLocationSelection();
		}

		public void setGameStateGameNew(int seed, int planetIndex, bool tutorial = false)
		{
			mNextGameState = new GameStateGame(seed, planetIndex, tutorial);
		}

		public void setGameStateGameLoad(string path, int planetIndex)
		{
			mNextGameState = new GameStateGame(path, planetIndex);
		}

		// Loads the most recent valid save game.
		public void setGameStateGameContinue()
		{
			int planetIndex;
			// A null path leaves the current state running, since no next state is set.
			string path = SaveData.getMostRecentSave(out planetIndex);
			if (path != null)
			{
				setGameStateGameLoad(path, planetIndex);
			}
		}

		public void setGameStateLoadGame()
		{
			mNextGameState = new GameStateLoadGame();
		}

		public void setGameStateSettings()
		{
			mNextGameState = new GameStateSettings();
		}

		public void setGameStateCredits()
		{
			mNextGameState = new GameStateCredits();
		}

		// The switch happens at the start of the next update, so the old state finishes its current call undisturbed.
		private void switchGameState()
		{
			GameState previousState = mGameState;
			GameState nextState = mNextGameState;
			mNextGameState = null;

			// A switch between two title states keeps the title scene alive; only leaving them for
			// a non-title state destroys it.
			previousState.destroy();
			if (previousState.isTitleState() && !nextState.isTitleState())
			{
				TitleScene.destroyInstance();
			}
			startState(nextState, previousState);
		}

		private void startState(GameState gameState, GameState previousState)
		{
			mGameState = gameState;
			mState = State.Loading;
			mFrameIndex = 0;
			mFade = 0.0f;

			if (gameState.isTitleState() && (previousState == null || !previousState.isTitleState()))
			{
				TitleScene.getInstance().create();
			}

			if (gameState.shouldShowLoadingScreen())
			{
				mScreenRenderer.loadHint();
				MusicManager.getInstance().onLoading();
			}
		}

		private void startUpdating()
		{
			mState = State.Updating;
			// States that fade in start fully faded, and update then thins the fade each frame.
			mFade = mGameState.shouldFadeIn() ? 1.0f : 0.0f;
			mGameState.onStartUpdating();
		}

		public void update(float timeStep)
		{
			// Swapping first means everything below already works on the new state, which starts
			// in Loading.
			if (mNextGameState != null)
			{
				switchGameState();
			}

			AudioPlayer.getInstance().update(timeStep);
			ParticleManager.getInstance().update(timeStep);
			mScreenRenderer.update(timeStep);

			if (mState == State.Loading)
			{
				if (mGameState.load())
				{
					// With a loading screen, the state waits for input instead of starting
					// straight away.
					if (mGameState.shouldShowLoadingScreen())
					{
						mState = State.Loaded;
						mLoadedTime = 0.0f;
					}
					else
					{
						startUpdating();
					}
				}
			}
			else if (mState == State.Loaded)
			{
				mLoadedTime += timeStep;
			}
			else
			{
				if (mGameState.isTitleState())
				{
					TitleScene.getInstance().update(timeStep);
				}
				if (!mGameState.isCameraFixed())
				{
					CameraManager.getInstance().update(timeStep);
				}
				mGameState.update(timeStep);

				// Achievements are about the colony, so they are only checked in game
				if (mGameState is GameStateGame)
				{
					AchievementManager.getInstance().update(timeStep);
				}
				// Clamped at 0, so onGui stops drawing the fade once it is over.
				mFade = Mathf.Max(0.0f, mFade - timeStep / FadeTime);
			}
		}

		public void fixedUpdate(float timeStep)
		{
			// Fixed steps are skipped while loading and while a switch is pending, so a replaced
			// state gets no more of them.
			if (mState == State.Updating && mNextGameState == null)
			{
				mGameState.fixedUpdate(timeStep, mFrameIndex);
				if (!mGameState.isCameraFixed())
				{
					CameraManager.getInstance().fixedUpdate(timeStep);
				}
				// Characters, constructions and resources tick when (id & 63) equals it, windows when it is 0
				mFrameIndex = (mFrameIndex + 1) & Definitions.TimeSlicingMask;
			}
		}

		public void onGui()
		{
			Event currentEvent = Event.current;
			if (currentEvent.type == EventType.KeyDown && currentEvent.keyCode == KeyCode.F11)
			{
				ProfileManager.getInstance().toggle();
			}

			GuiStyles.getInstance().update();

			if (mState == State.Updating)
			{
				if (mGameState.isTitleState())
				{
					TitleScene.getInstance().onGui();
				}
				mGameState.onGui();
				if (mFade > 0.0f)
				{
					mScreenRenderer.renderFade(mFade);
				}
			}
			else if (mGameState.shouldShowLoadingScreen())
			{
				// The key press is accepted only once loading is done and the state's wait time
				// has passed.
				bool loaded = mState == State.Loaded && mLoadedTime >= mGameState.getLoadingWaitTime();
				mScreenRenderer.renderLoading(PlanetManager.getCurrentPlanet().getDefinition().LoadingBackground, loaded);

				// Loaded: any key or click starts the game
				if (loaded && (currentEvent.type == EventType.KeyDown || currentEvent.type == EventType.MouseDown))
				{
					startUpdating();
				}
			}
			else
			{
				// States without a loading screen are drawn fully faded while they load.
				mScreenRenderer.renderFade(1.0f);
			}

			ProfileManager.getInstance().onGui();
		}

		public bool isEndOfFramePending()
		{
			return mState == State.Updating && mGameState.isEndOfFramePending();
		}

		public void onEndOfFrame()
		{
			mGameState.onEndOfFrame();
		}

		public void onQuit()
		{
			// Shuts the achievement backend (Steam) down
			AchievementManager.destroyInstance();
		}
	}
}
