/*
 * Builds a numeric keypad by filling the inherited Keys collection with twelve on-screen keys,
 * each placed by its grid row and column. The two outer keys of the bottom row are not digits: the
 * left one sends VirtualKeyCode.Delete under the Clear resource label, and the right one sends
 * Backspace under the Del resource label.
 */
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using NursingWorkStation.Properties;
using System.Collections.ObjectModel;
using Raltavan.UI.Login.Keyboard.Controls;

namespace NursingWorkStation.Keyboard.Controls
{
    /// <summary>
    ///     A <see cref="OnScreenKeyboard">On Screen Keyboard</see> that displays a Numeric keypad
    /// </summary>
    public class OnScreenKeypad : UniformOnScreenKeyboard
    {
        #region Constructors

        /// <summary>
        /// A 4×3 calculator layout: 7-8-9 on top, then 4-5-6 and 1-2-3, with 0 centred on the
        /// bottom row. Every digit shares VirtualKeyCode.Character, so only its display name tells
        /// digits apart.
        /// </summary>
        public OnScreenKeypad()
        {
            // Keys is assigned a whole new collection, and each key's GridRow and GridColumn pick
            // its cell in rows 0 to 3 and columns 0 to 2. For example, "5" at row 1, column 1
            // lands in the centre cell. Editing a resource string changes only a key's label,
            // because the action comes from its VirtualKeyCode.
            Keys = new ObservableCollection<OnScreenKey>
                {
                    // Row 0
                    new OnScreenKey {GridRow = 0, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, "7")},
                    new OnScreenKey {GridRow = 0, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "8")},
                    new OnScreenKey {GridRow = 0, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Character, "9")},

                    // Row 1
                    new OnScreenKey {GridRow = 1, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, "4")},
                    new OnScreenKey {GridRow = 1, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "5")},
                    new OnScreenKey {GridRow = 1, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Character, "6")},

                    // Row 2
                    new OnScreenKey {GridRow = 2, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Character, "1")},
                    new OnScreenKey {GridRow = 2, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "2")},
                    new OnScreenKey {GridRow = 2, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Character, "3")},

                    // Row 3
                    new OnScreenKey {GridRow = 3, GridColumn = 0, Key = new VirtualKey(VirtualKeyCode.Delete, Properties.Resources.Clear)},
                    new OnScreenKey {GridRow = 3, GridColumn = 1, Key = new VirtualKey(VirtualKeyCode.Character, "0")},
                    new OnScreenKey {GridRow = 3, GridColumn = 2, Key = new VirtualKey(VirtualKeyCode.Backspace, Properties.Resources.Del)}
                };
        }
        #endregion Constructors
    }
}
