/*
 * NUnit fixture that runs the head-curve correction on one seven-point pump curve at 50 Hz, 1350
 * rated speed and 0.25 rated power. The first test drives the corrector directly through Init,
 * setValue and calculateCurves. The second passes the same curve, as numbers, through
 * DRASATORCurveCorrection.CorrectCurves. Both tests only write the flat-curve flag, error messages
 * and computed-versus-original values to Trace, and neither makes an assertion. A third test has
 * an empty body.
 */
using System.Diagnostics;
using NUnit.Framework;
using DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge;

namespace DRASATOR.DTM.PumpWare.NUnit
{
  [TestFixture]
  public class NUTCurveCorrection
  {

    /// <summary>
    /// The body is empty, so this test passes without running any code.
    /// </summary>
    [Test, Description("Test the factory for device pumpdrive")]
    public void TestFactory()
    {
    }

    [Test, Description("Test KennlinienKorrektur Direct")]
    public void TestKennlinienKorrekturDirect()
    {
      // n has to match both the size given to Init and the seven indices 0 to 6 filled below,
      // because the output loops read indices 0 through n-1.
      int n = 7;
      int i = 0;
      //
      DRASATORHeadCurveCorrector cc = new DRASATORHeadCurveCorrector();
      // Nennfrequenz
      cc.fN = 50;
      // Nenndrehzahl Motor
      cc.nMotN = 1350;
      // Nenndrehzahl Pumpe
      cc.npPN = 1350;
      // Nennleistung Motor (QInit in CTronic/Parameter/Weitere Parameter)
      cc.pMotN = 0.25;
      //
      cc.Init(n);
      // Origin. Pumpenkennlinie
      // P [kW]
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 0, "0,07");
      // Each point is passed as a string with a comma as the decimal mark, and the index selects
      // the slot set up by Init(n).
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 1, "0,08");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 2, "0,089");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 3, "0,11");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 4, "0,12");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 5, "0,13");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, 6, "0,14");
      // Q [l/s]
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 0, "0");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 1, "2,109");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 2, "4,21");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 3, "6,32");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 4, "8,42");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 5, "10,5");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, 6, "12,63");
      // H [m]
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 0, "3,18");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 1, "3,16");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 2, "3.089");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 3, "2,97");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 4, "2,819");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 5, "2,569");
      cc.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, 6, "2,22");
      //
      int iState = cc.calculateCurves();
      if (iState == 0)
      {
        if (cc.bFlatCurve == true)
          Trace.WriteLine("flache Kurve == true");
        else
          Trace.WriteLine("flache Kurve == false");
      }
      // Error messages are printed whatever state calculateCurves returned.
      if (cc.ErrorMessages.Count > 0)
      {
        string[] strErrors = cc.ErrorMessages.ToArray();
        for (i = 0; i < strErrors.Length; i++)
          Trace.WriteLine(strErrors[i]);
      }
      // Each line prints the computed value and then the original in parentheses, for example
      // p3(0)=result/(0.07).
      for (i = 0; i < n; i++)
        Trace.WriteLine("p3(" + i.ToString() + ")=" + cc.getValue(DRASATORHeadCurveCorrector.ConvertionType.Power, i) + "/(" + cc.pOrg[i].ToString() + ")");
      // Prints the speed computed for each point next to the motor rated speed.
      for (i = 0; i < n; i++)
        Trace.WriteLine("n3(" + i.ToString() + ")=" + cc.nAggr[i].ToString() + "/(" + cc.nMotN.ToString() + ")");
      for (i = 0; i < n; i++)
        Trace.WriteLine("h(" + i.ToString() + ")=" + cc.getValue(DRASATORHeadCurveCorrector.ConvertionType.Head, i) + "/(" + cc.hOrg[i].ToString() + ")");
      for (i = 0; i < n; i++)
        Trace.WriteLine("q(" + i.ToString() + ")=" + cc.getValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, i) + "/(" + cc.qOrg[i].ToString() + ")");
    }

    [Test, Description("Test KennlinienKorrektur DTMModul")]
    public void TestKennlinienKorrekturDTMModul()
    {
      // n matches the seven entries in the arrays below.
      int n = 7;
      int i = 0;
      //
      DRASATORCurveCorrection cc = new DRASATORCurveCorrection();
      bool fcFlat = false;
      // curvesOut holds the input curve and curvesIn receives the corrected one.
      DRASATOR.RENLABEX.IPumpWare.PumpCurves curvesIn = null;
      DRASATOR.RENLABEX.IPumpWare.PumpCurves curvesOut = new DRASATOR.RENLABEX.IPumpWare.PumpCurves();
      // These are the same values as in the direct test, given as doubles instead of strings.
      curvesOut.P = new double[] { 0.07, 0.08, 0.089, 0.11, 0.12, 0.13, 0.14 };
      curvesOut.Q = new double[] { 0, 2.109, 4.21, 6.32, 8.42, 10.5, 12.63 };
      curvesOut.H = new double[] { 3.18, 3.16, 3.089, 2.97, 2.819, 2.569, 2.22 };
      //
      double npPN = 1350;
      // npPN equals the motor speed of 1350, so CorrectCurves goes straight to the correction
      // without converting points.
      int iState = cc.CorrectCurves(50, 1350, 0.25, ref npPN, curvesOut, out curvesIn, ref fcFlat);
      if (iState == 0)
      {
        if (fcFlat == true)
          Trace.WriteLine("flache Kurve == true");
        else
          Trace.WriteLine("flache Kurve == false");
      }
      // The wrapper's list is read whatever CorrectCurves returned.
      if (cc.GetErrorMessages().Length > 0)
      {
        string[] strErrors = cc.GetErrorMessages();
        for (i = 0; i < strErrors.Length; i++)
          Trace.WriteLine(strErrors[i]);
      }
      // When the state is not 0, curvesIn is the same object as curvesOut, so both columns print
      // identical values.
      for (i = 0; i < n; i++)
        Trace.WriteLine("q(" + i.ToString() + ")=" + curvesIn.Q[i].ToString() + "/(" + curvesOut.Q[i].ToString() + ")");
      for (i = 0; i < n; i++)
        Trace.WriteLine("h(" + i.ToString() + ")=" + curvesIn.H[i].ToString() + "/(" + curvesOut.H[i].ToString() + ")");
      for (i = 0; i < n; i++)
        Trace.WriteLine("p(" + i.ToString() + ")=" + curvesIn.P[i].ToString() + "/(" + curvesOut.P[i].ToString() + ")");

    }


  } // Klasse


} // Namespace
