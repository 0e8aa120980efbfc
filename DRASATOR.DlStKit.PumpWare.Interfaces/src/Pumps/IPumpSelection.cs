/*
 * Contracts for a pump record, keyed by the Baureihe, Drehzahl, Groesse, Stufen and Generation
 * properties and carrying Q, H, P and NPSH curve arrays, and for string access by name.
 */
namespace DRASATOR.DlStKit.PumpWare.Interfaces.Pumps
{
	public interface IPumpData
	{
		//Pump Data Key
		string Baureihe { get; set; }
		double Drehzahl { get; set; }
        int Groesse { get; set; }
        string Stufen { get; set; }
        string Generation { get; set; }

		//Curve Data
		double[] Q { get; set; }
		double[] H { get; set; }
		double[] P { get; set; }
		double[] NPSH { get; set; }
        string CSVKey { get; set; }
		
	}
	
	public interface ISetData
	{
		/// <summary>
		/// The bool result lets a caller tell whether the named item was taken.
		/// </summary>
		bool SetDataItem(string Name, string Value);
		string GetDataItem(string Name);
	}
	
}
