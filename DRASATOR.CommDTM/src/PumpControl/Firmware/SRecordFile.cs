/*
 * Specializes the shared S-record file reader with a fixed S0 address length of 4 and derives
 * firmware details from the records that the base class loads into mSRecords.
 */
using System;
using System.Text;
using DRASATOR.CommDTM.Firmware;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    /// <summary>
    /// Represents FWU/DDL S-Record file
    /// </summary>
    public class SRecordFile : DRASATOR.CommDTM.Firmware.SRecordFile
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Full file path to FWU record file.</param>
        public SRecordFile(string name) : base(name)
        {
        }

        protected override int AdressLengthS0Record
        {
            get
            {
                return /* S0 record always 16 bit address */4;
            }
        }

        /// <summary>
        /// Builds a new FWFileInfo on each read from the first Info record: bytes 0-9 hold the
        /// module name, byte 10 the version, byte 11 the revision and the rest the description. If
        /// that record is too short, the catch returns a fresh FWFileInfo with Valid false. With no
        /// Info record, the object is returned without any field set here.
        /// </summary>
        public FWFileInfo FirmwareFileInfo
        {
            get
            {
                FWFileInfo fwInfo = new FWFileInfo();
                if (mSRecords.Count > 0)
                {
                    foreach (SRecord srecord in mSRecords)
                    {
                        if (srecord.Info == SRecord.RecordInfo.Info)
                        {
                            try
                            {
                                fwInfo.ModuleName = Encoding.Default.GetString(srecord.Data, 0, 10);
                                fwInfo.VersionNumber = srecord.Data[10];
                                fwInfo.RevisionNumber = srecord.Data[11];
                                fwInfo.Description = Encoding.Default.GetString(srecord.Data, 12, srecord.Data.Length - 12);
                                fwInfo.Valid = true;
                                break;
                            }
                            catch (Exception)
                            {
                                fwInfo = new FWFileInfo();
                                fwInfo.Valid = false;
                                break;
                            }
                        }
                    }
                }

                return fwInfo;
            }
        }
    }
}
