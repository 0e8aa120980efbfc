/*
 * Reads the header of a BIN parameter file once, at construction, and exposes the DDF version,
 * module version string, device ID and variant code it found. The constructor picks one of two
 * header layouts from the caller's flag; the new layout inserts a DDF version field before the
 * others, shifting them by 4 bytes. Valid is true only when the whole header parse finishes
 * without an exception. Otherwise the fields keep their defaults of -1 and empty strings, except
 * for any field set before the failure.
 */
using System;
using System.Text;
using System.IO;

namespace DRASATOR.CommDTM.PumpControl.Firmware
{
    public class ParameterfileInfo
    {
        private bool mValid = false;

        private int mDDFVersion = -1;
        private string mVersion = "";
        private int mDeviceID = -1;
        private string mVariantCode = "";

        private bool mIsOldFileHeaderFormat = true;

        public ParameterfileInfo(string filename, bool oldFileHeaderFormat)
        {
            mIsOldFileHeaderFormat = oldFileHeaderFormat;

            // A null, empty or missing file name skips reading, so Valid stays false.
            if (filename != null && filename.Length > 0 && File.Exists(filename))
            {
                ReadBinfileHeader(filename, oldFileHeaderFormat);
            }
            else
            {
                mValid = false;
            }
        }

        public int DDFVersion
        {
            get { return mDDFVersion; }
        }
        public string Version
        {
            get { return mVersion; }
        }
        public bool IsOldFileHeaderFormat
        {
            get { return mIsOldFileHeaderFormat; }
        }
        public int DeviceID
        {
            get { return mDeviceID; }
        }
        public string VariantCode
        {
            get { return mVariantCode; }
        }
        public bool Valid
        {
            get { return mValid; }
        }

        /// <summary>
        /// Read the complete header of the BIN-file
        /// complete header consists of old-header + module number id + ddf version
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="oldFileHeaderFormat"></param>
        private void ReadBinfileHeader(string filename, bool oldFileHeaderFormat)
        {
            FileStream fs = null;
            try
            {
                int ddfVersionOffset = -1;

                int versionOffset = -1;
                int deviceIDOffset = -1;
                int variantCodeOffset = -1;

                // Old layout offsets are version 10, device ID 14 and variant 18. New layout
                // offsets are DDF 10, version 14, device ID 18 and variant 22, whose 16 bytes end
                // exactly at byte 38.
                if (oldFileHeaderFormat)
                {
                    versionOffset = 10;
                }
                else
                {
                    ddfVersionOffset = 10;
                    versionOffset = ddfVersionOffset + 4; 
                }
                deviceIDOffset = versionOffset + 4;
                variantCodeOffset = deviceIDOffset + 4;
                
                //-------------------------------------------------
                FileInfo fi = new FileInfo(filename);
                fs = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] header = new byte[38];
                // Bytes beyond the end of a shorter file stay zero in header.
                fs.Read(header, 0, 38);
                //-------------------------------------------------
                if (!oldFileHeaderFormat && ddfVersionOffset > -1)
                {
                    // Each byte is appended as its decimal text, highest offset first, and the
                    // result is parsed; for example, bytes 10..13 = 1, 2, 0, 0 give "0021" and DDF
                    // version 21.
                    string ddfVersionString = "" + header[ddfVersionOffset + 3] + header[ddfVersionOffset + 2] + header[ddfVersionOffset + 1] + header[ddfVersionOffset];
                    mDDFVersion = Convert.ToInt32(ddfVersionString);
                }

                int moduleVersionNumber = (int)DRASATOR.DTMLib.Parameter.IOFrame.GetValueBINFILE(header, versionOffset);
                // For example, 12345 becomes 1.2345; the Replace turns a comma decimal separator
                // from the current culture into a dot.
                mVersion = String.Format("{0:0.0000}", moduleVersionNumber / 10000.0);
                mVersion = mVersion.Replace(",", ".");

                mDeviceID = (int)DRASATOR.DTMLib.Parameter.IOFrame.GetValueBINFILE(header, deviceIDOffset);
                // The variant code is 16 bytes in the default encoding, with trailing NUL
                // characters removed.
                mVariantCode = Encoding.Default.GetString(header, variantCodeOffset, 16);
                mVariantCode = mVariantCode.TrimEnd('\0');
                mValid = true;
            }
            catch (Exception )
            {
                mValid = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }
}
