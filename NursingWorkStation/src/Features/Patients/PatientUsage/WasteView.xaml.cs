/*
 * Code-behind for the waste-entry window. It fills the reason grid, filters on-screen keypad input
 * into the quantity box, and forwards complete and cancel keys to WasteViewModel, which it takes
 * from the DataContext on load. A pick in the grid is published as a WasteReasonSelectedEvent, and
 * WasteViewModel handles that event to store the reason.
 */
using Raltavan.UI.Login.Keyboard.Controls;
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using BRILEVIO.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Features.Patients.PatientUsage
{
    /// <summary>
    /// Interaction logic for WasteView.xaml
    /// </summary>
    public partial class WasteView : Window
    {
        public WasteViewModel ViewModel { get; set; }
        public WasteView()
        {
            InitializeComponent();
            NumberKeyboard.KeyPressedEvent += new OnScreenNumericKeypad.KeyPressedEventHandler(KeyPressedEvent);
            List<WasteReasonItemViewModel> list = new List<WasteReasonItemViewModel>();
            // Each returned reason becomes one grid row, in the order the facility returns them.
            foreach (BRILEVIO.Data.Model.WasteReason reason in Facility.Instance.GetWasteReasons(true))
            {
                list.Add(new WasteReasonItemViewModel(reason));
            }
            dgWasteReasons.ItemsSource = list;
        }
        private void KeyPressedEvent(object sender, KeyPressedArgs args)
        {
            switch (args.VirtualKeyCode)
            {
                case VirtualKeyCode.Cancel:
                    ViewModel.Cancel();
                    break;
                case VirtualKeyCode.Return:
                    ViewModel.Complete();
                    break;
                case VirtualKeyCode.Character:
                    // Only digits and a decimal point pass this check; any other character key is
                    // dropped.
                    if (args.Key == "0" || args.Key == "1" || args.Key == "2" || args.Key == "3" || args.Key == "4" || args.Key == "5" || args.Key == "6" || args.Key == "7" || args.Key == "8" || args.Key == "9" || args.Key == ".")
                    {
                        // A second decimal point is ignored.
                        if (args.Key == "." && Text.Text.Contains(".")) return;
                        // Once a point exists, at most three digits may follow it. "1.23" still
                        // accepts a digit, but for "1.234" the length 5 minus the point index 1
                        // gives 4, which exceeds 3, so the key is refused.
                        if (Text.Text.Contains("."))
                        {
                            int index = Text.Text.LastIndexOf('.');
                            if (Text.Text.Length - index > 3) return;
                            KeyProcessing.ProcessKey(args, Text);
                        }
                        else KeyProcessing.ProcessKey(args, Text);
                    }
                    break;
                default:
                    // Keys other than Cancel, Return and character keys go to KeyProcessing
                    // unfiltered.
                    KeyProcessing.ProcessKey(args, Text);
                    break;
            }
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            this.Text.Focus();
            Text.SelectAll();
            // ViewModel is assigned only here, and it is null if the DataContext is not a
            // WasteViewModel; the key handlers depend on it.
            ViewModel = this.DataContext as WasteViewModel;
        }
        /// <summary>
        /// Lets the window be dragged while the left mouse button is held.
        /// </summary>
        private void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Both Cancel and Escape cancel the dialog; other keys cause no action here.
                case Key.Cancel:
                    ViewModel.Cancel();
                    break;
                case Key.Return:
                    ViewModel.Complete();
                    break;
                case Key.Escape:
                    ViewModel.Cancel();
                    break;
            }
        }

        private void WasteReasons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that only removes the selection publishes nothing, so the view model keeps
            // the last reason picked.
            if (e.AddedItems.Count > 0)
            {
                WasteReasonItemViewModel selectedItem = (WasteReasonItemViewModel)e.AddedItems[0];
                Util.EventAggregation.Publish(new WasteReasonSelectedEvent(selectedItem));
            }
        }
    }
}
