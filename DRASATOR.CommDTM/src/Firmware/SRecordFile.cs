/*
 * Parses Motorola S-record text into a list of SRecord objects. Load reads the stream line by line
 * and hands each line to Record. Record takes the type, an address whose width depends on the
 * type, and the hex data without the trailing checksum. Bad lines are reported through ErrorEvent
 * as localized messages and make Load return false, but parsing goes on with the next line.
 * Subclasses supply the address width of S0 records.
 */
using System;
using System.Collections;
using System.IO;
using DRASATOR.DTMLib;
using Ixmetia.Common.Localization;
using String = System.String;

namespace DRASATOR.CommDTM.Firmware
{
	/// <summary>
	/// One parsed line: its type, its address, and its data as hex text and as bytes.
	/// </summary>
	public class SRecord
	{
		public enum RecordInfo
		{
			Memory,
			StartAddress,
			Info
		} ;

		public enum LoaderMode
		{
			Assigned,
			BadAddress,
			Unknown
		}

		private string mRecordType;
		private int mAddress;
		private string mDataAsString;
		private byte[] mData;
		private RecordInfo mInfo;
		/// <summary>
		/// Starts as Unknown; the parser in this document never sets it.
		/// </summary>
		private LoaderMode mMode = LoaderMode.Unknown;
		private int mLineNumberInMhxFile;

		public String RecordType 
		{
			get 
			{
				return mRecordType;
			}
			set
			{
				mRecordType = value;
			}
		}

		public int Address 
		{
			get 
			{
				return mAddress;
			}
			set 
			{
				mAddress = value;
			}
		}

		public string DataAsString
		{
			get 
			{
				return mDataAsString;
			}
			set 
			{
				// Each pair of hex digits becomes one byte, and an odd trailing digit is ignored.
				// Example: "0A1B" gives {0x0A, 0x1B}. A non-hex pair throws FormatException.
				mDataAsString=value;
				if (null == value) 
				{
					mData=null;
				} 
				else 
				{
					mData=new byte[mDataAsString.Length/2];

					for (int i = 0; i < mData.Length; i++) 
					{
						string sTemp = DataAsString.Substring(2*i, 2);
						mData[i] = byte.Parse(sTemp, System.Globalization.NumberStyles.HexNumber);
					}
				}
			}
		}

		public byte[] Data 
		{
			get 
			{
				return mData;
			}
		}
		
		public RecordInfo Info 
		{
			get 
			{
				return mInfo;
			}
			set 
			{
				mInfo = value;
			}
		}
		
		public LoaderMode Mode
		{
			get 
			{
				return mMode;
			}
			set 
			{
				mMode = value;
			}
		}

		public int LineNumberInMhxFile
		{
			get 
			{
				return mLineNumberInMhxFile;
			}
			set 
			{
				mLineNumberInMhxFile=value;
			}
		}

		public SRecord()
		{
			// Records start as Info; Record overwrites this from the line type.
			mInfo = RecordInfo.Info;
		}
	}

	public abstract class SRecordFile : IEnumerable
	{
		public delegate void ErrorDelegate(string error);

		public event ErrorDelegate ErrorEvent;

		protected ArrayList mSRecords = new ArrayList();
		private string mName;

		protected SRecordFile(ILocalizationManager localization)
		{
            Localization = localization ?? throw new ArgumentNullException(nameof(localization));
		}

		protected void OnError(string s)
		{
			if (ErrorEvent != null)
			{
				ErrorEvent(s);
			}
		}

		/// <summary>
		/// With this constructor Localization is not set; with the other one Name stays null.
		/// </summary>
		public SRecordFile(string name)
		{
			mName = name;
		}

		public string Name 
		{
			get 
			{
				return mName;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return mSRecords.GetEnumerator();
		}

		/// <summary>
		/// An out-of-range index yields null rather than an exception.
		/// </summary>
		public SRecord this[int index]
		{
			get
			{
				if (index >= 0 && index < Count)
				{
					return mSRecords[index] as SRecord;
				}
				else return null;
			}
		}

		public int Count
		{
			get
			{
				return mSRecords.Count;
			}
		}

		/// <summary>
		/// A line that fails parsing sets the result to false but reading goes on. An exception,
		/// such as bad hex in an address or data field, reports its message and returns false, and
		/// the records parsed so far stay in the list.
		/// </summary>
		public bool Load(StreamReader sr)
		{
			bool result = true;
			try
			{
				// Line numbers are zero-based and are stored on each record.
				int nLineNumber = 0;
				while (true)
				{
					string l = sr.ReadLine();
					if (null == l) break;
					if (!Record(l, nLineNumber))
					{
						result = false;
					}
					nLineNumber++;
				}
				sr.Close();
			}
			catch (Exception e)
			{
				OnError(e.Message);
				return false;
			}
			return result;
		}
        protected ILocalizationManager Localization { get; }

        private bool Record(string line, int lineNumber)
        {
            // Four characters are needed for the type and the byte-count field.
            if (null == line || line.Length < 4)
            {
                OnError(Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + @"ERR_TEXT_FIRMWARE_SRECORD_BAD_LINE",
                                               new object[] { line }));
                return false;
            }

            SRecord record = new SRecord();

            record.RecordType = line.Substring(0, 2);

            String sDatalength = line.Substring(2, 2);
            // Used when the address width is 0, which can only happen for S0 if a subclass returns
            // 0; the address is then 0.
            String sAddress = "00";

            int nAddressLength = 0;

            switch (record.RecordType)
            {
                case "S0":
                    nAddressLength = AdressLengthS0Record;
                    record.Info = SRecord.RecordInfo.Info;
                    break;

                case "S1":
                    nAddressLength = 4;
                    record.Info = SRecord.RecordInfo.Memory;
                    break;

                case "S2":
                    nAddressLength = 6;
                    record.Info = SRecord.RecordInfo.Memory;
                    break;

                case "S3":
                    nAddressLength = 8;
                    record.Info = SRecord.RecordInfo.Memory;
                    break;

                case "S7":
                    nAddressLength = 8;
                    record.Info = SRecord.RecordInfo.StartAddress;
                    break;

                case "S8":
                    nAddressLength = 6;
                    record.Info = SRecord.RecordInfo.StartAddress;
                    break;

                case "S9":
                    nAddressLength = 4;
                    record.Info = SRecord.RecordInfo.StartAddress;
                    break;

                default:
                    OnError(Localization.GetResString(DRASATOR.DTMLib.Config.DefaultResource + @"ERR_TEXT_FIRMWARE_SRECORD_BAD_TYPE",
                                                   new object[] { record.RecordType }));
                    return false;
            }


            if (0 < nAddressLength)
            {
                sAddress = line.Substring(4, nAddressLength);
            }

            record.Address = Int32.Parse(sAddress, System.Globalization.NumberStyles.HexNumber);

            // Data starts after the type, the count and the address, and the last two characters
            // (the checksum) are dropped. The byte-count field is not checked. Example:
            // "S1070010AABBCCDD" gives address 0x0010 and data "AABBCC".
            int nPos = 4 + nAddressLength;
            record.DataAsString = line.Substring(nPos, line.Length - 2 - nPos);
            record.LineNumberInMhxFile = lineNumber;

            mSRecords.Add(record);

            return true;
        }

	    /// <summary>
	    /// Width of the S0 address field in hex characters.
	    /// </summary>
	    protected abstract int AdressLengthS0Record { get; }
	}
}
