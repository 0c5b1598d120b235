/*
 * Two plain event payloads: one holds a connection string and user id set at construction, the
 * other carries no data.
 */
namespace NursingWorkStation.Util
{
    public class VbParametersEvent
    {
        public VbParametersEvent(string connStr, string userId)
        {
            ConnectionString = connStr;
            UserId = userId;
        }

        public string ConnectionString { get; set; }

        public string UserId { get; set; }
    }

    public class WindowLoadedEvent
    {
    }
}
