/*
 * Draws a menu of big icon buttons in a grid inside a box, using Unity's immediate-mode GUI.
 * render resets the layout fields, then addMenu fixes the column count and draws the box.
 * addMenuItem places each button at the current position and advances it, wrapping to a new row
 * after the column count. Clicks are detected while drawing: the first clicked item consumes the
 * event and runs its callback, and the remaining items are not drawn that pass. Highlights are
 * collected during layout and drawn last, so they lie over the buttons.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Planetbase
{
	public class GuiMenuRenderer
	{
		private float mIconSize;
		private float mIconMargin;
		private float mCurrentMenuX;
		private float mCurrentMenuY;
		private int mCurrentColumn;
		private int mMenuColumns;
		private int mMenuRows;
		private float mMenuX;
		private float mMenuY;
		private GuiRenderer mGuiRenderer;
		private List<Vector2> mHighlightedPositions = new List<Vector2> ();
		public void render (GuiRenderer guiRenderer, GuiMenu guiMenu)
		{
			this.mHighlightedPositions.Clear ();
			this.mGuiRenderer = guiRenderer;
			this.mIconSize = GuiStyles.getIconSize ();
			this.mIconMargin = GuiStyles.getIconMargin () * 0.5f;
			this.mMenuX = this.mIconMargin;
			this.mMenuY = this.mIconMargin;
			this.mCurrentMenuX = this.mMenuX;
			this.mCurrentMenuY = this.mMenuY;
			this.addMenu (guiRenderer, guiMenu, guiMenu.getItems ().Count, guiMenu.getColumns (), guiMenu.hasCancelItem ());
			// Together with addMenu's margin, this puts the first button at mMenuX plus one and a
			// half margins, the same x that addMenuItem uses when it wraps to a new row.
			this.mCurrentMenuX += this.mIconMargin * 0.5f;
			this.mCurrentMenuY += this.mIconMargin * 0.5f;
			int count = guiMenu.getItems ().Count;
			for (int i = 0; i < count; i++) {
				GuiMenuItem item = guiMenu.getItem (i);
				if (this.addMenuItem (item)) {
					UnityEngine.Event.current.Use ();
					item.invokeCallback ();
					break;
				}
			}
			this.renderHighlights ();
		}
		private void addMenu (GuiRenderer guiRenderer, GuiMenu guiMenu, int itemCount, int columns, bool cancelItem)
		{
			// Layout treats fewer than two items as two. For example, 5 items with 3 columns give
			// 3 columns, and 1 item with 4 columns gives 2.
			if (itemCount < 2) {
				itemCount = 2;
			}
			this.mCurrentMenuX = this.mMenuX + this.mIconMargin;
			this.mMenuColumns = Mathf.Min (itemCount, columns);
			this.mMenuRows = (itemCount - 1) / columns;
			if (cancelItem) {
				this.mMenuRows++;
			}
			this.mCurrentColumn = 0;
			guiRenderer.renderBigBox (guiMenu.getRect (), false, false);
		}
		private bool addMenuItem (GuiMenuItem item)
		{
			GUIContent content = this.mGuiRenderer.getContent (null, item.getIcon (), item.getTooltip ());
			bool requirementsMet = item.areRequirementsMet ();
			// An item that is disabled or has unmet requirements is drawn with GUI.enabled off.
			// For unmet requirements the tooltip names the required module: it replaces the text
			// for items with a module type and is appended otherwise.
			if (!item.isEnabled () || !requirementsMet) {
				GUI.enabled = false;
				if (!requirementsMet) {
					ModuleType moduleType = item.getModuleType ();
					if (moduleType != null) {
						content.tooltip = StringList.get ("tooltip_structure_requires",
							moduleType.getName (),
							item.getRequiredModuleType ().getName ()
						);
					} else {
						content.tooltip = content.tooltip + " (" + StringList.get ("tooltip_requires", item.getRequiredModuleType ().getName ()) + ")";
					}
				}
			}
			SoundDefinition buttonClickSound = null;
			// The sound is chosen by checking the flags in the order Info, MenuSwitch, Silent. The
			// first flag that is set wins, and with none set the sound stays null.
			if (item.hasFlag (GuiMenuItem.FlagInfo)) {
				buttonClickSound = SoundList.getInstance ().ButtonClickInfo;
			} else {
				if (item.hasFlag (GuiMenuItem.FlagMenuSwitch)) {
					buttonClickSound = SoundListMenu.getInstance ().ButtonClickMenuSwitch;
				} else {
					if (item.hasFlag (GuiMenuItem.FlagSilent)) {
						buttonClickSound = SoundDefinition.NoSound;
					}
				}
			}
			Rect position = new Rect (this.mCurrentMenuX, this.mCurrentMenuY + this.mIconMargin, this.mIconSize, this.mIconSize);
			bool result = this.mGuiRenderer.renderBigButton (position, content, FontSize.Huge, buttonClickSound);
			this.mCurrentColumn++;
			if (this.mCurrentColumn >= this.mMenuColumns) {
				this.mCurrentColumn = 0;
				this.mCurrentMenuX = this.mMenuX + this.mIconMargin + this.mIconMargin * 0.5f;
				this.mCurrentMenuY += this.mIconSize + this.mIconMargin;
			} else {
				this.mCurrentMenuX += this.mIconSize + this.mIconMargin;
			}
			if (item.isHighlighted ()) {
				// The highlight starts a quarter of a button up and left of the button, and
				// renderHighlights draws it at twice the icon size.
				this.mHighlightedPositions.Add (new Vector2 (position.x - position.width * 0.25f, position.y - position.height * 0.25f));
			}
			// GUI.enabled is global, so it is restored before the next item.
			GUI.enabled = true;
			return result;
		}
		private void renderHighlights ()
		{
			int count = this.mHighlightedPositions.Count;
			for (int i = 0; i < count; i++) {
				Vector2 highlightPosition = this.mHighlightedPositions [i];
				GUI.DrawTexture (new Rect (highlightPosition.x, highlightPosition.y, this.mIconSize * 2f, this.mIconSize * 2f), ResourceList.getInstance ().TextureHighlight);
			}
		}
	}
}
