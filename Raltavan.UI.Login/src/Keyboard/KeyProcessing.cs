/*
 * Applies one on-screen key press to a WPF TextBox by editing its Text, selection and caret
 * directly, then returns keyboard focus to that box. ProcessKey maps the VirtualKeyCode to a
 * private handler. Only Backspace, Clear, Spacebar, Left, Right and Character change anything;
 * every other listed code falls through unchanged. The handlers share no state: each reads the
 * box's current CaretIndex, SelectionLength, Text and MaxLength and writes the result straight
 * back.
 */
using System;
using System.Windows.Controls;
using Raltavan.UI.Login.Keyboard.Controls;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard
{
    public static class KeyProcessing
    {
        /// <summary>
        /// Spacebar reuses the character path with a literal space, and Character inserts args.Key
        /// as given, so the inserted text comes from the key code for Spacebar and from the args
        /// for everything else.
        /// </summary>
        public static void ProcessKey(KeyPressedArgs args, TextBox textBox)
        {
            switch (args.VirtualKeyCode)
            {
                case VirtualKeyCode.Null:
                    break;
                case VirtualKeyCode.LeftMouseButton:
                    break;
                case VirtualKeyCode.RightMouseButton:
                    break;
                case VirtualKeyCode.Cancel:
                    break;
                case VirtualKeyCode.MiddleMouseButton:
                    break;
                case VirtualKeyCode.X1MouseButton:
                    break;
                case VirtualKeyCode.X2MouseButton:
                    break;
                case VirtualKeyCode.Backspace:
                    HandleBackspace(textBox);
                    break;
                case VirtualKeyCode.Tab:
                    break;
                case VirtualKeyCode.Clear:
                    HandleClear(textBox);
                    break;
                case VirtualKeyCode.Return:
                    break;
                case VirtualKeyCode.Shift:
                    break;
                case VirtualKeyCode.Control:
                    break;
                case VirtualKeyCode.Menu:
                    break;
                case VirtualKeyCode.Pause:
                    break;
                case VirtualKeyCode.CapsLock:
                    break;
                case VirtualKeyCode.Escape:
                    break;
                case VirtualKeyCode.Spacebar:
                    HandleCharacters(" ", textBox);
                    break;
                case VirtualKeyCode.PageUp:
                    break;
                case VirtualKeyCode.PageDown:
                    break;
                case VirtualKeyCode.End:
                    break;
                case VirtualKeyCode.Home:
                    break;
                case VirtualKeyCode.Left:
                    HandleLeft(textBox);
                    break;
                case VirtualKeyCode.Up:
                    break;
                case VirtualKeyCode.Right:
                    HandleRight(textBox);
                    break;
                case VirtualKeyCode.Down:
                    break;
                case VirtualKeyCode.Select:
                    break;
                case VirtualKeyCode.Print:
                    break;
                case VirtualKeyCode.Execute:
                    break;
                case VirtualKeyCode.Snapshot:
                    break;
                case VirtualKeyCode.Insert:
                    break;
                case VirtualKeyCode.Delete:
                    break;
                case VirtualKeyCode.Help:
                    break;
                case VirtualKeyCode.Character:
                    HandleCharacters(args.Key, textBox);
                    break;
                case VirtualKeyCode.LeftWindow:
                    break;
                case VirtualKeyCode.RightWindow:
                    break;
                case VirtualKeyCode.F1:
                    break;
                case VirtualKeyCode.F2:
                    break;
                case VirtualKeyCode.F3:
                    break;
                case VirtualKeyCode.F4:
                    break;
                case VirtualKeyCode.F5:
                    break;
                case VirtualKeyCode.F6:
                    break;
                case VirtualKeyCode.F7:
                    break;
                case VirtualKeyCode.F8:
                    break;
                case VirtualKeyCode.F9:
                    break;
                case VirtualKeyCode.F10:
                    break;
                case VirtualKeyCode.F11:
                    break;
                case VirtualKeyCode.F12:
                    break;
                case VirtualKeyCode.F13:
                    break;
                case VirtualKeyCode.F14:
                    break;
                case VirtualKeyCode.F15:
                    break;
                case VirtualKeyCode.F16:
                    break;
                case VirtualKeyCode.F17:
                    break;
                case VirtualKeyCode.F18:
                    break;
                case VirtualKeyCode.F19:
                    break;
                case VirtualKeyCode.F20:
                    break;
                case VirtualKeyCode.F21:
                    break;
                case VirtualKeyCode.F22:
                    break;
                case VirtualKeyCode.F23:
                    break;
                case VirtualKeyCode.F24:
                    break;
                case VirtualKeyCode.Numlock:
                    break;
                case VirtualKeyCode.Scroll:
                    break;
                case VirtualKeyCode.LeftShift:
                    break;
                case VirtualKeyCode.RightShift:
                    break;
                case VirtualKeyCode.LeftControl:
                    break;
                case VirtualKeyCode.RightControl:
                    break;
                case VirtualKeyCode.LeftMenu:
                    break;
                case VirtualKeyCode.RightMenu:
                    break;
                case VirtualKeyCode.BrowserBack:
                    break;
                case VirtualKeyCode.BrowserForward:
                    break;
                case VirtualKeyCode.BrowserRefresh:
                    break;
                case VirtualKeyCode.BrowserStop:
                    break;
                case VirtualKeyCode.BrowserSearch:
                    break;
                case VirtualKeyCode.BrowserFavorites:
                    break;
                case VirtualKeyCode.BrowserHome:
                    break;
                case VirtualKeyCode.VolumeMute:
                    break;
                case VirtualKeyCode.VolumeDown:
                    break;
                case VirtualKeyCode.VolumeUp:
                    break;
                case VirtualKeyCode.MediaNextTrack:
                    break;
                case VirtualKeyCode.MediaPrevTrack:
                    break;
                case VirtualKeyCode.MediaStop:
                    break;
                case VirtualKeyCode.MediaPlayPause:
                    break;
                case VirtualKeyCode.LaunchMail:
                    break;
                case VirtualKeyCode.LaunchMediaSelect:
                    break;
                case VirtualKeyCode.LaunchApp1:
                    break;
                case VirtualKeyCode.LaunchApp2:
                    break;
                // A code not named in the switch, such as a value cast from an integer outside the
                // listed cases, throws here, so TextBox.Focus below is not reached for it.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Runs after every handled or ignored key, including the no-op cases, so focus returns
            // to the box after any listed key.
            textBox.Focus();
        }

        /// <summary>
        /// Moves the caret one place right. With a selection, the press only collapses it to length
        /// zero and the caret is not advanced on that press.
        /// </summary>
        private static void HandleRight(TextBox textBox)
        {
            // Text "abc" with caret 3 is already at the end, so the bound check leaves it at 3
            // rather than going past the text.
            if (textBox.SelectionLength > 0)
                textBox.SelectionLength = 0;
            else
               
                if (textBox.CaretIndex < textBox.Text.Length)
                    textBox.CaretIndex += 1;
        }

        /// <summary>
        /// Moves the caret one place left, or only collapses a selection if one exists; at caret 0
        /// nothing moves.
        /// </summary>
        private static void HandleLeft(TextBox textBox)
        {
            if (textBox.SelectionLength > 0)
                textBox.SelectionLength = 0;
            else
                if (textBox.CaretIndex > 0)
                    textBox.CaretIndex -= 1;
        }

        /// <summary>
        /// Empties the box and puts the caret at the start, whatever the caret or selection were
        /// before.
        /// </summary>
        private static void HandleClear(TextBox textBox)
        {
            textBox.Text = "";
            textBox.CaretIndex = 0;
        }

        /// <summary>
        /// Deletes a selection if there is one, otherwise the single character before the caret.
        /// </summary>
        private static void HandleBackspace(TextBox textBox)
        {
            // Caret at 0 with no selection has nothing before it to delete, so this branch is a
            // deliberate no-op and keeps Substring(0, -1) from being reached below.
            if (textBox.CaretIndex == 0 && textBox.SelectionLength == 0)
            { }
            else if (textBox.SelectionLength > 0)
                textBox.SelectedText = "";
            else                
            {
                // The new caret is computed from the pre-edit position before Text is reassigned,
                // then set explicitly. Example: "abcd" with caret 2 becomes "a" + "cd" = "acd",
                // caret 1.
                int caretIndex = textBox.CaretIndex - 1;
                textBox.Text = textBox.Text.Substring(0, textBox.CaretIndex - 1) + textBox.Text.Substring(textBox.CaretIndex);
                textBox.CaretIndex = caretIndex;
            }
        }

        /// <summary>
        /// Replaces the selection, or inserts at the caret when none, with key, then advances the
        /// caret by one. MaxLength 0 counts as no limit.
        /// </summary>
        private static void HandleCharacters(string key, TextBox textBox)
        {
            // The length check uses the text before insertion. With MaxLength 4, "abc" accepts one
            // more character; "abcd" falls to the else branch.
            if (textBox.MaxLength == 0 || textBox.Text.Length < textBox.MaxLength)
            {
                textBox.SelectedText = key;
                textBox.CaretIndex += 1;
            }
            else
            {
                // At the limit, typing is accepted only when a selection exists to be overwritten.
                // Example: MaxLength 4, "abcd" with "bc" selected and key "X" gives "aXd"; with
                // nothing selected the key is ignored.
                if (textBox.SelectionLength > 0)
                {
                    textBox.SelectedText = key;
                    textBox.CaretIndex += 1;
                }
            }
        }
    }
}
