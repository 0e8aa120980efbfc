/*
 * Supplies the signed 32-bit conversions between text and number in a given base for the generic
 * integer parameter logic it derives from.
 */
using System;
using Ixmetia.DTMKit.Engine;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.BusinessModel;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    public class IntParameterLogic : BaseIntParameterLogic<IntParameterDescriptor, Int32>
    {
        public IntParameterLogic(IKernel kernel, IParameterManager parameterManager)
            : base(kernel, parameterManager)
        {
        }

        protected override Int32 ConvertStringToIntType(string value, int fromBase)
        {
            // Convert.ToInt32 accepts only bases 2, 8, 10 and 16 and throws otherwise; non-decimal
            // text is read as two's complement, so "ffffffff" in base 16 gives -1.
            return Convert.ToInt32(value, fromBase);
        }

        protected override string ConvertObjectToString(object value, int fromBase)
        {
            // The boxed value is first narrowed to Int32, which throws OverflowException if it is
            // out of range; negatives in base 16 come out as two's complement, so -1 becomes
            // "ffffffff".
            return Convert.ToString(Convert.ToInt32(value), fromBase);
        }
    }
}
