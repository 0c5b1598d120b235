/*
 * Shows modal message dialogs through Caliburn.Micro. Every short overload forwards to one of two
 * full versions and fills in defaults: an empty caption, the OK button, the Info accent and an
 * empty error code. Overloads that take a bool go to the custom dialog model, and the rest go to
 * the standard one. Each full version opens the dialog through a new WindowManager, waits for it
 * to close and returns the Result held by the view model.
 */
using System.Windows;
using Caliburn.Micro;
using NursingWorkStation.Features.Dialogs;
using NursingWorkStation.Models;

namespace NursingWorkStation.Util
{
    public static class MsgBox
    {
        /// <summary>
        /// Shortest form, with OK button, Info accent, empty caption and no error code.
        /// </summary>
        public static MessageBoxResult Show(string messageText)
        {
            return Show(null, messageText, "", MessageBoxButton.OK, ColorAccent.Info, "");
        }

        public static MessageBoxResult Show(string messageText, string caption, string errorCode)
        {
            return Show(null, messageText, caption, MessageBoxButton.OK, ColorAccent.Info, errorCode);
        }

        public static MessageBoxResult Show(string messageText, string caption, ColorAccent colorAccent)
        {
            return Show(null, messageText, caption, MessageBoxButton.OK, colorAccent, "");
        }

        public static MessageBoxResult Show(string messageText, string caption, ColorAccent colorAccent, string errorCode)
        {
            return Show(null, messageText, caption, MessageBoxButton.OK, colorAccent, errorCode);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption)
        {
            return Show(owner, messageText, caption, MessageBoxButton.OK, ColorAccent.Info, "");
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button)
        {
            return Show(null, messageText, caption, button, ColorAccent.Info, "");
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button)
        {
            return Show(owner, messageText, caption, button, ColorAccent.Info, "");
        }

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, ColorAccent colorAccent, string errorCode = "")
        {
            return Show(null, messageText, caption, button, colorAccent, errorCode);
        }

        /// <summary>
        /// The presence of the bool selects the custom dialog path, and its value is handed on to
        /// MessageBoxCustomViewModel.
        /// </summary>
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, ColorAccent colorAccent, bool custom, string errorCode = "")
        {
            return Show(null, messageText, caption, button, colorAccent, custom, errorCode);
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button,
            ColorAccent colorAccent, string errorCode = "")
        {
            // ShowDialog does not return until the dialog closes, so the Result read below is the
            // user's answer.
            var windowManager = new WindowManager();

            var messageBoxViewModel = new MessageBoxViewModel(messageText, caption, button, colorAccent, errorCode);
            windowManager.ShowDialog(messageBoxViewModel);

            return messageBoxViewModel.Result;
        }

        public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button,
            ColorAccent colorAccent, bool custom, string errorCode = "")
        {
            var windowManager = new WindowManager();

            // Same flow as the standard overload, but the custom view model also receives the
            // custom flag.
            var messageBoxViewModel = new MessageBoxCustomViewModel(messageText, caption, button, colorAccent, custom, errorCode);
            windowManager.ShowDialog(messageBoxViewModel);

            return messageBoxViewModel.Result;
        }
    }
}
