/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace DRASATOR.DlStKit.BaseLib.CSV
{
  public class CSVMap
  {
    public CSVMap()
    {
    }
  }
}
