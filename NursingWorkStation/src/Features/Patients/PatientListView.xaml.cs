/*
 * Code-behind for a patient list control that turns list selections into events on a shared
 * aggregator and drives the queueing of medication orders. Selecting a patient publishes a
 * PatientSelectedEvent and caches whether pharmacy check is configured for that patient's active
 * visit; that cached flag later gates the pharmacy-check dialogs. Selecting an order in the
 * scheduled or unscheduled list expands it to its joined group, rejects past-stop-date or Unable
 * orders, deselects the other selected members of an exclusive group, and posts sliding-range and
 * pharmacy-check dialogs to the dispatcher. It then publishes a select event for each order that
 * has no queue key. The orderSelectionInProgess flag stops re-entrant SelectionChanged handling
 * while the handlers change SelectedItems themselves, and incoming PatientSearchEvent messages
 * scroll the patient list to the first last-name prefix match.
 */
using Caliburn.Micro;
using NursingWorkStation.Features.Patients.PatientMedOrder;
using NursingWorkStation.Features.Patients.PatientUsage;
using NursingWorkStation.Models;
using NursingWorkStation.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace NursingWorkStation.Features.Patients
{
    /// <summary>
    /// Interaction logic for PatientListView.xaml
    /// </summary>
    public partial class PatientListView : UserControl, Caliburn.Micro.IHandle<PatientSearchEvent>
    {
        /// <summary>
        /// Set while an order handler adds group members to SelectedItems, so that the
        /// SelectionChanged raised by those additions returns at once. Each return path inside the
        /// order loops, the continue path and the end of the handler reset it to false.
        /// </summary>
        private bool orderSelectionInProgess = false;
        /// <summary>
        /// Recomputed from the active visit each time a patient is selected by PatientQueueSelected
        /// or PatientSelected. The order handlers open pharmacy-check dialogs only while it is
        /// true, so before any patient is selected no such dialog opens.
        /// </summary>
        private bool isPharmCheckCfg = false;

        public PatientListView()
        {
            this.InitializeComponent();
            // On a primary screen 1024 units wide or narrower, the patient list is narrowed to 250
            // to leave room for the order lists.
            if( SystemParameters.FullPrimaryScreenWidth <= 1024)
            {
                Patients.Width = 250;
            }
            orderSelectionInProgess = false;
            // Registers the view with the shared aggregator so that Handle can receive
            // PatientSearchEvent messages.
            EventAggregation.Subscribe(this);
            
        }

        /// <summary>
        /// Matching is a case-insensitive prefix test on LastName, done by lower-casing both sides.
        /// Only the first match in list order is scrolled into view, and the selection is left
        /// unchanged. For example, "sm" brings "Smith" into view if it comes before "Smythe". A
        /// null message, blank search text, or an ItemsSource that is not an ObservableCollection
        /// of PatientListItemViewModel makes the call a no-op.
        /// </summary>
        public void Handle(PatientSearchEvent message)
        {
            if (message  == null) 
                return;
            if (string.IsNullOrWhiteSpace(message.SearchText))
                return;

            var patients = Patients.ItemsSource as ObservableCollection<PatientListItemViewModel>;
            if (patients == null)
                return;

            var patientModel = patients.FirstOrDefault(x => x.LastName.ToLower().StartsWith(message.SearchText.ToLower()));
            if (patientModel == null)
                return;

            this.Patients.ScrollIntoView(patientModel);
        }

        /// <summary>
        /// Handles selection in the patient queue list. It differs from PatientSelected only in
        /// passing true to the PatientSelectedEvent, which marks the selection as coming from the
        /// queue list.
        /// </summary>
        private void PatientQueueSelected(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var patientModel = (PatientListItemViewModel)e.AddedItems[0];
                // Evaluated before publishing, so that any order dialogs opened after this point
                // follow the newly selected patient's visit configuration.
                isPharmCheckCfg = BRILEVIO.Data.Model.BRILEVIONode.Instance.IsPharmacyCheckConfigured(patientModel.Patient.ActiveVisitKey);
                EventAggregation.Publish(new PatientSelectedEvent(patientModel, true));
            }
            // Both expanders open on every selection change, including a change that only removes
            // the selection.
            ScheduledMedOrdersExpander.IsExpanded = true;
            UnScheduledMedOrdersExpander.IsExpanded = true;
        }

        private void PatientSelected(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var patientModel = (PatientListItemViewModel)e.AddedItems[0];
                isPharmCheckCfg = BRILEVIO.Data.Model.BRILEVIONode.Instance.IsPharmacyCheckConfigured(patientModel.Patient.ActiveVisitKey);
                EventAggregation.Publish(new PatientSelectedEvent(patientModel, false));
            }
            ScheduledMedOrdersExpander.IsExpanded = true;
            UnScheduledMedOrdersExpander.IsExpanded = true;
        }

        /// <summary>
        /// Only the first added item is forwarded, and only if it is a PatientUsageItemViewModel;
        /// removals publish nothing.
        /// </summary>
        private void UsageSelected(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is PatientUsageItemViewModel)
                {
                    var patientUsageModel = (PatientUsageItemViewModel)e.AddedItems[0];
                    EventAggregation.Publish(new PatientUsageSelectEvent(patientUsageModel));
                }
            }
        }

        /// <summary>
        /// Runs for selection changes in the unscheduled order list. Removals are handled first,
        /// then the first added order. A pre-selected order only has its flag cleared. Any other
        /// order is expanded to its joined group, and each member in turn is selected, checked,
        /// given its dialogs and published. Unlike the scheduled handler, this one does not check
        /// whether another user has already queued the order.
        /// </summary>
        private void UnScheduledMedOrderSelected(object sender, SelectionChangedEventArgs e)
        {
            // Returns when the change was raised by this handler's own SelectedItems.Add, so that
            // joined members are not processed a second time.
            if (orderSelectionInProgess)
                return;

            // An empty list ignores the change entirely, removals included.
            if (PatientMedOrdersUnScheduled.Items.Count == 0)
            {
                return;
            }
            if (e.RemovedItems.Count > 0)
            {
                // Only the first removed item is considered, and a deselect event is published
                // only if it already has a QueueKey. When several items are removed at once, only
                // one deselect is sent.
                if (e.RemovedItems[0] is PatientMedOrderItemViewModel)
                {
                    var medOrderModel = (PatientMedOrderItemViewModel)e.RemovedItems[0]; // gets the med order model            
                    if (medOrderModel.QueueKey.HasValue)
                    {
                        EventAggregation.Publish(new PatientMedOrderDeSelectEvent(medOrderModel)); // passes model to event aggregator
                    }
                }
            }

            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is PatientMedOrderItemViewModel)
                {
                    var orderModel = (PatientMedOrderItemViewModel)e.AddedItems[0];
                    // A pre-selected order only has its flag cleared here; no checks or dialogs
                    // run and no event is published for it.
                    if (orderModel.IsPreSelected)
                    {
                        orderModel.IsPreSelected = false;
                    }
                    else
                    {
                        // get all jointed actions
                        List<PatientMedOrderItemViewModel> orderModels = new List<PatientMedOrderItemViewModel>();
                        // For a Joined order, this yields every same-group order not yet selected,
                        // drawn first from the scheduled list and then from the unscheduled list,
                        // followed by the clicked order if it is not already included. For
                        // example, B in the scheduled list and A and C in the unscheduled list,
                        // none of them selected, give [B, A, C]. For any other order type the
                        // result is empty, and the clicked order is processed alone.
                        orderModels.AddRange(JoinedOrdersToSelect(orderModel));
                        if (orderModels.Count == 0)
                            orderModels.Add(orderModel);

                        foreach (var orderModel1 in orderModels)
                        {
                            // Set on every pass because the continue path clears it for orders
                            // that are already queued.
                            orderSelectionInProgess = true;
                            if (!PatientMedOrdersUnScheduled.SelectedItems.Contains(orderModel1))
                            {
                                // Adding to SelectedItems raises SelectionChanged again; the flag
                                // set just above makes that nested call return at once.
                                PatientMedOrdersUnScheduled.SelectedItems.Add(orderModel1);
                            }

                            // check that past stop-date flag
                            if (orderModel1.MedOrder.IsPastStopDate())
                            {
                                // Clearing SelectedValue and returning stops the whole loop, so
                                // the remaining members of a joined group are neither checked nor
                                // published.
                                PatientMedOrdersUnScheduled.SelectedValue = null;
                                orderSelectionInProgess = false;
                                MsgBox.Show("Order is past it's Stop Date.", "Unable to Queue Order", MessageBoxButton.OK, ColorAccent.Error);
                                return;
                            }
                            // MedOrderState is read through Value. An Unable order aborts the loop
                            // in the same way as a past stop date.
                            if (orderModel1.MedOrderState.Value == MedOrderStates.Unable)
                            {
                                PatientMedOrdersUnScheduled.SelectedValue = null;
                                orderSelectionInProgess = false;
                                MsgBox.Show("You do not have sufficient supply rights.", "Unable to Queue Order", MessageBoxButton.OK, ColorAccent.Error);
                                return;
                            }
                            // check if order is exculsive and if so deselect all associated orders
                            var models = ExclusiveOrdersToDeselect(orderModel1);
                            if (models != null)
                            {
                                foreach (var medOrderModel in models)
                                {
                                    // Group members are deselected in whichever list has them selected.
                                    if (PatientMedOrdersUnScheduled.SelectedItems.Contains(medOrderModel) || PatientMedOrdersScheduled.SelectedItems.Contains(medOrderModel))
                                    {
                                        if (medOrderModel.QueueKey.HasValue)
                                        {
                                            EventAggregation.Publish(new PatientMedOrderDeSelectEvent(medOrderModel)); // passes model to event aggregator
                                        }
                                        PatientMedOrdersUnScheduled.SelectedItems.Remove(medOrderModel);
                                        PatientMedOrdersScheduled.SelectedItems.Remove(medOrderModel);
                                        MsgBox.Show("This order is part of an exclusive order. Associated order has been deSelected", "Exclusive Order", MessageBoxButton.OK, ColorAccent.Error);
                                    }
                                }
                            }
                            // Dialogs for each supply are posted only when MedOrderSpplies is
                            // non-null and the order's OrderSupplies list is non-empty.
                            if (orderModel1.MedOrderSpplies != null)
                            {
                                if (orderModel1.MedOrder.OrderSupplies.Count > 0)
                                {
                                    foreach (var supply in orderModel1.MedOrderSpplies)
                                    {
                                        //if the is order is a sliding scale, open the sliding window
                                        if (supply.IsSlidingRange)
                                        {
                                            // BeginInvoke posts the dialog to the current thread's
                                            // dispatcher, so it opens after this handler has
                                            // finished, the flag has been reset, and the order has
                                            // been published. A cancel inside the dialog then
                                            // removes the order from SelectedItems while the flag
                                            // is false. That runs this handler's removal branch,
                                            // which publishes a deselect if the order has a
                                            // QueueKey.
                                            Dispatcher.CurrentDispatcher.BeginInvoke(
                                                new System.Action(() =>
                                                {
                                                    OpenSlidingRangeWindowForViewModel(supply, orderModel1);
                                                }));
                                        }
                                        // if the supply or order is pharmacy check, open the pharmacy check window
                                        if (supply.SupplyItem.IsPharmacyCheckRequired && isPharmCheckCfg)
                                        {
                                            Dispatcher.CurrentDispatcher.BeginInvoke(
                                                new System.Action(() =>
                                                {
                                                    OpenPharmacyCheckWindowForViewModel(supply, orderModel1.PatientKey, orderModel1);
                                                }));
                                        }
                                    }
                                }
                            }

                            // These flags are set on the order, and the dialogs use the first
                            // entry of OrderSupplies. They are posted in addition to the dialogs
                            // for each supply, so an order flagged at both levels gets two dialogs
                            // of the same kind.
                            if (orderModel1.IsSlidingRange.Value)
                            {
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                                    new System.Action(() =>
                                    {
                                        OpenSlidingRangeWindowForDataModel(orderModel1.MedOrder.OrderSupplies[0], orderModel1);
                                    }));
                            }
                            if (orderModel1.IsPharmacyCheckRequired.Value && isPharmCheckCfg)
                            {
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                                    new System.Action(() =>
                                    {
                                        OpenPharmacyCheckWindowForDataModel(orderModel1.MedOrder.OrderSupplies[0], orderModel1.PatientKey, orderModel1);
                                    }));
                            }
                            // An order that already has a queue key is not published again; the
                            // rest of the joined list still is.
                            if (orderModel1.QueueKey.HasValue)// booked <== model will not have this set and not be published 
                            {
                                orderSelectionInProgess = false;
                                continue;
                            }
                            // The event is published synchronously, before any of the posted
                            // dialogs open.
                            EventAggregation.Publish(new PatientMedOrderSelectEvent(orderModel1)); // passes model to event aggregator
                        }
                    }
                    // Reached after the loop completes and also after a pre-selected order is
                    // consumed.
                    orderSelectionInProgess = false;
                }
            }
        }

        /// <summary>
        /// Always returns a list. It is empty for a null order or for any order type other than
        /// Exclusive. Otherwise it holds the selected orders that share the order's GroupKey,
        /// scheduled first, with the clicked order removed. For example, group G with A being
        /// clicked, B selected in the scheduled list and C unselected gives [B].
        /// </summary>
        private List<PatientMedOrderItemViewModel> ExclusiveOrdersToDeselect(PatientMedOrderItemViewModel selectedItem)
        {
            List<PatientMedOrderItemViewModel> models = new List<PatientMedOrderItemViewModel>();
            if (selectedItem == null)
                return models;
            if (selectedItem.MedOrder.OrderType != BRILEVIO.Data.MedOrderType.Exclusive)
                return models;

            // An ItemsSource that is not a sequence of PatientMedOrderItemViewModel is treated as
            // an empty list.
            var scheduledItems = PatientMedOrdersScheduled.ItemsSource as IEnumerable<PatientMedOrderItemViewModel>;
            var unscheduledItems = PatientMedOrdersUnScheduled.ItemsSource as IEnumerable<PatientMedOrderItemViewModel>;

            if (scheduledItems == null)
                scheduledItems = new List<PatientMedOrderItemViewModel>();
            if (unscheduledItems == null)
                unscheduledItems = new List<PatientMedOrderItemViewModel>();

            var scheduledModels = scheduledItems.Where(model => (model.MedOrder.GroupKey == selectedItem.MedOrder.GroupKey)
                                    && model.IsSelected == true);
            var unscheduledtModels = unscheduledItems.Where(model => (model.MedOrder.GroupKey == selectedItem.MedOrder.GroupKey)
                                   && model.IsSelected == true);

            models.AddRange(scheduledModels);
            models.AddRange(unscheduledtModels);
            // The clicked order is taken out so that selecting it never deselects itself.
            models.Remove(selectedItem);

            return models;
        }

        /// <summary>
        /// Returns an empty list for a null order or any order type other than Joined. Otherwise it
        /// returns the same-group orders whose IsSelected is false, scheduled list first, and
        /// appends the clicked order if it is missing, so the clicked order is always included.
        /// </summary>
        private List<PatientMedOrderItemViewModel> JoinedOrdersToSelect(PatientMedOrderItemViewModel selectedItem)
        {
            List<PatientMedOrderItemViewModel> models = new List<PatientMedOrderItemViewModel>();
            if (selectedItem == null)
                return models;
            if (selectedItem.MedOrder.OrderType != BRILEVIO.Data.MedOrderType.Joined)
                return models;

            var scheduledItems = PatientMedOrdersScheduled.ItemsSource as IEnumerable<PatientMedOrderItemViewModel>;
            var unscheduledItems = PatientMedOrdersUnScheduled.ItemsSource as IEnumerable<PatientMedOrderItemViewModel>;

            if (scheduledItems == null)
                scheduledItems = new List<PatientMedOrderItemViewModel>();
            if (unscheduledItems == null)
                unscheduledItems = new List<PatientMedOrderItemViewModel>();

            var scheduledModels = scheduledItems.Where(model => model.MedOrder.GroupKey == selectedItem.MedOrder.GroupKey && model.IsSelected == false);
            var unscheduledtModels = unscheduledItems.Where(model => model.MedOrder.GroupKey == selectedItem.MedOrder.GroupKey && model.IsSelected == false);

            models.AddRange(scheduledModels);
            models.AddRange(unscheduledtModels);
            // The clicked order may already have IsSelected true when this runs; appending it
            // guarantees it is still processed.
            if (!models.Contains(selectedItem))
                models.Add(selectedItem);

            return models;
        }

        /// <summary>
        /// Mirrors the unscheduled handler for the scheduled list, with one extra step after the
        /// exclusive-group handling. It asks whether another user has already queued the order,
        /// identified by MedicationOrderKey and GiveSheduleKey, and lets the user abort.
        /// </summary>
        private void ScheduledMedOrderSelected(object sender, SelectionChangedEventArgs e)
        {
            if (orderSelectionInProgess)
                return;

            if (PatientMedOrdersScheduled.Items.Count == 0)
            {
                return;
            }

            if (e.RemovedItems.Count > 0)
            {
                if (e.RemovedItems[0] is PatientMedOrderItemViewModel)
                {
                    var medOrderModel = (PatientMedOrderItemViewModel)e.RemovedItems[0]; // gets the med order model            
                    if (medOrderModel.QueueKey.HasValue)
                    {
                        EventAggregation.Publish(new PatientMedOrderDeSelectEvent(medOrderModel)); // passes model to event aggregator
                    }
                }
            }


            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is PatientMedOrderItemViewModel)
                {
                    var orderModel = (PatientMedOrderItemViewModel)e.AddedItems[0];
                    if (orderModel.IsPreSelected)
                    {
                        orderModel.IsPreSelected = false;
                    }
                    else
                    {
                        // get all jointed actions
                        List<PatientMedOrderItemViewModel> orderModels = new List<PatientMedOrderItemViewModel>();
                        orderModels.AddRange(JoinedOrdersToSelect(orderModel));
                        if (orderModels.Count == 0)
                            orderModels.Add(orderModel);

                        foreach (var orderModel1 in orderModels)
                        {
                            orderSelectionInProgess = true;
                            if (!PatientMedOrdersScheduled.SelectedItems.Contains(orderModel1))
                            {
                                PatientMedOrdersScheduled.SelectedItems.Add(orderModel1);
                            }

                            // check that past stop-date flag
                            if (orderModel1.MedOrder.IsPastStopDate())
                            {
                                PatientMedOrdersScheduled.SelectedValue = null;
                                orderSelectionInProgess = false;
                                MsgBox.Show("Order is past it's Stop Date.", "Unable to Queue Order", MessageBoxButton.OK, ColorAccent.Error);
                                return;
                            }
                            if (orderModel1.MedOrderState.Value == MedOrderStates.Unable)
                            {
                                PatientMedOrdersScheduled.SelectedValue = null;
                                orderSelectionInProgess = false;
                                MsgBox.Show("You do not have sufficient supply rights.", "Unable to Queue Order", MessageBoxButton.OK, ColorAccent.Error);
                                return;
                            }
                            // check if order is exculsive and if so deselect all associated orders
                            var models = ExclusiveOrdersToDeselect(orderModel1);
                            if (models != null)
                            {
                                foreach (var medOrderModel in models)
                                {
                                    if (PatientMedOrdersScheduled.SelectedItems.Contains(medOrderModel) || PatientMedOrdersUnScheduled.SelectedItems.Contains(medOrderModel))
                                    {
                                        if (medOrderModel.QueueKey.HasValue)
                                        {
                                            EventAggregation.Publish(new PatientMedOrderDeSelectEvent(medOrderModel)); // passes model to event aggregator
                                        }
                                        PatientMedOrdersScheduled.SelectedItems.Remove(medOrderModel);
                                        PatientMedOrdersUnScheduled.SelectedItems.Remove(medOrderModel);
                                        MsgBox.Show("This order is part of an exclusive order. Associated order has been deSelected", "Exclusive Order", MessageBoxButton.OK, ColorAccent.Error);
                                    }
                                }
                            }
                            ////Check if its already queued by another user
                            if (BRILEVIO.Data.Model.BRILEVIONode.Instance.LoggedInUser.IsMedOrderQueuedByAnotherUser(orderModel1.MedicationOrderKey, orderModel1.GiveSheduleKey))
                            {
                                // Answering No clears SelectedValue and ends the loop, so later
                                // joined members are skipped. Answering Yes goes on to the dialogs
                                // and the publish.
                                var result = MsgBox.Show("This Order is already queued by another user. Do you want to queue it anyway?", "Queue Order", MessageBoxButton.YesNo, ColorAccent.Question);
                                if (result == MessageBoxResult.No)
                                {
                                    PatientMedOrdersScheduled.SelectedValue = null;
                                    orderSelectionInProgess = false;
                                    return;
                                }
                            }
                            if (orderModel1.MedOrderSpplies != null)
                            {
                                if (orderModel1.MedOrder.OrderSupplies.Count > 0)
                                {
                                    foreach (var supply in orderModel1.MedOrderSpplies)
                                    {
                                        //if the is order is a sliding scale, open the sliding window
                                        if (supply.IsSlidingRange)
                                        {
                                            Dispatcher.CurrentDispatcher.BeginInvoke(
                                                new System.Action(() =>
                                                {
                                                    OpenSlidingRangeWindowForViewModel(supply, orderModel1);
                                                }));
                                        }
                                        if (supply.SupplyItem.IsPharmacyCheckRequired && isPharmCheckCfg)
                                        {
                                            Dispatcher.CurrentDispatcher.BeginInvoke(
                                                new System.Action(() =>
                                                {
                                                    OpenPharmacyCheckWindowForViewModel(supply, orderModel1.PatientKey, orderModel1);
                                                }));
                                        }
                                    }
                                }
                            }

                            if (orderModel1.IsSlidingRange.Value)
                            {
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                                    new System.Action(() =>
                                    {
                                        OpenSlidingRangeWindowForDataModel(orderModel1.MedOrder.OrderSupplies[0], orderModel1);
                                    }));
                            }
                            if (orderModel1.IsPharmacyCheckRequired.Value && isPharmCheckCfg)
                            {
                                Dispatcher.CurrentDispatcher.BeginInvoke(
                                    new System.Action(() =>
                                    {
                                        OpenPharmacyCheckWindowForDataModel(orderModel1.MedOrder.OrderSupplies[0], orderModel1.PatientKey, orderModel1);
                                    }));
                            }
                            if (orderModel1.QueueKey.HasValue)// booked <== model will not have this set and not be published 
                            {
                                orderSelectionInProgess = false;
                                continue;
                            }
                            EventAggregation.Publish(new PatientMedOrderSelectEvent(orderModel1)); // passes model to event aggregator
                        }
                    }
                    orderSelectionInProgess = false;
                }
            }
        }

        /// <summary>
        /// Shows the pharmacy-check dialog modally. A non-null PharmacyCheckInfo afterwards counts
        /// as completion. In that case the check key is linked to the supply's queue entry when the
        /// supply has a QueueKey, and the PharmacyCheckKey is returned. Otherwise the order is
        /// removed from whichever list's SelectedItems holds it, with the scheduled list checked
        /// first, and -1 is returned. A null supply returns -1 without showing a dialog.
        /// </summary>
        private int OpenPharmacyCheckWindowForViewModel(MedOrderSupplyItemViewModel mosupplyItemViewModel, int patientKey, PatientMedOrderItemViewModel pmoItemViewModel)
        {
            if (mosupplyItemViewModel == null)
                return -1;

            IWindowManager manager = new WindowManager();
            var pharmacyCheckvm = new PharmacyCheckViewModel(mosupplyItemViewModel, patientKey);
            manager.ShowDialog(pharmacyCheckvm);
            if (pharmacyCheckvm.PharmacyCheckInfo != null)
            {
                var checkInfo = new BRILEVIO.Data.Model.PharmacyCheck();
                // Here the queue key comes from the supply view model; the data-model variant
                // takes it from the order view model instead.
                if (mosupplyItemViewModel.QueueKey.HasValue)
                    checkInfo.UpdateQueueOrder(mosupplyItemViewModel.QueueKey.Value, pharmacyCheckvm.PharmacyCheckInfo.PharmacyCheckKey);
                return pharmacyCheckvm.PharmacyCheckInfo.PharmacyCheckKey;
            }
            else
            {
                if (PatientMedOrdersScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
                else if (PatientMedOrdersUnScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersUnScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
            }
            return -1;
        }

        /// <summary>
        /// Same flow as the view-model variant, built from a MedOrderSupply data model. The queue
        /// entry updated after a completed check is the order view model's QueueKey.
        /// </summary>
        private int OpenPharmacyCheckWindowForDataModel(BRILEVIO.Data.Model.MedOrderSupply medOrderSupply, int patientKey, PatientMedOrderItemViewModel pmoItemViewModel)
        {

            if (medOrderSupply == null)
                return -1;

            IWindowManager manager = new WindowManager();
            var pharmacyCheckvm = new PharmacyCheckViewModel(medOrderSupply, patientKey);
            manager.ShowDialog(pharmacyCheckvm);
            if (pharmacyCheckvm.PharmacyCheckInfo != null)
            {
                var checkInfo = new BRILEVIO.Data.Model.PharmacyCheck();
                if (pmoItemViewModel.QueueKey.HasValue)
                    checkInfo.UpdateQueueOrder(pmoItemViewModel.QueueKey.Value, pharmacyCheckvm.PharmacyCheckInfo.PharmacyCheckKey);
                return pharmacyCheckvm.PharmacyCheckInfo.PharmacyCheckKey;
            }
            else
            {
                if (PatientMedOrdersScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
                else if (PatientMedOrdersUnScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersUnScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
            }
            return -1;
        }

        /// <summary>
        /// Shows the range-quantity dialog modally and treats a non-null SlidingRangeQuantity on
        /// the supply afterwards as success. On success the quantity is converted to double,
        /// recorded against the supply's queue entry if it has a QueueKey, and returned; a quantity
        /// of 2.5 returns 2.5. Otherwise the order is removed from the selection and -1 is
        /// returned. A null supply returns null.
        /// </summary>
        private double? OpenSlidingRangeWindowForViewModel(MedOrderSupplyItemViewModel supplyItemViewModel, PatientMedOrderItemViewModel pmoItemViewModel)
        {
            double? quantityValue = null;
            if (supplyItemViewModel == null)
                return quantityValue;

            IWindowManager manager = new WindowManager();
            var slidingRangeValueVM = new RangeOrderQtyViewModel(supplyItemViewModel);
            manager.ShowDialog(slidingRangeValueVM);
            if (supplyItemViewModel.SlidingRangeQuantity != null)
            {
                quantityValue = (double)supplyItemViewModel.SlidingRangeQuantity.Value;
                var checkInfo = new BRILEVIO.Data.Model.PharmacyCheck();
                if (supplyItemViewModel.QueueKey.HasValue)
                    checkInfo.UpdateQueueOrderRange(supplyItemViewModel.QueueKey.Value, supplyItemViewModel.SlidingRangeQuantity.Value);
                return quantityValue;
            }
            else
            {
                if (PatientMedOrdersScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
                else if (PatientMedOrdersUnScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersUnScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
            }
            return -1;
        }

        /// <summary>
        /// Same flow as the view-model variant, but it reads SlidingRangeQty from the
        /// MedOrderSupply data model and records the quantity against the order view model's
        /// QueueKey.
        /// </summary>
        private double? OpenSlidingRangeWindowForDataModel(BRILEVIO.Data.Model.MedOrderSupply medOrderSupplyModel, PatientMedOrderItemViewModel pmoItemViewModel)
        {
            double? quantityValue = null;
            if (medOrderSupplyModel == null)
                return quantityValue;

            IWindowManager manager = new WindowManager();
            var slidingRangeValueVM = new RangeOrderQtyViewModel(medOrderSupplyModel);
            manager.ShowDialog(slidingRangeValueVM);
            if (medOrderSupplyModel.SlidingRangeQty != null)
            {
                quantityValue = (double)medOrderSupplyModel.SlidingRangeQty.Value;
                var checkInfo = new BRILEVIO.Data.Model.PharmacyCheck();
                if (pmoItemViewModel.QueueKey.HasValue)
                    checkInfo.UpdateQueueOrderRange(pmoItemViewModel.QueueKey.Value, medOrderSupplyModel.SlidingRangeQty.Value);
                return quantityValue;
            }
            else
            {
                if (PatientMedOrdersScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
                else if (PatientMedOrdersUnScheduled.SelectedItems.Contains(pmoItemViewModel))
                {
                    PatientMedOrdersUnScheduled.SelectedItems.Remove(pmoItemViewModel);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gives the patient list keyboard focus once the control has loaded.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Patients.Focus();
        }
        /// <summary>
        /// Expand both Medorder Expanders after user clicks on ViewMedOrders Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewMedOders_Click(object sender, RoutedEventArgs e)
        {
            ScheduledMedOrdersExpander.IsExpanded = true;
            UnScheduledMedOrdersExpander.IsExpanded = true;
        }
    }
}
