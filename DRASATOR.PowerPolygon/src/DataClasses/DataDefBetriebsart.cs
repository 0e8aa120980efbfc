/*
 * Holds a record with an ID, a Designation and a CalcMode; it only stores values.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefBetriebsart
   {
      public DataDefBetriebsart()
      {
      }

      // Table: DataDefBetriebsart
      public long ID { get; set; }
      public string Designation { get; set; }
      public string CalcMode { get; set; }
   }
}
