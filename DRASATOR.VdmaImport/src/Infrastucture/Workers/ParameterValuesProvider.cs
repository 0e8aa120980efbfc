/*
 * Computes one parameter's value by finding its spec entry, instantiating the formula class named
 * there, and passing it only the VDMA values that entry lists. Failures are not thrown to the
 * caller. They are appended to Errors, which grows across calls, and null is returned.
 */
using DRASATOR.VdmaImport.Infrastucture.Entries;
using DRASATOR.VdmaImport.Infrastucture.Functions;
using DRASATOR.VdmaImport.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
	public class ParameterValuesProvider
	{
		private const string DrasatorVdmaimportInfrastuctureFunctionsNemespace = "DRASATOR.VdmaImport.Infrastucture.Functions.{0}";

		private readonly IEnumerable<SpecEntry> mSpecEntries;
		private readonly Dictionary<int, string> mVdmaParamsDictionary;

		public ParameterValuesProvider(IEnumerable<SpecEntry> specEntries, Dictionary<int, string> vdmaParamsDictionary)
		{
			mSpecEntries = specEntries;
			mVdmaParamsDictionary = vdmaParamsDictionary;

			Errors = new List<Exception>();
		}

		public IList<Exception> Errors { get; private set; }

		public double? CalculateParameterValue(string parameterId)
		{
			try
			{
				// First throws when no entry has this id; the outer catch records it like any
				// other failure. An entry without a formula yields null and no error.
				var currentSpecEntry = mSpecEntries.First(x => x.ParameterId == parameterId);
				if (!string.IsNullOrEmpty(currentSpecEntry.FormulaInstanceName))
				{
					var formulaInstance = CreateFormulaInstance(currentSpecEntry.FormulaInstanceName);
					if (formulaInstance == null)
					{
						throw new TypeInitializationException(
							string.Format(Resource.Error_FormulaNotFound, currentSpecEntry.FormulaInstanceName), null);
					}

					// Listed numbers that are absent from the spreadsheet are simply missing here,
					// e.g. entry numbers 12, 15 and 99 with 99 absent pass only keys 12 and 15.
					var vdmaParametersValues =
						mVdmaParamsDictionary.Where(
							vdmaParams => currentSpecEntry.VdmaParameters.Contains(vdmaParams.Key))
							.ToDictionary(keyValuePairResult => keyValuePairResult.Key, x => x.Value);

					try
					{
						return (double)formulaInstance.CalculateParamValue(vdmaParametersValues);
					}
					catch (Exception exception)
					{
						// Any failure in the formula call or cast is reported as missing inputs,
						// listing the numbers as e.g. "12; 15", with the original exception kept
						// as the inner one.
						var vdmaParameters = string.Join("; ", currentSpecEntry.VdmaParameters.Select(x => x?.ToString()).ToArray());
						throw new KeyNotFoundException(string.Format(Resource.Error_MandatoryParametersNotFound, vdmaParameters), exception);
					}
				}
			}
			catch (Exception exception)
			{
				Errors.Add(exception);
			}

			return null;
		}

		private BaseParamFormula CreateFormulaInstance(string formulaInstanceName)
		{
			// Without an assembly name, Type.GetType searches only the calling assembly and the
			// core library. A type that is not a BaseParamFormula yields null here.
			var type = Type.GetType(string.Format(DrasatorVdmaimportInfrastuctureFunctionsNemespace, formulaInstanceName));
			if (type == null) return null;

			return Activator.CreateInstance(type) as BaseParamFormula;
		}
	}
}
