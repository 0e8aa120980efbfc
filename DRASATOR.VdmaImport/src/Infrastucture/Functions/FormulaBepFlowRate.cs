/*
 * Parses every supplied parameter and returns the first parsed value; a single-entry input yields
 * that entry, and empty input throws InvalidOperationException.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.VdmaImport.Infrastucture.Workers;

namespace DRASATOR.VdmaImport.Infrastucture.Functions
{
    public class FormulaBepFlowRate : BaseParamFormula
    {
        public override decimal CalculateParamValue(Dictionary<int, string> vdmaParameters)
        {
            return TryParseAllParameters(vdmaParameters).Values.First();
        }
    }
}
