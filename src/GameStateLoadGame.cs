/*
 * Shows a scrolling list of the saved games that SaveData.loadAll returned when the state was
 * built, and lets the player load or delete one. Each row has a screenshot, a load button and a
 * delete button. Clicking load hands the save's path and planet index to GameManager. Clicking
 * delete keeps the save in mSaveToDelete and opens a confirm window, which replaces the whole list
 * until onWindowCancel or onDeleteSave clears it. update keeps mRightOffset in step with
 * TitleScene, and onGui shifts the panel horizontally by that amount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Planetbase
{
	public class GameStateLoadGame : GameState
	{
        public override void destroy()
        {
            // Nothing to do.
        }

        public override void onGui()
        {
            // While Space is held, nothing is drawn this frame, not even the confirm window.
            if (Input.GetKey(KeyCode.Space))
            {
                return;
            }
            // A pending confirm window is the only thing drawn. The list and the back button come
            // back once a callback sets mConfirmWindow to null.
            if (mConfirmWindow != null)
            {
                mGuiRenderer.renderWindow(mConfirmWindow);
            }
            else
            {
                float iconMargin = GuiStyles.getIconMargin();
                // The row height is 10% of screen height, and the list is seven rows wide with
                // five rows visible. For example, a screen 1080 high gives rows 108 high and a
                // list 756 wide.
                float width = Screen.height * 0.1f;
                float listWidth = width * 7.0f;
                float x = Screen.width * 0.96f - listWidth + mRightOffset;
                float y = Screen.height * 0.21f;
                Rect listRect = new Rect(x, y, listWidth, (width + iconMargin) * 5);
                Rect scrollRect = listRect;
                scrollRect.y -= iconMargin;
                scrollRect.height += iconMargin * 2;
                // The content height grows with the number of saves, so the view only scrolls when
                // there are more than five.
                Rect contentRect = new Rect(x, y, listWidth, (width + iconMargin) * mSaveData.Count);

                string text = StringList.get("load_game");
                GUIStyle titleStyle = mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Title);
                GUI.Label(new Rect(x, Screen.height * 0.06f, listWidth, Screen.height * 0.2f), text, titleStyle);

                TitleTextures titleTextures = ResourceList.getInstance().Title;
                Texture2D backgroundTexture = titleTextures.BackgroundLoadRight;
                // The background is scaled as if it were authored for a 1080-high screen, and its
                // width follows its aspect ratio. For example, a texture 1080 high is drawn 720
                // high on a 720 screen.
                float backgroundHeight = Screen.height * backgroundTexture.height / 1080.0f;
                float backgroundWidth = backgroundHeight * backgroundTexture.width / backgroundTexture.height;
                GUI.DrawTexture(new Rect(Screen.width - backgroundWidth + mRightOffset, (Screen.height - backgroundHeight) * 0.5f, backgroundWidth, backgroundHeight), backgroundTexture);

                // Only the viewport is widened, by 5%. contentRect was already built from the
                // unwidened width.
                listRect.width *= 1.05f;
                mScrollPosition = GUI.BeginScrollView(listRect, mScrollPosition, contentRect);
                GuiStyles guiStyles = Singleton<GuiStyles>.getInstance();
                GUIStyle buttonStyle = guiStyles.getExtraButtonStyle(FontSize.Large, 6.0f);

                int count = mSaveData.Count;
                for (int i = 0; i < count; ++i)
                {
                    SaveData saveData = mSaveData[i];
                    // Only rows that overlap the viewport, offset by the current scroll, are drawn
                    // and can be clicked.
                    bool visible = y + width > listRect.y + mScrollPosition.y && y < listRect.y + listRect.height + mScrollPosition.y;
                    if (visible && renderSaveData(new Rect(x + iconMargin, y, contentRect.width - iconMargin * 2.0f, width), saveData, buttonStyle))
                    {
                        GameManager.getInstance().setGameStateGameLoad(saveData.getPath(), saveData.getPlanetIndex());
                    }
                    // y advances for hidden rows too, so each row keeps its place in the content.
                    y += width + iconMargin;
                }
                GUI.EndScrollView();

                if (mGuiRenderer.renderBackButton(new Vector2(x + listWidth * 0.5f, Screen.height * 0.82f)))
                {
                    GameManager.getInstance().setGameStateTitle();
                }
            }
        }

        private bool renderSaveData(Rect rect, SaveData saveData, GUIStyle buttonStyle)
        {
            float marginSize = GuiStyles.getIconMargin() * 0.25f;
            // The screenshot fills the row height minus margins at a 3:2 ratio, and the delete
            // square is half that height. With an inner height of 100, the screenshot is 150 wide
            // and the delete button 50.
            float screenshotWidth = (rect.height - marginSize * 2.0f) * 1.5f;
            float deleteSize = (rect.height - marginSize * 2.0f) * 0.5f;

            Rect buttonRect = rect;
            buttonRect.width -= deleteSize + marginSize * 6.0f + screenshotWidth;
            buttonRect.x += screenshotWidth + marginSize * 3.0f;
            buttonRect.y += marginSize * 3.0f;
            buttonRect.height -= marginSize * 6.0f;

            // The load button is disabled for invalid saves. GUI.enabled is restored straight
            // after, so the screenshot and delete button stay active even for those saves.
            GUI.enabled = saveData.isValid();
            bool result = mGuiRenderer.renderButton(buttonRect, saveData.getDescription());
            GUI.enabled = true;

            Rect screenshotRect = new Rect(rect.x + marginSize, rect.y + marginSize, screenshotWidth, rect.height - marginSize * 2.0f);
            Texture2D screenshot = saveData.getScreenshot();
            if(screenshot != null)
            {
                GUI.DrawTexture(screenshotRect, saveData.getScreenshot());
            }

            Rect deleteRect = new Rect(rect.x + rect.width - deleteSize - marginSize, rect.y + (rect.height - deleteSize) * 0.5f, deleteSize, deleteSize);
            if (mGuiRenderer.renderButton(deleteRect, ResourceList.StaticIcons.Cancel))
            {
                mSaveToDelete = saveData;
                // Confirming calls onDeleteSave and cancelling calls onWindowCancel. Both clear
                // the window, and only onDeleteSave also deletes mSaveToDelete.
                mConfirmWindow = new GuiConfirmWindow(StringList.get("confirm_save_delete", Path.GetFileNameWithoutExtension(saveData.getName())), onDeleteSave, null);
                mConfirmWindow.setOnCancelCallback(onWindowCancel);
            }

            // Only a load-button click is reported. A delete click just opens the window.
            return result;
        }

        public void onWindowCancel(object parameter)
        {
            mSaveToDelete = null;
            mConfirmWindow = null;
        }

        public void onDeleteSave(object parameter)
        {
            // The file is deleted before the list is reloaded, so the reloaded list no longer has
            // it. The scroll resets because the list has become shorter.
            mSaveToDelete.delete();
            mSaveToDelete = null;
            mConfirmWindow = null;
            mSaveData = SaveData.loadAll();
            mScrollPosition = new Vector2(0.0f, 0.0f);
        }

        public override bool isTitleState()
        {
            return true;
        }

        public override void update(float timeStep)
        {
            base.update(timeStep);
            // mRightOffset is passed by reference, so TitleScene can move the horizontal offset
            // that onGui applies to the panel and background.
            Singleton<TitleScene>.getInstance().updateOffset(ref mRightOffset);
        }

        private Vector2 mScrollPosition;
        private GuiRenderer mGuiRenderer = new GuiRenderer();
        /// <summary>
        /// The list is read once when the state is built, and reread only after a delete.
        /// </summary>
        private List<SaveData> mSaveData = SaveData.loadAll();
        private SaveData mSaveToDelete;
        private GuiConfirmWindow mConfirmWindow;
        private float mRightOffset;
	}
}
