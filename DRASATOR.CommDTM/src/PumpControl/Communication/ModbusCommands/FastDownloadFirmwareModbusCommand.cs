/*
 * Downloads firmware through file-record writes, driven by service-protocol requests whose Data is
 * a ';'-separated string: field 0 is the command type and field 1 the address for binary data.
 * StopAllProcesses resets the page state and starts the download. BinaryData sends pages numbered
 * from the first address seen, and FlashReceivedData ends the download. The start address, the
 * last address and the first-page flag persist between calls, so the commands must reach the same
 * instance in that order.
 */
using System;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;


namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public class FastDownloadFirmwareModbusCommand : WriteFileRecordModbusCommand
    {
		private bool mHasFirstPageSent;
		private UInt32 mStartAddress;
		private UInt32 mLastAddress;

        public FastDownloadFirmwareModbusCommand(IDriver driver)
			: base(driver, FileRecordType.FwFile)
        {
        }

        /// <summary>
        /// NotAllBytesReceivedException passes through unchanged; every other exception is wrapped
        /// in a ProtocolCommandException that carries this command.
        /// </summary>
        protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
        {
			try
            {
                return ExecuteFastFirmwareDownloadCommand(protocolRequestFrame, protocolSettings, requestSettings);
            }
            catch (NotAllBytesReceivedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ProtocolCommandException(ex.Message, this, ex);
            }
        }

		private ProtocolResponseFrame ExecuteFastFirmwareDownloadCommand(ProtocolRequestFrame protocolRequestFrame, ProtocolSettings protocolSettings, RequestSettings requestSettings)
        {
			ProtocolResponseFrame pResponseFrame = new ProtocolResponseFrame();
			pResponseFrame.Address = 1;
			pResponseFrame.FunctionCode = GetFunctionCodeServiceProtocol();
			DownloadFirmwareCommandType commandType = GetFirmwareCommandType(protocolRequestFrame.Data);
			
			bool ack = false;
			switch (commandType)
			{
				case DownloadFirmwareCommandType.StopAllProcesses:
					// Clearing the flag makes the next BinaryData command take its own address as
					// the new start, so page numbering restarts at 0.
					mHasFirstPageSent = false;
					mStartAddress = 0;

					ack = ExecuteFileDownloadStartup(protocolRequestFrame, protocolSettings, requestSettings);
					break;
				case DownloadFirmwareCommandType.BinaryData:
					ack = ExecuteDownloadBinaryData(protocolRequestFrame, protocolSettings, requestSettings);
					break;
				case DownloadFirmwareCommandType.FlashReceivedData:
					requestSettings.ExpectResponse = true;
					ack = ExecuteDownloadFileStop(protocolSettings, requestSettings);
					break;
				default:
					throw new ProtocolCommandException("DownloadFirmwareCommandType not known.", this);
			}

			pResponseFrame.IsAcknowledge = ack;
			if (pResponseFrame.IsAcknowledge)
			{
				pResponseFrame.Data = "1";
			}
			else
			{
				// On NACK the error text gets a prefix and Data is left unset.
				pResponseFrame.Error = "NACK " + pResponseFrame.Error;
			}

			return pResponseFrame;
		}

		private bool ExecuteDownloadBinaryData(ProtocolRequestFrame protocolRequestFrame, ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			bool ack = true;
			UInt32 address = GetAddress(protocolRequestFrame.Data);
			UInt32 diffToLastAddress = 0;

			// The first page has no predecessor, so its distance is forced to exactly one package
			// size and it takes the plain send branch.
			if (!mHasFirstPageSent)
			{
				mStartAddress = address;
				mLastAddress = address;
				diffToLastAddress = MAX_FILE_PACKAGE_SIZE;

				mHasFirstPageSent = true;
			}
			else
			{
				// An address below the last one gives 0, and so does a repeat of the same address;
				// both fall into the exception branch.
				diffToLastAddress = address >= mLastAddress ? address - mLastAddress : 0;
			}

			UInt32 pageNumber = GetPageNumber(address);
			
			// With package size P and start address S: an address P past the last one sends a
			// single page; an address 3P past it first fills the two skipped pages and then sends
			// this one, e.g. address S+3P as page 3.
			if (diffToLastAddress == MAX_FILE_PACKAGE_SIZE)
			{
				ack = ExcecuteDownloadFilePage(protocolRequestFrame.DownloadData, protocolSettings, requestSettings, pageNumber);
			}
			else if (diffToLastAddress > MAX_FILE_PACKAGE_SIZE)
			{
				ack = ExecuteDownloadMissingRecords(address, protocolSettings, requestSettings);
				ack &= ExcecuteDownloadFilePage(protocolRequestFrame.DownloadData, protocolSettings, requestSettings, pageNumber);
			}
			else
			{
				throw new ProtocolCommandException(string.Format("The difference between this and the last address musn't be lower than {0}.", MAX_FILE_PACKAGE_SIZE), this);
			}
			
			// Reached only when no exception was thrown above.
			mLastAddress = address;

			return ack;
		}

		private bool ExecuteDownloadMissingRecords(UInt32 address, ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			bool ack = true;

			// Every skipped address, from one package past the last address up to but excluding
			// the new one, gets a filler page.
			for (UInt32 addr = mLastAddress + MAX_FILE_PACKAGE_SIZE; addr < address; addr += MAX_FILE_PACKAGE_SIZE)
			{
				UInt32 pageNumber = GetPageNumber(addr);
				byte[] downloadData = BuildDownloadData();
				ack &= ExcecuteDownloadFilePage(downloadData, protocolSettings, requestSettings, pageNumber);
			}

			return ack;
		}

		private byte[] BuildDownloadData()
		{
			// Filler page of 264 bytes, each set to 0xFF.
			byte[] downloadData = new byte[264];
			for (int i = 0; i < downloadData.Length; i++)
			{
				downloadData[i] = 0xFF;
			}
			return downloadData;
		}

		private UInt32 GetPageNumber(UInt32 address)
		{
			// Page index relative to the start address; integer division drops any remainder.
			return (address - mStartAddress) / MAX_FILE_PACKAGE_SIZE;
		}

		private UInt32 GetAddress(string data)
		{
			if (data != null && data.Length > 0)
			{
				// Leading and trailing ';' are removed before splitting, so "2;4096;" yields the
				// fields "2" and "4096".
				data = data.Trim(new char[] { ';' });
				string[] splitData = data.Split(new char[] { ';' });
				if (splitData.Length >= 2)
				{
					try
					{
						return Convert.ToUInt32(splitData[1]);
					}
					catch(Exception)
					{
					}
				}
			}

			// Reached when the data is empty, has fewer than two fields, or its second field is
			// not a decimal uint.
			throw new ProtocolCommandException("Firmware address not known.", this);
		}

		private DownloadFirmwareCommandType GetFirmwareCommandType(string data)
		{
			if (data != null && data.Length > 0)
			{
				data = data.Trim(new char[] { ';' });
				string[] splitData = data.Split(new char[] { ';' });
				if (splitData.Length >= 1)
				{
					try
					{
						// The first field is parsed as a byte and cast to the enum; text that does
						// not fit a byte ends in the exception below.
						return (DownloadFirmwareCommandType)Convert.ToByte(splitData[0]);
					}
					catch (Exception)
					{
					}
				}
			}

			throw new ProtocolCommandException("Firmware command type not known.", this);
		}
    }
}
