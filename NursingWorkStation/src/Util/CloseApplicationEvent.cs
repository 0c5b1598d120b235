/*
 * Carries no data; only its type identifies it.
 */
namespace NursingWorkStation.Util
{
    public class CloseApplicationEvent
    {
        public CloseApplicationEvent()
        {
        }
    }
}
