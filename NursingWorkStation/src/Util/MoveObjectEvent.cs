/*
 * Message that carries a single Directions value, which stays writable after construction.
 */
namespace NursingWorkStation.Util
{
    public class MoveObjectEvent
    {
        public MoveObjectEvent(Directions direction)
        {
            Directions = direction;
        }

        public Directions Directions { get; set; }
    }
}
