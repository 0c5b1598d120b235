/*
 * A help marker shown over one control while help is displayed; it holds that control's name,
 * header and help text. Touching it toggles an inline text block. Clicking it opens a HelpDataView
 * popup beside it, sized from the parent canvas, and a second click closes that popup. Only one
 * popup stays open, because other HelpDataView windows are closed before a new one is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NursingWorkStation.Features.ContextHelp {
    /// <summary>
    /// Interaction logic for HelpImageView.xaml
    /// </summary>
    public partial class HelpImageView {
        #region Public Properties

        public string Header { get; set; }
        /// <summary>
        /// Name and Content are declared with new, so they hide the inherited members; access
        /// through a base type reaches the inherited ones instead.
        /// </summary>
        public new string Name { get; set; }

        public new string Content {
            get {
                // tbHelpContent exists only after InitializeComponent. Before that, reads give
                // empty text and writes are lost, which is why both constructors initialize first.
                if (tbHelpContent == null) return string.Empty;
                return tbHelpContent.Text;
            }
            set {
                if (tbHelpContent == null) return;
                tbHelpContent.Text = value;
            }
        }

        public HelpDataView HelpWebBrowser { get; set; }

        #endregion

        #region Constructors

        public HelpImageView() {
            InitializeComponent();
            HelpWebBrowser = null;
            Name = string.Empty;
            Header = string.Empty;
            Content = string.Empty;
        }

        public HelpImageView(string name, string header, string content) {
            InitializeComponent();
            Name = name;
            Header = header;
            Content = content;
            HelpWebBrowser = null;
        }

        #endregion

        #region Event Logic

        private void imageHelp_TouchDown(object sender, TouchEventArgs e) {
            // Any state other than Visible, Collapsed included, turns to Visible.
            if (tbHelpContent.Visibility == Visibility.Visible) tbHelpContent.Visibility = Visibility.Hidden;
            else tbHelpContent.Visibility = Visibility.Visible;
        }

        private void imageHelp_MouseDown(object sender, MouseButtonEventArgs e) {
            if (HelpWebBrowser != null && HelpWebBrowser.IsVisible) {
                HelpWebBrowser.Close();
                return;
            }

            foreach (Window w in Application.Current.Windows) {
                if (w is HelpDataView) w.Close();
            }

            var canvas = Parent as Canvas;
            if (canvas != null) {
                HelpWebBrowser = new HelpDataView(Content);
                // The popup takes forty percent of each canvas dimension, so a 1920 by 1080 canvas
                // gives 768 by 432.
                HelpWebBrowser.Width = 0.4 * canvas.ActualWidth;
                HelpWebBrowser.Height = 0.4 * canvas.ActualHeight;

                Point relativePoint = PointToScreen(new Point(0, 0));
                PresentationSource presentationSource = PresentationSource.FromVisual(this);
                // TransformFromDevice turns the device-pixel screen point into device-independent
                // units. At 150 percent scaling, (300, 600) becomes (200, 400).
                Point ptCopy = presentationSource.CompositionTarget.TransformFromDevice.Transform(relativePoint);

                int horizontalOffset = 50;
                int verticalOffset = 58;
                double canvasWidth = canvas.ActualWidth;
                double canvasHeight = canvas.ActualHeight;
                double top = ptCopy.Y;
                double left = ptCopy.X;

                // The popup goes above the marker if it fits, else 58 units below it, else it
                // stays at the marker's top. With top 500 and height 432, 442 units are free
                // above, so top becomes 68.
                if (top - verticalOffset > HelpWebBrowser.Height) {
                    top -= HelpWebBrowser.Height;
                }
                else if (canvasHeight - (top + verticalOffset) > HelpWebBrowser.Height) {
                    top += verticalOffset;
                }

                // The popup goes 50 units right of the marker if it fits, else so that it ends at
                // the marker's left edge, else it stays put.
                if (canvasWidth - (left + horizontalOffset) > HelpWebBrowser.Width) {
                    left += horizontalOffset;
                }
                else if (left - horizontalOffset > HelpWebBrowser.Width) {
                    left -= HelpWebBrowser.Width;
                }

                HelpWebBrowser.Top = top;
                HelpWebBrowser.Left = left;
                HelpWebBrowser.Show();
            }
            Console.WriteLine(Parent.GetType().ToString());
        }

        #endregion
    }
}
