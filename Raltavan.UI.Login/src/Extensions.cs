using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Raltavan.UI.Login
{
    /// <summary>
    /// Set of Extension methods
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Allows any control to have its focus set. The focus is applied at render priority.
        /// </summary>
        /// <param name="uiElement">UI Element to focus</param>
        public static void DelayedFocus(this UIElement uiElement)
        {
            // Queued at Render priority, so focus is applied after pending layout work. The call
            // returns before the element has focus.
            uiElement.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        // Focus() has no effect on an element that is not focusable, so this is
                        // set first.
                        uiElement.Focusable = true;
                        uiElement.Focus();
                        System.Windows.Input.Keyboard.Focus(uiElement);
                    }), System.Windows.Threading.DispatcherPriority.Render);
        }
        /// <summary>
        ///  Allows access to the ForEach method for Extension
        ///  <param name="enumerable">IEnumerable of T</param>
        ///  <param name="action">Action to apply</param>
        /// </summary>
        public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            // Runs the action on each item in order. An exception from the action stops the loop.
            foreach (T item in enumerable)
            {
                action(item);
            }
        }
    }
}
