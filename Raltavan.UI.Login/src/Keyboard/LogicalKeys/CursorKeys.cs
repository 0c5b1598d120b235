/*
 * Names the four arrow directions as a plain enumeration of cursor movements.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public enum CursorKeys
    {
        Up,
        Down,
        Left,
        Right
    }
}
