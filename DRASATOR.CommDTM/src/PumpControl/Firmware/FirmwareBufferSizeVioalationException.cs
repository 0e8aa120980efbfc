/*
 * Reports a firmware image whose computed size does not fit the processor's address range. It
 * carries the last buffer address, the processor start address and the computed size as read-only
 * properties. The static CreateMessage builds the localized multi-line text that callers pass as
 * the exception message.
 */
using System;
using System.Text;
using DRASATOR.CommDTM.Firmware;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class FirmwareBufferSizeVioalationException : Exception
    {
        public FirmwareBufferSizeVioalationException(string errorMessage, long lastBufferAddress, uint processorStartAddress, long calculatedBufferSize) : base(errorMessage)
        {
            LastBufferAddress = lastBufferAddress;
            ProcessorStartAddress = processorStartAddress;
            CalculatedBufferSize = calculatedBufferSize;
        }

        public long CalculatedBufferSize { get; }

        public uint ProcessorStartAddress { get; }

        public long LastBufferAddress { get; }

        /// <summary>
        /// Appends the caller's message, then three localized lines. The two addresses are
        /// formatted as lowercase hexadecimal and the size stays decimal, e.g. an address of 4096
        /// appears as "1000".
        /// </summary>
        public static string CreateMessage(ILocalizationManager localization, string message, long lastBufferAddress, uint processorStartAddress, long calculatedBufferSize)
        {
            var sb = new StringBuilder();
            sb.AppendLine(message);
            sb.AppendLine(string.Format(localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_BUFFER_VIOALATION_LAST_BUFFER_ADDRESS"), lastBufferAddress.ToString("x")));
            sb.AppendLine(string.Format(localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_BUFFER_VIOALATION_PROCESSOR_BASE_ADDRESS"), processorStartAddress.ToString("x")));
            sb.AppendLine(string.Format(localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_BUFFER_VIOALATION_CALCULATED_BUFFER_SIZE"), calculatedBufferSize));
            return sb.ToString();
        }
    }
}
