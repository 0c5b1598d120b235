/*
 * Builds an arrow key from a CursorKeys value, setting VKeyCode to the matching direction code and
 * a one-character DisplayName. A value outside the four cases leaves both at their defaults.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class CursorKey : LogicalKeyBase
    {
        public CursorKey(CursorKeys key)
        {
            switch (key)
            {
                case CursorKeys.Up:
                    VKeyCode = VirtualKeyCode.Up;
                    DisplayName = "á";
                    break;
                case CursorKeys.Down:
                    VKeyCode = VirtualKeyCode.Down;
                    DisplayName = "â";
                    break;
                case CursorKeys.Left:
                    VKeyCode = VirtualKeyCode.Left;
                    DisplayName = "ß";
                    break;
                case CursorKeys.Right:
                    VKeyCode = VirtualKeyCode.Right;
                    DisplayName = "à";
                    break;
            }
        }
    }
}
