namespace Planetbase
{
	// Base of the game states that GameManager runs: every hook has a default, so a state overrides only what it uses.
	public abstract class GameState
	{
		// Called every frame until it returns true; the state is not updated before that.
		public virtual bool load()
		{
			return true;
		}

		public virtual void update(float timeStep)
		{
		}

		public virtual void fixedUpdate(float timeStep, int frameIndex)
		{
		}

		public virtual void onGui()
		{
		}

		public virtual void destroy()
		{
		}

		// Title states share the title scene behind them.
		public virtual bool isTitleState()
		{
			return false;
		}

		// The camera is left alone (no user control, no cinematics) while this is true.
		public virtual bool isCameraFixed()
		{
			return true;
		}

		public virtual bool shouldFadeIn()
		{
			return false;
		}

		public virtual bool shouldShowLoadingScreen()
		{
			return false;
		}

		// Time the loading screen stays after loading finished, before a key press lets the state start.
		public virtual float getLoadingWaitTime()
		{
			return 0.0f;
		}

		// Called once, when loading is over and updates begin.
		public virtual void onStartUpdating()
		{
		}

		public virtual bool isEndOfFramePending()
		{
			return false;
		}

		public virtual void onEndOfFrame()
		{
		}
	}
}
