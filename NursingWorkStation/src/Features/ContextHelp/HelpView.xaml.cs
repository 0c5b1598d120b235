/*
 * Shows a maximized help overlay for a window and one of its user controls. The constructor asks
 * HelpHelper for help items keyed by the window's and the user control's type names. It then walks
 * each visual tree and adds a HelpImageView marker to HelpCanvas above every visible control whose
 * name matches an item. Finally it moves the exit button over the control named help. Markers are
 * placed at the controls' screen positions in device-independent units, used directly as canvas
 * coordinates. Leaving through the exit button also closes any HelpDataView popups the markers
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NursingWorkStation.Features.ContextHelp {
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    public partial class HelpView {
        #region Constructors

        public HelpView(Window parentWindow, UserControl userControl) {
            InitializeComponent();

            // The return comes before WindowState is set, so with either argument null the window
            // stays empty and is not maximized.
            if (userControl == null || parentWindow == null) return;

            WindowState = WindowState.Maximized;
            Type windowType = parentWindow.GetType();
            Type userControlType = userControl.GetType();
            List<HelpItem> lWindowHelpItemList = HelpHelper.GetWindowHelpItems(windowType.Name, userControlType.Name);
            List<HelpItem> lUserControlHelpItemList = HelpHelper.GetUserControlHelpItems(windowType.Name, userControlType.Name);
            DisplayHelpUserControls(parentWindow, lWindowHelpItemList);
            DisplayHelpUserControls(userControl, lUserControlHelpItemList);
            DisplayExitButton(parentWindow);
        }

        private void DisplayExitButton(Window shell) {

            if (shell == null) return;

            IEnumerable<Control> shellControls = FindVisualChildren<Control>(shell);
            foreach (var hControl in shellControls) {

                // Controls without a name have an empty Name and are skipped, and the match
                // ignores case and outer spaces. If several controls match, the last one found
                // decides where the button goes.
                if (hControl.Name.Trim().ToLower() != "help") continue;

                System.Windows.Point relativePoint = hControl.PointToScreen(new System.Windows.Point(0, 0));
                PresentationSource presentationSource = PresentationSource.FromVisual(shell);
                System.Windows.Point ptCopy = presentationSource.CompositionTarget.TransformFromDevice.Transform(relativePoint);
                // The exit button copies the help control's size and screen position, so it sits
                // over that control.
                btnExitHelp.Width = hControl.ActualWidth;
                btnExitHelp.Height = hControl.ActualHeight;

                Canvas.SetLeft(btnExitHelp, ptCopy.X);
                Canvas.SetTop(btnExitHelp, ptCopy.Y);
            }
        }

        private void DisplayHelpUserControls(Window shell, List<HelpItem> helpItems) {
            if (shell == null) return;

            // FindVisualChildren is lazy, so each loop below walks the visual tree again. The
            // first loop only writes every control's name to the console.
            IEnumerable<Control> windowControls = FindVisualChildren<Control>(shell);
            foreach (var hControl in windowControls) {
                Console.WriteLine(hControl.Name);
            }
            foreach (var hControl in windowControls) {
                // An item matches when its name equals the control's name, ignoring case and outer
                // spaces, and the control is visible. Only the first matching item is used, so
                // duplicate names in the help data still give one marker per control.
                IEnumerable<HelpItem> lControlList = helpItems.Where(helpItem => helpItem.Name.Trim().ToLower() == hControl.Name.Trim().ToLower() && hControl.IsVisible);
                HelpItem lItem = lControlList.FirstOrDefault();
                if (lItem == null) continue;

                var lHelpImageView = new HelpImageView(lItem.Name, lItem.Header, lItem.Content);
                HelpCanvas.Children.Add(lHelpImageView);
                System.Windows.Point relativePoint = hControl.PointToScreen(new System.Windows.Point(0, 0));
                PresentationSource presentationSource = PresentationSource.FromVisual(shell);
                System.Windows.Point ptCopy = presentationSource.CompositionTarget.TransformFromDevice.Transform(relativePoint);
                // The marker goes a quarter of the control's width right of its left edge and 50
                // units above its top. A control at (200, 400) with width 120 gets a marker at
                // (230, 350).
                Canvas.SetLeft(lHelpImageView, ptCopy.X + hControl.ActualWidth / 4);
                Canvas.SetTop(lHelpImageView, ptCopy.Y - 50);
            }
        }

        private void DisplayHelpUserControls(UserControl userControl, List<HelpItem> helpItems) {
            if (userControl == null) return;

            // Matching and placement are the same as in the Window overload, but the device
            // transform comes from the user control's presentation source.
            IEnumerable<Control> childControls = FindVisualChildren<Control>(userControl);
            foreach (var hControl in childControls) {
                IEnumerable<HelpItem> lControlList = helpItems.Where(helpItem => helpItem.Name.Trim().ToLower() == hControl.Name.Trim().ToLower() && hControl.IsVisible);
                HelpItem lItem = lControlList.FirstOrDefault();
                if (lItem == null) continue;

                var lHelpImageView = new HelpImageView(lItem.Name, lItem.Header, lItem.Content);
                HelpCanvas.Children.Add(lHelpImageView);
                System.Windows.Point relativePoint = hControl.PointToScreen(new System.Windows.Point(0, 0));
                PresentationSource presentationSource = PresentationSource.FromVisual(userControl);
                System.Windows.Point ptCopy = presentationSource.CompositionTarget.TransformFromDevice.Transform(relativePoint);
                Canvas.SetLeft(lHelpImageView, ptCopy.X + hControl.ActualWidth / 4);
                Canvas.SetTop(lHelpImageView, ptCopy.Y - 50);
            }
        }

        /// <summary>
        /// Depth-first, pre-order search: each child of type T is yielded before its descendants,
        /// and children of other types are still searched. The root itself is never yielded, a null
        /// root yields nothing, and being an iterator it runs only as the result is enumerated.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject {
            if (depObj == null) yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++) {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T) yield return (T)child;

                foreach (T childOfChild in FindVisualChildren<T>(child)) {
                    yield return childOfChild;
                }
            }
        }
        #endregion

        #region Event Logic

        /// <summary>
        /// Open HelpDataView popups are separate windows, so they are closed first, and then this
        /// window closes.
        /// </summary>
        private void ExitHelp_Click(object sender, RoutedEventArgs e) {
            foreach (var w in Application.Current.Windows) {
                if (w is HelpDataView) ((HelpDataView)w).Close();
            }
            Close();
        }

        #endregion
    }
}
