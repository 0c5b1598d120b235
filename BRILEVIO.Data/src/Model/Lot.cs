using System;

namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// A supply lot. ExpirationDate stays DateTime.MinValue when the lot has none.
    /// </summary>
    public class Lot
    {
        public int LotKey { get; set; }
        public string LotNumber { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
