/*
 * Window code-behind for entering a sliding range quantity from an on-screen number keyboard or
 * the physical keyboard. Both input paths forward confirm and cancel to the RangeOrderQtyViewModel
 * taken from the DataContext in OnLoad. The on-screen path also filters characters before passing
 * them to KeyProcessing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard;
using Raltavan.UI.Login.Keyboard.Controls;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    /// <summary>
    /// Interaction logic for RangeOrderQtyView.xaml
    /// </summary>
    public partial class RangeOrderQtyView
    {
        public RangeOrderQtyView()
        {
            InitializeComponent();
            NumberKeyboard.KeyPressedEvent += KeyPressedEvent;
            QuantityInput.MaxLength = 3;             
        }

        public RangeOrderQtyViewModel ViewModel { get; set; }

        /// <summary>
        /// ViewModel is null until OnLoad has run, and it stays null if the DataContext is not a
        /// RangeOrderQtyViewModel, so a confirm or cancel before then would throw.
        /// </summary>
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
                    // Only digits and a single point are accepted, and any other character is
                    // dropped without feedback.
                    if (args.Key == "0" || args.Key == "1" || args.Key == "2" || args.Key == "3" || args.Key == "4"
                        || args.Key == "5" || args.Key == "6" || args.Key == "7"
                        || args.Key == "8" || args.Key == "9" || args.Key == ".")
                    {
                        if (args.Key == "." && QuantityInput.Text.Contains("."))
                            return;
                        if (QuantityInput.Text.Contains("."))
                        {
                            int index = QuantityInput.Text.LastIndexOf('.');
                            // Counts characters from the point to the end of the text. With "1.23"
                            // the difference is 3, so one more key passes. With "1.234" it is 4,
                            // so further keys are dropped, which allows at most three decimal
                            // places.
                            if ((QuantityInput.Text.Length - index) > 3)
                                return;
                            KeyProcessing.ProcessKey(args, QuantityInput);
                        }
                        else
                            KeyProcessing.ProcessKey(args, QuantityInput);
                    }

                    break;
                default:
                    KeyProcessing.ProcessKey(args, QuantityInput);
                    break;
            }
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            QuantityInput.Focus();
            QuantityInput.SelectAll();
            ViewModel = DataContext as RangeOrderQtyViewModel;
        }

        private void Move(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down and throws otherwise, which is why the
            // button state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {                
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
    }
}
