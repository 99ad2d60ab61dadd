/*
 * Holds one line of extra information about a selected item: an optional icon, text, tooltip and
 * the selectable it refers to. An item is built either from a texture or from an icon path loaded
 * through ResourceUtil. A set of shared static items for common traits is created by initStrings
 * when the class is first used. The shared items carry an icon and tooltip with empty text and are
 * the same objects for every holder, so calling a setter on one changes it everywhere it appears.
 */
using UnityEngine;

namespace Planetbase
{
    /** Class used to show extended information (icon text, tooltip) for selected items. */
    public class DescriptionItem
    {
        private Selectable mSelectable;
        private Texture2D mIcon;
        private string mText;
        private string mTooltip;

        // Common descriptions
        public static DescriptionItem HighDurability;
        public static DescriptionItem HighPriority;
        public static DescriptionItem Relaxing;
        public static DescriptionItem Surveyed;
        public static DescriptionItem Unoperated;
        public static DescriptionItem Armed;

        public DescriptionItem(string text = null, Texture2D icon = null, string tooltip = null, Selectable selectable = null)
        {
            mIcon = icon;
            mText = text;
            mTooltip = tooltip;
            mSelectable = selectable;
        }

        public DescriptionItem(string text, string iconPath, string tooltip = null, Selectable selectable = null)
        {
            // The icon is loaded here, so the path must resolve at construction time.
            mIcon = ResourceUtil.loadIconColor(iconPath);
            mText = text;
            mTooltip = tooltip;
            mSelectable = selectable;
        }

        /// <summary>
        /// Runs once, before the class is first used. initStrings therefore needs StringList and
        /// the module and resource type lists to be ready at that moment.
        /// </summary>
        static DescriptionItem()
        {
            initStrings();
        }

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

        public void setText(string text)
        {
            mText = text;
        }

        public void setTooltip(string tooltip)
        {
            mTooltip = tooltip;
        }

        public void setIcon(Texture2D icon)
        {
            mIcon = icon;
        }

        public Selectable getSelectable()
        {
            return mSelectable;
        }

        /// <summary>
        /// Public, so it can be called again. Each call replaces all six shared items with new
        /// objects using the current StringList text, while items fetched earlier keep the old
        /// objects.
        /// </summary>
        public static void initStrings()
        {
            // Reuses existing type icons: the control centre module's icon here, and the Gun
            // resource's icon for Armed.
            HighDurability = new DescriptionItem(string.Empty,
                TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeControlCenter>().getIcon(),
                StringList.get("tooltip_high_durability"));

            HighPriority = new DescriptionItem(string.Empty,
                ResourceList.StaticIcons.PriorityUp,
                StringList.get("tooltip_high_priority"));

            Relaxing = new DescriptionItem(string.Empty,
                ResourceList.StaticIcons.Morale,
                StringList.get("tooltip_increases_morale"));

            Surveyed = new DescriptionItem(string.Empty,
                ResourceList.StaticIcons.Security,
                StringList.get("tooltip_surveyed"));

            Unoperated = new DescriptionItem(string.Empty,
                ResourceList.StaticIcons.Unoperated,
                StringList.get("tooltip_unoperated"));

            Armed = new DescriptionItem(string.Empty,
                TypeList<ResourceType, ResourceTypeList>.find<Gun>().getIcon(),
                StringList.get("tooltip_armed"));
        }
    }
}
