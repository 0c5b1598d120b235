/*
 * Holds a DTKey and a node name.
 */
namespace BRILEVIO.Data.Model
{
  public class DT
  {
    public int DTKey { get; set; }
    public string NodeName { get; set; }
  }
}
