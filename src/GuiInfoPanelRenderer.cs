/*
 * Draws the information panel for a selected object with Unity's immediate-mode GUI, so it runs on
 * every GUI pass and detects button presses while drawing. render draws the header first. It then
 * stacks sections downward by advancing a running y coordinate: production diagram, resource
 * slots, indicators, pending resources, production choice, description items and description text.
 * The private helpers draw those sections. The help, close-camera and related-panel buttons report
 * presses through the callbacks passed in, and onPanelCallback turns a panel kind into a new
 * window object. render returns false on every path.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Planetbase
{
	public class GuiInfoPanelRenderer
	{
		public const float ResourceRows = 15f;
		private GuiRenderer mGuiRenderer;
		public GuiInfoPanelRenderer (GuiRenderer guiRenderer)
		{
			this.mGuiRenderer = guiRenderer;
		}
		public bool render (GuiInfoPanel panel, GuiDefinitions.Callback helpCallback, GuiDefinitions.Callback closeCameraCallback, GuiDefinitions.Callback panelCallback, float baseline)
		{
			float iconSize = GuiStyles.getIconSize ();
			float iconMargin = GuiStyles.getIconMargin ();
			// The label styles are copied with new GUIStyle, so shrinking the title font below
			// changes only this copy.
			GUIStyle titleStyle = new GUIStyle (this.mGuiRenderer.getLabelStyle (FontSize.Large, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal));
			GUIStyle textStyle = new GUIStyle (this.mGuiRenderer.getLabelStyle (FontSize.Normal, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal));
			Rect rect = panel.getRect (baseline);
			ModuleType.Panel relatedPanel = panel.getRelatedPanel ();
			this.mGuiRenderer.renderBigBox (rect, false, false);
			float x = rect.x + iconMargin;
			float titleX = rect.x + iconMargin * 2f + iconSize;
			// The title starts right of the panel icon. Its width shrinks by another half icon for
			// the camera button and for the related-panel button when those are drawn, matching
			// the buttons added leftward below.
			float titleWidth = rect.width - iconSize * 2.5f;
			if (panel.getSelectable ().isCloseCameraAvailable ()) {
				titleWidth -= iconSize * 0.5f;
			}
			if (relatedPanel != ModuleType.Panel.Invalid) {
				titleWidth -= iconSize * 0.5f;
			}
			GUIContent content = new GUIContent (panel.getTitle ());
			// A title too wide for its space is drawn once at nine tenths of the font size, in
			// integer arithmetic (20 becomes 18), and may still be wider than the space.
			if (titleStyle.CalcSize (content).x > titleWidth) {
				titleStyle.fontSize = titleStyle.fontSize * 9 / 10;
			}
			GUI.Label (new Rect (titleX, rect.y + iconMargin, titleWidth, iconSize), panel.getTitle (), titleStyle);
			GUI.Label (new Rect (titleX, rect.y + iconSize * 0.5f + iconMargin, titleWidth, iconSize), panel.getSubtitle (), textStyle);
			// The big icon frame is drawn first, then the panel icon on top of it in the same
			// rectangle.
			GUI.DrawTexture (new Rect (rect.x + iconMargin, rect.y + iconMargin, iconSize, iconSize), ResourceList.getInstance ().Ui.IconBig);
			GUI.DrawTexture (new Rect (rect.x + iconMargin, rect.y + iconMargin, iconSize, iconSize), panel.getIcon ());
			// y marks where the next section starts. Each section below that draws something
			// advances it, so the order of the code sets the vertical order.
			float y = rect.y + iconSize + iconMargin * 2f;
			float diagramSize = iconSize * 0.5f;
			float lineHeight = iconSize * 0.5f + iconMargin * 0.5f;
			// Header buttons go right to left. Help sits at the right edge, and the camera and
			// related-panel buttons each shift left by one button plus a fifth of the margin. The
			// camera button still moves one step left when no help button is drawn.
			float buttonX = rect.x + rect.width - iconSize * 0.5f - iconMargin * 1f;
			float buttonSize = iconSize * 0.5f;
			HelpItem helpItem = panel.getHelpItem ();
			if (helpItem != null) {
				Texture2D iconHelp = ResourceList.StaticIcons.Help;
				BasicSoundDefinition buttonClickInfo = SoundList.getInstance ().ButtonClickInfo;
				if (this.mGuiRenderer.renderButton (new Rect (buttonX, rect.y + iconMargin, buttonSize, buttonSize), iconHelp, buttonClickInfo)) {
					helpCallback (helpItem.getId ());
				}
			}
			if (panel.getSelectable ().isCloseCameraAvailable ()) {
				buttonX -= buttonSize + iconMargin * 0.2f;
				Texture2D iconCamera = ResourceList.StaticIcons.Camera;
				if (this.mGuiRenderer.renderButton (new Rect (buttonX, rect.y + iconMargin, buttonSize, buttonSize), iconCamera, null)) {
					closeCameraCallback (panel.getSelectable ());
				}
			}
			if (relatedPanel != ModuleType.Panel.Invalid) {
				buttonX -= buttonSize + iconMargin * 0.2f;
				if (this.mGuiRenderer.renderButton (new Rect (buttonX, rect.y + iconMargin, buttonSize, buttonSize), this.getPanelContent (relatedPanel), SoundList.getInstance ().ButtonClickInfo)) {
					this.onPanelCallback (panelCallback, relatedPanel);
				}
			}
			bool hasProductionDiagram = panel.needsProductionDiagram ();
			if (hasProductionDiagram) {
				this.renderProductionDiagram (x, y, diagramSize, panel);
				y += lineHeight;
			}
			ResourceContainer resourceContainer = panel.getResourceContainer ();
			if (resourceContainer != null) {
				// With a production diagram and at most six slots, the slots are right-aligned on
				// the diagram's own row (y - lineHeight, since y already moved past it) and y is
				// not advanced. For example, capacity 4, iconSize 64 and margin 8 give slotsX =
				// rect.x + rect.width - 128 - 12. Otherwise the slots take a new row.
				if (hasProductionDiagram && resourceContainer.getCapacity () <= 6) {
					float slotsX = rect.x + rect.width - resourceContainer.getCapacity () * iconSize * 0.5f - iconMargin * 1.5f;
					this.renderSlots (resourceContainer.getResources (), slotsX, y - lineHeight, resourceContainer.getCapacity (), StringList.get ("contains"));
				} else {
					this.renderSlots (resourceContainer.getResources (), x, y, resourceContainer.getCapacity (), StringList.get ("contains"));
					y += lineHeight;
				}
			}
			ICollection<Indicator> indicators = panel.getIndicators ();
			float indicatorX = rect.x + iconMargin;
			// Horizontal indicators stack downward, one per line. Vertical ones sit side by side
			// on one row, so their height is stored rather than summed and is added to y once
			// after the loop.
			float verticalIndicatorsHeight = 0f;
			if (indicators != null) {
				float indicatorHeight = iconSize * 0.5f;
				foreach (Indicator current in indicators) {
					if (current != null && current.isValidValue ()) {
						if (current.getOrientation () == IndicatorOrientation.Horizontal) {
							Rect position = new Rect (indicatorX, y, rect.width - iconMargin * 2.5f, indicatorHeight);
							this.mGuiRenderer.renderIndicator (position, current, textStyle);
							y += indicatorHeight + iconMargin * 0.5f;
						} else {
							// The width found by dividing by the indicator count is replaced at
							// once by a fixed width of 0.7 icon.
							Rect verticalPosition = new Rect (indicatorX, y, rect.width / indicators.Count, rect.height * 0.5f);
							verticalPosition.width = iconSize * 0.7f;
							this.mGuiRenderer.renderIndicatorVertical (verticalPosition, current, textStyle);
							indicatorX += verticalPosition.width + iconMargin;
							verticalIndicatorsHeight = verticalPosition.height + iconMargin * 0.5f;
						}
					}
				}
			}
			y += verticalIndicatorsHeight;
			float itemWidth;
			ResourceAmounts resourceAmounts = panel.getPendingResources ();
			// When the panel has no pending resources, its pending products are wrapped in a
			// ResourceAmounts and shown in their place.
			if (resourceAmounts == null && panel.getPendingProducts () != null) {
				resourceAmounts = new ResourceAmounts (panel.getPendingProducts ());
			}
			if (resourceAmounts != null && resourceAmounts.getCount () > 0) {
				y += iconMargin;
				this.mGuiRenderer.renderResourceAmounts (resourceAmounts, x, y, 4);
				y += lineHeight * 2.5f;
			}
			// Product choice buttons appear only when there are no pending resources and more than
			// one production item to pick from.
			if (panel.isAlternativeProduction () && panel.getPendingResources () == null) {
				List<ProductionItem> production = panel.getProduction ();
				if (production != null && production.Count > 1) {
					y += iconMargin * 0.5f;
					this.renderProductionSelection (x, y, production, panel.getComponent ());
					y += iconSize + iconMargin;
				}
			}
			float itemX = 0f;
			float itemsHeight = 0f;
			IEnumerable<DescriptionItem> descriptionItems = panel.getDescriptionItems ();
			if (descriptionItems != null) {
				// Description items are laid out left to right, each advancing by its returned
				// width plus a margin. One row of half-icon height is reserved if any item exists.
				foreach (DescriptionItem descriptionItem in descriptionItems) {
					itemWidth = this.mGuiRenderer.renderDescriptionItem (rect.x + iconMargin + itemX, y, descriptionItem);
					itemX += itemWidth + iconMargin;
					itemsHeight = iconSize * 0.5f;
				}
			}
			y += itemsHeight;
			y += iconMargin * 0.5f;
			// With the debug option for extra description info, the description text moves 450
			// units up.
			if (Singleton<DebugManager>.getInstance ().showExtraDescriptionInfo ()) {
				y -= 450f;
			}
			GUI.Label (new Rect (x, y, rect.width - iconSize * 0.5f, rect.height * 0.7f), panel.getDescription (), textStyle);
			return false;
		}
		/// <summary>
		/// Draws one row: consumed resources, a transform arrow, an optional operator icon with a
		/// second arrow, then what is produced. x moves right by one size step for each drawn item.
		/// </summary>
		private void renderProductionDiagram (float x, float y, float size, GuiInfoPanel panel)
		{
			List<ResourceType> resourceConsumption = panel.getResourceConsumption ();
			List<ProductionItem> production = panel.getProduction ();
			Specialization operatorSpecialization = panel.getOperatorSpecialization ();
			float width = size;
			float height = size;
			if (resourceConsumption != null) {
				this.mGuiRenderer.renderResourceConsumption (resourceConsumption, x, y, StringList.get ("consumes"), panel.isAlternativeConsumption ());
				x += resourceConsumption.Count * width;
				// Alternative consumption adds half a step between items. With 3 resources, x
				// advances 3 + 2 × 0.5 = 4 steps.
				if (panel.isAlternativeConsumption ()) {
					x += (resourceConsumption.Count - 1f) * width * 0.5f;
				}
			}
			if (resourceConsumption != null || production != null) {
				// The first arrow is drawn when something is consumed or no operator is needed.
				// With production only and an operator, the row begins with the operator icon and
				// its arrow.
				if (resourceConsumption != null || operatorSpecialization == null) {
					GUI.DrawTexture (new Rect (x, y, width, height), ResourceList.getInstance ().TextureTransform);
					x += width;
				}
				if (operatorSpecialization != null) {
					string text = StringList.get ("tooltip_operator") + " " + operatorSpecialization.getName (Human.Gender.Unknown);
					this.mGuiRenderer.renderIcon (x, y, GuiStyles.getIconSizeSmall (), operatorSpecialization.getIcon (), text, null);
					x += width;
					GUI.DrawTexture (new Rect (x, y, width, height), ResourceList.getInstance ().TextureTransform);
					x += width;
				}
			}
			// Alternative production shows only the item currently chosen on the component, looked
			// up by getProducedItemIndex. This needs a production list and a component index
			// within it.
			if (panel.isAlternativeProduction ()) {
				ProductionItem productionItem = production [panel.getComponent ().getProducedItemIndex ()];
				this.mGuiRenderer.renderIcon (x, y, GuiStyles.getIconSizeSmall (), productionItem.getIcon (), productionItem.getName (), null);
				return;
			}
			this.mGuiRenderer.renderItemProduction (production, x, y, StringList.get ("produces"));
		}
		/// <summary>
		/// Draws totalSlots slot frames. The first ones hold the given resources, and the rest have
		/// no image and empty tooltip text.
		/// </summary>
		private void renderSlots (List<Resource> resources, float x, float y, int totalSlots, string hint)
		{
			// More than ten slots shrink each slot to four fifths of the small icon size, using
			// integer arithmetic.
			int slotSize = (totalSlots > 10) ? (GuiStyles.getIconSizeSmall () * 4 / 5) : GuiStyles.getIconSizeSmall ();
			int resourceCount = (resources == null) ? 0 : resources.Count;
			int column = 0;
			int row = 0;
			for (int i = 0; i < totalSlots; i++) {
				Resource resource = (i < resourceCount) ? resources [i] : null;
				Texture2D image = (i < resourceCount) ? resources [i].getIcon () : null;
				string text = (i < resourceCount) ? resources [i].getName () : string.Empty;
				if (resource != null && resource.getSubtype () != ResourceSubtype.None) {
					text = text + " (" + resources [i].getSubtitle () + ")";
				}
				// Only filled slots get the hint prefix, since empty slots have empty text.
				if (hint != null && text.Length > 0) {
					text = hint + ": " + text;
				}
				this.mGuiRenderer.renderIcon (x + column * slotSize, y + row * slotSize, slotSize, image, text, ResourceList.getInstance ().TextureSlot);
				column++;
				// The row wraps after every 15 slots: i % ResourceRows is 14 at the last of slots
				// 0 to 14. Drawing stops once ten rows are full, so at most 150 slots are drawn.
				if (i % ResourceRows == 14f) {
					column = 0;
					row++;
					if (row >= 10) {
						break;
					}
				}
			}
		}
		/// <summary>
		/// Draws one big button for each production item and highlights the component's current
		/// choice. An item is disabled when it has a bot type whose specialization TechManager has
		/// not enabled.
		/// </summary>
		private void renderProductionSelection (float x, float y, List<ProductionItem> production, ConstructionComponent component)
		{
			int index = 0;
			float iconSize = GuiStyles.getIconSize ();
			using (List<ProductionItem>.Enumerator enumerator = production.GetEnumerator ()) {
				while (enumerator.MoveNext()) {
					ProductionItem productionItem = enumerator.Current;
					bool enabled = true;
					if (productionItem.getBotType () != null) {
						enabled = Singleton<TechManager>.getInstance ().isBotSpecializationEnabled (productionItem.getBotType ());
					}
					GUI.enabled = enabled;
					string text = productionItem.getName ();
					if (!enabled) {
						text = text + " (" + StringList.get ("tech_required") + ")";
					}
					if (this.mGuiRenderer.renderBigButton (new Rect (x, y, iconSize, iconSize), this.mGuiRenderer.getContent (null, productionItem.getIcon (), text), FontSize.Huge, null)) {
						// A click stores the item's index on the component and consumes the event
						// so no other control handles it. The loop stops there, so later items are
						// not drawn this pass.
						component.setProducedItemIndex (index);
						UnityEngine.Event.current.Use ();
						break;
					}
					if (component.getProducedItemIndex () == index) {
						GUI.DrawTexture (new Rect (x, y, iconSize, iconSize), ResourceList.getInstance ().Ui.ButtonBigHighlight);
					}
					x += iconSize * 1.5f;
					index++;
					// GUI.enabled is global Unity state, so it is reset after each item to keep
					// the disabled look off later controls.
					GUI.enabled = true;
				}
			}
		}
		/// <summary>
		/// Opens the window that matches the related panel kind by handing a new instance to the
		/// callback. Other kinds do nothing.
		/// </summary>
		private void onPanelCallback (GuiDefinitions.Callback panelCallback, ModuleType.Panel panel)
		{
			switch (panel) {
			case ModuleType.Panel.LandingPermissions:
				panelCallback (new GuiLandingPermissions ());
				break;
			case ModuleType.Panel.SecurityControls:
				panelCallback (new GuiSecurityWindow ());
				break;
			case ModuleType.Panel.ManufacturingLimits:
				panelCallback (new GuiManufactureLimitsWindow ());
				break;
			}
		}
		/// <summary>
		/// Builds the related-panel button: an icon only, with a tooltip naming the action and its
		/// shortcut key. Unknown kinds give null.
		/// </summary>
		private GUIContent getPanelContent (ModuleType.Panel panel)
		{
			switch (panel) {
			case ModuleType.Panel.LandingPermissions:
				return this.newContent (ResourceList.StaticIcons.LandingPermissions, StringList.get ("landing_permissions"), KeyCode.F5);
			case ModuleType.Panel.SecurityControls:
				return this.newContent (ResourceList.StaticIcons.Security, StringList.get ("security_controls"), KeyCode.F6);
			case ModuleType.Panel.ManufacturingLimits:
				return this.newContent (TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeFactory> ().getIcon (), StringList.get ("manufacture_limits"), KeyCode.F7);
			default:
				return null;
			}
		}
		private GUIContent newContent (Texture2D icon, string text, KeyCode shortcut)
		{
			return new GUIContent (null, icon, text + " (" + Util.buildHighlighted (Util.keycodeToString (shortcut)) + ")");
		}
	}
}
