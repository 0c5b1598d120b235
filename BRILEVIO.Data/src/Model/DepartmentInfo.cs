/*
 * Plain holder pairing a department's key and name with its multi-facility key and name.
 */
namespace BRILEVIO.Data.Model
{
  public class DepartmentInfo
  {
    public DepartmentInfo () { }

    public int DepartmentKey { get; set; }
    public string DepartmentName { get; set; }
    public int MultiFacilityKey { get; set; }
    public string MultiFacilityName { get; set; }
  }
}
