using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Interactive GUI
    /// </summary>
    public class GuiWindow
    {
        public enum Exclusivity
        {
            NonExclusive,
            Exclusive,
            PartiallyExclusive
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GuiWindow(GuiLabelItem rootItem, GuiDefinitions.Callback onCancelCallback = null, object callbackParameter = null)
        {
            mRootItem = rootItem;
            mRootItem.setHeight(GuiStyles.getIconSizeMedium());
            mOnCancelCallback = onCancelCallback;
            mCallbackParameter = callbackParameter;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">The text to display in the root label item in this window.</param>
        /// <param name="icon">The icon to display next to the root label item in this window.</param>
        /// <param name="onCancelCallback">Action to perform when exciting GUI with escape, z, or right-click</param>
        public GuiWindow(string text, Texture2D icon, GuiDefinitions.Callback onCancelCallback = null, object callbackParameter = null)
        {
            mRootItem = new GuiLabelItem(text, icon, string.Empty, 0, FontSize.Normal);
            mOnCancelCallback = onCancelCallback;
            mCallbackParameter = callbackParameter;
        }

        /// <summary>
        /// Get cancel action
        /// </summary>
        public GuiDefinitions.Callback getOnCancelCallback()
        {
            return mOnCancelCallback;
        }

        /// <summary>
        /// Set or replace the on-cancel callback of this window.
        /// </summary>
        /// <param name="callback">The callback to perform when this window is canceled.</param>
        public void setOnCancelCallback(GuiDefinitions.Callback callback = null)
        {
            mOnCancelCallback = callback;
        }

        /// <summary>
        /// Get root item
        /// </summary>
        public GuiLabelItem getRootItem()
        {
            return mRootItem;
        }

		/// <summary>
		/// Get height (cached for efficiency)
		/// </summary>
		public float getHeight()
		{
			if (mHeight == -1.0f)
			{
				mHeight = mRootItem.calculateTotalHeight();
			}
			return mHeight;
		}

		/// <summary>
		/// Get width
		/// </summary>
		public virtual float getWidth()
		{
			return Screen.height * 0.4f;
		}

        /// <summary>
        /// Get X coordinate
        /// </summary>
        public float getX()
        {
            return (Screen.width - getWidth()) * 0.5f;
        }

        /// <summary>
        /// Get Y coordinate
        /// </summary>
        public float getY()
        {
            return (Screen.height - getHeight()) * 0.5f;
        }

        /// <summary>
        /// React to escape
        /// </summary>
        public virtual void onCancel()
        {
            if (mOnCancelCallback != null)
            {
                mOnCancelCallback(mCallbackParameter);
            }
        }

        /// <summary>
        /// Initialise
        /// </summary>
        public virtual void init()
        {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        public virtual void destroy()
        {
        }

        /// <summary>
        /// Update
        /// </summary>
        public virtual void update()
        {
        }

        /// <summary>
        /// Get the help type associated with this window.
        /// </summary>
        /// <return>A help window identifier.</return>
        public string getHelpId()
        {
            return mHelpId;
        }
  
		/// <summary>
		/// Get exclusitivity level
		/// </summary>
		public virtual Exclusivity getExclusivity()
		{
			return Exclusivity.NonExclusive;
		}

        private float mHeight = -1.0f;
        protected GuiLabelItem mRootItem;
        private GuiDefinitions.Callback mOnCancelCallback;
        // A optional parameter that is passed to the cancel callback when the window is canceled.
        private object mCallbackParameter;

        // Help window identifier associated with this window.
        protected string mHelpId;
    }
}
