/*
 * Turns the memory records of a loaded S-record file into one flat byte image over an inclusive
 * address range, filling gaps with 0xff. The constructor sizes the data and flag buffers, then
 * runs Build, which copies each fitting record in and flags every byte it writes. The per-byte
 * flags feed two statistics: bytes written more than once and bytes never written. Build also sets
 * each record's Mode, so the shared record objects carry the result back to the caller.
 */
using DRASATOR.CommDTM.Firmware;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    /// <summary>
    /// FW file with some statistics
    /// </summary>
    public class FWFile
    {
        private int mFromAddress;
        private int mToAddress;
        private byte[] mData;
        private bool[] mAssigned;
        private int mAssignedMultiple;
        private bool mIsByteAddress;

        public int FromAddress { get { return (mFromAddress); } }
        public int ToAddress { get { return (mToAddress); } }
        public byte[] Data { get { return (mData); } }
        public int AssignedMultiple { get { return (mAssignedMultiple); } }
        /// <summary>
        /// Recounts on every read by scanning the whole flag array.
        /// </summary>
        public int UnAssigned
        {
            get
            {
                var n = 0;
                for (var i = 0; i < mAssigned.Length; i++)
                {
                    if (!mAssigned[i])
                    {
                        n++;
                    }
                }
                return (n);
            }
        }

        public FWFile(SRecordFile sfile, int fromAddress, int toAddress, bool isByteAddress)
        {
            mIsByteAddress = isByteAddress;

            mFromAddress = fromAddress;
            mToAddress = toAddress;
            // The range is inclusive. In word mode each address holds two bytes, e.g. From 0x1000
            // and To 0x10FF give 256 words and a 512-byte buffer.
            var size = ToAddress - FromAddress + 1;
            if (!isByteAddress)
            {
                size *= 2;
            }
            mData = new byte[size];
            mAssigned = new bool[size];

            Build(sfile);
        }

        public bool IsByteAddress { get => mIsByteAddress; }

        private void Build(SRecordFile sfile)
        {
            mAssignedMultiple = 0;
            for (var i = 0; i < mData.Length; i++)
            {
                // Bytes no record covers keep 0xff and stay flagged unassigned, which is what
                // UnAssigned counts.
                mData[i] = 0xff;
                mAssigned[i] = false;
            }
            foreach (SRecord sr in sfile)
            {
                try
                {

                    // Range, record and buffer positions are all converted to byte offsets so that
                    // one comparison works in both addressing modes.
                    var to = ToAddress;
                    if (!IsByteAddress)
                    {
                        to *= 2;
                    }
                    var from = FromAddress;
                    if (!IsByteAddress)
                    {
                        from *= 2;
                    }
                    var addr = sr.Address;
                    if (!IsByteAddress)
                    {
                        addr *= 2;
                    }

                    if ((sr.Info == SRecord.RecordInfo.Memory) && (sr.Address >= FromAddress))
                    {
                        // A record that starts in range but would run past the buffer end is
                        // skipped whole and keeps its current Mode.
                        if (addr + sr.Data.Length > from + mData.Length)
                        {
                            continue;
                        }
                        sr.Mode = SRecord.LoaderMode.Assigned;
                        var aoffs = addr - from;
                        for (var j = 0; j < sr.Data.Length; j++)
                        {
                            mData[aoffs + j] = sr.Data[j];
                            // An already flagged byte means records overlap. The later record's
                            // value wins, and each repeated byte adds one to AssignedMultiple.
                            if (mAssigned[aoffs + j])
                            {
                                mAssignedMultiple++;
                            }
                            mAssigned[aoffs + j] = true;
                        }
                    }
                    else
                    {
                        // Only Unknown is downgraded, so a record already Assigned by another
                        // region built from the same file keeps that state.
                        if (sr.Mode == SRecord.LoaderMode.Unknown)
                        {
                            sr.Mode = SRecord.LoaderMode.BadAddress;
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
