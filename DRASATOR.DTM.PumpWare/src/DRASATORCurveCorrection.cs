/*
 * Prepares a head-curve corrector with the rated frequency, motor speed, motor power and pump
 * speed, and runs it on a pump curve set of flow Q, head H and power P. When the motor and pump
 * rated speeds differ, every curve point is first converted between the two speeds by
 * RecalculateCurves. DoCurveCorrection then fills the corrector with those curves and runs it. The
 * result is the corrector's state code. On success the corrector's output arrays and flat-curve
 * flag are returned; otherwise the curves handed to the correction step come back unchanged.
 */
using System;
using System.Collections.Generic;

using DRASATOR.DlStKit.PumpWare.Lib;
using DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge;
using DRASATOR.RENLABEX.IPumpWare;

namespace DRASATOR.DTM.PumpWare
{
  public class DRASATORCurveCorrection : IKSBCurveCorrection
  {
    /// <summary>
    /// Created anew by each CorrectCurves call and then used by DoCurveCorrection, so
    /// DoCurveCorrection only works after CorrectCurves has set the rated values.
    /// </summary>
    private DRASATORHeadCurveCorrector curveCorrection = null;
    /// <summary>
    /// GetErrorMessages returns the contents of this list as an array.
    /// </summary>
    private List<string> ListOfErrorMessages = new List<string>();
    public int CorrectCurves(Double RatedFrequencyIn, Double MotorRatedSpeedIn, Double MotorRatedPowerIn,
      ref Double PumpRatedSpeedIn, PumpCurves PumpCurvesIn, out PumpCurves PumpCurvesOut, ref bool PumpCurveFlatOut)
    {
      int iState = 0;
      PumpCurves curvesIn = null;
      // An out parameter must be assigned on every path; DoCurveCorrection assigns it again below.
      PumpCurvesOut = PumpCurvesIn;
      
      // A fresh instance per call keeps values from an earlier call out of this one.
      curveCorrection = new DRASATORHeadCurveCorrector();
      // Nennfrequenz
      curveCorrection.fN = RatedFrequencyIn;
      // Nenndrehzahl Motor
      curveCorrection.nMotN = MotorRatedSpeedIn;
      // Nennleistung Motor (QInit in CTronic/Parameter/Weitere Parameter)
      curveCorrection.pMotN = MotorRatedPowerIn;
      // Nenndrehzahl Pumpe
      curveCorrection.npPN = PumpRatedSpeedIn;

      // Exact double comparison: 1350 against 1350 skips the speed conversion, while 1350 against
      // 1350.5 converts every point first.
      if (MotorRatedSpeedIn != PumpRatedSpeedIn)
      {
        RecalculateCurves(RatedFrequencyIn, MotorRatedSpeedIn, MotorRatedPowerIn, ref PumpRatedSpeedIn,
          PumpCurvesIn, out curvesIn);
        // PumpRatedSpeedIn is passed by ref, so its value is copied again after RecalculateCurves
        // returns.
        curveCorrection.npPN = PumpRatedSpeedIn;
      }
      else
        curvesIn = PumpCurvesIn;

      iState = DoCurveCorrection(RatedFrequencyIn, MotorRatedSpeedIn, MotorRatedPowerIn, ref PumpRatedSpeedIn,
        curvesIn, out PumpCurvesOut, ref PumpCurveFlatOut);

      return iState;
    }



    private int DoCurveCorrection(Double RatedFrequencyIn, Double MotorRatedSpeedIn, Double MotorRatedPowerIn,
      ref Double PumpRatedSpeedIn, PumpCurves PumpCurvesIn, out PumpCurves PumpCurvesOut, ref bool PumpCurveFlatOut)
    {
      int iState = 0;
      // The point count comes from Q, and H and P are assigned next to it as parallel arrays of
      // that length.
      curveCorrection.Init(PumpCurvesIn.Q.Length);
      // Origin. Pumpenkennlinie
      curveCorrection.qOrg = PumpCurvesIn.Q;
      curveCorrection.hOrg = PumpCurvesIn.H;
      curveCorrection.pOrg = PumpCurvesIn.P;

      //
      iState = curveCorrection.calculateCurves();
      // A state of 0 means success. Any other value returns the input curves, and PumpCurveFlatOut
      // keeps the caller's value.
      if (iState == 0)
      {
        PumpCurvesOut = new PumpCurves();
        PumpCurvesOut.P = curveCorrection.pAggr;
        PumpCurvesOut.H = curveCorrection.hAggr;
        PumpCurvesOut.Q = curveCorrection.qAggr;
        PumpCurveFlatOut = curveCorrection.bFlatCurve;
      }
      else
      {
        PumpCurvesOut = PumpCurvesIn;
      }
      return iState;
    }


    /// <summary>
    /// Builds new Q, H and P arrays one point at a time through ConvertPointValue, from motor speed
    /// to pump speed. It returns 1 after converting, 0 when the speeds are equal, and -1 on any
    /// exception. In the -1 case PumpCurvesOut may already be the new, partly filled set.
    /// </summary>
    private int RecalculateCurves(Double RatedFrequencyIn, Double MotorRatedSpeedIn, Double MotorRatedPowerIn,
      ref Double PumpRatedSpeedIn, PumpCurves PumpCurvesIn, out PumpCurves PumpCurvesOut)
    {
      int iState = 0;
      PumpCurvesOut = PumpCurvesIn;

      try
      {
        if (MotorRatedSpeedIn != PumpRatedSpeedIn)
        {
          PumpCurvesOut = new PumpCurves();
          PumpCurvesOut.Q = new double[PumpCurvesIn.Q.Length];
          PumpCurvesOut.H = new double[PumpCurvesIn.H.Length];
          PumpCurvesOut.P = new double[PumpCurvesIn.P.Length];
          // The loop runs to the length of Q and uses the same index for H and P, so those arrays
          // need at least as many entries.
          for (int iIndex = 0; iIndex < PumpCurvesIn.Q.Length; iIndex++)
          {
            PumpCurvesOut.Q[iIndex] = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate,
            PumpCurvesIn.Q[iIndex], MotorRatedSpeedIn, PumpRatedSpeedIn);
            PumpCurvesOut.H[iIndex] = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.Head,
              PumpCurvesIn.H[iIndex], MotorRatedSpeedIn, PumpRatedSpeedIn);
            PumpCurvesOut.P[iIndex] = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.Power,
              PumpCurvesIn.P[iIndex], MotorRatedSpeedIn, PumpRatedSpeedIn);
          }
          iState = 1;
        }
      }
      catch (Exception)
      {
        iState = -1;
      }

      return iState;
    }

    /// <summary>
    /// Returns an array copy, so callers cannot change the list.
    /// </summary>
    public string[] GetErrorMessages()
    {
      return ListOfErrorMessages.ToArray();
    }

  }
}
