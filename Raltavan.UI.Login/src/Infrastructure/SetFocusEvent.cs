/*
 * Message object holding one element name, given at construction and settable afterwards.
 */
namespace Raltavan.UI.Login.Infrastructure
{
    public class SetFocusEvent
    {
        public string ElementName { get; set; }
        public SetFocusEvent(string elementName)
        {
            ElementName = elementName;
        }
    }
}
