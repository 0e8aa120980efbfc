/*
 * Read-only views of pump characteristic data: ICurves gives one curve with its sampled Q, H and P
 * arrays, interpolation points, flow and frequency limits, and identifying strings.
 * IFamilyOfCurves groups several such curves with the requested point count, diameter and density,
 * and exposes the calculated curve points and sets of load values.
 */
namespace DRASATOR.DlStKit.PumpWare.Interfaces.PumpCurves
{
    public interface ICurves
	{
		double[] CrvH { get;}
		double[] CrvP { get;}
		double[] CrvQ { get;}
		int NoOfPoints{ get;}
		double Density { get;}
		double Diameter { get;}
		double FMax { get;}
		double FMin { get;}
		double Freq { get;}
		double[] IPolPtsCUB { get;}
        double[] IPolPtsH { get;}
        double[] IPolPtsP { get;}
        double[] IPolPtsQ { get;}
        string MatCode { get;}
		int Poles { get;}
		string ProductLine { get;}
		double QMax { get;}
		double QMin { get;}
		double QOpt { get;}
		string Size { get;}
		double Speed { get;}
	}

	public interface IFamilyOfCurves
	{
        ICurves[] Curves { get; }

        int RequestedPoints { get; }
        double RequestedDiameter { get; }
        double RequestedDensity { get; }

        //calculated values
        double[] CalcPointsQ { get; }
        double[] CalcPointsH { get; }
        double[] CalcPointsP { get; }

        /// <summary>
        /// Four load-value sets follow, each a P array paired with a Q array of the same suffix.
        /// </summary>
        double[] LoadValuesP { get; }
        double[] LoadValuesQ { get; }

        double[] LoadValuesP1 { get; }
        double[] LoadValuesQ1 { get; }

        double[] LoadValuesP2 { get; }
        double[] LoadValuesQ2 { get; }

        double[] LoadValuesP3 { get; }
        double[] LoadValuesQ3 { get; }
	}
}
