/*
 * Supplies the unsigned 32-bit conversions between text and number in a given base for the generic
 * integer parameter logic it derives from.
 */
using System;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.BusinessModel;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    public class UIntParameterLogic : BaseIntParameterLogic<UIntParameterDescriptor, UInt32>
    {
        public UIntParameterLogic(IKernel kernel, IParameterManager parameterManager)
            : base(kernel, parameterManager)
        {
        }

        protected override UInt32 ConvertStringToIntType(string value, int fromBase)
        {
            // Only bases 2, 8, 10 and 16 are accepted; a minus sign or a value above
            // UInt32.MaxValue throws.
            return Convert.ToUInt32(value, fromBase);
        }

        protected override string ConvertObjectToString(object value, int fromBase)
        {
            // The boxed value is narrowed to UInt32 first, which throws OverflowException for
            // negatives, then formatted in the requested base.
            return Convert.ToString(Convert.ToUInt32(value), fromBase);
        }
    }
}
