/*
 * Scrolls localized credits text upward in a right-hand column on the title screen until the back
 * button returns to the title state. The constructor formats the text once, onGui measures it on
 * its first draw and places it at the current offset, and update advances that offset each frame
 * and wraps it around.
 */
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Screen showing credits
    /// </summary>
    public class GameStateCredits: GameState
    {
        private GUIStyle mStyle;
        private string mCreditsString;
        private float mOffset;
        private float mHeight;
        private GuiRenderer mGuiRenderer = new GuiRenderer();

        /// <summary>
        /// Constructor
        /// </summary>
        public GameStateCredits()
        {
            mCreditsString = StringList.get("credits_content");
            // Doubling each line break puts a blank line between entries; the (h) and (/h) markers
            // then become rich-text size tags, sized from 26 through scaleDimension.
            mCreditsString = mCreditsString.Replace("\n", "\n\n");
            mCreditsString = mCreditsString.Replace("(h)", "<size=" + Singleton<GuiStyles>.getInstance().scaleDimension(26) + ">");
            mCreditsString = mCreditsString.Replace("(/h)", "</size>");
        }

        /// <summary>
        /// Test for title state
        /// </summary>
        public override bool isTitleState()
        {
            return true;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        public override void destroy()
        {
            base.destroy();
        }

        /// <summary>
        /// Update GUI rendering
        /// </summary>
        public override void onGui()
        {
            float columnWidth = Screen.width * 0.3f;
            GUIStyle titleStyle = Singleton<GuiStyles>.getInstance().getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title);
            // A zero height means the text has not been measured yet, so it is measured once and
            // the offset is set to minus the screen height, which draws the top of the text at the
            // bottom edge.
            if (mHeight == 0.0f)
            {
                mHeight = titleStyle.CalcHeight(new GUIContent(mCreditsString), columnWidth);
                mOffset = -Screen.height;
            }
            GUI.Label(new Rect(Screen.width * 0.75f - columnWidth * 0.5f, -mOffset, columnWidth, mHeight), mCreditsString, titleStyle);

            if (mGuiRenderer.renderBackButton())
            {
                GameManager.getInstance().setGameStateTitle();
            }
        }

        /// <summary>
        /// Update game state
        /// </summary>
        /// <param name="timeStep">Time elapsed since last update</param>
        public override void update(float timeStep)
        {
            base.update(timeStep);

            // The passed step is replaced by Unity's smoothed delta time; the scroll rate is 5% of
            // the screen height per second, e.g. 54 pixels per second on a 1080-pixel screen.
            timeStep = Time.smoothDeltaTime;

            mOffset += timeStep * Screen.height * 0.05f;
            // Once the offset exceeds the text height, the whole text is above the top edge, so it
            // restarts from below the screen.
            if (mOffset > mHeight)
            {
                mOffset = -Screen.height;
            }
        }
    }
}
