/*
 * Delegate signature for on-screen key events, whose sender is a dependency object.
 */
namespace Raltavan.UI.Login.Keyboard.Controls
{
    using System.Windows;

    public delegate void OnScreenKeyEventHandler(DependencyObject sender, OnScreenKeyEventArgs e);
}
