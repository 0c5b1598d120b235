/*
 * Applies key presses from an on-screen keyboard to a WPF TextBox by editing its Text, caret and
 * selection directly. ProcessKey is the single entry point. It hands Backspace, Clear, Left,
 * Right, Spacebar and character keys to private helpers, treats the other listed codes as no-ops,
 * and then gives focus back to the box. The helpers keep no state of their own: each one reads and
 * writes only the TextBox passed in, so every call acts on that box's current caret and selection.
 */
using System;
using System.Windows.Controls;
using NursingWorkStation.Keyboard.Controls;
using NursingWorkStation.Keyboard.LogicalKeys;

namespace NursingWorkStation.Keyboard
{
    public static class KeyProcessing
    {
        /// <summary>
        /// In the keyboard views shown, Cancel and Return are handled by the view before this
        /// method is called.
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
                // Spacebar takes the same insertion path as character keys, so it obeys the
                // MaxLength rule and replaces any selection.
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
                // A code that no case names throws ArgumentOutOfRangeException and skips the Focus
                // call below, so every VirtualKeyCode value needs a case here, even one that does
                // nothing.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Runs for every code that reaches a case, the no-op ones included, so the box gets
            // focus back even when nothing was edited.
            textBox.Focus();
        }
        /// <summary>
        /// When there is a selection, Right only collapses it and the caret stays at the selection
        /// start. Otherwise the caret moves one place forward and stops at Text.Length, so "abc"
        /// with the caret at 3 is left unchanged.
        /// </summary>
        private static void HandleRight(TextBox textBox)
        {
            if (textBox.SelectionLength > 0)
            {
                textBox.SelectionLength = 0;
            }
            else if (textBox.CaretIndex < textBox.Text.Length)
            {
                textBox.CaretIndex++;
            }
        }
        /// <summary>
        /// Works like HandleRight in the other direction: a selection is collapsed without moving
        /// the caret, otherwise the caret steps back one place and stops at 0.
        /// </summary>
        private static void HandleLeft(TextBox textBox)
        {
            if (textBox.SelectionLength > 0)
            {
                textBox.SelectionLength = 0;
            }
            else if (textBox.CaretIndex > 0)
            {
                textBox.CaretIndex--;
            }
        }
        /// <summary>
        /// Empties the box whatever the caret or selection was and puts the caret at the start.
        /// </summary>
        private static void HandleClear(TextBox textBox)
        {
            textBox.Text = "";
            textBox.CaretIndex = 0;
        }
        /// <summary>
        /// Removes the selected text if there is any, otherwise the single character before the
        /// caret.
        /// </summary>
        private static void HandleBackspace(TextBox textBox)
        {
            if (textBox.CaretIndex == 0 && textBox.SelectionLength == 0)
                return;

            if (textBox.SelectionLength > 0)
            {
                textBox.SelectedText = "";
            }
            else
            {
                // The target index is saved before Text is replaced so the caret can be put back
                // one place to the left. Example: "abc" with the caret at 2 becomes "a" + "c" =
                // "ac", with the caret at 1.
                var newIdx = textBox.CaretIndex - 1;
                textBox.Text = textBox.Text.Substring(0, textBox.CaretIndex - 1) + textBox.Text.Substring(textBox.CaretIndex);
                textBox.CaretIndex = newIdx;
            }
        }
        /// <summary>
        /// Inserts key at the caret, replacing any selection, and moves the caret one place on. The
        /// check uses the current Text length, so a full box takes input only when there is a
        /// selection to replace.
        /// </summary>
        private static void HandleCharacters(string key, TextBox textBox)
        {
            // A MaxLength of 0 means no limit in TextBox, so insertion is then always allowed.
            if (textBox.MaxLength == 0 || textBox.Text.Length < textBox.MaxLength)
            {
                // Example: MaxLength 3 and "12" with the caret at 2. Since 2 < 3, "3" is inserted,
                // giving "123" with the caret at 3.
                textBox.SelectedText = key;
                textBox.CaretIndex++;
            }
            else
            {
                // Example: MaxLength 3 and "123" with "2" selected. The box is full, but the
                // selection is replaced by "9", giving "193".
                if (textBox.SelectionLength > 0)
                {
                    textBox.SelectedText = key;
                    textBox.CaretIndex++;
                }
            }
        }
    }
}
