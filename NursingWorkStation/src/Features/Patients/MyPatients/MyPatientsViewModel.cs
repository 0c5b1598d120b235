/*
 * Lets the user choose which active department patients are on their My Patients list. On
 * construction, every active patient goes into one of two collections, depending on whether the
 * logged-in user already lists them. Add and remove events from the view then move row objects
 * between the collections. Nothing is saved until Ok, which replaces the user's whole stored list
 * with the keys in MyPatients and closes the screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Caliburn.Micro;
using NursingWorkStation.Features.Dialogs;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using NursingWorkStation.Util;
using Screen = Caliburn.Micro.Screen;


namespace NursingWorkStation.Features.Patients.MyPatients
{
    using NursingWorkStation.Properties;

    public class MyPatientsViewModel : Screen, Caliburn.Micro.IHandle<AddMyPatientEvent>, Caliburn.Micro.IHandle<RemoveMyPatientEvent>
    {
        public ObservableCollection<PatientListItemViewModel> AllPatients { get; set; }    
        public ObservableCollection<PatientListItemViewModel> MyPatients { get; set; }

        public MyPatientsViewModel()
        {
            AllPatients = new ObservableCollection<PatientListItemViewModel>();
            MyPatients = new ObservableCollection<PatientListItemViewModel>();            
            LoadPatients();
            Util.EventAggregation.Subscribe(this);
        }

        private void LoadPatients()
        {
            Cursor.Current = Cursors.WaitCursor;
            var progress = CommonUIHelpers.ShowProgressWait(Resources.Please_Wait__Loading_Patient_List_, 0, false, null);            
            var department = Facility.Instance.GetCurrentDepartment();
            var patients = department.GetActivePatients();
            // CompareOrdinal sorts by character code, so it is case-sensitive: "Zeta" comes before
            // "adams" because uppercase letters precede lowercase ones.
            patients.Sort((x, y) => string.CompareOrdinal(x.LastName, y.LastName));
            var myPatients = BRILEVIONode.Instance.LoggedInUser.GetMyPatient();            
            foreach (var patient in patients)
            {
                // Matching uses PatientKey alone, and each patient lands in exactly one of the two
                // collections, in sorted order.
                if (myPatients.Any(userPatient => userPatient.PatientKey == patient.PatientKey))
                    MyPatients.Add(new PatientListItemViewModel(patient));
                else
                    AllPatients.Add(new PatientListItemViewModel(patient));
            }
            Cursor.Current = Cursors.Default;
            progress.Close();
        }

        public void Ok()
        {
            try
            {
                // The stored list is cleared first and then rebuilt from MyPatients, so patients
                // moved out are dropped.
                BRILEVIONode.Instance.LoggedInUser.ClearMyPatient();

                foreach (var viewModel in MyPatients)
                {
                    BRILEVIONode.Instance.LoggedInUser.AddMyPatient(viewModel.Patient.PatientKey);

                }
            }
            catch (Exception exception)
            {
                Logging.Fatal(exception);
                var innerException = exception.InnerException;
                MsgBox.Show(exception.Message, Resources.An_error_occurred_updating_My_Patients, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Error);
                // Each nested inner exception gets its own message box, outermost first.
                while (innerException != null)
                {
                    MsgBox.Show(innerException.Message, Resources.An_error_occurred_updating_My_Patients, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Error);
                    innerException = innerException.InnerException;
                }
            }

            // This runs after the catch as well, so the screen closes with true even when saving
            // failed.
            TryClose(true);
        }

        public void Handle(AddMyPatientEvent message)
        {
            if (message == null)
                return;
            if (message.Models == null)
                return;
            foreach (var item in message.Models)
            {
                // The row instances taken from the view's selection are appended at the end, so
                // the alphabetical order is not restored.
                MyPatients.Add(item);
                AllPatients.Remove(item);
            }
        }

        public void Handle(RemoveMyPatientEvent message)
        {
            if (message == null)
                return;
            if (message.Models == null)
                return;
            foreach (var item in message.Models)
            {
                AllPatients.Add(item);
                MyPatients.Remove(item);
            }
        }
    }
}
