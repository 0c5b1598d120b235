/*
 * Maps each CursorKeys direction to the matching arrow virtual key code and a one-character
 * display name.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public class CursorKey : LogicalKeyBase
    {
        public CursorKey(CursorKeys key)
        {
            // Any CursorKeys value other than these four leaves VKeyCode at its default value and
            // DisplayName null.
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
