/*
 * Holds the pharmacy check dialog's state and commands: supply item details for display, the
 * entered approval code and approving pharmacist, and the resulting PharmacyCheck. It is built
 * from either a MedOrderSupply or a MedOrderSupplyItemViewModel. On success it writes the check's
 * key back to whichever of the two it was given. ok validates the input and then, depending on the
 * facility setting, either creates a new Used check from manual entry or looks up an existing
 * unused code. Only a successful ok closes with true. cancel warns and closes with false, and the
 * two Get methods fill the entry fields from an on-screen keyboard.
 */
using System;
using Caliburn.Micro;
using BRILEVIO.Data.Model;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Models;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    internal class PharmacyCheckViewModel : Screen
    {
        public UIObservable<string> SelectedPharmacyCode { get; set; }
        public UIObservable<string> SelectedApprovingPharmacist { get; set; }
        public UIObservable<string> TradeName { get; set; }
        public UIObservable<string> GenericName { get; set; }
        public UIObservable<string> Form { get; set; }
        public UIObservable<string> Size { get; set; }
        public UIObservable<string> Strength { get; set; }

        public int PatientKey { get; set; }
        public int SupplyKey { get; set; }
        public UIObservable<bool> IsNonAutomatedPharmacyCheck { get; set; } 
        /// <summary>
        /// Result for the caller. It stays null until ok succeeds and is reset to null after any
        /// failed attempt.
        /// </summary>
        public PharmacyCheck PharmacyCheckInfo { get; set; }
        /// <summary>
        /// Each constructor sets one of these two and nulls the other, and ok writes the check key
        /// to whichever one is non-null.
        /// </summary>
        private MedOrderSupply SelectedMedOrderSupply { get; set; }
        private MedOrderSupplyItemViewModel SelectedMedOrderSupplyItemViewModel { get; set; }
        
        /// <summary>
        /// A null supply shows an error and returns before any observable property is assigned.
        /// </summary>
        public PharmacyCheckViewModel(MedOrderSupply medOrderSupply, int patientKey)
        {
            if (medOrderSupply == null)
            {
                MsgBox.Show(Properties.Resources.Invalid_MedOrder_Supply_Selected, Properties.Resources.Error, System.Windows.MessageBoxButton.OK);
                return;
            }

            SelectedMedOrderSupply = medOrderSupply;
            SelectedMedOrderSupplyItemViewModel = null;
            SelectedPharmacyCode = new UIObservable<string>("");
            SelectedApprovingPharmacist = new UIObservable<string>("");
            TradeName = new UIObservable<string>("");
            GenericName = new UIObservable<string>("");
            Form = new UIObservable<string>("");
            Size = new UIObservable<string>("");
            Strength = new UIObservable<string>("");
            IsNonAutomatedPharmacyCheck = new UIObservable<bool>(false);

            TradeName.Value = medOrderSupply.SupplyItem.TradeName;
            GenericName.Value = medOrderSupply.SupplyItem.GenericName;
            Form.Value = medOrderSupply.SupplyItem.Form;
            Size.Value = medOrderSupply.SupplyItem.SizeAndUnits;
            Strength.Value = medOrderSupply.SupplyItem.Strength;
            PatientKey = patientKey;
            SupplyKey = medOrderSupply.SupplyItem.SupplyKey;
            // True means the user types both the code and the pharmacist name. False means the
            // pharmacist is looked up from the code.
            IsNonAutomatedPharmacyCheck.Value = !Facility.Instance.AutomatedPharmacyCheckTurnedOn;
            
            PharmacyCheckInfo = null;
            DisplayName = "";

            //Subscribe to the event aggregator
            EventAggregation.Subscribe(this);
        }

        /// <summary>
        /// Same setup as the other constructor, but the supply details come from a supply row view
        /// model.
        /// </summary>
        public PharmacyCheckViewModel(MedOrderSupplyItemViewModel medOrderSupplyItemViewModel, int patientKey)
        {
            if (medOrderSupplyItemViewModel == null)
            {
                MsgBox.Show(Properties.Resources.Invalid_MedOrder_Supply_Selected, Properties.Resources.Error, System.Windows.MessageBoxButton.OK);
                return;
            }

            SelectedMedOrderSupplyItemViewModel = medOrderSupplyItemViewModel;
            SelectedMedOrderSupply = null;
            SelectedPharmacyCode = new UIObservable<string>("");
            SelectedApprovingPharmacist = new UIObservable<string>("");
            TradeName = new UIObservable<string>("");
            GenericName = new UIObservable<string>("");
            Form = new UIObservable<string>("");
            Size = new UIObservable<string>("");
            Strength = new UIObservable<string>("");

            TradeName.Value = medOrderSupplyItemViewModel.SupplyItem.TradeName;
            GenericName.Value = medOrderSupplyItemViewModel.SupplyItem.GenericName;
            Form.Value = medOrderSupplyItemViewModel.SupplyItem.Form;
            Size.Value = medOrderSupplyItemViewModel.SupplyItem.SizeAndUnits;
            Strength.Value = medOrderSupplyItemViewModel.SupplyItem.Strength;
            PatientKey = patientKey;
            SupplyKey = medOrderSupplyItemViewModel.SupplyItem.SupplyKey;

            PharmacyCheckInfo = null;
            DisplayName = "";

            //Subscribe to the event aggregator
            EventAggregation.Subscribe(this);
        }

        /// <summary>
        /// Empties both entry fields, leaving the supply details and any stored result untouched.
        /// </summary>
        public void Clear()
        {
            SelectedPharmacyCode.Value =string.Empty;
            SelectedApprovingPharmacist.Value = string.Empty;
        }

        public void ok()
        {
            // Both values are trimmed, so a code of only spaces counts as empty. The constructors
            // start both fields as empty strings, so Trim has a value to work on.
            string code = SelectedPharmacyCode.Value.Trim();
            string name = SelectedApprovingPharmacist.Value.Trim();

            //if AutomatedPharmacyCheckTurnedOn is false, it means that Non-Automated configuration is turned on.
            //This means that manual pharmacy check is being expected
            
            if (code.Length == 0)
            {
                MsgBox.Show(Properties.Resources.Please_Enter_Approval_Code, Properties.Resources.Approval_Code, System.Windows.MessageBoxButton.OK,ColorAccent.Warning);
            }
            else if(Facility.Instance.AutomatedPharmacyCheckTurnedOn == false)
            {
                // In manual mode the pharmacist name is required as well as the code. When both
                // are present, a new check is stamped with the logged-in user, the current
                // department and the Used status.
                if (name.Length == 0)
                {
                    MsgBox.Show(Properties.Resources.Please_Enter_Approving_Pharmacist, Properties.Resources.Approving_Pharmacist, System.Windows.MessageBoxButton.OK, ColorAccent.Warning);
                }              
                else
                {
                    //All well and good. Save new pharmacy code, and update SelectedMedOrderSupply object
                    PharmacyCheckInfo = new PharmacyCheck
                    {
                        Code = code,
                        ApprovingPharmacist = name,
                        CreationDate = DateTime.Now,
                        ExpirationDate = DateTime.Now,
                        StatusKey = (int)BRILEVIO.Data.PharmacyCheckStatus.Used,
                        PatientKey = PatientKey,
                        UserKey = BRILEVIONode.Instance.LoggedInUser.UserKey,
                        SupplyKey = SupplyKey,
                        DepartmentKey = Facility.Instance.GetCurrentDepartment().Key
                    };

                    // If the insert fails, the dialog stays open with the entered values so the
                    // user can try again.
                    if (PharmacyCheckInfo.InsertPharmacyCode() == false)
                    {
                        // Only a stored check is handed on when the dialog closes.
                        PharmacyCheckInfo = null;
                        MsgBox.Show(Properties.Resources.Error_creating_Pharmacy_Check_Code, Properties.Resources.Pharmacy_Check, System.Windows.MessageBoxButton.OK, ColorAccent.Warning);
                    }
                    else
                    {
                        // The new key is recorded on the source supply before the dialog closes
                        // with a true result.
                        if (SelectedMedOrderSupply != null)
                            SelectedMedOrderSupply.PharmacyCheckKey = PharmacyCheckInfo.PharmacyCheckKey;

                        if (SelectedMedOrderSupplyItemViewModel != null)
                            SelectedMedOrderSupplyItemViewModel.PharmacyCheckKey = PharmacyCheckInfo.PharmacyCheckKey;

                        TryClose(true);
                    }
                }
            }
            else
            {
                //Automated configuration is turned on
                PharmacyCheckInfo = new PharmacyCheck();
                bool wasExpired=false;
                string approvingPharmacist;
                PharmacyCheckInfo.Code = code;
                PharmacyCheckInfo.PatientKey = PatientKey;
                PharmacyCheckInfo.SupplyKey = SupplyKey;
                // In automated mode, the code must match an unused code for this patient and
                // supply. wasExpired reports whether the code had expired, and that picks which
                // warning is shown.
                if (!PharmacyCheckInfo.FindUnusedPharmacyCode(ref wasExpired, out approvingPharmacist))
                {                    
                    string reason = Properties.Resources.Pharmacy_Code_does_not_match_any_active_pharmacy_codes_;
                    if(wasExpired) reason = Properties.Resources.This_Pharmacy_Code_has_expired_;                                              
                    PharmacyCheckInfo = null;
                    MsgBox.Show(reason, Properties.Resources.Pharmacy_Check, System.Windows.MessageBoxButton.OK, ColorAccent.Warning);
                }
                else 
                {
                    // Shows the looked-up pharmacist name, then records the key on the source
                    // supply and closes.
                    SelectedApprovingPharmacist.Value = approvingPharmacist;
                    if (SelectedMedOrderSupply != null)
                        SelectedMedOrderSupply.PharmacyCheckKey = PharmacyCheckInfo.PharmacyCheckKey;

                    if (SelectedMedOrderSupplyItemViewModel != null)
                        SelectedMedOrderSupplyItemViewModel.PharmacyCheckKey = PharmacyCheckInfo.PharmacyCheckKey;

                    TryClose(true);
                }
            }
        }

        public void cancel()
        {
            // Cancel always warns that a code is required, then closes with a false result so the
            // caller can tell it apart from a successful ok.
            MsgBox.Show(Properties.Resources.A_Pharmacy_Check_Code_must_be_provided_in_order_to_queue_the_order_, Properties.Resources.Pharmacy_Check, System.Windows.MessageBoxButton.OK, ColorAccent.Warning);
            TryClose(false);
        }

        public void GetSelectedPharmacyCode()
        {
            KeyboardText keyboardText = new KeyboardText();
            // The current value seeds the keyboard, and cancelling the keyboard leaves the field
            // unchanged.
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, SelectedPharmacyCode.Value, Properties.Resources.Approval_Code, 50, Properties.Resources.Approval_Code);
            if (!result.WasCancelled)
            {
                SelectedPharmacyCode.Value = result.EnteredText;
            }
        }

        public void GetSelectedApprovingPharmacist()
        {
            KeyboardText keyboardText = new KeyboardText();
            // Same pattern as for the code, applied to the approving pharmacist's name.
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, SelectedApprovingPharmacist.Value, Properties.Resources.Approving_Pharmacist, 100, Properties.Resources.Approving_Pharmacist);
            if (!result.WasCancelled)
            {
                SelectedApprovingPharmacist.Value = result.EnteredText;
            }
        }
    }
}
