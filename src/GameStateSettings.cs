/*
 * Title-screen settings page that lets the player step through video, audio and language options
 * with minus and plus buttons. initSettings builds one Setting object per option, filled from the
 * current screen, the quality level and the saved profile, and groups them for drawing. onGui lays
 * them out in a column and routes each change through onSettingChanged, which applies it to the
 * engine and stores it in the profile. Leaving through the back button applies the chosen
 * resolution, saves the profile and returns to the title state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Game settings
    /// </summary>
    public class GameStateSettings: GameState
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GameStateSettings()
        {
            // The page starts shifted right by a quarter of the screen width; update passes this
            // offset by reference to the title scene each frame, and onGui adds it to every x
            // position.
            mRightOffset = Screen.width * 0.25f;

            initSettings();
        }

        /// <summary>
        /// Initialise settings
        /// </summary>
        private void initSettings()
        {
            Profile profile = Singleton<Profile>.getInstance();

            // initSettings also runs after a language change, so every Setting is created anew
            // with names in the current language.
            mResolutionSetting = new Setting(StringList.get("resolution"));
            mQualitySetting = new Setting(StringList.get("quality"));
            mAntiAliasingSetting = new Setting(StringList.get("anti_aliasing"));

            Resolution[] resolutionList = Screen.resolutions;
            for (int i = 0; i < resolutionList.Length; ++i)
            {
                // Each resolution is stored as the width, the letter x, then the height, e.g.
                // 1920x1080, which is the form updateResolution later splits apart.
                mResolutionSetting.addValue(resolutionList[i].width.ToString() + "x" + resolutionList[i].height.ToString());
            }
            // Selects the entry matching the current screen size; if none matches, setStringValue
            // changes nothing and the first entry of the new Setting stays selected.
            mResolutionSetting.setStringValue(Screen.width.ToString() + "x" + Screen.height.ToString());

            mLanguageSetting = new Setting(StringList.get("language"));

            List<string> languageList = StringList.getAllLanguageCodes();
            for (int i = 0; i < languageList.Count; ++i)
            {
                // Language codes are the stored values, so the code read from the profile selects
                // the entry below.
                mLanguageSetting.addValue(languageList[i], StringList.get("language_name"));
            }
            mLanguageSetting.setStringValue(Singleton<Profile>.getInstance().getLanguage());


            mQualitySetting.addValue(StringList.get("quality_0"));
            mQualitySetting.addValue(StringList.get("quality_1"));
            mQualitySetting.addValue(StringList.get("quality_2"));
            mQualitySetting.addValue(StringList.get("quality_3"));
            // The current Unity quality level is used directly as the index into these four
            // entries.
            mQualitySetting.setValue(QualitySettings.GetQualityLevel());

            mAntiAliasingSetting.addValue(StringList.get("anti_aliasing_off"));
            mAntiAliasingSetting.addValue(StringList.get("anti_aliasing_on"));
            // Index 0 means off and 1 means on, matching the check against 1 in onSettingChanged.
            mAntiAliasingSetting.setValue(profile.getAaSetting());

            mMusicVolumeSetting = new Setting(StringList.get("music_volume"));
            mSfxVolumeSetting = new Setting(StringList.get("sfx_volume"));
            // The loop adds eleven steps, 0 to 10, so each index equals its displayed number, and
            // onSettingChanged scales it by 0.1 into a volume from 0 to 1.
            for (int i = 0; i <= 10; ++i)
            {
                mSfxVolumeSetting.addValue(i.ToString());
                mMusicVolumeSetting.addValue(i.ToString());
            }
            mSfxVolumeSetting.setValue(profile.getSfxVolumeSetting());
            mMusicVolumeSetting.setValue(profile.getMusicVolumeSetting());

            // Clearing first keeps the groups from collecting duplicates when initSettings runs
            // again; the language setting is drawn on its own rather than in a group.
            mVideoSettings.Clear();
            mVideoSettings.Add(mResolutionSetting);
            mVideoSettings.Add(mQualitySetting);
            mVideoSettings.Add(mAntiAliasingSetting);

            mAudioSettings.Clear();
            mAudioSettings.Add(mSfxVolumeSetting);
            mAudioSettings.Add(mMusicVolumeSetting);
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
            // While Space is held, nothing on this page is drawn for that frame.
            if (Input.GetKey(KeyCode.Space))
                return;

            Vector2 location = Singleton<TitleScene>.getInstance().getSettingsLocation();
            // Column width follows the screen height (e.g. 351 pixels at 1080), and rows advance
            // by 1.2 button heights; after the offset is added, location.x marks the column's
            // right edge and x its left edge.
            float width = Screen.height * 0.325f;
            float height = GuiRenderer.getMenuButtonSize(FontSize.Huge).y;
            float verticalMargin = height * 1.2f;
            location.x += mRightOffset;
            float x = location.x - width;

            // Background
            TitleTextures title = ResourceList.getInstance().Title;
            Texture2D background = title.BackgroundSettingsRight;
            // The background is scaled as if it were made for a 1080-pixel-high screen, keeping
            // its aspect ratio, and is anchored to the bottom-right corner plus the slide offset;
            // e.g. a 540-pixel-high texture covers half the screen height.
            float backgroundHeight = Screen.height * background.height / 1080f;
            float backgroundWidth = backgroundHeight * background.width / background.height;
            GUI.DrawTexture(new Rect(Screen.width - backgroundWidth + mRightOffset, Screen.height - backgroundHeight, backgroundWidth, backgroundHeight), background);

            // Title
            string titleText = StringList.get("settings");
            GUIStyle titleStyle = mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Title);
            GUI.Label(new Rect(x, location.y, width, height), titleText, titleStyle);
            location.y += verticalMargin;

            // Subtitle
            mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Title);

            // An extra half-row gap comes before each group to set it apart from the rows above.
            location.y += verticalMargin * 0.5f;
            foreach (Setting setting in mVideoSettings)
            {
                renderSetting(setting, location.x, location.y, height, width);
                location.y += verticalMargin;
            }

            location.y += verticalMargin * 0.5f;
            foreach (Setting setting in mAudioSettings)
            {
                renderSetting(setting, location.x, location.y, height, width);
                location.y += verticalMargin;
            }

            location.y += verticalMargin * 0.5f;
            renderSetting(mLanguageSetting, location.x, location.y, height, width);
            location.y += verticalMargin;

            location.y += verticalMargin * 0.5f;
            // The back button is centred under the column.
            if (mGuiRenderer.renderBackButton(new Vector2(location.x - width * 0.5f, location.y)))
            {
                // On leaving, the screen is covered with a white texture, then the resolution is
                // applied before the profile is saved and the title state is entered.
                GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), Texture2D.whiteTexture);
                updateResolution();
                Singleton<Profile>.getInstance().save();
                GameManager.getInstance().setGameStateTitle();
            }
        }

        private void updateResolution()
        {
            // Resolution changes are skipped inside the Unity editor.
            if (!Application.isEditor)
            {
                // Splitting on x turns 1920x1080 into 1920 and 1080; the change requests full
                // screen and happens only when either dimension differs from the current one.
                string[] resolutionSplitList = mResolutionSetting.getStringValue().Split(new char[] { 'x' });
                int newWidth = int.Parse(resolutionSplitList[0]);
                int newHeight = int.Parse(resolutionSplitList[1]);
                Debug.Log("Setting resolution: " + newWidth + "x" + newHeight);
                if (newWidth != Screen.width || newHeight != Screen.height)
                {
                    GL.Clear(true, true, Color.blue);
                    Screen.SetResolution(newWidth, newHeight, true);
                }
            }
        }

        /// <summary>
        /// Render a setting option
        /// </summary>
        private void renderSetting(Setting setting, float x, float y, float height, float width)
        {
            GUIStyle labelStyle = mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Title);
            // The same style object serves both labels, so its alignment is set to right for the
            // name here and to centre for the value further down.
            labelStyle.alignment = TextAnchor.MiddleRight;
            GUIContent content = new GUIContent(setting.getName());
            float textWidth = labelStyle.CalcSize(content).x;
            // The name ends just left of the value column, separated by the icon margin; the minus
            // button is a square at the column's left edge and the plus button a square ending at
            // its right edge, with the value centred across the full width between them.
            GUI.Label(new Rect(x - textWidth - GuiStyles.getIconMargin() - width, y, textWidth, height), content, labelStyle);

            if (mGuiRenderer.renderBigButton(new Rect(x - width, y, height, height), "-"))
            {
                // increaseValue and decreaseValue wrap around the ends of the value list and
                // always return true, so every press reaches onSettingChanged.
                if (setting.decreaseValue())
                {
                    onSettingChanged(setting);
                }
            }

            labelStyle.alignment = TextAnchor.MiddleCenter;
            GUI.Label(new Rect(x - width, y, width, height), setting.getVisibleValue(), labelStyle);

            if (mGuiRenderer.renderBigButton(new Rect(x - height, y, height, height), "+"))
            {
                if (setting.increaseValue())
                {
                    onSettingChanged(setting);
                }
            }
        }

        /// <summary>
        /// React to setting change
        /// </summary>
        private void onSettingChanged(Setting setting)
        {
            // Settings are matched by reference against the fields, so this depends on the objects
            // created by the latest initSettings call.
            if (setting == mQualitySetting)
            {
                int qualitySetting = setting.getValue();
                // The new quality level is applied to Unity, the camera and the game quality setup
                // are refreshed, and only then is the level stored in the profile.
                QualitySettings.SetQualityLevel(qualitySetting);
                CameraManager.getInstance().onQualityChanged();
                CameraManager.getInstance().onTitleScene();
                GameManager.initQualitySettings();
                Singleton<Profile>.getInstance().setQualitySetting(qualitySetting);
            }
            else if (setting == mAntiAliasingSetting)
            {
                Singleton<Profile>.getInstance().setAaSetting(mAntiAliasingSetting.getValue());
                CameraManager.getInstance().setAntiAliasingEnabled(mAntiAliasingSetting.getValue() == 1);
            }
            else if (setting == mMusicVolumeSetting)
            {
                Singleton<Profile>.getInstance().setMusicVolumeSetting(mMusicVolumeSetting.getValue());
                // The volume index is scaled to a fraction, e.g. step 7 becomes 0.7.
                Singleton<AudioPlayer>.getInstance().setMusicVolume(mMusicVolumeSetting.getValue() * 0.1f);
            }
            else if (setting == mSfxVolumeSetting)
            {
                Singleton<Profile>.getInstance().setSfxVolumeSetting(mSfxVolumeSetting.getValue());
                Singleton<AudioPlayer>.getInstance().setSfxVolume(mSfxVolumeSetting.getValue() * 0.1f);
            }
            else if (setting == mLanguageSetting)
            {
                // The profile receives the new code before the string tables are reloaded.
                Singleton<Profile>.getInstance().setLanguage(mLanguageSetting.getStringValue());
                onLanguageChange();
            }
        }

        /// <summary>
        /// React to language change
        /// </summary>
        private void onLanguageChange()
        {
            // Cached strings are cleared and then re-initialised in each string-holding system;
            // the settings are rebuilt last so their names use the reloaded strings.
            StringList.clear();
            Singleton<TypeListManager>.getInstance().initStrings();
            Message.initStrings();
            DescriptionItem.initStrings();
            initSettings();
        }

        /// <summary>
        /// Render a title string
        /// </summary>
        private void renderTitle(string text, float x = -1.0f)
        {
            // The title box is a fifth of the screen wide and a tenth high, and its top sits at a
            // tenth of the screen height.
            float titleWidth = Screen.width * 0.2f;
            float titleHeight = Screen.height * 0.1f;
            float centerX = Screen.width * 0.5f;
            float centerY = Screen.height * 0.5f;
            GUIStyle titleStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Title));
            // An x of -1 is the default and centres the title; e.g. on a 1920-wide screen the box
            // starts at 768.
            GUI.Label(new Rect(x != -1.0f ? x : centerX - titleWidth * 0.5f, centerY - Screen.height * 0.4f, titleWidth, titleHeight), text, titleStyle);
        }

        /// <summary>
        /// Update game state
        /// </summary>
        /// <param name="timeStep">Time elapsed since last update</param>
        public override void update(float timeStep)
        {
            base.update(timeStep);

            // The title scene updates the slide offset in place through the reference.
            Singleton<TitleScene>.getInstance().updateOffset(ref mRightOffset);
        }

        /// <summary>
        /// Horizontal shift applied to the whole page, background included.
        /// </summary>
        private float mRightOffset;

        /// <summary>
        /// Rows drawn together in onGui, in list order.
        /// </summary>
        private List<Setting> mVideoSettings = new List<Setting>();
        private List<Setting> mAudioSettings = new List<Setting>();
        /// <summary>
        /// Replaced each time initSettings runs.
        /// </summary>
        private Setting mLanguageSetting;
        private Setting mResolutionSetting;
        private Setting mQualitySetting;
        private Setting mAntiAliasingSetting;
        private Setting mMusicVolumeSetting;
        private Setting mSfxVolumeSetting;

        private GuiRenderer mGuiRenderer = new GuiRenderer();
    };
}
