/*
 * Runs the title menu state. GameManager polls load repeatedly: it returns false five times and
 * calls init on the second call, which checks for save games, turns fog off and places the camera.
 * Each update slides the menu in from the right through TitleScene.updateOffset and fades the game
 * title in. onGui places the title and the button column from TitleScene's screen-space anchors,
 * and each button switches GameManager to another state. New Game may instead open a confirm
 * window whose OK and Cancel callbacks choose between the tutorial and location selection.
 */
using UnityEngine;
namespace Planetbase
{
	// An instance of the game states.
	public class GameStateTitle : GameState
	{
		public GameStateTitle(GameState previousState)
		{
			// Fade in only when arriving from a state that is not a title screen, so moving
			// between title screens skips the fade.
			mShouldFadeIn = !previousState.isTitleState();
			// The menu starts a quarter of the screen width off to the right (480 px on a
			// 1920-wide screen), and update eases this offset down to zero.
			mRightOffset = Screen.width * 0.25f;

			// set current planet to be the most recent save game
			if (previousState is GameStateLogo)
			{
				// When coming from the logo, the index reported by the most recent save becomes
				// the current planet.
				int planetIndex = 0;
				SaveData.getMostRecentSave(out planetIndex);
				PlanetManager.getInstance().setCurrentPlanetIndex(planetIndex);
			}
		}
		public override bool isTitleState()
		{
			// this state is used for the title screens
			return true;
		}
		public override void onGui()
		{
			// Holding Space hides the whole menu, as TitleScene.onGui does for its own overlays.
			if (Input.GetKey(KeyCode.Space))
			{
				return;
			}
			// The renderer is created lazily, on the first GUI pass.
			if (mGuiRenderer == null)
			{
				mGuiRenderer = new GuiRenderer();
			}
			TitleTextures textures = ResourceList.getInstance().Title;

			// game title
			var textureTitle = textures.GameTitle;
			Vector2 buttonSizeA = GuiRenderer.getMenuButtonSize(FontSize.Huge);
			Vector2 locationTitle = Singleton<TitleScene>.getInstance().getTitleLocation();
			Vector2 locationMenu = Singleton<TitleScene>.getInstance().getMenuLocation();

			// The texture keeps its size relative to a screen 1080 pixels tall, and the width
			// keeps its aspect ratio. For example, a 600x200 texture on a 720-tall screen is drawn
			// at 400x133.3.
			float titleHeightAdjust = Screen.height * textureTitle.height / 1080.0f;
			float titleWidthAdjust = titleHeightAdjust * textureTitle.width / textureTitle.height;
			// Only the title texture uses the fade alpha, and the colour is reset right after so
			// the other elements are drawn opaque.
			GUI.color = new Color(1, 1, 1, mAlpha);
			GUI.DrawTexture(new Rect(locationTitle.x - titleWidthAdjust * 0.5f, locationTitle.y, titleWidthAdjust, titleHeightAdjust), textureTitle);
			GUI.color = Color.white;

			// bottom-right background
			var textureBottomRight = textures.BackgroundRight;
			float bottomRightHeightAdjust = Screen.height * textureBottomRight.height / 1080.0f;
			float bottomRightWidthAdjust = bottomRightHeightAdjust * textureBottomRight.width / textureBottomRight.height;
			// The x position includes mRightOffset, so this panel slides in with the buttons. The
			// y position places the panel at three quarters of the vertical space left over.
			GUI.DrawTexture(new Rect(Screen.width - bottomRightWidthAdjust + mRightOffset, (Screen.height - bottomRightHeightAdjust) * 0.75f, bottomRightWidthAdjust, bottomRightHeightAdjust), textureBottomRight);

			// menu buttons
			var location = locationMenu;
			float buttonY = location.y;
			// Buttons stack downward, one button height plus the icon margin apart. The menu
			// anchor marks the right edge of the column, so the button width is subtracted before
			// the slide offset is added.
			float buttonAdvance = buttonSizeA.y + GuiStyles.getIconMargin();
			location.x -= buttonSizeA.x;
			location.x += mRightOffset;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("new_game"), FontSize.Huge))
			{
				// The tutorial suggestion is skipped once the tutorial has been played or more
				// than three milestones exist.
				if (Singleton<Profile>.getInstance().isTutorialPlayed() || Singleton<Profile>.getInstance().getTotalMilestoneCount() > 3)
				{
					GameManager.getInstance().setLocationSelect();
				}
				else
				{
					// suggest that they play the tutorial
					mConfirmWindow = new GuiConfirmWindow(StringList.get("play_tutorial_suggestion"), onWindowOk);
					mConfirmWindow.setTitle(StringList.get("tutorial"));
					mConfirmWindow.setOnCancelCallback(onWindowCancel);
					mConfirmWindow.setWidth(mConfirmWindow.getWidth() * 1.5f);
				}
			}
			// Continue and Load are greyed out when init found no save games. GUI.enabled is
			// restored before the remaining buttons.
			GUI.enabled = mAnySavegames;
			buttonY += buttonAdvance;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("continue_game"), FontSize.Huge))
			{
				GameManager.getInstance().setGameStateGameContinue();
			}
			buttonY += buttonAdvance;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("load_game"), FontSize.Huge))
			{
				GameManager.getInstance().setGameStateLoadGame();
			}
			GUI.enabled = true;
			buttonY += buttonAdvance;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("tutorial"), FontSize.Huge))
			{
				// This makes the same call as onWindowOk.
				GameManager.getInstance().setGameStateGameNew(1, 0, true);
			}
			buttonY += buttonAdvance;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("settings"), FontSize.Huge))
			{
				GameManager.getInstance().setGameStateSettings();
			}
			buttonY += buttonAdvance;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("credits"), FontSize.Huge))
			{
				GameManager.getInstance().setGameStateCredits();
			}
			buttonY += buttonAdvance;
			if (mGuiRenderer.renderTitleButton(new Rect(location.x, buttonY, buttonSizeA.x, buttonSizeA.y), StringList.get("quit"), FontSize.Huge))
			{
				Application.Quit();
			}
			// The window is drawn after the buttons, so it appears on top of them.
			if (mConfirmWindow != null)
			{
				mGuiRenderer.renderWindow(mConfirmWindow);
			}
		}
		public override bool isCameraFixed()
		{
			return true;
		}
		public override void update(float timeStep)
		{
			base.update(timeStep);

			// move title menu on screen
			Singleton<TitleScene>.getInstance().updateOffset(ref mRightOffset);

			// fade game state in
			if (mAlpha < 1.0f)
			{
				// Alpha rises by half the time step, so the fade takes two seconds (0.5 after one
				// second), and it is then clamped at 1.
				mAlpha += timeStep / 2.0f;
				if (mAlpha > 1.0f)
				{
					mAlpha = 1.0f;
				}
			}
		}
		private void init()
		{
			mAnySavegames = SaveData.anySaveGames();
			RenderSettings.fog = false;
			CameraManager.getInstance().onTitleScene();
		}
		public override bool load()
		{
			if (mLoadStage < 5)
			{
				// init runs on the second load call. The remaining calls only advance the stage
				// counter.
				if (mLoadStage == 1)
				{
					init();
				}
				++mLoadStage;
				return false;
			}
			return true;
		}
		public override bool shouldFadeIn()
		{
			return mShouldFadeIn;
		}
		/// <summary>
		/// OK callback of the tutorial suggestion window.
		/// </summary>
		public void onWindowOk(object parameter)
		{
			// start the tutorial
			GameManager.getInstance().setGameStateGameNew(1, 0, true);
		}
		/// <summary>
		/// Cancel callback: the tutorial is declined and location selection starts.
		/// </summary>
		public void onWindowCancel(object parameter)
		{
			// set up game; player to select location
			GameManager.getInstance().setLocationSelect();
		}
		private float mRightOffset;
		private float mAlpha;
		private GuiConfirmWindow mConfirmWindow;
		/// <summary>
		/// Counts load calls from 0 to 5; load returns true only once the count reaches 5.
		/// </summary>
		private int mLoadStage;
		private GuiRenderer mGuiRenderer;
		private bool mAnySavegames;
		private bool mShouldFadeIn;
	}
}
