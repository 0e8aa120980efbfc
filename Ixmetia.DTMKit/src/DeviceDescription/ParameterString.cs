/*
 * Models a device parameter holding text, whose capacity is a character count fixed by the
 * constructor. Byte length, input conversion and the validation pattern all depend on the device
 * data type. A packed string is uppercased on input and checked against the packed-character
 * pattern. Any data type other than a plain or packed string makes the byte-length query throw.
 */
using System;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote.Kernel;

namespace Ixmetia.DTMKit.DeviceDescription
{
    public abstract class ParameterString : Parameter
    {
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="localization">the localization manager</param>
        protected ParameterString(ILocalizationManager localization) : base(localization) { }

        /// <summary>
        /// MaxCharacterCount is get-only and set only by these constructors, so the one-argument
        /// constructor leaves it at 0.
        /// </summary>
        protected ParameterString(ILocalizationManager localization, int length) : base(localization) { MaxCharacterCount = length; }

        protected ParameterString(ILocalizationManager localization, int length, Dependency dependency)
            : base(localization, dependency)
        {
            MaxCharacterCount = length;
        }

        protected override bool OnCopy(Parameter other)
        {
            return true;
        }

        /// <summary>
        /// A plain string takes one byte per character. A packed string's size is characters times
        /// bits per packed character, divided by bits per byte; the integer division drops any
        /// partial byte.
        /// </summary>
        protected override int GetLengthInBytes()
        {
            if (DeviceDataType == Ixmetia.ProtocolContract.ParameterDataType.String)
                return this.MaxCharacterCount;

            if (DeviceDataType == Ixmetia.ProtocolContract.ParameterDataType.PackedString)
                return MaxCharacterCount*PackedString.PackedCharacterBitSize/PackedString.BitsPerByte;

            throw new Exception(string.Format(
                "Data type '{0}' not valid for a string parameter(internalId = {1}).", DeviceDataType,
                SlotAddress.ToString("x")));
        }


        public int MaxCharacterCount
        {
            get;
        }

        protected override string OnConvert(object o, ParameterDataSet ds, Unit unit)
        {
            try
            {
                // A conversion failure is logged with the slot address in hex, and an empty string
                // is returned instead of an exception.
                return System.Convert.ToString(o);
            }
            catch (Exception ex)
            {
                string LOG_MSG = string.Format("Error on converting the value '{0}' of parameter string '{1}' to displayvalue",o,SlotAddress.ToString("x"));
                KitLogger.GetErrorLogger().Error(LOG_MSG, ex);
                return "";
            }
        }

        protected override object OnConvert(string value, ParameterDataSet ds, Unit unit)
        {
            try
            {
                //particlar for passwords
                //If the we have uppercase characters which are not allowed by the device, we have to make it uppercase,
                //because otherwise the device would get a parameter control exception
                if (value == null)
                    return null;
                // ToUpper uses the current culture. Values of other data types pass through
                // unchanged.
                if (DeviceDataType == ProtocolContract.ParameterDataType.PackedString)
                    value = value.ToUpper();
				return value;
            }
            catch
            {
                return null;
            }
        }

        protected override object GetDefaultValue()
        {
            return "";
        }

        /// <summary>
        /// Reports the character capacity as the upper limit.
        /// </summary>
        protected override double GetHighLimitDisplayValue(ParameterDataSet dataSet)
        {
            return MaxCharacterCount;
        }
        /// <summary>
        /// Returns the parameter type "STRING".
        /// </summary>
        protected override ParameterType ParameterType
        {
            get
            {
                return ParameterType.STRING;
            }
        }

        public override string GetRegularExpression(ParameterDataSet ds)
        {
            // Other data types get an empty string.
            if (DeviceDataType == Ixmetia.ProtocolContract.ParameterDataType.PackedString)
            {
                return PackedString.ValidCharactersRegEx;
            }
            return "";
        }

    }
}
