/*
 * Checks and records a waste quantity against one usage. The constructor copies the supply's
 * display text and subscribes this instance, so Handle can store each reason picked in the window.
 * Complete checks, in order: a required reason, a non-empty positive quantity, the conversion from
 * size units to a supply count, and the limit on available waste. It stops with a message at the
 * first failure. After a successful insert, Complete may undismiss the order, updates outstanding
 * waste and closes with a true result.
 */
using Caliburn.Micro;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Models;
using NursingWorkStation.Util;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using System;
using System.Globalization;
using System.Windows;

namespace NursingWorkStation.Features.Patients.PatientUsage
{
    public class WasteViewModel : Screen, IKeyboard, Caliburn.Micro.IHandle<WasteReasonSelectedEvent>
    {
        Usage selectedUsage;

        public string DrugDisplayName { get; set; }
        public string SizeAndSizeUnits { get; set; }
        public string Strength { get; set; }
        public string SizeUnits { get; set; }
        public string SupplyForm { get; set; }
        public WasteReason SelectedWasteReason { get; set; }
        public User Witness { get; set; }

        public WasteViewModel(Usage usage)
        {
            selectedUsage = usage;
            // A null usage shows an error and returns before subscribing, so this instance
            // receives no reason selections.
            if (selectedUsage == null)
            {
                MsgBox.Show(Properties.Resources.Invalid_Usage_Selected, Properties.Resources.Error, MessageBoxButton.OK, ColorAccent.Warning, "");
                return;
            }
            SelectedWasteReason = null;
            Text = new UIObservable<string>(string.Empty, 6);
            Witness = null;
            DrugDisplayName = string.Empty;
            SizeAndSizeUnits = string.Empty;
            Strength = string.Empty;
            SizeUnits = string.Empty;
            SupplyForm = string.Empty;
            if (selectedUsage.Supply != null)
            {
                DrugDisplayName = selectedUsage.Supply.FullDisplayName;
                // Size and size units are joined with no space between them.
                SizeAndSizeUnits = Properties.Resources.Size + ": " + selectedUsage.Supply.Size + selectedUsage.Supply.SizeUnits;
                Strength = Properties.Resources.Strength + ": " + selectedUsage.Supply.Strength;
                SizeUnits = selectedUsage.Supply.SizeUnits;
                SupplyForm = Properties.Resources.Form + ": " + selectedUsage.Supply.Form;
            }
            SelectedWasteReason = null;
            EventAggregation.Subscribe(this);
        }
        public UIObservable<string> Text { get; set; } 
        public string EnteredText { get; set; }
        public void Complete()
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);
            // A reason is required only when the current department has RequireReason set;
            // otherwise SelectedWasteReason may be null when it is passed on.
            if (dept.RequireReason)
            {
                if (SelectedWasteReason == null)
                {
                    MsgBox.Show(Properties.Resources.Please_Select_a_Waste_Reason, Properties.Resources.Waste_Reason, MessageBoxButton.OK, ColorAccent.Warning, "");
                    return;
                }
            }

            EnteredText = Text.Value;
            if (string.IsNullOrEmpty(EnteredText))
            {
                MsgBox.Show(Properties.Resources.Please_Enter_a_Waste_Qty, Properties.Resources.Waste_Qty, MessageBoxButton.OK, ColorAccent.Warning, "");
                return;
            }
            decimal enteredQty = 0;
            // The entry is trimmed before parsing, and text that fails to parse is refused, as are
            // zero and negative amounts.
            if (!decimal.TryParse(EnteredText.Trim(), out enteredQty))
            {
                MsgBox.Show(Properties.Resources.Please_Enter_a_Valid_Waste_Qty, Properties.Resources.Waste_Qty, MessageBoxButton.OK, ColorAccent.Warning, "");
                return;
            }
            if (enteredQty <= 0)
            {
               MsgBox.Show(Properties.Resources.Please_Enter_a_Valid_Waste_Qty, Properties.Resources.Waste_Qty, MessageBoxButton.OK, ColorAccent.Warning, "");
               return;
            }
            // Size, parsed with the invariant culture, converts the entry into a supply count. A
            // null, empty or unparsable Size falls back to 1, which leaves the entry unchanged.
            decimal size = 1;
            // A usage whose Supply is null keeps the fallback size of 1.
            if(!string.IsNullOrEmpty(selectedUsage.Supply?.Size))
            {
                try
                {
                    size = Convert.ToDecimal(selectedUsage.Supply.Size, CultureInfo.InvariantCulture);
                }
                catch
                {
                    size = 1;
                }
            }
            decimal realEnteredQty = enteredQty;
            // For example, an entry of 2.5 with size 5 gives 0.5, rounded to seven decimals, while
            // realEnteredQty keeps the 2.5 as typed.
            enteredQty = Math.Round((enteredQty / size), 7);
            decimal availableQty = selectedUsage.GetAvailableWasteQty();
            // The limit is compared in supply counts but reported in size units; for example, an
            // available 0.4 with size 5 is shown as 2.
            if (enteredQty > availableQty)
            {
                string msg = Properties.Resources.The_maximum_amount_that_can_be_wasted_is + " " + Math.Round(availableQty * size, 3).ToString() + " " + selectedUsage.Supply?.SizeUnits;
                MsgBox.Show(msg, Properties.Resources.Waste_Qty, MessageBoxButton.OK, ColorAccent.Warning, "");
                return;
            }
            // InsertWasteEvent receives both the converted amount and the typed amount, together
            // with the reason and Witness, which is only ever set to null here.
            if (selectedUsage.InsertWasteEvent(enteredQty, realEnteredQty, SelectedWasteReason, Witness))
            {
                // The order is undismissed only when the converted amount equals the available
                // amount exactly and the event has a GiveScheduleKey.
                if (enteredQty == availableQty) // the whole remaining quantity was wasted, so undismiss the order
                {
                    if (selectedUsage.Event.GiveScheduleKey.HasValue)
                        selectedUsage.UnDismissOrder();
                }
                selectedUsage.UpdateOutStandingWaste("W");
                MsgBox.Show(Properties.Resources.Waste_Saved, Properties.Resources.Waste, MessageBoxButton.OK, ColorAccent.Info, "");
                TryClose(true);
            }
            else
            {
                // When the insert fails, the window is not closed.
                MsgBox.Show(Properties.Resources.Error_Saving_Waste_Event, Properties.Resources.Waste, MessageBoxButton.OK, ColorAccent.Error, "");
            }
        }
        public void Cancel()
        {
            // EnteredText is cleared before the window closes with a false result.
            EnteredText = string.Empty;
            TryClose(false);
        }

        public void Handle(WasteReasonSelectedEvent message)
        {
            // A null message, model or reason is ignored and the previous reason is kept;
            // otherwise the latest pick replaces it.
            if (message == null)
                return;
            if (message.Model == null)
                return;
            if (message.Model.Reason == null)
                return;

            SelectedWasteReason = message.Model.Reason;
        }
    }
}
