/*
 * Plain record of a workstation node: its key and name, department key and name, IP address and
 * status text, with no behavior.
 */
namespace BRILEVIO.Data.Model
{
    public class Node
    {
        public int NodeKey { get; set; }
        public string NodeName { get; set; }
        public int DepartmentKey { get; set; }
        public string DepartmentName { get; set; }
        public string IPAddress { get; set; }
        public string NodeStatus { get; set; }

        public Node()
        {
        }
    }
}
