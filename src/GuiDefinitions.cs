/*
 * Declares the delegate type used for UI and message callbacks.
 */
using UnityEngine;


namespace Planetbase
{
    public class GuiDefinitions
    {
        public delegate void Callback(object parameter);
    }
}
