/*
 * Fixed prefix and schema name that each LevelControlLib message class passes to its base
 * constructor.
 */
namespace DRASATOR.BusinessModel.Fdt.XML.LevelControlLib
{
  public class Communication
  {
    public static string CommunicationSchema
    {
      get { return "FDTPumpControlCommunication"; }
    }

    public static string XMLNms
    {
      get { return "pumpcontrol"; }
    }
  }
}
