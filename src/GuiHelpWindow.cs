/*
 * Builds several in-game windows and the data behind them: a help browser that shows a HelpItem's
 * title, text, cross-links and navigation buttons, a tech list, a visitor transmission dialog
 * driven by a VisitorEvent, a grid status panel, a game-over dialog and a chart stat picker. Each
 * window is a tree of GuiWindowItem nodes. Rows hold a fixed column count, labels carry icons,
 * tooltips, checkboxes and callbacks, and total height is summed recursively. HelpItem resolves
 * its icon and recipe text when built, and highlight() later adds the links the help window turns
 * into buttons. VisitorEvent and CountHistory write themselves to and read themselves from XML
 * nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Planetbase
{
    /// <summary>
    /// Modal help page viewer. Navigation works by handing item ids back through the callback, so
    /// the caller opens a new window for the chosen item.
    /// </summary>
    public class GuiHelpWindow : GuiWindow
    {
        /// <summary>
        /// Lays the page out from top to bottom: title, optional boxed scroll text, link rows, then
        /// Previous/Home buttons. Every link button passes its target item id to helpCallback. When
        /// previousItem is given, it becomes the id behind the Previous button, so the caller can
        /// step back one page.
        /// </summary>
        public GuiHelpWindow(HelpItem helpItem, GuiDefinitions.Callback helpCallback, string previousItem = null) : base(new GuiLabelItem(StringList.get("help"), ResourceList.StaticIcons.Help))
        {
            mHelpItem = helpItem;

            // Title.
            GuiLabelItem titleItem = new GuiLabelItem(helpItem.getTitle(), helpItem.getIcon());
            titleItem.setFontSize(FontSize.Large);
            titleItem.setHeight(GuiStyles.getIconSizeMedium());
            mRootItem.addChild(titleItem);

            // Text.
            if (helpItem.getText() != null)
            {
                GuiScrollTextItem scrollTextItem = new GuiScrollTextItem(helpItem.getText());
                // The text box has a fixed height of six icon sizes. Longer text scrolls inside it
                // rather than growing the window.
                scrollTextItem.setHeight(GuiStyles.getIconSize() * 6.0f);
                scrollTextItem.setBoxed(true);
                mRootItem.addChild(scrollTextItem);
            }

            // Links.
            IEnumerable<string> links = helpItem.getLinks();
            if (links != null)
            {
                GuiLabelItem linksLabelItem = new GuiLabelItem(helpItem.getLinksTitle());
                // A null links title still creates the label, because the link rows hang under it
                // as children. The label is only collapsed to zero height.
                if (helpItem.getLinksTitle() == null)
                {
                    linksLabelItem.setHeight(0.0f);
                }
                mRootItem.addChild(linksLabelItem);

                // Links are packed three per row. A new row is appended as soon as the current one
                // reaches three, so seven resolvable links give rows of 3, 3 and 1. A count that
                // is a multiple of three ends with an empty row.
                GuiRowItem rowLinksItem = new GuiRowItem(3);
                linksLabelItem.addChild(rowLinksItem);
                foreach (string link in links)
                {
                    // An id that does not resolve is logged and skipped. It takes no slot in the
                    // row.
                    HelpItem linkHelpItem = Singleton<HelpManager>.getInstance().findItem(link);
                    if (linkHelpItem != null)
                    {
                        rowLinksItem.addChild(new GuiHelpLinkItem(linkHelpItem.getTitle(), linkHelpItem.getIcon(), helpCallback, link));
                        if (rowLinksItem.getChildren().Count >= 3)
                        {
                            rowLinksItem = new GuiRowItem(3);
                            linksLabelItem.addChild(rowLinksItem);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Could not find help item: " + link);
                    }
                }
            }

            // Back and Home buttons.
            GuiRowItem rowButtonsItem = new GuiRowItem(3);
            mRootItem.addChild(rowButtonsItem);
            if (previousItem != null)
            {
                rowButtonsItem.addChild(new GuiHelpLinkItem(StringList.get("previous"), ResourceList.StaticIcons.Back, helpCallback, previousItem));
            }
            // "help" is the id of the home page, so the Home button is left off the home page
            // itself.
            if (helpItem.getId() != "help")
            {
                rowButtonsItem.addChild(new GuiHelpLinkItem(StringList.get("home"), ResourceList.StaticIcons.Help, helpCallback, "help"));
            }
        }

        // Gui methods.
        public override float getWidth()
        {
            // Width is tied to screen height, so the window scales with vertical resolution. At
            // 1080 pixels it is 972 wide.
            return Screen.height * 0.9f;
        }

        // Public methods.
        public string getHelpItemId()
        {
            return mHelpItem.getId();
        }

        /// <summary>
        /// Pauses game time while the window is open. destroy() undoes it, so the two calls must
        /// stay paired.
        /// </summary>
        public override void init()
        {
            Singleton<TimeManager>.getInstance().pause();
        }

        public override void destroy()
        {
            Singleton<TimeManager>.getInstance().unpause();
        }

        public override Exclusivity getExclusivity()
        {
            return Exclusivity.Exclusive;
        }

        // Members.
        private HelpItem mHelpItem;
    }

    /// <summary>
    /// One help page: id, title, optional text and icon, an optional links title, and a lazily
    /// created list of linked item ids.
    /// </summary>
    public class HelpItem
    {
        /// <summary>
        /// Text is trimmed first. A "(recipe_list)" placeholder is then replaced with the recipe
        /// description of the component type found by partial match on the id. If no type matches,
        /// the placeholder stays in the text as written.
        /// </summary>
        public HelpItem(string id, string title, string text = null, string icon = null)
        {
            mId = id;
            mTitle = title;
            mText = text;
            if (mText != null)
            {
                mText = mText.Trim();
            }

            if (mText != null && mText.Contains("(recipe_list)"))
            {
                ComponentType componentType = TypeList<ComponentType, ComponentTypeList>.findPartial(id);
                if (componentType != null)
                {
                    string recipeDescription = componentType.getRecipeDescription();
                    mText = mText.Replace("(recipe_list)", recipeDescription);
                }
            }

            // Inside the constructor mIcon is still null, so only the icon argument decides
            // whether a lookup happens.
            if (icon != null && mIcon == null)
            {
                // Folders are tried in IconFolders order, and the first one containing the icon
                // wins. An icon present in both Modules and Help is loaded from Modules.
                for (int i = 0; i < IconFolders.Length; ++i)
                {
                    if (ResourceUtil.iconExists(IconFolders[i] + "/" + icon))
                    {
                        mIcon = ResourceUtil.loadIconColor(IconFolders[i] + "/" + icon);
                        break;
                    }
                }

                if (mIcon == null)
                {
                    Debug.LogWarning("Could not load icon for help item: " + icon);
                }
            }
        }

        /// <summary>
        /// A null links title makes the help window collapse the heading above the link rows.
        /// </summary>
        public void setLinksTitle(string linksTitle)
        {
            mLinksTitle = linksTitle;
        }

        public string getId()
        {
            return mId;
        }

        public string getTitle()
        {
            return mTitle;
        }

        public string getText()
        {
            return mText;
        }

        /// <summary>
        /// Creates the list on first use. Duplicates are not filtered here; highlight() checks for
        /// them before calling.
        /// </summary>
        public void addLink(string link)
        {
            if (mLinks == null)
            {
                mLinks = new List<string>();
            }

            mLinks.Add(link);
        }

        public Texture2D getIcon()
        {
            return mIcon;
        }

        public string getLinksTitle()
        {
            return mLinksTitle;
        }

        /// <summary>
        /// Returns null, not an empty sequence, when no link was ever added. The help window tests
        /// for null.
        /// </summary>
        public IEnumerable<string> getLinks()
        {
            if (mLinks != null)
            {
                return mLinks;
            }

            return null;
        }

        /// <summary>
        /// Splits the text into words once, then offers each item's title to smartHighlight. When a
        /// title matches, that item's id becomes a link unless it is already linked, is this item,
        /// or is the "help" home page. The words array comes from the text as it was before this
        /// loop, even though each call may rewrite mText.
        /// </summary>
        public void highlight(List<HelpItem> allHelpItems)
        {
            if (mText != null)
            {
                string[] words = mText.Split(Util.Separators);

                // Highlight single-words.
                foreach (HelpItem helpItem in allHelpItems)
                {
                    bool isWord = false;
                    isWord |= Util.smartHighlight(ref mText, words, helpItem.getTitle());

                    // Highlight links.
                    if (isWord)
                    {
                        string otherItemId = helpItem.getId();
                        if (mLinks == null || !mLinks.Contains(otherItemId))
                        {
                            if (otherItemId != mId && otherItemId != "help")
                            {
                                addLink(otherItemId);
                            }
                        }
                    }
                }
            }
        }

        private string mId;
        private string mTitle;
        private string mText;
        private string mLinksTitle;
        private Texture2D mIcon;

        private List<string> mLinks;

        /// <summary>
        /// Search order for help icons; earlier folders take precedence.
        /// </summary>
        private string[] IconFolders = { "Modules", "Help", "Misc", "Characters", "Specializations", "Resources", "Components", "Indicators", "Ships", "Conditions", "Techs" };
    }
    /// <summary>
    /// Lists every tech in two columns, with the description as the tooltip. Techs not yet acquired
    /// are shown disabled.
    /// </summary>
    public class GuiTechsWindow : GuiWindow
    {
        public GuiTechsWindow() : base(new GuiLabelItem(StringList.get("techs")))
        {
            GuiRowItem columnsItem = new GuiRowItem(2);
            mRootItem.addChild(columnsItem);

            foreach (Tech tech in TypeList<Tech, TechList>.get())
            {
                bool acquired = Singleton<TechManager>.getInstance().isAcquired(tech);
                Texture2D techIcon = tech.getIcon();
                GuiLabelItem labelItem = new GuiLabelItem(tech.getName(), techIcon, tech.getDescription());
                labelItem.setEnabled(acquired);
                columnsItem.addChild(labelItem);
                // Same row packing as the help links: a fresh two-column row starts after every
                // second tech.
                if (columnsItem.getChildren().Count >= 2)
                {
                    columnsItem = new GuiRowItem(2);
                    mRootItem.addChild(columnsItem);
                }
            }
        }

        // Gui methods.
        public override float getWidth()
        {
            return Screen.height * 0.75f;
        }
    }
    /// <summary>
    /// A visitor arrival: the event type and how many visitors come. The count drives both the ship
    /// size and the wording.
    /// </summary>
    public class VisitorEvent
    {
        /// <summary>
        /// The defaults allow an empty instance that deserialize() fills in later. getDescription()
        /// needs a non-null type.
        /// </summary>
        public VisitorEvent(VisitorEventType eventType = null, int visitorCount = 0)
        {
            mEventType = eventType;
            mVisitorCount = visitorCount;
        }

        public VisitorEventType getVisitorEventType()
        {
            return mEventType;
        }

        public int getVisitorCount()
        {
            return mVisitorCount;
        }

        /// <summary>
        /// Nine or more visitors need a large ship: 8 gives Regular, 9 gives Large.
        /// </summary>
        public LandingShip.Size getShipSize()
        {
            if (mVisitorCount < 9)
            {
                return LandingShip.Size.Regular;
            }
            else
            {
                return LandingShip.Size.Large;
            }
        }

        /// <summary>
        /// Fills the description template with the count word and the lower-cased reason text. It
        /// then colours both phrases in the main UI colour, so the highlighted strings match what
        /// was inserted.
        /// </summary>
        public string getDescription()
        {
            string visitorName = getVisitorCountToString(mVisitorCount);
            string reasonName = mEventType.getVisitorDescription().ToLower();
            string result = StringList.get("visitor_event_description", visitorName, reasonName);
            result = Util.highlightWord(result, visitorName, GuiStyles.UiColorMainHex, 0);

            // Reason.
            result = Util.highlightWord(result, reasonName, GuiStyles.UiColorMainHex, 0);
            return result;
        }

        /// <summary>
        /// Wording bands: below 9 is small, 9 to 11 is medium, 12 and up is large. With 10 visitors
        /// the text says medium while getShipSize() already gives Large.
        /// </summary>
        public string getVisitorCountToString(int count)
        {
            if (count < 9)
            {
                return StringList.get("visitor_amount_small");
            }
            else if (count < 12)
            {
                return StringList.get("visitor_amount_medium");
            }
            else
            {
                return StringList.get("visitor_amount_large");
            }
        }

        /// <summary>
        /// Writes a node called name whose type is the event type's class name, with a
        /// visitor-count child. A null type is replaced by the spatial-accident default first,
        /// which also changes this object's field.
        /// </summary>
        public void serialize(System.Xml.XmlNode parent, string name)
        {
            // Serialize reason status.
            if (mEventType == null)
            {
                Debug.LogWarning("Event type is null in event: " + name);
                mEventType = TypeList<VisitorEventType, VisitorEventTypeList>.find<VisitorEventSpatialAccidentVictims>();
            }
            System.Xml.XmlNode typeNode = Serialization.createNode(parent, name, mEventType.GetType().Name);
            Serialization.serializeInt(typeNode, "visitor-count", mVisitorCount);
        }

        /// <summary>
        /// Looks the type up by the stored class name. An unknown name falls back to the same
        /// default type used by serialize(), so a loaded event always has a type.
        /// </summary>
        public void deserialize(System.Xml.XmlNode node)
        {
            // Deserialize reason status.
            mEventType = TypeList<VisitorEventType, VisitorEventTypeList>.find(Serialization.deserializeType(node));
            if (mEventType == null)
            {
                Debug.LogWarning("Event type is null in event: " + Serialization.deserializeType(node) + ", assigning default VisitorEventSpatialAccidentVictims");
                // This prevents the game from crashing in case the VisiotrEventType does not exist for some reason.
                mEventType = TypeList<VisitorEventType, VisitorEventTypeList>.find<VisitorEventSpatialAccidentVictims>();
            }
            mVisitorCount = Serialization.deserializeInt(node["visitor-count"]);
        }

        private VisitorEventType mEventType;
        private int mVisitorCount;
    }
    /// <summary>
    /// Dialog announcing a visitor event: title, description, a needs/reward row, a footer and a
    /// confirm button.
    /// </summary>
    public class GuiTransmissionWindow : GuiWindow
    {
        /// <summary>
        /// The header icon is the radio antenna module's icon. The event type supplies the human
        /// icon, the condition icons and the reward amounts.
        /// </summary>
        public GuiTransmissionWindow(VisitorEvent visitorEvent, GuiDefinitions.Callback okCallback, object parameter = null) : base(new GuiLabelItem(StringList.get("transmission"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeRadioAntenna>().getIcon()))
        {
            VisitorEventType reason = visitorEvent.getVisitorEventType();

            GuiLabelItem titleItem = new GuiLabelItem(StringList.get("visitor_event_title"), reason.getHumanIcon());
            titleItem.setFontSize(FontSize.Large);
            titleItem.setHeight(GuiStyles.getIconSize());
            mRootItem.addChild(titleItem);

            GuiScrollTextItem descriptionItem = new GuiScrollTextItem(visitorEvent.getDescription());
            descriptionItem.setHeight(GuiStyles.getIconSize() * 1.5f);
            mRootItem.addChild(descriptionItem);
            
            GuiRowItem rowNeedsRewardItems = new GuiRowItem(2);
            mRootItem.addChild(rowNeedsRewardItems);

            // Needs / Requirements.
            GuiLabelItem labelNeedsItem = new GuiLabelItem(StringList.get("visitor_event_needs"));
            rowNeedsRewardItems.addChild(labelNeedsItem);

            Texture2D[] conditionIcons = reason.getConditionIcons();
            if (conditionIcons != null)
            {
                // All condition icons go into one twelve-column row, however many there are.
                GuiRowItem conditionIconsRowItem = new GuiRowItem(12);
                for (int i = 0; i < conditionIcons.Length; ++i)
                {
                    conditionIconsRowItem.addChild(new GuiLabelItem(string.Empty, conditionIcons[i]));
                }
                labelNeedsItem.addChild(conditionIconsRowItem);
            }
            
            // Reward.
            GuiLabelItem labelRewardItem = new GuiLabelItem(StringList.get("visitor_event_reward"));
            rowNeedsRewardItems.addChild(labelRewardItem);

            GuiRowItem valueRewardItem = new GuiRowItem(3);

            // Prestige reward.
            int prestigeReward = reason.getPrestigeReward();
            // Rewards of zero or less are left out, so the reward label can hold an empty row.
            if (prestigeReward > 0)
            {
                valueRewardItem.addChild(new GuiLabelItem(prestigeReward.ToString(), ResourceList.getInstance().Icons.Prestige, StringList.get("prestige") + ": " + prestigeReward));
            }

            // Coins reward.
            int coinsReward = reason.getCoinsReward();
            if (coinsReward > 0)
            {
                valueRewardItem.addChild(new GuiLabelItem(coinsReward.ToString(), ResourceTypeList.CoinsInstance.getIcon(), StringList.get("coins") + ": " + coinsReward));
            }
            labelRewardItem.addChild(valueRewardItem);

            mRootItem.addChild(new GuiWindowSpacing());
            mRootItem.addChild(new GuiWindowSpacing());

            GuiScrollTextItem footerItem = new GuiScrollTextItem(StringList.get("visitor_event_footer"));
            footerItem.setHeight(GuiStyles.getIconSize() * 1.0f);
            titleItem.setHeight(GuiStyles.getIconSize());
            mRootItem.addChild(footerItem);

            // Confirming invokes okCallback with the given parameter; the window does not close
            // itself here.
            GuiConfirmItem confirmItem = new GuiConfirmItem(okCallback, parameter);
            confirmItem.setHeight(GuiStyles.getIconSizeMedium());
            mRootItem.addChild(confirmItem);
        }

        // Gui methods.
        public override float getWidth()
        {
            return Screen.height * 0.6f;
        }
    }
    /// <summary>
    /// Shows the largest grid's power and water indicators plus a colony-wide oxygen balance. It
    /// offers buttons to disable non-vital or enable all constructions on that grid.
    /// </summary>
    public class GuiGridWindow : GuiWindow
    {
        public GuiGridWindow() : base(new GuiLabelItem(StringList.get("grids"), ResourceList.StaticIcons.Stats))
        {
            mHelpId = "grids_panel";

            Grid largest = Grid.getLargest();
            // With no grid yet, an empty Grid stands in so the indicators and button callbacks
            // have an object to work on.
            if (largest == null)
            {
                largest = new Grid();
            }
            ResourceList resourceList = ResourceList.getInstance();

            float controlHeight = GuiStyles.getIconSizeMedium();

            // Power grid.
            GuiSectionItem gridPowerSection = new GuiSectionItem(StringList.get("power"));

            // Power grid controls.
            GuiRowItem rowPowerControlsItem = new GuiRowItem(3);
            GuiLabelItem labelPowerDisableItem = new GuiLabelItem(StringList.get("disable"), resourceList.Icons.Disable, StringList.get("tooltip_disable_non_vital_structures"));
            GuiLabelItem labelPowerEnableItem = new GuiLabelItem(StringList.get("enable"), resourceList.Icons.Enable, StringList.get("tooltip_enable_all_Structures"));

            // The buttons are bound to the grid found now. update() does not rebind them if
            // another grid later becomes the largest.
            labelPowerDisableItem.addCallback(onDisable, largest);
            labelPowerDisableItem.setHeight(controlHeight);
            labelPowerDisableItem.setSoundDefinition(SoundList.getInstance().GridDisable);
            labelPowerEnableItem.addCallback(onEnable, largest);
            labelPowerEnableItem.setHeight(controlHeight);
            labelPowerEnableItem.setSoundDefinition(SoundList.getInstance().GridEnable);

            rowPowerControlsItem.addChild(new GuiWindowSpacing());
            rowPowerControlsItem.addChild(labelPowerDisableItem);
            rowPowerControlsItem.addChild(labelPowerEnableItem);
            rowPowerControlsItem.addChild(new GuiWindowSpacing());
            rowPowerControlsItem.setHeight(controlHeight);

            mPowerGridIndicator = new GuiIndicatorItem(largest.getPowerGridIndicator());
            mPowerGridStorageIndicator = new GuiIndicatorItem(largest.getPowerStorageIndicator());
            mWaterGridIndicator = new GuiIndicatorItem(largest.getWaterGridIndicator());
            mWaterGridStorageIndicator = new GuiIndicatorItem(largest.getWaterStorageIndicator());

            mPowerGridIndicator.setHeight(controlHeight);
            mPowerGridStorageIndicator.setHeight(controlHeight);
            mWaterGridIndicator.setHeight(controlHeight);
            mWaterGridStorageIndicator.setHeight(controlHeight);

            // The oxygen indicator is built here rather than taken from a grid, because its value
            // and max are set from colony totals in update().
            mOxygenBalanceIndicator = new GuiIndicatorItem(new Indicator("oxygen_balance", ResourceList.StaticIcons.Oxygen, IndicatorType.OxygenBalance));
            mOxygenBalanceIndicator.setHeight(controlHeight);

            mRootItem.addChild(rowPowerControlsItem);
            mRootItem.addChild(gridPowerSection);
            gridPowerSection.addChild(mPowerGridIndicator);
            gridPowerSection.addChild(mPowerGridStorageIndicator);

            // Water grid.
            GuiSectionItem gridWaterSection = new GuiSectionItem(StringList.get("water"));
            mRootItem.addChild(gridWaterSection);
            gridWaterSection.addChild(mWaterGridIndicator);
            gridWaterSection.addChild(mWaterGridStorageIndicator);

            // Oxygen grid.
            GuiSectionItem gridOxygenSection = new GuiSectionItem(StringList.get("oxygen"));
            mRootItem.addChild(gridOxygenSection);
            gridOxygenSection.addChild(mOxygenBalanceIndicator);

            // Called once so the indicators hold current values before the first frame.
            update();
        }

        // Gui methods.
        public override void update()
        {
            base.update();

            Grid grid = Grid.getLargest();
            if (grid != null)
            {
                mPowerGridIndicator.setIndicator(grid.getPowerGridIndicator());
                mPowerGridStorageIndicator.setIndicator(grid.getPowerStorageIndicator());
                mWaterGridIndicator.setIndicator(grid.getWaterGridIndicator());
                mWaterGridStorageIndicator.setIndicator(grid.getWaterStorageIndicator());

                int humanCount = Character.getHumanCount();
                int reqOxygengen = Module.getOverallOxygenGeneration();

                // Value is the human count and max is overall oxygen generation: 10 humans against
                // generation 12 shows 10 of 12.
                mOxygenBalanceIndicator.getIndicator().setValue(humanCount);
                mOxygenBalanceIndicator.getIndicator().setMax(reqOxygengen);
            }
        }

        /// <summary>
        /// The parameter is the Grid bound in the constructor.
        /// </summary>
        private void onDisable(object parameter)
        {
            ((Grid)parameter).disableAllNolVitalConstructions();
        }

        private void onEnable(object parameter)
        {
            ((Grid)parameter).enableAllConstructions();
        }

        // Gui methods.
        public override float getWidth()
        {
            return Screen.height * 0.7f;
        }

        // Members.
        private GuiIndicatorItem mPowerGridIndicator;
        private GuiIndicatorItem mPowerGridStorageIndicator;
        private GuiIndicatorItem mWaterGridIndicator;
        private GuiIndicatorItem mWaterGridStorageIndicator;
        private GuiIndicatorItem mOxygenBalanceIndicator;
    }
    /// <summary>
    /// End-of-game dialog. The OK button and cancelling both run the same callback.
    /// </summary>
    public class GuiGameOverWindow : GuiWindow
    {
        public GuiGameOverWindow(GuiDefinitions.Callback callback) : base(new GuiLabelItem(StringList.get("game_over_title")))
        {
            GuiScrollTextItem textItem = new GuiScrollTextItem(StringList.get("game_over_text"));
            textItem.setHeight(GuiStyles.getIconSize() * 4.0f);
            mRootItem.addChild(textItem);
            mRootItem.addChild(new GuiButtonItem(StringList.get("ok"), callback));
            setOnCancelCallback(callback);

            // Time is paused as soon as the window is built, not in init(). destroy() resumes it.
            Singleton<TimeManager>.getInstance().pause();
        }

        // Gui methods.
        public override float getWidth()
        {
            return Screen.height * 0.5f;
        }

        /// <summary>
        /// Runs base cleanup, resumes time, then switches the game back to the title state.
        /// </summary>
        public override void destroy()
        {
            base.destroy();
            Singleton<TimeManager>.getInstance().unpause();
            GameManager.getInstance().setGameStateTitle();
        }

        public override Exclusivity getExclusivity()
        {
            return Exclusivity.Exclusive;
        }
    }
    /// <summary>
    /// Marked serializable so Unity can store and assign these textures as one group.
    /// </summary>
    [System.Serializable]
    public class TitleTextures
    {
        public Texture2D GameTitle;
        public Texture2D BackgroundRight;
        public Texture2D BackgroundLoadRight;
        public Texture2D BackgroundSettingsRight;
        public Texture2D BackgroundTopLeft;
        public Texture2D BackgroundBottomLeft;
    }
    /// <summary>
    /// Singleton owning the scene's main light object, created from a prefab.
    /// </summary>
    public class MainLight : Singleton<MainLight>
    {
        public MainLight()
        {
            // Instantiates the prefab, renames the instance and caches its Light component.
            // GetComponent gives null if the prefab has no Light.
            mGameObject = UnityEngine.Object.Instantiate(ResourceUtil.loadPrefab("Prefabs/Misc/PrefabMainLight"));
            mGameObject.name = "Main Light";
            mComponent = mGameObject.GetComponent<Light>();
        }

        void Start()
        {

        }

        void Update()
        {

        }

        public Light getLightComponent()
        {
            return mComponent;
        }

        public GameObject getGameObject()
        {
            return mGameObject;
        }

        // Members.
        private GameObject mGameObject;
        private Light mComponent;
    }
    /// <summary>
    /// Registry of type lists. initStrings() forwards to each registered list in the order they
    /// were added.
    /// </summary>
    public class TypeListManager : Singleton<TypeListManager>
    {
        public TypeListManager() {}

        public void addList(TypeListBase typeList)
        {
            mTypeLists.Add(typeList);
        }

        public void initStrings()
        {
            foreach(TypeListBase typeList in mTypeLists)
            {
                typeList.initStrings();
            }
        }

        // Members
        private List<TypeListBase> mTypeLists = new List<TypeListBase>();
    }
    /// <summary>
    /// Plain holder for one grid resource: balance, generation, consumption and a collector
    /// construction. Nothing is derived; each setter stands alone.
    /// </summary>
    public class GridResourceData
    {
        private float mBalance;
        private float mGeneration;
        private float mConsumption;
        private Construction mCollector;

        public GridResourceData() { }

        public void setBalance(float balance)
        {
            this.mBalance = balance;
        }

        public void setGeneration(float generation)
        {
            this.mGeneration = generation;
        }

        public void setConsumption(float consumption)
        {
            this.mConsumption = consumption;
        }

        public float getBalance()
        {
            return mBalance;
        }

        public float getConsumption()
        {
            return mConsumption;
        }

        public float getGeneration()
        {
            return mGeneration;
        }

        public void setCollector(Construction collector)
        {
            this.mCollector = collector;
        }
        public Construction getCollector()
        {
            return mCollector;
        }
    }
    /// <summary>
    /// Chart window with three rows of toggle icons: resources, then humans and specializations,
    /// then storage and balance stats. The chart item below reads the same toggle dictionary to
    /// decide which series to draw.
    /// </summary>
    public class GuiChartsWindow : GuiWindow
    {
        public GuiChartsWindow() : base(StringList.get("charts"), ResourceList.StaticIcons.Charts)
        {
            mHelpId = "charts";

            GuiRowItem row1 = new GuiRowItem(16);
            GuiRowItem row2 = new GuiRowItem(16);
            GuiRowItem row3 = new GuiRowItem(16);

            mRootItem.addChild(row1);
            mRootItem.addChild(row2);
            mRootItem.addChild(row3);

            // Sets the root item's height to the medium icon size.
            mRootItem.setHeight(GuiStyles.getIconSizeMedium());

            //list of resources
            ResourceList resourcelist = ResourceList.getInstance();
            foreach (ResourceType resource in TypeList<ResourceType, ResourceTypeList>.get())
            {
                addStat(resource.getName(), resource.getIcon(), resource.GetType().Name, row1);
            }
            //humans
            addStat(StringList.get("colonist"), resourcelist.Icons.Male, typeof(Colonist).Name, row2);
            addStat(StringList.get("visitor"), resourcelist.Icons.Visitor, typeof(Guest).Name, row2);
            addStat(StringList.get("bot"), resourcelist.Icons.Bot, typeof(Bot).Name, row2);

            foreach (Specialization spec in TypeList<Specialization, SpecializationList>.get())
            {
                // Visitor and intruder specializations get no toggle.
                if (spec != SpecializationList.VisitorInstance && spec != SpecializationList.IntruderInstance)
                {
                    addStat(spec.getName(), spec.getIcon(), spec.GetType().Name, row2);
                }
            }

            //power stats
            addStat(StringList.get("power_storage"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypePowerCollector>().getIcon(), "PowerStorage", row3);
            addStat(StringList.get("water_storage"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeWaterTank>().getIcon(), "WaterStorage", row3);

            //resource stats
            addStat(StringList.get("power_balance"), resourcelist.Icons.PowerGeneration, "PowerBalance", row3);
            addStat(StringList.get("water_balance"), resourcelist.Icons.WaterGeneration, "WaterBalance", row3);
            addStat(StringList.get("oxygen_balance"), resourcelist.Icons.OxygenGeneration, "OxygenBalance", row3);

            // Chart.
            mRootItem.addChild(new GuiWindowSpacing());
            mRootItem.addChild(new GuiChartItem(Singleton<StatsCollector>.getInstance().getData(), mShowObjects));
        }


        // Gui methods.
        public override float getWidth()
        {
            return Screen.height * 0.85f;
        }

        /// <summary>
        /// Static, so toggle states outlive the window and are shared by every instance. Keys are
        /// class names or fixed stat names such as "PowerBalance".
        /// </summary>
        private static Dictionary<string, RefBool> mShowObjects = new Dictionary<string, RefBool>();

        /// <summary>
        /// Adds one icon label with a checkbox for statName. The first time a key is seen its
        /// toggle is created off, except Vegetables, which starts on.
        /// </summary>
        private void addStat(string name, Texture2D icon, string statName, GuiWindowItem parentItem)
        {
            GuiLabelItem item = new GuiLabelItem(string.Empty, icon, name);

            if (!mShowObjects.ContainsKey(statName))
            {
                RefBool box = new RefBool(false);
                if (statName == typeof(Vegetables).Name) { box.set(true); }
                mShowObjects.Add(statName, box);
            }

            // The same RefBool is both the checkbox state and the callback parameter, so onClick
            // knows which toggle was clicked.
            item.addCheckbox(mShowObjects[statName], onClick, mShowObjects[statName]);
            parentItem.addChild(item);
        }

        /// <summary>
        /// With left Control held, every other toggle is switched off, leaving only the clicked one
        /// as the checkbox set it.
        /// </summary>
        public void onClick(object parameter)
        {
            if (Input.GetKey(KeyCode.LeftControl))
            {
                clearItems(parameter);
            }

        }

        /// <summary>
        /// Compares by reference, so only the exact RefBool passed in is spared.
        /// </summary>
        public void clearItems(object excludeditem)
        {
            foreach (RefBool item in mShowObjects.Values)
            {
                if (item != excludeditem)
                {
                    item.set(false);
                }
            }
        }
    }
    /// <summary>
    /// Row container. Its column count tells the layout how many children sit side by side.
    /// </summary>
    public class GuiRowItem : GuiWindowItem
    {
        public GuiRowItem(int columns)
        {
            mColumns = columns;
        }

        // DisplayObject methods.
        public override float calculateTotalHeight()
        {
            // Unlike the base version, children are not added: a row reports its own height plus a
            // quarter, so height 20 gives 25.
            return mHeight + mHeight * 0.25f;
        }

        // Public methods.
        public int getColumns()
        {
            return mColumns;
        }

        // Members.
        private int mColumns;
    }
    /// <summary>
    /// Text-and-icon item that can also act as a button (callback) or a checkbox (RefBool), with
    /// tooltip, colour, flags, font size and sound.
    /// </summary>
    public class GuiLabelItem : GuiWindowItem
    {
        public GuiLabelItem(string text, Texture2D icon = null, string tooltip = null, int flags = 0, FontSize fontSize = FontSize.Normal)
        {
            mIcon = icon;
            mText = text;
            mTooltip = tooltip;
            mColor = Color.white;
            mFlags = flags;
            mFontSize = fontSize;
        }

        /// <summary>
        /// Checkbox and callback share fields, so a later addCallback replaces the callback set
        /// here and vice versa.
        /// </summary>
        public void addCheckbox(RefBool ticked, GuiDefinitions.Callback callback = null, object callbackParameter = null)
        {
            mTicked = ticked;
            mCallback = callback;
            mCallbackParameter = callbackParameter;
        }

        public void addCallback(GuiDefinitions.Callback callback, object callbackParameter = null)
        {
            mCallback = callback;
            mCallbackParameter = callbackParameter;
        }

        // Public methods.
        public Texture2D getIcon()
        {
            return mIcon;
        }

        public string getText()
        {
            return mText;
        }

        public string getTooltip()
        {
            return mTooltip;
        }

        /// <summary>
        /// Only valid for checkboxes; mTicked is null otherwise.
        /// </summary>
        public bool isTicked()
        {
            return mTicked.get();
        }

        public void setTicked(bool ticked)
        {
            mTicked.set(ticked);
        }

        public bool isCheckbox()
        {
            return mTicked != null;
        }

        public bool hasCallback()
        {
            return mCallback != null;
        }

        /// <summary>
        /// Callers should check hasCallback() first, since mCallback may be null.
        /// </summary>
        public void invokeCallback()
        {
            mCallback(mCallbackParameter);
        }

        public void setTooltip(string tooltip)
        {
            mTooltip = tooltip;
        }

        public void setColor(Color color)
        {
            mColor = color;
        }

        public Color getColor()
        {
            return mColor;
        }

        /// <summary>
        /// Bit test against mFlags; FlagNobackground is bit 1.
        /// </summary>
        public bool hasFlag(int flag)
        {
            return (mFlags & flag) != 0;
        }

        public void setFontSize(FontSize fontSize)
        {
            mFontSize = fontSize;
        }

        public FontSize getFontSize()
        {
            return mFontSize;
        }

        public void setSoundDefinition(SoundDefinition soundDefinition)
        {
            mSoundDefinition = soundDefinition;
        }

        public SoundDefinition getSoundDefinition()
        {
            return mSoundDefinition;
        }

        public string getMultiClickId()
        {
            return mMultiClickId;
        }

        public void setMultiClickId(string multiClickId)
        {
            mMultiClickId = multiClickId;
        }

        public void setText(string text)
        {
            mText = text;
        }

        // Protected members
        private SoundDefinition mSoundDefinition;
        private Texture2D mIcon;
        private string mText;
        private string mTooltip;
        private Color mColor;
        private FontSize mFontSize = FontSize.Normal;
        private int mFlags;

        private string mMultiClickId;

        private RefBool mTicked;
        private GuiDefinitions.Callback mCallback;
        private object mCallbackParameter;

        public const int FlagNobackground = 1;
    }
    /// <summary>
    /// Base node of a window's item tree: a height, enabled and visible flags, and an ordered child
    /// list.
    /// </summary>
    public class GuiWindowItem
    {
        public float getHeight()
        {
            return mHeight;
        }

        /// <summary>
        /// Own height plus a quarter, plus every child's total, recursively. Height 10 with two
        /// leaf children of height 8 gives 12.5 + 10 + 10 = 32.5.
        /// </summary>
        public virtual float calculateTotalHeight()
        {
            float result = mHeight + mHeight * 0.25f;
            foreach (GuiWindowItem item in mChildren)
            {
                result += item.calculateTotalHeight();
            }
            return result;
        }

        public void clear()
        {
            mChildren.Clear();
        }

        public void addChild(GuiWindowItem item)
        {
            mChildren.Add(item);
        }

        /// <summary>
        /// Does nothing on an empty list.
        /// </summary>
        public void removeLastChild()
        {
            if (mChildren.Count > 0)
            {
                mChildren.RemoveAt(mChildren.Count - 1);
            }
        }

        public List<GuiWindowItem> getChildren()
        {
            return mChildren;
        }

        /// <summary>
        /// Throws on an empty list; unlike removeLastChild there is no guard.
        /// </summary>
        public GuiWindowItem getLastChild()
        {
            return mChildren[mChildren.Count - 1];
        }

        public void setHeight(float height)
        {
            mHeight = height;
        }

        public void setEnabled(bool enabled)
        {
            mEnabled = enabled;
        }

        public bool isEnabled()
        {
            return mEnabled;
        }

        public void setVisible(bool visible)
        {
            mVisible = visible;
        }

        public bool isVisible()
        {
            return mVisible;
        }

        // Protected members
        protected float mHeight = GuiStyles.getIconSizeSmall();
        private bool mEnabled = true;
        private bool mVisible = true;

        // Members.
        protected List<GuiWindowItem> mChildren = new List<GuiWindowItem>();
    }
    /// <summary>
    /// Exterior water tank module: one fixed size, 400000 water storage, and it needs a water
    /// extractor built first. Power generation is set negative.
    /// </summary>
    public class ModuleTypeWaterTank : ModuleType
    {
        public ModuleTypeWaterTank()
        {
            mIcon = loadIcon();
            mPowerGeneration = -1000;
            mExterior = true;
            mMinSize = 0;
            mMaxSize = 1;
            mHeight = 1.0f;
            mWaterStorageCapacity = 400000;
            mRequiredStructure.set<ModuleTypeWaterExtractor>();
            mExteriorNavRadius = 3.0f;
            // Called last, after all fields are set.
            initStrings();
        }
    }
    public class GuiWindowSpacing : GuiWindowItem
    {
        /// <summary>
        /// Height is 2% of screen height times scale: 21.6 at 1080 pixels with scale 1.
        /// </summary>
        public GuiWindowSpacing(float scale = 1.0f)
        {
            mHeight = Screen.height * 0.02f * scale;
        }
    }
    /// <summary>
    /// Rolling history of integer counts for one type name, capped at mCapacity entries with the
    /// oldest dropped first.
    /// </summary>
    public class CountHistory
    {
        public CountHistory(string typeName, int capacity)
        {
            mTypeName = typeName;
            mCapacity = capacity;
        }

        /// <summary>
        /// Appends, then drops the oldest entry once over capacity. With capacity 3, adding 1, 2,
        /// 3, 4 leaves [2, 3, 4].
        /// </summary>
        public void add(int amount)
        {
            mCounts.Add(amount);
            if (mCounts.Count > mCapacity)
            {
                mCounts.RemoveAt(0);
            }
        }

        public List<int> getList()
        {
            return mCounts;
        }

        /// <summary>
        /// Change between the last two entries: [5, 8] gives 3. With fewer than two entries it
        /// gives 0.
        /// </summary>
        public int getEvolution()
        {
            if (mCounts.Count >= 2)
            {
                return mCounts[mCounts.Count - 1] - mCounts[mCounts.Count - 2];
            }
            return 0;
        }

        /// <summary>
        /// Counts are written as one space-separated string with a trailing space. The type name is
        /// stored both as the node type and in a type-name child.
        /// </summary>
        public void serialize(System.Xml.XmlNode parent, string name)
        {
            System.Xml.XmlNode typeNode = Serialization.createNode(parent, name, mTypeName);
            string countsString = string.Empty;
            foreach (int count in mCounts)
            {
                countsString += count + " ";
            }
            Serialization.serializeString(typeNode, "type-name", mTypeName);
            Serialization.serializeString(typeNode, "counts", countsString);
        }

        /// <summary>
        /// Splits on spaces and skips empty pieces, such as the one after the trailing space.
        /// Values are appended to whatever the list already holds. Capacity is neither saved nor
        /// applied here.
        /// </summary>
        public void deserialize(System.Xml.XmlNode node)
        {
            mTypeName = Serialization.deserializeString(node["type-name"]);
            string countsString = Serialization.deserializeString(node["counts"]);
            string[] counts = countsString.Split(' ');
            foreach (string count in counts)
            {
                if (count.Length > 0)
                {
                    mCounts.Add(int.Parse(count.Trim()));
                }
            }
        }

        /// <summary>
        /// Starts from 0, so an empty history or one with only negative counts returns 0.
        /// </summary>
        public int getMax()
        {
            int max = 0;
            foreach (int count in mCounts)
            {
                if (count > max)
                {
                    max = count;
                }
            }
            return max;
        }

        private string mTypeName;
        private int mCapacity = 20;
        private List<int> mCounts = new List<int>();
    }
}
