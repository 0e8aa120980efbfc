/*
 * Links a product family ID and a version ID to a pump count, each held as a long.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefProdfamVersionNumbPumps
   {
      public DataDefProdfamVersionNumbPumps()
      {
      }

      // Table: DataDefProdfamVersionNumbPumps
      public long ID { get; set; }
      public long Productfamily_ID { get; set; }
      public long Version_ID { get; set; }
      public long NumberPumps { get; set; }
   }
}
