/*
 * Fills a keypad of five rows and three columns: digits, point and Bksp fill the top four rows,
 * and the exit and editing keys fill the fifth. The uniform base class places each key in its own
 * cell, and every cell is the same size.
 */
using System.Collections.ObjectModel;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    /// Keypad of the Numeric keyboard: large keys for the digits and the point, Bksp beside 0, and
    /// Cancel, Clear and Enter on the bottom row.
    /// </summary>
    public class OnScreenNumericKeypad : UniformOnScreenKeyboard
    {
        /// <summary>
        /// The base constructors leave an empty Keys collection, and the assignment below replaces
        /// it and hooks the new one.
        /// </summary>
        public OnScreenNumericKeypad()
        {
            // The collection is complete before Keys is set, so LayoutKeys runs once. GridRow 0 to
            // 4 and GridColumn 0 to 2 give five rows and three columns, each of the default 1*
            // size. A key's place comes from its GridRow and GridColumn, so the order of the
            // entries does not change the layout.
            Keys = new ObservableCollection<OnScreenKey>
                {
                    new OnScreenKey {GridRow = 0, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, "7")},
                    new OnScreenKey {GridRow = 0, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "8")},
                    new OnScreenKey {GridRow = 0, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Character, "9")},

                    new OnScreenKey {GridRow = 1, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, "4")},
                    new OnScreenKey {GridRow = 1, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "5")},
                    new OnScreenKey {GridRow = 1, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Character, "6")},

                    new OnScreenKey {GridRow = 2, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, "1")},
                    new OnScreenKey {GridRow = 2, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "2")},
                    new OnScreenKey {GridRow = 2, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Character, "3")},

                    new OnScreenKey {GridRow = 3, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, ".")},
                    new OnScreenKey {GridRow = 3, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "0")},
                    new OnScreenKey {GridRow = 3, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Backspace, "Bksp")},

                    new OnScreenKey {GridRow = 4, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Cancel, "Cancel")},
                    new OnScreenKey {GridRow = 4, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Clear, "Clear")},
                    new OnScreenKey {GridRow = 4, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Return, "Enter")}
                };
        }
    }
}
