/*
 * Holds the UI textures as public fields. The class is marked Serializable so Unity can store and
 * assign them as one serialized object, and load then replaces sixteen of them with the result of
 * Util.applyColor.
 */
using System;
using UnityEngine;
namespace Planetbase
{
	[Serializable]
	public class UiIcons
	{
		public Texture2D Box;
		public Texture2D Scrollbar;
		public Texture2D ScrollbarBackground;
		public Texture2D Tooltip;
		public Texture2D BigBox;
		public Texture2D BigBoxInverted;
		public Texture2D Icon;
		public Texture2D IconBig;
		public Texture2D Button;
		public Texture2D ButtonHover;
		public Texture2D ButtonActive;
		public Texture2D ButtonHighlight;
		public Texture2D ButtonExtra;
		public Texture2D ButtonExtraHover;
		public Texture2D ButtonExtraActive;
		public Texture2D ButtonBig;
		public Texture2D ButtonBigHover;
		public Texture2D ButtonBigActive;
		public Texture2D ButtonBigHighlight;
		public Texture2D ButtonBigText;
		public Texture2D ButtonBigTextHover;
		public Texture2D ButtonBigTextActive;
		public Texture2D ButtonSwitch;
		public Texture2D ButtonSwitchHover;
		public Texture2D ButtonSwitchActive;
		/// <summary>
		/// Icon, IconBig, ButtonActive, ButtonHighlight, ButtonExtraActive, ButtonBigActive,
		/// ButtonBigHighlight, ButtonBigTextActive and ButtonSwitchActive are not passed through
		/// applyColor and keep their assigned images. Each call reassigns the other fields from
		/// their current values.
		/// </summary>
		public void load ()
		{
			this.BigBox = Util.applyColor (this.BigBox);
			this.BigBoxInverted = Util.applyColor (this.BigBoxInverted);
			this.Box = Util.applyColor (this.Box);
			this.Scrollbar = Util.applyColor (this.Scrollbar);
			this.ScrollbarBackground = Util.applyColor (this.ScrollbarBackground);
			this.Tooltip = Util.applyColor (this.Tooltip);
			this.Button = Util.applyColor (this.Button);
			this.ButtonHover = Util.applyColor (this.ButtonHover);
			this.ButtonExtra = Util.applyColor (this.ButtonExtra);
			this.ButtonExtraHover = Util.applyColor (this.ButtonExtraHover);
			this.ButtonBig = Util.applyColor (this.ButtonBig);
			this.ButtonBigHover = Util.applyColor (this.ButtonBigHover);
			this.ButtonBigText = Util.applyColor (this.ButtonBigText);
			this.ButtonBigTextHover = Util.applyColor (this.ButtonBigTextHover);
			this.ButtonSwitch = Util.applyColor (this.ButtonSwitch);
			this.ButtonSwitchHover = Util.applyColor (this.ButtonSwitchHover);
		}
	}
}
