using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    /// Full QWERTY keyboard of the Standard and Password keyboards, in one section. Letters follow
    /// Caps and Shift, the other character keys follow Shift, and Shift lets go after one
    /// character. Every press reaches the host through KeyPressedEvent as the key's display name
    /// and code, so a character key sends the character it shows.
    /// </summary>
    public class OnScreenKeyboard : Grid
    {
        public delegate void KeyPressedEventHandler(object sender, KeyPressedArgs args);

        /// <summary>
        /// Occurs when a key is pressed
        /// </summary>
        public event KeyPressedEventHandler KeyPressedEvent;

        private readonly TogglingModifierKey m_CapsLock = new TogglingModifierKey("Caps", VirtualKeyCode.CapsLock);
        private readonly TogglingModifierKey m_Shift = new TogglingModifierKey("Shift", VirtualKeyCode.Shift);
        private readonly List<MultiCharacterKey> m_CharacterKeys = new List<MultiCharacterKey>();

        public OnScreenKeyboard()
        {
            // Rows 0 to 3 of character keys, unshifted and shifted, one character per key. They
            // take columns 1 onwards; column 0 and the columns after them hold the wide keys, whose
            // widths bring every row to 15 key widths.
            string[] lower = { "`1234567890-=", "qwertyuiop[]\\", "asdfghjkl;'", "zxcvbnm,./" };
            string[] upper = { "~!@#$%^&*()_+", "QWERTYUIOP{}|", "ASDFGHJKL:\"", "ZXCVBNM<>?" };

            var keys = new ObservableCollection<OnScreenKey>();
            for (int row = 0; row < lower.Length; row++)
                for (int column = 0; column < lower[row].Length; column++)
                {
                    var displays = new List<string> { lower[row][column].ToString(), upper[row][column].ToString() };
                    MultiCharacterKey key = char.IsLetter(lower[row][column])
                        ? new CaseSensitiveKey(VirtualKeyCode.Character, displays)
                        : (MultiCharacterKey)new ShiftSensitiveKey(VirtualKeyCode.Character, displays);
                    m_CharacterKeys.Add(key);
                    keys.Add(new OnScreenKey { GridRow = row, GridColumn = column + 1, Key = key });
                }

            keys.Add(NewKey(0, 14, new VirtualKey(VirtualKeyCode.Backspace, "Bksp"), 2));
            keys.Add(NewKey(1, 0, new VirtualKey(VirtualKeyCode.Clear, "Clear"), 2));
            keys.Add(NewKey(2, 0, m_CapsLock, 1.75));
            keys.Add(NewKey(2, 12, new VirtualKey(VirtualKeyCode.Return, "Enter"), 2.25));
            keys.Add(NewKey(3, 0, m_Shift, 2.5));
            keys.Add(NewKey(3, 11, m_Shift, 2.5));
            keys.Add(NewKey(4, 0, new VirtualKey(VirtualKeyCode.Cancel, "Cancel"), 2.5));
            keys.Add(NewKey(4, 1, new VirtualKey(VirtualKeyCode.Spacebar, "Space"), 10.5));
            keys.Add(NewKey(4, 2, new CursorKey(CursorKeys.Left), 1));
            keys.Add(NewKey(4, 3, new CursorKey(CursorKeys.Right), 1));

            /*Load Wingdings for cursor keys*/
            foreach (var key in keys)
                if (key.Key is CursorKey)
                    key.FontName = new FontFamily("Wingdings");

            Children.Add(new OnScreenKeyboardSection { Keys = keys });
            AddHandler(OnScreenKey.OnScreenKeyPressEvent, new OnScreenKeyEventHandler(OnScreenKeyPress));
        }

        private static OnScreenKey NewKey(int row, int column, ILogicalKey key, double width)
        {
            return new OnScreenKey { GridRow = row, GridColumn = column, Key = key, GridWidth = new GridLength(width, GridUnitType.Star) };
        }

        /// <summary>
        /// Caps and Shift have already flipped when their press arrives, so the displays are set
        /// after each press from the state then in force.
        /// </summary>
        private void OnScreenKeyPress(DependencyObject sender, OnScreenKeyEventArgs e)
        {
            var key = e.OnScreenKey.Key;
            if (KeyPressedEvent != null)
                KeyPressedEvent(this, new KeyPressedArgs(key.DisplayName, key.VKeyCode));

            if (key is MultiCharacterKey)
                m_Shift.IsInEffect = false;
            foreach (var characterKey in m_CharacterKeys)
                characterKey.SelectedIndex = m_Shift.IsInEffect ^ (characterKey is CaseSensitiveKey && m_CapsLock.IsInEffect) ? 1 : 0;
        }
    }
}
