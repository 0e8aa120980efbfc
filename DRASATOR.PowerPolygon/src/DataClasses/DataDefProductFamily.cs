/*
 * Holds a product family with an ID and its name in three variants, without logic.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefProductFamily
   {
      public DataDefProductFamily()
      {
      }

      // Table: DataDefProductFamily
      public long ID { get; set; }
      public string Name { get; set; }
      public string Name_EN { get; set; }
      public string Name_FR { get; set; }
   }
}
