/*
 * Backs the sliding range quantity dialog for one med order supply, given either as a
 * MedOrderSupply model or as a MedOrderSupplyItemViewModel. Exactly one of the two private
 * references is set, or neither if null was passed. The constructor builds the labels and seeds
 * QuantityInput from any earlier quantity. Complete parses and range-checks the entry, writes it
 * back onto whichever object was given and closes with true. Cancel closes with false and warns
 * when no quantity was ever stored.
 */
using Caliburn.Micro;
using Raltavan.UI.Login.Keyboard;
using BRILEVIO.Data.Model;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    using NursingWorkStation.Properties;

    public class RangeOrderQtyViewModel : Screen, IKeyboard
    {
        private MedOrderSupply SelectedMedOrderSupply { get; set; }
        private MedOrderSupplyItemViewModel SelectedMedOrderSupplyItemViewModel { get; set; }
        public string Supply { get; set; }
        public string SupplySize { get; set; }
        public string SupplyStrength { get; set; }
        public string SupplyForm { get; set; }
        public string OrderDose { get; set; }        
        public string IntendedQty { get; set; }        
        public string QuantityInput { get; set; }
        public string SizeUnits { get; set; }              
        public string EnteredText { get; set; }
        
        public RangeOrderQtyViewModel(MedOrderSupply medOrderSupply)
        {
            SelectedMedOrderSupply = medOrderSupply;
            SelectedMedOrderSupplyItemViewModel = null;
            // A null supply only shows a warning: the labels stay null, nothing subscribes, and
            // Complete stops at the empty-entry warning because QuantityInput is null.
            if (medOrderSupply == null)
            {
                MsgBox.Show(Resources.Invalid_MedOrder_Supply_Selected, Resources.Error, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);
            }
            else
            {
                QuantityInput = string.Empty;
                if (SelectedMedOrderSupply.SlidingRangeQty.HasValue)
                    QuantityInput = SelectedMedOrderSupply.SlidingRangeQty.ToString();

                Supply = string.Empty;
                SupplySize = string.Empty;
                SupplyStrength = string.Empty;
                OrderDose = string.Empty;             
                IntendedQty = string.Empty;
                SizeUnits = string.Empty;
                SupplyForm = string.Empty;

                // These assignments overwrite the empty strings set above, and each label starts
                // with a localized resource caption, such as the Size caption followed by ": " and
                // the size with units.
                Supply = medOrderSupply.SupplyItem.GenericAndTrade;
                SupplySize = Resources.Size + ": " + medOrderSupply.SupplyItem.SizeAndUnits;
                SupplyStrength = Resources.Strength + ": " + medOrderSupply.SupplyItem.Strength;
                OrderDose = Resources.Order_Dose + ": " + medOrderSupply.DoseAndUnits;
                // Nullable ToString yields an empty string when there is no value, so min 2 and
                // max 5 give "(2-5):" while a missing min gives "(-5):".
                IntendedQty = Resources.Intended_Qty + " (" + medOrderSupply.MinQuantity.ToString() + "-" + medOrderSupply.MaxQuantity.ToString() + "):";
                SizeUnits = medOrderSupply.SupplyItem.SizeUnits;
                SupplyForm = Resources.Form + ": " + medOrderSupply.SupplyItem.Form;
                Util.EventAggregation.Subscribe(this);
            }           
        }

        public RangeOrderQtyViewModel(MedOrderSupplyItemViewModel medOrderSupplyItemViewModel)
        {
            SelectedMedOrderSupplyItemViewModel = medOrderSupplyItemViewModel;
            SelectedMedOrderSupply = null;
            if (SelectedMedOrderSupplyItemViewModel == null)
            {
                MsgBox.Show(Resources.Invalid_MedOrder_Supply_Selected, Resources.Error, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);
            }
            else
            {
                QuantityInput = string.Empty;
                if (SelectedMedOrderSupplyItemViewModel.SlidingRangeQuantity.HasValue)
                    QuantityInput = SelectedMedOrderSupplyItemViewModel.SlidingRangeQuantity.ToString();

                Supply = string.Empty;
                SupplySize = string.Empty;
                SupplyStrength = string.Empty;
                OrderDose = string.Empty;                
                IntendedQty = string.Empty;
                SizeUnits = string.Empty;

                Supply = medOrderSupplyItemViewModel.SupplyItem.GenericAndTrade;
                SupplySize = Resources.Size + ": " + medOrderSupplyItemViewModel.SupplyItem.SizeAndUnits;
                SupplyStrength = Resources.Strength + ": " + medOrderSupplyItemViewModel.SupplyItem.Strength;
                OrderDose = Resources.Order_Dose + ": " + medOrderSupplyItemViewModel.OrderDose;
                IntendedQty = Resources.Intended_Qty + " (" + medOrderSupplyItemViewModel.MinQuantity.ToString() + "-" + medOrderSupplyItemViewModel.MaxQuantity.ToString() + "):";
                // This path takes its units label from DoseUnits, not from the supply item's size
                // units.
                SizeUnits = medOrderSupplyItemViewModel.DoseUnits;
                Util.EventAggregation.Subscribe(this);
            }
        }

        public void Complete()
        {
            // The view's text box is named QuantityInput, which Caliburn.Micro's naming
            // conventions bind to this property, so it holds what was typed.
            EnteredText = QuantityInput;            
            if (string.IsNullOrEmpty(EnteredText))
            {
                MsgBox.Show(Resources.Please_Enter_a_Dispense_Qty, Resources.Dispense_Qty, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);                
            }
            else
            {
                decimal dispenseQty = 0;

                // TryParse uses the current culture. Non-numeric text and zero or negative values
                // get the same invalid-quantity warning, and the dialog stays open.
                if (!decimal.TryParse(EnteredText.Trim(), out dispenseQty))
                {
                    MsgBox.Show(Resources.Please_Enter_a_Valid_Dispense_Qty, Resources.Dispense_Qty, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);                    
                }
                else if (dispenseQty <= 0)
                {
                    MsgBox.Show(Resources.Please_Enter_a_Valid_Dispense_Qty, Resources.Dispense_Qty, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);                    
                }
                else
                {
                    int? minRange = null;
                    int? maxRange = null;

                    // The limits come from whichever object the dialog was built with, and a null
                    // limit leaves that side unchecked.
                    if (SelectedMedOrderSupply != null)
                    {
                        if (SelectedMedOrderSupply.MinQuantity != null)
                            minRange = SelectedMedOrderSupply.MinQuantity;
                        
                        if (SelectedMedOrderSupply.MaxQuantity != null)
                            maxRange = SelectedMedOrderSupply.MaxQuantity;
                    }
                    else if (SelectedMedOrderSupplyItemViewModel != null)
                    {
                        if (SelectedMedOrderSupplyItemViewModel.MinQuantity != null)
                            minRange = SelectedMedOrderSupplyItemViewModel.MinQuantity;

                        if (SelectedMedOrderSupplyItemViewModel.MaxQuantity != null)
                            maxRange = SelectedMedOrderSupplyItemViewModel.MaxQuantity;
                    }

                    //Ensure we are within the range based ont he min/max we are given

                    if (minRange != null)
                    {
                        // If we have a min range, and the entered dispense qty is < than the min range, return an error
                        if (dispenseQty < minRange)
                        {
                            // Reached when the entry is below the minimum, with the bound itself
                            // allowed: for min 2, an entry of 1.5 lands here while 2 passes on.
                            var message = Resources.The_minimum_amount_that_can_be_dispensed_is + " " + minRange.ToString();
                            MsgBox.Show(message, Resources.Dispense_Qty, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);
                            return;
                        }
                    }

                    // The upper bound is skipped when either limit is 0, but a null minimum still
                    // counts as not 0. So min 0 and max 5 accepts 8, min 1 and max 5 rejects 8,
                    // and min null and max 5 also rejects 8.
                    if (maxRange != null)
                    {                        
                        // if we have a max range, and the entered dispense qty is > than the max range, return an error
                        // a min or max range of 0 places no upper limit on the entered amount
                        if (dispenseQty > maxRange && ((minRange != 0) && (maxRange != 0)))
                        {
                            var message = Resources.The_maximum_amount_that_can_be_dispensed_is + " "+ maxRange.ToString();
                            MsgBox.Show(message, Resources.Dispense_Qty, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);
                            return;
                        }                        
                    }

                    // The value is written only after every check has passed, so a rejected entry
                    // leaves any earlier quantity untouched.
                    if (SelectedMedOrderSupply != null)
                        SelectedMedOrderSupply.SlidingRangeQty = dispenseQty;

                    if (SelectedMedOrderSupplyItemViewModel != null)
                        SelectedMedOrderSupplyItemViewModel.SlidingRangeQuantity = dispenseQty;

                    // The dialog closes with a true result only on this accepted path.
                    TryClose(true);
                }
            }
        }

        public void Cancel()
        {
            var enteredValue = false;            
            // A quantity saved earlier, by this or a previous Complete, counts as entered, so
            // cancelling after a valid entry closes without a warning.
            if (SelectedMedOrderSupply != null)
            {
                if (SelectedMedOrderSupply.SlidingRangeQty.HasValue)
                    enteredValue = true;
            }
            else if (SelectedMedOrderSupplyItemViewModel != null)
            {
                if (SelectedMedOrderSupplyItemViewModel.SlidingRangeQuantity.HasValue)
                    enteredValue = true;
            }

            // The warning does not stop the close, since the dialog still ends with false. When
            // neither object is set, it always warns.
            if (!enteredValue)
            {
                var message = Resources.A_Sliding_Range_Quantity_must_be_provided_in_order_to_queue_the_order_;
                MsgBox.Show(message, Resources.Sliding_Range_Quantity, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Warning);
            }
            EnteredText = string.Empty;
            TryClose(false);
        }
    }
}
