/*
 * Plain key and description pair for a medication route, defaulting to 0 and an empty string.
 */
namespace BRILEVIO.Data.Model
{
    public class Route
    {
        public Route()
        {
            Key = 0;
            Description = string.Empty;
        }

        public int Key { get; set; }
        public string Description { get; set; }
    }
}
