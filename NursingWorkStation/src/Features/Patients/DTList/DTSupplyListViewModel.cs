/*
 * Rates how well one node's stock covers a set of ordered supplies, and exposes the result as
 * three bindable flags. The constructor counts the order lines that the node can fully supply,
 * then sets exactly one flag: all lines, no lines, or some lines.
 */
using Caliburn.Micro;
using System.Collections.Generic;
using System.Linq;
using BRILEVIO.Data.Model;


namespace NursingWorkStation.Features.Patients.DTList
{
    public class DTSupplyListViewModel : Caliburn.Micro.Screen
    {
        public UIObservable<string> DTName { get; set; }
        public UIObservable<bool> IsAvaliable { get; set; }
        public UIObservable<bool> IsUnAvaliable { get; set; }
        public UIObservable<bool> IsPartiallyAvaliable { get; set; }
        public ApplicationInfo NodeInfo { get; set; }
        public List<MedOrderSupply> OrderSupplies { get; set; }

        public DTSupplyListViewModel(ApplicationInfo nodeInfo, List<MedOrderSupply> orderSupplies, bool matrix=false)
        {
            // All three flags start false, so only the branch chosen below makes one of them true.
            IsAvaliable = new UIObservable<bool>(false);
            IsUnAvaliable = new UIObservable<bool>(false);
            IsPartiallyAvaliable = new UIObservable<bool>(false);
            DTName=new UIObservable<string>();
            

            NodeInfo = nodeInfo;
            OrderSupplies = orderSupplies;
            DTName.Value=nodeInfo.NodeName;

            int count = 0;

            foreach (var supply in orderSupplies)
            {
                // Find returns the first node supply with the same key, or null when the node does
                // not stock it.
                Supply s = nodeInfo.SupplyList.Find(x => x.SupplyKey == supply.SupplyItem.SupplyKey);

                if (s != null)
                {
                    // For example, 2 ordered with 3 in stock counts, while 0 ordered with 0 in
                    // stock does not, because zero stock never counts.
                    if (s.QuantityAtDT != 0 && s.QuantityAtDT >= supply.Quantity)
                    {
                        count++;
                    }
                }
            }

            // An empty order list gives a count of 0 equal to Count 0, so it is reported as
            // available.
            if (count == orderSupplies.Count)
            {
                IsAvaliable.Value = true;
            }
            else if (count <= 0)
            {
                IsUnAvaliable.Value = true;
            }
            else
            {
                // With matrix set, partial coverage such as 2 of 3 lines is shown as available
                // instead of partially available.
                if (matrix)
                    IsAvaliable.Value = true;
                else
                    IsPartiallyAvaliable.Value = true;
            }
        }
    }
}
