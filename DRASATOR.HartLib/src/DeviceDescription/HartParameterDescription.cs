namespace DRASATOR.HartLib.DeviceDescription
{
    /// <summary>
    /// Where one parameter's value sits in a HART command's data bytes.
    /// </summary>
    public class HartParameterDescription
    {
        /// <summary>mapToVariable of the device description parameter this value belongs to.</summary>
        public string MappedParameterId { get; set; }

        /// <summary>Bytes skipped before a numeric value is read from the response.</summary>
        public int OffsetInResponse { get; set; }

        /// <summary>Index of a byte shared with the parameter before, e.g. bit fields of one status byte; -1 if not shared.</summary>
        public int ByteIndexInResponse { get; set; } = -1;

        /// <summary>Mask applied to a Uint8 value; 0 means none.</summary>
        public byte Bitmask { get; set; }

        /// <summary>Right shift applied after the mask; 0 means none.</summary>
        public int BitShiftRight { get; set; }

        /// <summary>Fixed byte length of a string value in request and response.</summary>
        public int StringLengthInBytes { get; set; }
    }
}
