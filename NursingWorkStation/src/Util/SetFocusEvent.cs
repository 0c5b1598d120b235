namespace NursingWorkStation.Util
{
    /// <summary>
    /// Event to set the focus on a UI element in the current screen
    /// </summary>
    public class SetFocusEvent
    {
        /// <summary>
        /// The name is stored as given. Null or unknown names are not checked here.
        /// </summary>
        public SetFocusEvent(string elementName)
        {
            ElementName = elementName;
        }

        public string ElementName { get; set; }
    }
}
