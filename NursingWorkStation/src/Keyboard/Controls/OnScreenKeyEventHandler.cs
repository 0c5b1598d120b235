/*
 * Delegate for on-screen key events, carrying a DependencyObject sender and OnScreenKeyEventArgs.
 */
using System.Windows;

namespace NursingWorkStation.Keyboard.Controls
{
    public delegate void OnScreenKeyEventHandler(DependencyObject sender, OnScreenKeyEventArgs e);
}
