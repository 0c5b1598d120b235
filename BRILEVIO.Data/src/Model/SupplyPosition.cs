/*
 * Locates a supply slot by its key, physical and logical position, controller key and type, plus a
 * description. The constructor zeroes all numbers, empties the description and sets the controller
 * type to Unknown.
 */
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Data;

namespace BRILEVIO.Data.Model
{
    public class SupplyPosition
    {
        public SupplyPosition()
        {
            SupplyPositionKey = 0;
            PhysicalPosition = 0;
            LogicalPosition = 0;
            ControllerKey = 0;
            Description = string.Empty;
            this.ControllerType = Data.ControllerType.Unknown;
        }

        public int SupplyPositionKey { get; set; }
        public int PhysicalPosition { get; set; }
        public int LogicalPosition { get; set; }
        public int ControllerKey { get; set; }
        public string Description { get; set; }
        
        public ControllerType ControllerType { get; set; }
    }
}
