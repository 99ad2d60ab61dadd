/*
 * Draws full-screen overlays with Unity's immediate-mode GUI: a loading screen, a centred fading
 * logo and a black fade. update keeps mTime cycling through the range 0 to 2, which drives the
 * blinking "press any key" label. The hint shown on the loading screen is whatever the last
 * loadHint call picked.
 */
using UnityEngine;
namespace Planetbase
{
	// Utility class for rendering fading logo and load screens.
	public class ScreenRenderer
	{
		public ScreenRenderer()
		{
			// A 1x1 black texture is stretched over the whole screen behind the loading image.
			// Apply uploads the pixel that was set.
			mBlackTexture = new Texture2D(1, 1);
			mBlackTexture.SetPixel(0, 0, Color.black);
			mBlackTexture.Apply();
		}
		public void renderLoading(Texture2D background, bool loaded = false)
		{
			// The background is fitted to the screen width with its aspect ratio kept and is
			// centred vertically. For example, 2048x1024 on 1920x1080 gives a height of 960 and an
			// offset of 60. A taller image gets a negative offset and is cropped.
			float aspect = ((float) background.width) / background.height;
			var screenWidth = (float) Screen.width;
			float height = screenWidth / aspect;
			float heightOffset = (Screen.height - height) * 0.5f;

			GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), mBlackTexture);
			GUI.DrawTexture(new Rect(0.0f, heightOffset, screenWidth, height), background);

			// The shared style is copied, so changing its colour below does not affect other
			// labels.
			var guiStyle = new GUIStyle(Singleton<GuiStyles>.getInstance().getLabelStyle(FontSize.Huge, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Title));

			float labelWidth = Screen.height * 0.5f;
			float labelHeight = Screen.height * 0.1f;
			float labelX = (Screen.width - labelWidth) * 0.5f;
			var text = loaded ? StringList.get("press_any_key") : StringList.get("loading");
			if (loaded)
			{
				// The label's alpha is |1 - mTime| with mTime in [0, 2): 1 at 0, 0 at 1 and back
				// toward 1, giving one pulse every two seconds.
				guiStyle.normal.textColor = new Color(1, 1, 1, Mathf.Abs(1 - mTime));
			}

			guiStyle.font = ResourceList.getInstance().FontTitles;
			GUI.Label(new Rect(labelX, Screen.height * 0.87f, labelWidth, labelHeight), text, guiStyle);

			var hintStyle = Singleton<GuiStyles>.getInstance().getLabelStyle(FontSize.Large, FontStyle.Normal, TextAnchor.MiddleCenter, FontType.Normal);
			
			float width = Screen.height * 0.9f;
			float height2 = hintStyle.CalcHeight(new GUIContent(mHint), width);
			float marginX2 = (Screen.width - width) * 0.5f;
			GUI.Label(new Rect(marginX2, Screen.height * 0.77f, width, height2), mHint, hintStyle);
		}
		// Render the company logo, with a given alpha value (used for fading).
		public void renderLogo(Texture2D logo, float alpha)
		{
			// Same 1080-pixel reference scaling as the title screen, centred on both axes.
			float heightAdjusted = logo.height * Screen.height / 1080.0f;
			float widthAdjusted = logo.width * heightAdjusted / logo.height;
			float leftOffsetAdjusted = (Screen.width - widthAdjusted) * 0.5f;
			float topOffsetAdjusted = (Screen.height - heightAdjusted) * 0.5f;
			GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			GUI.DrawTexture(new Rect(leftOffsetAdjusted, topOffsetAdjusted, widthAdjusted, heightAdjusted), logo);
			GUI.color = Color.white;
		}
		public void renderFade(float alpha)
		{
			// The previous GUI colour is saved and restored, so the black tint does not leak into
			// later draws.
			var color = GUI.color;
			GUI.color = new Color(0.0f, 0.0f, 0.0f, alpha);
			GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), Texture2D.whiteTexture);
			GUI.color = color;
		}
		public void loadHint()
		{
			mHint = StringList.getRandomLoadingHint();
		}
		public void update(float timeStep)
		{
			mTime += timeStep;
			// Wraps mTime into [0, 2) for the label pulse.
			mTime %= 2.0f;
		}
		private Texture2D mBlackTexture;
		private float mTime;
		private string mHint;
	}
}
