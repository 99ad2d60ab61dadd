using System;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Interactive GUI
    /// </summary>
    public class GameGui
    {
        public const int FlagMiniPanelGeneral = 1;
        public const int FlagMiniPanelResources = 2;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="onCancelCallback">Action to perform when exciting GUI with escape, z, or right-click</param>
        public GameGui(GuiDefinitions.Callback onCancelCallback)
        {
            mOnCancelCallback = onCancelCallback;
        }

        /// <summary>
        /// Render GUI
        /// </summary>
        /// <param name="guiRenderer">GUI renderer</param>
        /// <param name="onHelpCallback">The callback to execute when the user taps the help window.</param>
        public void render(GuiRenderer guiRenderer, GuiDefinitions.Callback onHelpCallback)
        {
            if (mWindow != null)
            {
                guiRenderer.renderWindow(mWindow, onHelpCallback);
            }
        }

        /// <summary>
        /// Update state
        /// </summary>
        public void update(int frameIndex)
        {
            if (mWindow != null && frameIndex == 0)
            {
                mWindow.update();
            }
        }

        /// <summary>
        /// Open a window
        /// </summary>
        public void setWindow(GuiWindow window)
        {
            if (window == null || !(mWindow is GuiTutorialMessage))
            {
                if (mWindow != null)
                {
                    mWindow.destroy();
                    mWindow = null;
                }

                if (window != null)
                {
                    mWindow = window;

                    if (window.getOnCancelCallback() == null)
                    {
                        window.setOnCancelCallback(mOnCancelCallback);
                    }

                    window.init();
                }
            }
        }

        /// <summary>
        /// Get current window
        /// </summary>
        public GuiWindow getWindow()
        {
            return mWindow;
        }

        /// <summary>
        /// Test if there is a window visible
        /// </summary>
        public bool isWindowVisible()
        {
            return mWindow != null;
        }

        /// <summary>
        /// Toggle window of the given type
        /// </summary>
        public void toggleWindow<T>(object parameter = null) where T: GuiWindow, new()
        {
            if (mWindow is T)
            {
                setWindow(null);
            }
            else
            {
                setWindow(new T());
            }
        }

        /// <summary>
        /// Toggle the given window
        /// </summary>
        public void toggleWindow(GuiWindow window)
        {
            if (mWindow != null && window.GetType() == mWindow.GetType())
            {
                setWindow(null);
            }
            else
            {
                setWindow(window);
            }
        }

        public bool isMiniPanelVisible(int flag)
        {
            return (mVisibleMiniPanels & flag) != 0;
        }

        public void cyclePanels()
        {
            if (isMiniPanelVisible(FlagMiniPanelGeneral) && !isMiniPanelVisible(FlagMiniPanelResources))
            {
                mVisibleMiniPanels = FlagMiniPanelResources;
            }
            else
            {
                mVisibleMiniPanels = FlagMiniPanelGeneral;
            }
        }

        private GuiDefinitions.Callback mOnCancelCallback;
        private GuiWindow mWindow;
        private int mVisibleMiniPanels = GameGui.FlagMiniPanelGeneral;
    }
}
