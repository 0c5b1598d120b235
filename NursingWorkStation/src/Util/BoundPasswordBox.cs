/*
 * Lets a PasswordBox's Password take part in data binding through attached properties, since
 * Password itself cannot be bound. Setting BindPassword to true subscribes to PasswordChanged.
 * Typing then copies Password into BoundPassword, and a change to BoundPassword from a binding is
 * written back into the box. The private UpdatingPassword flag marks a change that started in the
 * box, so the property-changed callback does not write the same text back into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace NursingWorkStation.Util
{
    public static class BoundPasswordBox
    {
        public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached(
            "BoundPassword", typeof(string), typeof(BoundPasswordBox),
            new FrameworkPropertyMetadata(string.Empty, OnBoundPasswordChanged));

        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached(
            "BindPassword", typeof(bool), typeof(BoundPasswordBox), new PropertyMetadata(false, OnBindPasswordChanged));

        /// <summary>
        /// Private flag that is set only for the duration of HandlePasswordChanged.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached(
            "UpdatingPassword", typeof(bool), typeof(BoundPasswordBox));

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;

            // Does nothing unless BindPassword is true on the element.
            if (d == null || !GetBindPassword(d))
            {
                return;
            }
            // this to avoid recursive event when use binding two way 
            box.PasswordChanged -= HandlePasswordChanged;

            string newPassword = (string)e.NewValue;

            // Skipped when the change came from the box itself, which already holds that text.
            if (!GetUpdatingPassword(box))
            {
                box.Password = newPassword;
            }
            // Re-attached only after the write, so setting Password above cannot re-enter
            // HandlePasswordChanged.
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var box = dp as PasswordBox;
            if (box == null)
            {
                return;
            }

            var oldValue = (bool)e.OldValue;
            var newValue = (bool)e.NewValue;

            // The old handler is removed before adding, so toggling the flag never subscribes
            // twice.
            if (oldValue)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }
            if (newValue)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        /// <summary>
        /// Copies the box's text into BoundPassword with the flag raised, so OnBoundPasswordChanged
        /// leaves the box alone.
        /// </summary>
        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;

            SetUpdatingPassword(box, true);
            SetBoundPassword(box, box.Password);
            SetUpdatingPassword(box, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
