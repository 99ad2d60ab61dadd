using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Setting with multiple values that are cycled in GUI
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Setting(string name)
        {
            mName = name;
        }

        /// <summary>
        /// Get name
        /// </summary>
        public string getName()
        {
            return mName;
        }

        /// <summary>
        /// Get current value index
        /// </summary>
        public int getValue()
        {
            return mValue;
        }

        /// <summary>
        /// Get possible values
        /// </summary>
        public List<string> getValues()
        {
            return mValues;
        }

        /// <summary>
        /// Add a value
        /// </summary>
        /// <param name="value">Value to add</param>
        public void addValue(string value)
        {
            addValue(value, value);
        }

        /// <summary>
        /// Add a value
        /// </summary>
        /// <param name="value">Value to add</param>
        /// <param name="visibleValue">Visible version of the value</param>
        public void addValue(string value, string visibleValue)
        {
            mValues.Add(value);
            mVisibleValues.Add(visibleValue);
        }

        /// <summary>
        /// Increase the value
        /// </summary>
        /// <return>True if the value has changed</return>
        public bool increaseValue()
        {
            mValue = (mValue + 1) % mValues.Count;
            return true;
        }

        /// <summary>
        /// Decrease the value
        /// </summary>
        /// <return>True if the value has changed</return>
        public bool decreaseValue()
        {
            mValue--;

            if (mValue < 0)
            {
                mValue = mValues.Count - 1;
            }

            return true;
        }

        /// <summary>
        /// Set the value
        /// </summary>
        public void setValue(int value)
        {
            mValue = value;
        }

        /// <summary>
        /// Get current string value
        /// </summary>
        public string getStringValue()
        {
            return mValues[mValue];
        }

        /// <summary>
        /// Get current visible string value
        /// </summary>
        public string getVisibleValue()
        {
            if (0 <= mValue && mValue < mVisibleValues.Count)
            {
                return mVisibleValues[mValue];
            }
            return string.Empty;
        }

        /// <summary>
        /// Set the value based on a string
        /// </summary>
        public void setStringValue(string value)
        {
            for (int i = 0, count = mValues.Count; i < count; ++i)
            {
                if (mValues[i] == value)
                {
                    mValue = i;
                    break;
                }
            }
        }

        private string mName;
        private int mValue;

        private List<string> mValues = new List<string>();
        private List<string> mVisibleValues = new List<string>(); // Alternative string to show instead of the regular one
    };
}
