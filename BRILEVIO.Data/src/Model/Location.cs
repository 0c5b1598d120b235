namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// The location (nursing unit) of a visit.
    /// </summary>
    public class Location
    {
        public string LocationNumber { get; set; }
        public string LocationDescription { get; set; }
    }
}
