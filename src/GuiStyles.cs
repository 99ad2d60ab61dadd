/*
 * Builds and hands out Unity IMGUI styles and textures that scale with screen height against a
 * 1080-pixel reference. The constructor stretches each button texture set to seven widths and the
 * bar backgrounds to three, and creates one GUIStyle per widget kind. The getters pick a stretched
 * texture by rounding the requested aspect, then rewrite the font size on that single shared style
 * before returning it. update must be called whenever the screen height may have changed, since
 * only it rescales the box and tooltip backgrounds, borders and padding.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Every getter returns the same GUIStyle object for its widget kind and overwrites its fields,
	/// so a style kept from an earlier call takes on the font size, font and textures of the latest
	/// call.
	/// </summary>
	public class GuiStyles : Singleton<GuiStyles>
	{
		public GuiStyles()
		{
			ResourceList resourceList = ResourceList.getInstance();

			// The arrays already hold MaxButtonAspect slots from their field initializers, which
			// run before this body; slot i holds the texture stretched to aspect i + 1, so slots 0
			// to 6 cover widths 1 to 7.
			for (int i = 0; i < mButtonTextures.Length; ++i)
			{
				float aspect = i + 1f;

				mButtonTextures[i] = Util.stretchToAspect(resourceList.Ui.Button, aspect);
				mButtonHoverTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonHover, aspect);
				mButtonActiveTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonActive, aspect);
				mBigButtonTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonBig, aspect);
				mBigButtonHoverTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonBigHover, aspect);
				mBigButtonActiveTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonBigActive, aspect);
				// Big text buttons stretch to half the aspect, 0.5 to 3.5, so a big text button
				// asked for aspect 4 gets slot 3, a texture stretched to 2.
				mBigTextButtonTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonBigText, aspect * 0.5f);
				mBigTextButtonHoverTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonBigTextHover, aspect * 0.5f);
				mBigTextButtonActiveTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonBigTextActive, aspect * 0.5f);
				mExtraButtonTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonExtra, aspect);
				mExtraButtonHoverTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonExtraHover, aspect);
				mExtraButtonActiveTextures[i] = Util.stretchToAspect(resourceList.Ui.ButtonExtraActive, aspect);
			}

			// The dictionaries are keyed by the same constants that getBarBackgroundTexture and
			// getVerticalBarBackgroundTexture look up, so changing a key here needs the same
			// change there.
			mBarBackgroundTextures.Add(BarSmallAspect, Util.stretchToAspect(resourceList.TextureBarBackground, BarSmallAspect));
			mBarBackgroundTextures.Add(BarMediumAspect, Util.stretchToAspect(resourceList.TextureBarBackground, BarMediumAspect));
			mBarBackgroundTextures.Add(BarLargeAspect, Util.stretchToAspect(resourceList.TextureBarBackground, BarLargeAspect));

			mVerticalBarBackgroundTextures.Add(BarVerticalAspect, Util.stretchToAspectVertical(resourceList.TextureBarVerticalBackground, BarVerticalAspect));

			// These base styles use unscaled sizes; the getters and update later overwrite font
			// sizes, box background, border and padding with screen-scaled values.
			mLabelStyle = new GUIStyle();
			mLabelStyle.normal.textColor = Color.white;
			mLabelStyle.fontSize = 20;
			mLabelStyle.clipping = TextClipping.Overflow;
			mLabelStyle.wordWrap = true;
			mLabelStyle.font = resourceList.FontMain;

			mIndicatorStyle = new GUIStyle(GUI.skin.label);
			mIndicatorStyle.fontSize = 20;
			mIndicatorStyle.font = resourceList.FontMain;

			mBoxStyle = new GUIStyle(GUI.skin.box);
			mBoxStyle.fontSize = 20;
			mBoxStyle.normal.background = resourceList.Ui.Box;
			mBoxStyle.border = new RectOffset(BoxBorder, BoxBorder, BoxBorder, BoxBorder);
			mBoxStyle.normal.textColor = Color.white;
			mBoxStyle.padding.top = BoxPadding;
			mBoxStyle.font = resourceList.FontMain;

			mTooltipStyle = new GUIStyle();
			mTooltipStyle.fontSize = 20;
			mTooltipStyle.fontStyle = FontStyle.Bold;
			mTooltipStyle.normal.textColor = Color.white;
			mTooltipStyle.normal.background = resourceList.Ui.Tooltip;
			mTooltipStyle.contentOffset = new Vector2(0, 0);
			mTooltipStyle.wordWrap = true;
			mTooltipStyle.font = resourceList.FontMain;

			mButtonStyle = new GUIStyle();
			mButtonStyle.fontSize = 20;
			mButtonStyle.border = new RectOffset(0, 0, 0, 0);
			mButtonStyle.normal.background = resourceList.Ui.Button;
			mButtonStyle.hover.background = resourceList.Ui.ButtonHover;
			mButtonStyle.active.background = resourceList.Ui.ButtonActive;
			mButtonStyle.normal.textColor = Color.white;
			mButtonStyle.hover.textColor = Color.white;
			mButtonStyle.active.textColor = Color.white;
			mButtonStyle.alignment = TextAnchor.MiddleCenter;
			mButtonStyle.font = resourceList.FontMain;

			// The big, big text and extra styles are copied from mButtonStyle after it is fully
			// set, so they inherit its zero border, white text, alignment and font size unless
			// overridden below.
			mBigButtonStyle = new GUIStyle(mButtonStyle);
			mBigButtonStyle.normal.background = resourceList.Ui.ButtonBig;
			mBigButtonStyle.hover.background = resourceList.Ui.ButtonBigHover;
			mBigButtonStyle.active.background = resourceList.Ui.ButtonBigActive;
			mBigButtonStyle.font = resourceList.FontTitles;
			mBigButtonStyle.alignment = TextAnchor.MiddleCenter;

			mBigTextButtonStyle = new GUIStyle(mButtonStyle);
			mBigTextButtonStyle.normal.background = resourceList.Ui.ButtonBig;
			mBigTextButtonStyle.hover.background = resourceList.Ui.ButtonBigHover;
			mBigTextButtonStyle.active.background = resourceList.Ui.ButtonBigActive;
			mBigTextButtonStyle.font = resourceList.FontTitles;
			mBigTextButtonStyle.alignment = TextAnchor.MiddleCenter;

			mExtraButtonStyle = new GUIStyle(mButtonStyle);
			mExtraButtonStyle.normal.background = resourceList.Ui.ButtonExtra;
			mExtraButtonStyle.hover.background = resourceList.Ui.ButtonExtraHover;
			mExtraButtonStyle.active.background = resourceList.Ui.ButtonExtraActive;
			mExtraButtonStyle.fontStyle = FontStyle.Bold;

			// Toggle and text field start from copies of the current skin's styles, so they keep
			// that skin's graphics and only change font and size.
			mToggleStyle = new GUIStyle(GUI.skin.toggle);
			mToggleStyle.fontSize = 20;
			mToggleStyle.font = resourceList.FontMain;

			mTextFieldStyle = new GUIStyle(GUI.skin.textField);
			mTextFieldStyle.fontSize = 20;
			mTextFieldStyle.font = resourceList.FontMain;

			// Setup default textures
			GUI.skin.verticalScrollbarThumb.normal.background = resourceList.Ui.Scrollbar;
			// mScrollbarStyle is copied from verticalScrollbar only after its background is
			// replaced, so the copy carries the new background.
			GUI.skin.verticalScrollbar.normal.background = resourceList.Ui.ScrollbarBackground;

			mScrollbarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
		}

		/// <summary>
		/// Picks one of three pre-stretched widths: below 5 gives the aspect-4 texture, above 17
		/// the aspect-18 texture, and 5 through 17 inclusive the aspect-16 one, so a bar of aspect
		/// 10 gets the 16 texture.
		/// </summary>
		public Texture2D getBarBackgroundTexture(float aspect)
		{
			if (aspect < 5.0f)
			{
				return mBarBackgroundTextures[BarSmallAspect];
			}
			else if (aspect > 17.0f)
			{
				return mBarBackgroundTextures[BarLargeAspect];
			}
			else
			{
				return mBarBackgroundTextures[BarMediumAspect];
			}
		}

		/// <summary>
		/// Only one vertical texture is built, at aspect 7.5, so this returns it for any argument.
		/// </summary>
		public Texture2D getVerticalBarBackgroundTexture(float aspect)
		{
			return mVerticalBarBackgroundTextures[BarVerticalAspect];
		}

		/// <summary>
		/// The integer value of the FontSize is the size at 1080 pixels tall and is scaled by
		/// scaleDimension; any FontType other than Normal selects the titles font.
		/// </summary>
		public GUIStyle getLabelStyle(FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal, TextAnchor alignment = TextAnchor.UpperLeft, FontType fontType = FontType.Normal)
		{
			mLabelStyle.fontSize = scaleDimension((int)size);
			mLabelStyle.font = fontType != FontType.Normal ? ResourceList.getInstance().FontTitles : ResourceList.getInstance().FontMain;
			mLabelStyle.fontStyle = fontStyle;
			mLabelStyle.alignment = alignment;
			return mLabelStyle;
		}

		public GUIStyle getButtonStyle(FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal, float aspect = 1.0f)
		{
			// Rounds aspect - 1 and clamps to 0..6: aspect 2.4 gives 1.4, rounded to slot 1, the
			// texture stretched to 2; aspect 0.3 gives slot 0 and aspect 10 gives slot 6.
			// Mathf.RoundToInt sends halves to the even number, so 2.5 becomes slot 2.
			int aspectIndex = Mathf.Clamp(Mathf.RoundToInt(aspect - 1f), 0, mButtonTextures.Length - 1);
			mButtonStyle.fontSize = scaleDimension((int)size);
			mButtonStyle.fontStyle = fontStyle;
			mButtonStyle.normal.background = mButtonTextures[aspectIndex];
			mButtonStyle.hover.background = mButtonHoverTextures[aspectIndex];
			mButtonStyle.active.background = mButtonActiveTextures[aspectIndex];
			return mButtonStyle;
		}

		public Texture2D getButtonActiveTexture(float aspect)
		{
			int aspectIndex = Mathf.Clamp(Mathf.RoundToInt(aspect - 1f), 0, mButtonTextures.Length - 1);
			return mButtonActiveTextures[aspectIndex];
		}

		public GUIStyle getBigButtonStyle(FontSize size = FontSize.Normal, float aspect = 1.0f)
		{
			int aspectIndex = Mathf.Clamp(Mathf.RoundToInt(aspect - 1f), 0, mButtonTextures.Length - 1);
			// Same scaling as scaleDimension but divides as float before truncating: for 20 at 720
			// pixels tall, 14400 / 1080f is 13.33, cast to 13.
			mBigButtonStyle.fontSize = (int)((int)size * Screen.height / (float)ReferenceHeight);
			mBigButtonStyle.normal.background = mBigButtonTextures[aspectIndex];
			mBigButtonStyle.hover.background = mBigButtonHoverTextures[aspectIndex];
			mBigButtonStyle.active.background = mBigButtonActiveTextures[aspectIndex];
			return mBigButtonStyle;
		}

		public GUIStyle getBigTextButtonStyle(FontSize size = FontSize.Normal, float aspect = 1.0f)
		{
			// Clamped against mButtonTextures.Length, which equals the big text arrays' length
			// since every button array is MaxButtonAspect long.
			int aspectIndex = Mathf.Clamp(Mathf.RoundToInt(aspect - 1f), 0, mButtonTextures.Length - 1);
			mBigTextButtonStyle.fontSize = (int)((int)size * Screen.height / (float)ReferenceHeight);
			mBigTextButtonStyle.normal.background = mBigTextButtonTextures[aspectIndex];
			mBigTextButtonStyle.hover.background = mBigTextButtonHoverTextures[aspectIndex];
			mBigTextButtonStyle.active.background = mBigTextButtonActiveTextures[aspectIndex];
			return mBigTextButtonStyle;
		}

		public GUIStyle getExtraButtonStyle(FontSize size = FontSize.Normal, float aspect = 1.0f)
		{
			int aspectIndex = Mathf.Clamp(Mathf.RoundToInt(aspect - 1f), 0, mExtraButtonTextures.Length - 1);
			mExtraButtonStyle.fontSize = scaleDimension((int)size);
			mExtraButtonStyle.normal.background = mExtraButtonTextures[aspectIndex];
			mExtraButtonStyle.hover.background = mExtraButtonHoverTextures[aspectIndex];
			mExtraButtonStyle.active.background = mExtraButtonActiveTextures[aspectIndex];
			return mExtraButtonStyle;
		}

		public GUIStyle getBoxStyle(FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal, FontType fontType = FontType.Normal)
		{
			mBoxStyle.fontSize = scaleDimension((int)size);
			mBoxStyle.fontStyle = fontStyle;
			mBoxStyle.font = fontType != FontType.Normal ? ResourceList.getInstance().FontTitles : ResourceList.getInstance().FontMain;
			return mBoxStyle;
		}

		public GUIStyle getTooltipStyle()
		{
			// The tooltip size is fixed at 20 before scaling, so at 1440 pixels tall it becomes
			// 26.
			mTooltipStyle.fontSize = (int)(20 * Screen.height / (float)ReferenceHeight);
			return mTooltipStyle;
		}

		public GUIStyle getToggleStyle(FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal)
		{
			mToggleStyle.fontSize = (int)((int)size * Screen.height / (float)ReferenceHeight);
			mToggleStyle.fontStyle = fontStyle;
			return mToggleStyle;
		}

		public GUIStyle getTextFieldStyle(FontSize size = FontSize.Normal, FontStyle fontStyle = FontStyle.Normal)
		{
			mTextFieldStyle.fontSize = (int)((int)size * Screen.height / (float)ReferenceHeight);
			mTextFieldStyle.fontStyle = fontStyle;
			return mTextFieldStyle;
		}

		public GUIStyle getScrollbarStyle()
		{
			return mScrollbarStyle;
		}

		/// <summary>
		/// Integer arithmetic truncates: IconSize 64 at 720 pixels tall gives 46080 / 1080 = 42.
		/// </summary>
		public static int getIconSize()
		{
			return IconSize * Screen.height / ReferenceHeight;
		}

		public static int getIconSizeMedium()
		{
			return IconSizeMedium * Screen.height / ReferenceHeight;
		}

		public static int getIconSizeSmall()
		{
			return IconSizeSmall * Screen.height / ReferenceHeight;
		}

		public static int getIconMargin()
		{
			return IconMargin * Screen.height / ReferenceHeight;
		}

		public void update()
		{
			// Check if the screen height has changed (e.g. after changing graphics settings) and rescale user interface components.
			if (mLastHeight != Screen.height)
			{
				// mLastHeight starts at 0, so the first call with a non-zero height rescales.
				mLastHeight = Screen.height;

				ResourceList resourceList = ResourceList.getInstance();

				// Box
				var box = resourceList.Ui.Box;
				// The rescaled box texture is square, using the source height for both sides. The
				// source is resourceList.Ui.Box rather than the current background, so repeated
				// height changes never scale an already scaled texture.
				int scaledBox = scaleDimension(box.height);
				int scaledBorder = scaleDimension(BoxBorder);

				mBoxStyle.normal.background = Util.createRescaled(resourceList.Ui.Box, scaledBox, scaledBox);
				mBoxStyle.border = new RectOffset(scaledBorder, scaledBorder, scaledBorder, scaledBorder);
				mBoxStyle.padding.top = scaleDimension(BoxPadding);

				// Tooltip
				var tooltip = resourceList.Ui.Tooltip;
				// The tooltip's border and padding are set only here, so before the first update
				// the tooltip style keeps GUIStyle's default border and padding.
				int scaledTooltip = scaleDimension(tooltip.height);
				int tooltipBorder = scaleDimension(TooltipBorder);
				int tooltipPadding = scaleDimension(TooltipPadding);

				mTooltipStyle.normal.background = Util.createRescaled(resourceList.Ui.Tooltip, scaledTooltip, scaledTooltip);
				mTooltipStyle.border = new RectOffset(tooltipBorder, tooltipBorder, tooltipBorder, tooltipBorder);
				mTooltipStyle.padding = new RectOffset(tooltipPadding, tooltipPadding, tooltipPadding, tooltipPadding);
			}
		}

		/// <summary>
		/// Scales a size given at 1080 pixels tall to the current height with integer division,
		/// which truncates: 20 becomes 13 at 720 and 26 at 1440.
		/// </summary>
		public int scaleDimension(int dimension)
		{
			return dimension * Screen.height / ReferenceHeight;
		}

		/// <summary>
		/// Static readonly fields initialize in textual order, so UiColorSelection and the hex
		/// strings must stay below the colors they read.
		/// </summary>
		public static readonly Color32 UiColorMain = new Color32(68, 255, 115, 255);
		/// <summary>
		/// Same RGB as UiColorMain with alpha 210 of 255, so selections are slightly translucent.
		/// </summary>
		public static readonly Color32 UiColorSelection = new Color32(UiColorMain.r, UiColorMain.g, UiColorMain.b, 210);
		public static readonly Color32 UiColorLow = new Color32(242, 201, 12, 255);
		public static readonly Color32 UiColorVeryLow = new Color32(229, 111, 25, 255);
		public static readonly Color32 UiColorExtremelyLow = new Color32(216, 49, 56, 255);
		public static readonly string UiColorMainHex = Util.colorToHex(UiColorMain);
		public static readonly string UiColorLowHex = Util.colorToHex(UiColorLow);
		public static readonly string UiColorVeryLowHex = Util.colorToHex(UiColorVeryLow);

		public const float MarginRatio = 0.25f;

		public const int IconSize = 64;
		public const int IconSizeMedium = 48;
		public const int IconSizeSmall = 32;
		public const int IconMargin = 16;

		public const float BarSmallAspect = 4f;
		public const float BarMediumAspect = 16f;
		public const float BarLargeAspect = 18f;
		public const float BarVerticalAspect = 7.5f;

		/// <summary>
		/// Height seen by the last update call; 0 until then.
		/// </summary>
		private int mLastHeight;

		private const int TooltipBorder = 16;
		private const int TooltipPadding = 12;
		private const int BoxBorder = 16;
		private const int BoxPadding = 16;

		/// <summary>
		/// Every scaled size is size * Screen.height / ReferenceHeight, so at exactly 1080 pixels
		/// tall sizes are used as written.
		/// </summary>
		private const int ReferenceHeight = 1080;

		/// <summary>
		/// Length of every button texture array, giving button aspects 1 through 7.
		/// </summary>
		private const int MaxButtonAspect = 7;

		private GUIStyle mIndicatorStyle;
		private GUIStyle mLabelStyle;
		private GUIStyle mBoxStyle;
		private GUIStyle mTooltipStyle;
		private GUIStyle mButtonStyle;
		private GUIStyle mBigButtonStyle;
		private GUIStyle mBigTextButtonStyle;
		private GUIStyle mExtraButtonStyle;
		private GUIStyle mToggleStyle;
		private GUIStyle mTextFieldStyle;
		private GUIStyle mScrollbarStyle;

		/// <summary>
		/// Keyed by the float aspect constants; lookups use the same constants, so they find the
		/// exact float keys.
		/// </summary>
		private Dictionary<float, Texture2D> mBarBackgroundTextures = new Dictionary<float, Texture2D>();
		private Dictionary<float, Texture2D> mVerticalBarBackgroundTextures = new Dictionary<float, Texture2D>();

		private Texture2D[] mButtonTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mButtonHoverTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mButtonActiveTextures = new Texture2D[MaxButtonAspect];

		private Texture2D[] mBigButtonTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mBigButtonHoverTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mBigButtonActiveTextures = new Texture2D[MaxButtonAspect];

		private Texture2D[] mBigTextButtonTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mBigTextButtonHoverTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mBigTextButtonActiveTextures = new Texture2D[MaxButtonAspect];

		private Texture2D[] mExtraButtonTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mExtraButtonHoverTextures = new Texture2D[MaxButtonAspect];
		private Texture2D[] mExtraButtonActiveTextures = new Texture2D[MaxButtonAspect];
	}
}
