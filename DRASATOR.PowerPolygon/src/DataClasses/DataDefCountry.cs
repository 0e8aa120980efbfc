/*
 * Holds a country record: an ID, a name in three variants, a text country code and a numeric
 * language code.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefCountry
   {
      public DataDefCountry()
      {
      }

      // Table: DataDefCountry
      public long ID { get; set; }
      public string Name { get; set; }
      public string Name_EN { get; set; }
      public string Name_FR { get; set; }
      public string CountryCode { get; set; }
      public long LanguageCode { get; set; }
   }
}
