/*
 * Holds the keys, optional type and description; the constructor starts them at zero, null and
 * empty.
 */
namespace BRILEVIO.Data.Model
{
  public class CDC
  {
    public CDC()
    {
      AccessKey = 0;
      CDCKey = 0;
      Type = null;
      Description = string.Empty;
    }

    public int AccessKey { get; set; }
    public int CDCKey { get; set; }
    public CDCType? Type { get; set; }
    public string Description { get; set; }
  }
}
