/*
 * Feeds rated motor values and up to seven curve points of flow, head and power from a
 * parameter-id map into a head-curve corrector, then runs its correction. Corrected values are
 * read back through the same ids. InitCorrector must run first, because GetCorrectedValue only
 * maps an id to the corrector's scalar fields or aggregated arrays. Corrector errors and any
 * thrown exception message collect in ErrorMessages, which is never cleared and so grows over
 * repeated calls.
 */
using DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge;
using System;
using System.Collections.Generic;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
	public class CurveCorrectionCalculator
	{
		private const int MaxPoints = 7;

		public List<string> ErrorMessages { get; private set; }

		private readonly DRASATORHeadCurveCorrector mHeadCurveCorrector;

		public CurveCorrectionCalculator(DRASATORHeadCurveCorrector headCurveCorrector)
		{
			ErrorMessages = new List<string>();
			mHeadCurveCorrector = headCurveCorrector;
		}

		/// <summary>
		/// The map must hold every id read here, including all 21 point ids. A missing key throws
		/// KeyNotFoundException, which is caught: fields set before it stay set and calculateCurves
		/// does not run.
		/// </summary>
		public void InitCorrector(Dictionary<string, double?> paramIdCalculatedValue)
		{
			try
			{
				// A null value leaves the corrector's current field unchanged rather than clearing
				// it.
				if (paramIdCalculatedValue["3-9-4"].HasValue) mHeadCurveCorrector.fN = paramIdCalculatedValue["3-9-4"].Value; //Rated speed
				if (paramIdCalculatedValue["3-9-3"].HasValue) mHeadCurveCorrector.nMotN = paramIdCalculatedValue["3-9-3"].Value; //rated number motor revolutions
				if (paramIdCalculatedValue["3-8-6"].HasValue) mHeadCurveCorrector.npPN = paramIdCalculatedValue["3-8-6"].Value; //num poles selected motor, pole-pairs
				if (paramIdCalculatedValue["3-9-2"].HasValue) mHeadCurveCorrector.pMotN = paramIdCalculatedValue["3-9-2"].Value; //power of selected motor, rated value

				// Sized before any point is set, with the same count the loop below runs to.
				mHeadCurveCorrector.Init(MaxPoints);

				// Point i maps to ids ending in i + 1,
				// e.g. i = 0 gives "3-4-1-1", "3-4-2-1", "3-4-3-1".
				for (var i = 0; i < MaxPoints; i++)
				{
					var qId = $"3-4-1-{i + 1}";
					var hId = $"3-4-2-{i + 1}";
					var pId = $"3-4-3-{i + 1}";

					// Values are passed as strings formatted with the current culture, e.g. 12.5
					// becomes "12,5" under a culture with a comma decimal separator.
					if (paramIdCalculatedValue[qId].HasValue) mHeadCurveCorrector.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, i, paramIdCalculatedValue[qId].Value.ToString()); //flow
					if (paramIdCalculatedValue[hId].HasValue) mHeadCurveCorrector.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, i, paramIdCalculatedValue[hId].Value.ToString()); //head
					if (paramIdCalculatedValue[pId].HasValue) mHeadCurveCorrector.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, i, paramIdCalculatedValue[pId].Value.ToString()); //power

				}

				mHeadCurveCorrector.calculateCurves();
				ErrorMessages.AddRange(mHeadCurveCorrector.ErrorMessages);
			}
			catch (Exception e)
			{
				ErrorMessages.Add(e.Message);
			}
		}

		/// <summary>
		/// A point id maps to the index given by its last digit minus one, e.g. "3-4-2-3" returns
		/// hAggr[2]. Any other id, including a point 8, returns null.
		/// </summary>
		public double? GetCorrectedValue(string paramterInternalId)
		{
			switch (paramterInternalId)
			{
				//single value parameters
				case "3-9-4": return mHeadCurveCorrector.fN;
				case "3-9-3": return mHeadCurveCorrector.nMotN;
				case "3-8-6": return mHeadCurveCorrector.npPN;
				case "3-9-2": return mHeadCurveCorrector.pMotN;

				//flow
				case "3-4-1-1": return mHeadCurveCorrector.qAggr[0];
				case "3-4-1-2": return mHeadCurveCorrector.qAggr[1];
				case "3-4-1-3": return mHeadCurveCorrector.qAggr[2];
				case "3-4-1-4": return mHeadCurveCorrector.qAggr[3];
				case "3-4-1-5": return mHeadCurveCorrector.qAggr[4];
				case "3-4-1-6": return mHeadCurveCorrector.qAggr[5];
				case "3-4-1-7": return mHeadCurveCorrector.qAggr[6];

				//head
				case "3-4-2-1": return mHeadCurveCorrector.hAggr[0];
				case "3-4-2-2": return mHeadCurveCorrector.hAggr[1];
				case "3-4-2-3": return mHeadCurveCorrector.hAggr[2];
				case "3-4-2-4": return mHeadCurveCorrector.hAggr[3];
				case "3-4-2-5": return mHeadCurveCorrector.hAggr[4];
				case "3-4-2-6": return mHeadCurveCorrector.hAggr[5];
				case "3-4-2-7": return mHeadCurveCorrector.hAggr[6];

				//power
				case "3-4-3-1": return mHeadCurveCorrector.pAggr[0];
				case "3-4-3-2": return mHeadCurveCorrector.pAggr[1];
				case "3-4-3-3": return mHeadCurveCorrector.pAggr[2];
				case "3-4-3-4": return mHeadCurveCorrector.pAggr[3];
				case "3-4-3-5": return mHeadCurveCorrector.pAggr[4];
				case "3-4-3-6": return mHeadCurveCorrector.pAggr[5];
				case "3-4-3-7": return mHeadCurveCorrector.pAggr[6];
			}

			return null;
		}
	}
}
