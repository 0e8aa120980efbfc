/*
 * Base class for formulas that turn a dictionary of raw string parameter values, keyed by integer
 * id, into one decimal result. Most subclasses first convert the whole dictionary to decimals with
 * the shared helper, then pick or combine entries by key.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public abstract class BaseParamFormula
    {
        private const NumberStyles DecimalNumberStyle = NumberStyles.Float;
        private const string DecimalSeperatorDot = ".";
        private const string DecimalSeperatorComa = ",";

        public abstract decimal CalculateParamValue(Dictionary<int, string> vdmaParameters);

        protected Dictionary<int, decimal> TryParseAllParameters(Dictionary<int, string> vdmaParameters)
        {
            var parsedParams = new Dictionary<int, decimal>();
            var currentCulture = Thread.CurrentThread.CurrentCulture;

            foreach (var param in vdmaParameters)
            {
                var paramValue = default(decimal);
                // Null or empty strings are not parsed and stay 0, so a blank input value counts
                // as zero in every formula that uses this helper.
                if (!string.IsNullOrEmpty(param.Value))
                {
                    paramValue = (decimal)FloatConversion.ConvertNumber(param.Value);
                }

                parsedParams[param.Key] = paramValue;
            }

            return parsedParams;
        }
    }
}
