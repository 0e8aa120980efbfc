/*
 * Links a pump series ID and a numeric pump size to a stage count kept as text.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefPumpserPumpSizeNumberstages
   {
      public DataDefPumpserPumpSizeNumberstages()
      {
      }

      // Table: DataDefPumpserPumpSizeNumberstages
      public long ID { get; set; }
      public long Pumpseries_ID { get; set; }
      public long Pumpsize { get; set; }
      public string NumberStages { get; set; }
   }
}
