/*
 * Holds one named conversion from UnitIn to UnitOut with a Factor and an Offset. The class is
 * serializable and keeps its data in public fields. The parameterless constructor leaves the
 * defaults: empty strings, Factor 1 and Offset 0.
 */
namespace DRASATOR.DlStKit.IBaseLib.Converter
{
    /// <summary>
    /// Detailed description for class UnitConversionItem.
    /// </summary>
    [System.Serializable]
    public class UnitConversionItem
    {
        public string Name = "";
        public string UnitIn = "";
        public string UnitOut = "";
        public double Factor = 1;
        public double Offset = 0;

        public UnitConversionItem()
        {
        }
        public UnitConversionItem(string Name, string UnitIn, string UnitOut, double Factor, double Offset)
        {
            this.Name = Name;
            this.UnitIn = UnitIn;
            this.UnitOut = UnitOut;
            this.Offset = Offset;
            this.Factor = Factor;
        }
    }//public class UnitConversionItem
}//namespace DRASATOR.DlStKit.IBaseLib.Converter
