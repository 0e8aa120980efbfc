/*
 * Holds one label entry: its Labelname, a default text, and DE and EN texts, with no logic.
 */
namespace DRASATOR.PowerPolygon.DataClasses
{
   public class DataDefLabelConfig
   {
      public DataDefLabelConfig()
      {
      }

      // Table: DataDefLabelConfig
      public string Labelname { get; set; }
      public string LabelDefault { get; set; }
      public string LabelDE { get; set; }
      public string LabelEN { get; set; }
   }
}
