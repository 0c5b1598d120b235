/*
 * When the control first loads, it hands the OldPassword box to Extensions.DelayedFocus and then
 * removes its own Loaded handler, so later Loaded events do not refocus it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Security;
using Caliburn.Micro;
using Action = System.Action;
using Extensions = Raltavan.UI.Login.Extensions;

namespace NursingWorkStation.Features.Dialogs
{
    public partial class ChangePasswordView : UserControl
    {
        public ChangePasswordView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Extensions.DelayedFocus(OldPassword);
            Loaded -= OnLoaded;
        }
    }
}
