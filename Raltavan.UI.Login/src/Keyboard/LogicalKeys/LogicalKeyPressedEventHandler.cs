/*
 * Delegate signature for handlers notified when a logical key is pressed.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public delegate void LogicalKeyPressedEventHandler(object sender, LogicalKeyEventArgs e);
}
