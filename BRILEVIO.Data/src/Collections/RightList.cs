using System.Collections.Generic;
using BRILEVIO.Data.Model;

namespace BRILEVIO.Data.Collections
{
    /// <summary>
    /// The rights of one user, with the user they belong to and whether the user's rights changed.
    /// </summary>
    public class RightList : List<Right>
    {
        public int UserKey { get; set; }
        public bool AccessRightChange { get; set; }
    }
}
