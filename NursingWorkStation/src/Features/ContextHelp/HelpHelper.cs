/*
 * Builds context-help entries from fixed tables. A window or user control type name, lowercased,
 * selects a switch case that maps control names to help text read from the resources. Each public
 * method then turns that dictionary into a list of HelpItem objects, with the key as Name and the
 * value as Content. A name with no matching case gives an empty list. No state is kept between
 * calls, and each call builds new collections.
 */
using System.Collections.Generic;
using NursingWorkStation.Properties;

namespace NursingWorkStation.Features.ContextHelp {
    public static class HelpHelper {
        #region Public Static Methods

        /// <summary>
        /// Matched by the window type name; userControl is not used here. An unknown or empty name
        /// gives an empty list.
        /// </summary>
        public static List<HelpItem> GetWindowHelpItems(string windowName, string userControl) {
            var helpList = new List<HelpItem>();

            // The early return also shields GetControlDictionary, whose ToLower call would throw
            // on a null name.
            if (string.IsNullOrEmpty(windowName)) return helpList;

            Dictionary<string, string> htmlDict = GetControlDictionary(windowName);
            // Each dictionary entry becomes exactly one HelpItem, so the list length equals the
            // number of Add calls in the matched case; for example "ShellView" yields 7 items.
            foreach (var htmlEntry in htmlDict) {
                var lHelpItem = new HelpItem {
                    Content = htmlEntry.Value,
                    Name = htmlEntry.Key
                };
                helpList.Add(lHelpItem);
            }
            return helpList;
        }

        /// <summary>
        /// Matched by the user control type name; windowName is not used here.
        /// </summary>
        public static List<HelpItem> GetUserControlHelpItems(string windowName, string userControl) {
            var helpList = new List<HelpItem>();

            // As in GetWindowHelpItems, this guard keeps a null name away from the ToLower call in
            // GetUserControlDictionary.
            if (string.IsNullOrEmpty(userControl)) return helpList;

            // "DiscrepanciesListView" lowercases to "discrepancieslistview" and yields 7 entries,
            // while "PatientListView" yields 3.
            Dictionary<string, string> htmlDict = GetUserControlDictionary(userControl);
            foreach (var htmlEntry in htmlDict) {
                var lHelpItem = new HelpItem {
                    Content = htmlEntry.Value,
                    Name = htmlEntry.Key
                };
                helpList.Add(lHelpItem);
            }
            return helpList;
        }

        #endregion

        #region Private Static Methods

        private static Dictionary<string, string> GetControlDictionary(string windowName) {
            // A fresh dictionary is built on every call, so a caller changing one result does not
            // affect later lookups.
            var lControlDict = new Dictionary<string, string>();
            // ToLower makes the type-name match case-insensitive. The keys must equal the x:Name
            // of the controls; HelpView compares them trimmed and case-insensitively.
            switch (windowName.ToLower()) {
                // Only this one window name has entries; every other name falls through the switch
                // and returns the empty dictionary.
                case "shellview":
                    lControlDict.Add("Reports", Resources.Help___Reports);
                    lControlDict.Add("PatientList", Resources.Help___PatientList);
                    lControlDict.Add("Users", Resources.Help___Users);
                    lControlDict.Add("Discrepancies", Resources.Help___Discrepancies);
                    lControlDict.Add("Settings", Resources.Help___Settings);
                    lControlDict.Add("Lock", Resources.Help___Lock);
                    lControlDict.Add("Exit", Resources.Help___Exit);
                    break;
            }
            return lControlDict;
        }

        private static Dictionary<string, string> GetUserControlDictionary(string userControl) {
            var lControlDict = new Dictionary<string, string>();
            // Each key may appear only once per case, since Dictionary.Add throws on a duplicate
            // key.
            switch (userControl.ToLower()) {
                case "patientlistview":
                    // The key, not the resource name, is what is matched, so this entry is found
                    // under "EditPatientListFilterSort" even though its resource is named for
                    // selection sort.
                    lControlDict.Add("EditPatientListFilterSort", Resources.Help___patientlistviewSelectionSort);
                    lControlDict.Add("FilterState", Resources.Help___patientlistviewFilterState);
                    lControlDict.Add("UsageFilter", Resources.Help___patientlistviewUsageFilter);
                    break;
                case "discrepancieslistview":
                    lControlDict.Add("Resolve", Resources.Help___discrepancieslistviewResolve);
                    lControlDict.Add("UnResolve", Resources.Help___discrepancieslistviewUnResolve);
                    lControlDict.Add("AddNote", Resources.Help___discrepancieslistviewAddNote);
                    lControlDict.Add("PrevAccesses", Resources.Help___discrepancieslistviewPrevAccesses);
                    lControlDict.Add("SelectedNotes", Resources.Help___discrepancieslistviewSelectedNotes);
                    lControlDict.Add("EditDiscrepancyListFilterSort", Resources.Help___discrepancieslistviewSelectionSort);
                    lControlDict.Add("Print", Resources.Help___discrepancieslistviewPrint);
                    break;
                case "userlistview":
                    lControlDict.Add("EditUserListFilterSort", Resources.Help___userlistviewSelectionSort);
                    lControlDict.Add("Disable", Resources.Help___userlistviewDisable);
                    lControlDict.Add("ResetPin", Resources.Help___userlistviewResetPin);
                    lControlDict.Add("AddTempUser", Resources.Help___userlistviewAddTempUser);
                    lControlDict.Add("Edit", Resources.Help___userlistviewEdit);
                    lControlDict.Add("MakePermanent", Resources.Help___userlistviewMakePermanent);
                    break;
            }
            // A name with no matching case returns an empty dictionary rather than null, so the
            // foreach loops in the public methods need no null check.
            return lControlDict;
        }
        #endregion
    }
}
