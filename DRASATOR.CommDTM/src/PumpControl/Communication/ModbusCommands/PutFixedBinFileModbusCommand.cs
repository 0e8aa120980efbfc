/*
 * Downloads a file to the device page by page as DdfFile file-record writes. Each request carries
 * its page number in the data. Page 0 first runs the download startup, every page is then written,
 * and the request marked as last also runs the download stop. A step that reports failure ends the
 * request with a NACK frame, while exceptions become a ProtocolCommandException.
 */
using System;
using DRASATOR.CommDTM.PumpControl.Communication.CustomerModbusCommands;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class PutFixedBinFileModbusCommand : WriteFileRecordModbusCommand
	{
		public PutFixedBinFileModbusCommand(IDriver driver)
			: base(driver, FileRecordType.DdfFile)
		{
		}

		protected override ProtocolResponseFrame OnExecute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings)
		{
			try
			{
				return ExecutePutFixedBinfileCommand(protocolRequestFrame, protocolSettings, requestSettings);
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

		private ProtocolResponseFrame ExecutePutFixedBinfileCommand(ProtocolRequestFrame protocolRequestFrame, ProtocolSettings protocolSettings, RequestSettings requestSettings)
		{
			uint page = GetPageNumber(protocolRequestFrame.Data);
			// Startup runs only for page 0, so the caller must send page 0 first to open the
			// download.
			if (page == 0 && !ExecuteFileDownloadStartup(protocolRequestFrame, protocolSettings, requestSettings))
			{
				return CreateProtocolResponseFrameIfCommandFailed();
			}

			if (!ExcecuteDownloadFilePage(protocolRequestFrame.DownloadData, protocolSettings, requestSettings, page))
			{
				return CreateProtocolResponseFrameIfCommandFailed();
			}

			// The stop step runs only after the last page was written successfully, and a failing
			// stop still turns the whole request into a NACK.
			if (requestSettings.IsLastDownloadRequest && !ExecuteDownloadFileStop(protocolSettings, requestSettings))
			{
				return CreateProtocolResponseFrameIfCommandFailed();
			}

			return CreateProtocolResponseFrameIfCommandSucceded();
		}

		ProtocolResponseFrame CreateProtocolResponseFrameIfCommandSucceded()
		{
			bool commandSucceded = true;
			return CreateProtocolResponseFrame(commandSucceded);
		}

		private ProtocolResponseFrame CreateProtocolResponseFrameIfCommandFailed()
		{
			bool commandSucceded = false;
			return CreateProtocolResponseFrame(commandSucceded);
		}

		private ProtocolResponseFrame CreateProtocolResponseFrame(bool commandSuccessful)
		{
			// Success gives data "1" with acknowledge set; failure gives empty data, error "NACK"
			// and acknowledge cleared.
			return new ProtocolResponseFrame()
			{
				Address = 0x01,   // Dummyaddress => isn't transferred
				FunctionCode = GetFunctionCodeServiceProtocol(),
				Data = commandSuccessful ? "1" : "",
				Error = commandSuccessful ? null : "NACK",
				IsAcknowledge = commandSuccessful
			};
		}
		/// <summary>
		/// After outer semicolons are trimmed, the data must hold exactly two fields, and the
		/// second is the page; "abc;3;" gives 3. A missing or extra field, or a second field that
		/// is not a uint, leads to the same exception.
		/// </summary>
		private uint GetPageNumber(string data)
		{
			if (data != null && data.Length > 0)
			{
				data = data.Trim(new char[] { ';' });
				string[] dataParts = data.Split(new char[] { ';' });
				if (dataParts.Length == 2)
				{
					try
					{
						return Convert.ToUInt32(dataParts[1]);
					}
					catch (Exception)
					{ }
				}
			}

			throw new Exception("Pagenumber not known.");
		}
	}
}
