using System;
using DRASATOR.DeviceDescription;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
	/// <summary>
	/// Parameterlogic für float-Werte (double und single).
	/// </summary>
    public class FloatParameterLogic : NumberParameterLogic
	{
        private readonly IKernel mKernel;
        private readonly IParameterManager mParameterManager;

        public FloatParameterLogic(IKernel kernel, IParameterManager parameterManager) : base(kernel)
        {
            mKernel = kernel;
            mParameterManager = parameterManager;
        }

        /// <summary>
        /// Berechnung des Display-Werts aus dem übergebenen Wert, dem Faktor, dem Offset und der Anzahl der Nachkommastellen.
        /// </summary>
        /// <param name="value">Wert aus dem DataSet.</param>
        /// <param name="factor">Der (unit-abhängige) Faktor.</param>
        /// <param name="offset">Der (unit-abhängige) Offset.</param>
        /// <param name="decimals">Die Anzahl der Nachkommastellen des (unit-abhängigen) Displaywertes.</param>
        protected override double CalculateDisplayValue(double value, double factor, float offset, int decimals)
		{
			// Scaling is applied before rounding, for example value 2.5, factor 10, offset 1 and 1
			// decimal give 26.0.
			return Math.Round((value * factor) + offset, decimals);
		}

        protected override string OnConvertValueForDownload(IParameterDataSet dataSet, DataObjectDescriptor dataObject)
		{
			// The raw data set value is sent without factor, offset or rounding.
			return dataSet.GetValue(dataObject).ToString();
		}
	}
}
