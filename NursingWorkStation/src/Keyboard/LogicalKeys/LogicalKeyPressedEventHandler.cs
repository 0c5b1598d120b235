/*
 * Delegate for ILogicalKey's LogicalKeyPressed event, carrying LogicalKeyEventArgs to its
 * handlers.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public delegate void LogicalKeyPressedEventHandler(object sender, LogicalKeyEventArgs e);
}
