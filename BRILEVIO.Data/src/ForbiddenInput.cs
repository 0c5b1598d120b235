/*
 * A shared, mutable map from int keys to strings, empty at start.
 */
using System.Collections.Generic;

namespace BRILEVIO.Data
{
  public static class ForbiddenInput
  {
    public static Dictionary<int, string> Input = new Dictionary<int, string>();
  }
}
