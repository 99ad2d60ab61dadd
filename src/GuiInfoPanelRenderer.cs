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
			GUIStyle guiStyle = new GUIStyle (this.mGuiRenderer.getLabelStyle (FontSize.Large, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal));
			GUIStyle guiStyle2 = new GUIStyle (this.mGuiRenderer.getLabelStyle (FontSize.Normal, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal));
			Rect rect = panel.getRect (baseline);
			ModuleType.Panel relatedPanel = panel.getRelatedPanel ();
			this.mGuiRenderer.renderBigBox (rect, false, false);
			float x = rect.x + iconMargin;
			float x2 = rect.x + iconMargin * 2f + iconSize;
			float num = rect.width - iconSize * 2.5f;
			if (panel.getSelectable ().isCloseCameraAvailable ()) {
				num -= iconSize * 0.5f;
			}
			if (relatedPanel != ModuleType.Panel.Invalid) {
				num -= iconSize * 0.5f;
			}
			GUIContent content = new GUIContent (panel.getTitle ());
			if (guiStyle.CalcSize (content).x > num) {
				guiStyle.fontSize = guiStyle.fontSize * 9 / 10;
			}
			GUI.Label (new Rect (x2, rect.y + iconMargin, num, iconSize), panel.getTitle (), guiStyle);
			GUI.Label (new Rect (x2, rect.y + iconSize * 0.5f + iconMargin, num, iconSize), panel.getSubtitle (), guiStyle2);
			GUI.DrawTexture (new Rect (rect.x + iconMargin, rect.y + iconMargin, iconSize, iconSize), ResourceList.getInstance ().Ui.IconBig);
			GUI.DrawTexture (new Rect (rect.x + iconMargin, rect.y + iconMargin, iconSize, iconSize), panel.getIcon ());
			float num2 = rect.y + iconSize + iconMargin * 2f;
			float num3 = iconSize * 0.5f;
			float num4 = iconSize * 0.5f;
			float num5 = num4 + iconMargin * 0.5f;
			float num6 = rect.x + rect.width - iconSize * 0.5f - iconMargin * 1f;
			float num7 = iconSize * 0.5f;
			HelpItem helpItem = panel.getHelpItem ();
			if (helpItem != null) {
				Texture2D iconHelp = ResourceList.StaticIcons.Help;
				BasicSoundDefinition buttonClickInfo = SoundList.getInstance ().ButtonClickInfo;
				if (this.mGuiRenderer.renderButton (new Rect (num6, rect.y + iconMargin, num7, num7), iconHelp, buttonClickInfo)) {
					helpCallback (helpItem.getId ());
				}
			}
			if (panel.getSelectable ().isCloseCameraAvailable ()) {
				num6 -= num7 + iconMargin * 0.2f;
				Texture2D iconCamera = ResourceList.StaticIcons.Camera;
				if (this.mGuiRenderer.renderButton (new Rect (num6, rect.y + iconMargin, num7, num7), iconCamera, null)) {
					closeCameraCallback (panel.getSelectable ());
				}
			}
			if (relatedPanel != ModuleType.Panel.Invalid) {
				num6 -= num7 + iconMargin * 0.2f;
				if (this.mGuiRenderer.renderButton (new Rect (num6, rect.y + iconMargin, num7, num7), this.getPanelContent (relatedPanel), SoundList.getInstance ().ButtonClickInfo)) {
					this.onPanelCallback (panelCallback, relatedPanel);
				}
			}
			bool flag = panel.needsProductionDiagram ();
			if (flag) {
				this.renderProductionDiagram (x, num2, num3, panel);
				num2 += num5;
			}
			ResourceContainer resourceContainer = panel.getResourceContainer ();
			if (resourceContainer != null) {
				if (flag && resourceContainer.getCapacity () <= 6) {
					float x3 = rect.x + rect.width - (float)resourceContainer.getCapacity () * iconSize * 0.5f - iconMargin * 1.5f;
					this.renderSlots (resourceContainer.getResources (), x3, num2 - num5, resourceContainer.getCapacity (), StringList.get ("contains"));
				} else {
					this.renderSlots (resourceContainer.getResources (), x, num2, resourceContainer.getCapacity (), StringList.get ("contains"));
					num2 += num5;
				}
			}
			ICollection<Indicator> indicators = panel.getIndicators ();
			float x4 = rect.x + iconMargin;
			float num8 = 0f;
			if (indicators != null) {
				float num9 = iconSize * 0.5f;
				foreach (Indicator current in indicators) {
					if (current != null && current.isValidValue ()) {
						if (current.getOrientation () == IndicatorOrientation.Horizontal) {
							Rect position = new Rect (x4, num2, rect.width - iconMargin * 2.5f, num9);
							this.mGuiRenderer.renderIndicator (position, current, guiStyle2);
							num2 += num9 + iconMargin * 0.5f;
						} else {
							Rect position2 = new Rect (x4, num2, rect.width / (float)indicators.Count, rect.height * 0.5f);
							position2.width = iconSize * 0.7f;
							this.mGuiRenderer.renderIndicatorVertical (position2, current, guiStyle2);
							x4 += position2.width + iconMargin;
							num8 = position2.height + iconMargin * 0.5f;
						}
					}
				}
			}
			num2 += num8;
			float num10;
			ResourceAmounts resourceAmounts = panel.getPendingResources ();
			if (resourceAmounts == null && panel.getPendingProducts () != null) {
				resourceAmounts = new ResourceAmounts (panel.getPendingProducts ());
			}
			if (resourceAmounts != null && resourceAmounts.getCount () > 0) {
				num2 += iconMargin;
				this.mGuiRenderer.renderResourceAmounts (resourceAmounts, x, num2, 4);
				num2 += num5 * 2.5f;
			}
			if (panel.isAlternativeProduction () && panel.getPendingResources () == null) {
				List<ProductionItem> production = panel.getProduction ();
				if (production != null && production.Count > 1) {
					num2 += iconMargin * 0.5f;
					this.renderProductionSelection (x, num2, production, panel.getComponent ());
					num2 += iconSize + iconMargin;
				}
			}
			float num11 = 0f;
			float num12 = 0f;
			IEnumerable<DescriptionItem> descriptionItems = panel.getDescriptionItems ();
			if (descriptionItems != null) {
				float num13 = iconSize * 0.5f;
				int num14 = 0;
				foreach (DescriptionItem current2 in descriptionItems) {
					num10 = this.mGuiRenderer.renderDescriptionItem (rect.x + iconMargin + num11, num2, current2);
					num11 += num10 + iconMargin;
					num12 = num13;
					num14++;
				}
			}
			num2 += num12;
			num2 += iconMargin * 0.5f;
			if (Singleton<DebugManager>.getInstance ().showExtraDescriptionInfo ()) {
				num2 -= 450f;
			}
			GUI.Label (new Rect (x, num2, rect.width - iconSize * 0.5f, rect.height * 0.7f), panel.getDescription (), guiStyle2);
			return false;
		}
		private void renderProductionDiagram (float x, float y, float size, GuiInfoPanel panel)
		{
			List<ResourceType> resourceConsumption = panel.getResourceConsumption ();
			List<ProductionItem> production = panel.getProduction ();
			Specialization operatorSpecialization = panel.getOperatorSpecialization ();
			float width = size;
			float height = size;
			if (resourceConsumption != null) {
				this.mGuiRenderer.renderResourceConsumption (resourceConsumption, x, y, StringList.get ("consumes"), panel.isAlternativeConsumption ());
				x += (float)resourceConsumption.Count * width;
				if (panel.isAlternativeConsumption ()) {
					x += ((float)resourceConsumption.Count - 1f) * width * 0.5f;
				}
			}
			if (resourceConsumption != null || production != null) {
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
			if (panel.isAlternativeProduction ()) {
				ProductionItem productionItem = production [panel.getComponent ().getProducedItemIndex ()];
				this.mGuiRenderer.renderIcon (x, y, GuiStyles.getIconSizeSmall (), productionItem.getIcon (), productionItem.getName (), null);
				return;
			}
			this.mGuiRenderer.renderItemProduction (production, x, y, StringList.get ("produces"));
		}
		private void renderSlots (List<Resource> resources, float x, float y, int totalSlots, string hint)
		{
			int num = (totalSlots > 10) ? (GuiStyles.getIconSizeSmall () * 4 / 5) : GuiStyles.getIconSizeSmall ();
			int num2 = (resources == null) ? 0 : resources.Count;
			int num3 = 0;
			int num4 = 0;
			for (int i = 0; i < totalSlots; i++) {
				Resource resource = (i < num2) ? resources [i] : null;
				Texture2D image = (i < num2) ? resources [i].getIcon () : null;
				string text = (i < num2) ? resources [i].getName () : string.Empty;
				if (resource != null && resource.getSubtype () != ResourceSubtype.None) {
					text = text + " (" + resources [i].getSubtitle () + ")";
				}
				if (hint != null && text.Length > 0) {
					text = hint + ": " + text;
				}
				this.mGuiRenderer.renderIcon (x + (float)num3 * (float)num, y + (float)num4 * (float)num, num, image, text, ResourceList.getInstance ().TextureSlot);
				num3++;
				if (i % ResourceRows == 14f) {
					num3 = 0;
					num4++;
					if (num4 >= 10) {
						break;
					}
				}
			}
		}
		private void renderProductionSelection (float x, float y, List<ProductionItem> production, ConstructionComponent component)
		{
			int num = 0;
			float iconSize = GuiStyles.getIconSize ();
			using (List<ProductionItem>.Enumerator enumerator = production.GetEnumerator ()) {
				while (enumerator.MoveNext()) {
					ProductionItem current = enumerator.Current;
					bool flag = true;
					if (current.getBotType () != null) {
						flag = Singleton<TechManager>.getInstance ().isBotSpecializationEnabled (current.getBotType ());
					}
					GUI.enabled = flag;
					string text = current.getName ();
					if (!flag) {
						text = text + " (" + StringList.get ("tech_required") + ")";
					}
					if (this.mGuiRenderer.renderBigButton (new Rect (x, y, iconSize, iconSize), this.mGuiRenderer.getContent (null, current.getIcon (), text), FontSize.Huge, null)) {
						component.setProducedItemIndex (num);
						UnityEngine.Event.current.Use ();
						break;
					}
					if (component.getProducedItemIndex () == num) {
						GUI.DrawTexture (new Rect (x, y, iconSize, iconSize), ResourceList.getInstance ().Ui.ButtonBigHighlight);
					}
					x += iconSize * 1.5f;
					num++;
					GUI.enabled = true;
				}
			}
		}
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
