using UnityEngine;
namespace Planetbase
{
	// An instance of the game states.
	public class GameStateLogo : GameState
	{
		public GameStateLogo()
		{
			// set up the camera position
			CameraManager.getInstance().onLogoStart();

			// load miscellaneous resources now
			SoundListMenu.getInstance();
			AchievementManager.getInstance();
		}
		public override void onGui()
		{
			float alpha = 1.0f;
			if (mTimer < 3.0f)
			{
				alpha = Mathf.Clamp01(mTimer - 1.0f);
			}
			else if (mTimer > 4.0f)
			{
				alpha = Mathf.Clamp01(5.0f - mTimer);
			}
			mScreenRenderer.renderLogo(ResourceList.getInstance().TextureCompanyLogo, alpha);
		}
		public override bool isCameraFixed()
		{
			return true;
		}
		public override bool load()
		{
			// no loading
			return true;
		}
		public override bool shouldFadeIn()
		{
			return true;
		}
		public override void update(float timeStep)
		{
			mTimer += Mathf.Min(timeStep, 0.05f);

			// 5 seconds pass or mouse pressed
			if (mTimer >= 5.0f || Input.GetMouseButton(0))
			{
				GameManager.getInstance().setGameStateTitle();
			}
		}
		private float mTimer;
		private ScreenRenderer mScreenRenderer = new ScreenRenderer();
	}
}
