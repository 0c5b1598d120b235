/*
 * Code-behind for the pharmacy check dialog. When automated checks are on, it looks up the
 * approving pharmacist while the code is typed. The text handler clears the name when the code or
 * either the PatientKey or SupplyKey label is blank. Otherwise it queues PopulatePharmName on the
 * dispatcher, which checks again and fills the name only when the unused-code lookup accepts the
 * code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    /// <summary>
    /// Interaction logic for PharmacyCheckView.xaml
    /// </summary>
    public partial class PharmacyCheckView
    {
        
        public PharmacyCheckView()
        {
            InitializeComponent();
            
            // Puts the cursor in the code box so the user can type straight away.
            SelectedPharmacyCode.Focus();
        }
        private void SelectedPharmacyCode_TextChanged(object sender, TextChangedEventArgs e)
        {            
            if (Facility.Instance.AutomatedPharmacyCheckTurnedOn == false)
                return;
            if (string.IsNullOrWhiteSpace(SelectedPharmacyCode.Text) || string.IsNullOrWhiteSpace(PatientKey.Content.ToString()) || string.IsNullOrWhiteSpace(SupplyKey.Content.ToString()))
                 SelectedApprovingPharmacist.Text = string.Empty;
            else
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,new Action(PopulatePharmName));

        }

        private void PopulatePharmName()
        {
            // Re-checked because the fields can change between queueing and running.
            if (string.IsNullOrWhiteSpace(SelectedPharmacyCode.Text) || string.IsNullOrWhiteSpace(PatientKey.Content.ToString()) || string.IsNullOrWhiteSpace(SupplyKey.Content.ToString()))
                SelectedApprovingPharmacist.Text = string.Empty;
            else
            {
                string code = SelectedPharmacyCode.Text.Trim();
                // Both labels must hold integer text, since int.Parse throws otherwise.
                int patientKey = int.Parse(PatientKey.Content.ToString());
                int supplyKey = int.Parse(SupplyKey.Content.ToString());
                PharmacyCheck pharmacyCheck = new PharmacyCheck();
                bool wasExpired = false;
                string apName;
                pharmacyCheck.Code = code;
                pharmacyCheck.PatientKey = patientKey;
                pharmacyCheck.SupplyKey = supplyKey;
                
                if (pharmacyCheck.FindUnusedPharmacyCode(ref wasExpired, out apName))
                    SelectedApprovingPharmacist.Text = apName;                 
                else
                     SelectedApprovingPharmacist.Text = string.Empty;
            }
        }
    }
}
