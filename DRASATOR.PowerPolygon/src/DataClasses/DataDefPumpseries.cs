/*
 * Holds a pump series as an ID and a name only.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefPumpseries
   {
      public DataDefPumpseries()
      {
      }

      // Table: DataDefPumpseries
      public long ID { get; set; }
      public string Name { get; set; }
   }
}
