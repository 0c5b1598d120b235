/*
 * Static WPF helpers: two attached properties that any element can carry for templates or styles
 * to read, and wrappers around one shared Caliburn.Micro WindowManager that open popups, progress
 * windows and modal dialogs. Each show method pairs a view model with a fresh ExpandoObject of
 * window settings, which Caliburn applies by member name to the created popup or window. The
 * dialog wrappers block until the dialog closes and cast its result to bool. EmergencyExit shows a
 * formatted error box and then ends the process.
 */
using System.Dynamic;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Caliburn.Micro;
using NursingWorkStation.Features.Dialogs;
using NursingWorkStation.Models;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Util
{
    public static class CommonUIHelpers
    {
        /// <summary>
        /// Attached property whose default is null; no change callback is registered, so setting it
        /// only stores the image on the element.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached("Image", typeof(ImageSource), typeof(CommonUIHelpers), new FrameworkPropertyMetadata(null));
        public static ImageSource GetImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(ImageProperty);
        }
        public static void SetImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(ImageProperty, value);
        }

        /// <summary>
        /// Attached string property that works like Image; nothing here parses or validates the
        /// string, and the default is null.
        /// </summary>
        public static readonly DependencyProperty GeometrySourceProperty = DependencyProperty.RegisterAttached("GeometrySource", typeof(string), typeof(CommonUIHelpers), new FrameworkPropertyMetadata(null));
        public static string GetGeometrySource(DependencyObject obj)
        {
            return (string)obj.GetValue(GeometrySourceProperty);
        }
        public static void SetGeometrySource(DependencyObject obj, string value)
        {
            obj.SetValue(GeometrySourceProperty, value);
        }

        /// <summary>
        /// Created once when the class initializes and shared by every show method below.
        /// </summary>
        private static readonly WindowManager m_WindowManager = new WindowManager();

        /// <summary>
        /// Returns a dictionary of properties that you would like to have for the popup.
        /// </summary>
        public static dynamic PopupSettings()
        {
            // A new ExpandoObject on each call, so a caller can change the returned settings
            // without affecting any other popup.
            dynamic settings = new ExpandoObject();
            settings.StaysOpen = false;
            settings.AllowTransparency = true;
            settings.PopupAnimation = PopupAnimation.Fade;
            // With MousePoint placement, the offsets below open the popup 50 units left of and 30
            // units above the pointer.
            settings.PlacementMode = PlacementMode.MousePoint;
            settings.HorizontalOffset = -50d;
            settings.VerticalOffset = -30d;
            return settings;
        }

        /// <summary>
        /// Returns a dictionary of properties that you would like to have for the modal dialog.
        /// </summary>
        public static dynamic DialogSettings()
        {
            // Gives a borderless, non-resizable, transparent window that sizes to its content and
            // centers on its owner; WPF accepts AllowsTransparency only when WindowStyle is None,
            // so these two settings go together.
            dynamic settings = new ExpandoObject();
            settings.ResizeMode = ResizeMode.NoResize;
            settings.WindowStyle = WindowStyle.None;
            settings.SizeToContent = SizeToContent.WidthAndHeight;
            settings.Background = Brushes.Transparent;
            settings.AllowsTransparency = true;
            settings.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return settings;
        }

        /// <summary>
        /// Returns a dictionary of properties that you would like to have for the ProgressWait.
        /// </summary>
        public static dynamic ProgressWaitSettings()
        {
            // Same settings as DialogSettings but without WindowStartupLocation, so the progress
            // window uses the default placement.
            dynamic settings = new ExpandoObject();
            settings.ResizeMode = ResizeMode.NoResize;
            settings.WindowStyle = WindowStyle.None;
            settings.SizeToContent = SizeToContent.WidthAndHeight;
            settings.Background = Brushes.Transparent;
            settings.AllowsTransparency = true;
            return settings;
        }


        /*************************************************************************************************************************************************************/
        /**************************************************************************** COMMON METHODS *****************************************************************/
        /*************************************************************************************************************************************************************/

        /// <summary>
        /// Shows a popup window with specified view model
        /// </summary>
        public static void ShowUserPopup(object popup)
        {
            m_WindowManager.ShowPopup(popup, null, PopupSettings());
        }

        /// <summary>
        /// Shows a barber pole waiting dialog and optionally, a progress bar.
        /// </summary>
        public static ProgressWaitViewModel ShowProgressWait(string message, int timeout, bool userCanAbort, System.Action<ProgressWaitResult> onComplete)
        {
            var vm = new ProgressWaitViewModel(message, timeout, userCanAbort, onComplete);
            // ShowWindow is not modal, so this returns while the wait window stays open, and the
            // caller keeps the view model to drive it.
            m_WindowManager.ShowWindow(vm, null, ProgressWaitSettings());
            // return the view model so that the caller can update the ProgressValue or any other property
            return vm;
        }

        /// <summary>
        /// Shows a modal dialog with a specified view model
        /// </summary>
        /// <param name="dialogViewModel">A view model to show</param>
        public static bool ShowEditDialog<T>(EditDialogViewModel<T> dialogViewModel) where T : class
        {
            // ShowDialog blocks until the window closes, and its nullable result is cast to bool.
            return (bool)m_WindowManager.ShowDialog(dialogViewModel, null, DialogSettings());
        }

        /// <summary>
        /// Shows a common modal dialog with a specific content
        /// </summary>
        public static bool ShowUserDialog(UserDialogViewModel dialogViewModel)
        {
            return (bool)m_WindowManager.ShowDialog(dialogViewModel, null, DialogSettings());
        }

        /// <summary>
        /// Wraps any content in a DialogWindowViewModel with the given title and button captions
        /// and shows it with the standard dialog settings.
        /// </summary>
        public static bool ShowDialogWindow(object content, string title, string defaultButtonTitle, string cancelButtonTitle)
        {
            return (bool)m_WindowManager.ShowDialog(new DialogWindowViewModel(content, title, defaultButtonTitle, cancelButtonTitle), null, DialogSettings());
        }

        /// <summary>
        /// Runs a witness login inside a modal user dialog and returns the view model's
        /// LoggedInUser only when the dialog closes with true, otherwise null; onLoginComplete is
        /// handed to the view model as OnLogin.
        /// </summary>
        public static User CanIGetAWitness(string insufficientPrivilegeMessage, string reasonForLogin, System.Action<User> onLoginComplete = null)
        {
            WitnessLoginViewModel witnessVM = new WitnessLoginViewModel() { DefaultInfoText = reasonForLogin, ExitButtonText = "Cancel", InsufficientPrivilegeText = insufficientPrivilegeMessage, OnLogin = onLoginComplete };
            UserDialogViewModel userDialogViewModel = new UserDialogViewModel(witnessVM, "RaltaVan");

            if (ShowUserDialog(userDialogViewModel))
            {
                return witnessVM.LoggedInUser;
            }

            return null;
        }

        public static void EmergencyExit(string message, string errorCode)
        {
            // Builds the message, a blank line, then the support line; for "Disk full" the text is
            // "Disk full", an empty line, then "Please call your Service/Support Department for
            // assistance".
            StringBuilder sbMessage = new StringBuilder(message);
            sbMessage.AppendLine();
            sbMessage.AppendLine();
            sbMessage.AppendLine("Please call your Service/Support Department for assistance");

            MsgBox.Show(sbMessage.ToString(), "Application Problem", ColorAccent.Error, errorCode);

            // Exit code 1 marks an abnormal end, and the process stops once the message box call
            // returns.
            System.Environment.Exit(1);
        }

        public static void ShowDataSaved()
        {
            // Fixed info message with no error code, used as a common confirmation after a save.
            MsgBox.Show("Data has been saved.", "Saved", ColorAccent.Info);
        }
    }
}
