/*
 * Adds DelayedFocus, which queues focusing an element on its dispatcher instead of focusing it at
 * once.
 */
using System;
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace NursingWorkStation.Util
{
    public static class Extensions
    {
        public static void DelayedFocus(this UIElement uiElement)
        {
            // Render priority runs after pending Normal and DataBind work, so earlier queued
            // updates go first. The element is made focusable first because Focus does nothing on
            // a non-focusable element.
            uiElement.Dispatcher.BeginInvoke(new Action(() =>
            {
                uiElement.Focusable = true;
                uiElement.Focus();
                System.Windows.Input.Keyboard.Focus(uiElement);
            }), DispatcherPriority.Render);
        }
        
    }
}
