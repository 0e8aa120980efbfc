/*
 * Builds Modbus-style read, write, coil and file-upload requests for a pump-drive device and its
 * sub-devices, queues them in mRequests and starts I/O through the inherited online-manager
 * machinery. A download first keeps only parameters of enabled sub-devices. If it touches an
 * enabled PumpDrive sub-device, the status words of those drives are uploaded first. A
 * StatusWordJob attached as a sub-job caches the download arguments, and the real download resumes
 * when JobFinishedEventHandler sees that job finish. At that point the user may be asked to
 * confirm if a drive reports running. Most read requests are built on one shared XmlRequest under
 * a lock, while writes build a fresh TransactionRequest each time.
 */
#region Using directives
using System;
using System.Text;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.BusinessModel.Fdt.XML;
using DRASATOR.DTMLib.Firmware;

using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.FDT;
using ParameterString = Ixmetia.DTMKit.DeviceDescription.ParameterString;

using DRASATOR.PumpDriveLib.Devices.Fieldbus;

using DRASATOR.PumpDriveLib.Communication;
using DRASATOR.PumpDriveLib.Communication.XML;
using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.IDTMLib.DeviceInformation;
#endregion

namespace DRASATOR.PumpDriveLib.Parameter
{
    /// <summary>
    /// Summary description for OnlineManager.
    /// </summary>
    public class OnlineManager: HighLevelOnlineManager
    {
		protected Ixmetia.DTMKit.DeviceDescription.Job mAlarmsAndWarningsJob = null;
		

		/// <summary>
		/// The Create* overrides supply the pump-drive XML message classes that the base manager
		/// uses for connect, transaction and disconnect traffic; OnParamUploadFinished later casts
		/// XmlResponse to this file's TransactionResponse, so the two must stay matched.
		/// </summary>
		protected override DRASATORConnectRequest CreateConnectRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
        {
            return new Communication.XML.ConnectRequest(xmlManager);
        }


		protected override DRASATORConnectResponse CreateConnectResponse(Ixmetia.DTMKit.XML.Manager xmlManager)
		{
			return new Communication.XML.ConnectResponse(xmlManager);
		}

        public override PumpStatus PumpStatus
        {
            get
            {
                return null;
            }
        }

        protected override DRASATOR.BusinessModel.Fdt.XML.Communication CreateTransactionResponse(Ixmetia.DTMKit.XML.Manager xmlManager)
        {
            return new DRASATOR.PumpDriveLib.Communication.XML.TransactionResponse(xmlManager);
        }

        protected override DRASATOR.BusinessModel.Fdt.XML.Communication CreateTransactionRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
        {
            return new DRASATOR.PumpDriveLib.Communication.XML.TransactionRequest(xmlManager);
        }

        protected override DRASATORDisconnectRequest CreateDisconnectRequest(Ixmetia.DTMKit.XML.Manager manager)
        {
            return new Communication.XML.DisconnectRequest(manager);
        }

        private Manager PumpDriveManager
        {
            get
            {
                return mManager as Manager;
            }
        }

        public OnlineManager(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
        {			
        }

		protected override bool OnDisConnected(string xmldoc)
		{
			return base.OnDisConnected(xmldoc);
		}

		/// <summary>
		/// On a ReelModbus device the writable/read-only flag alone decides the download, bypassing
		/// the base rules; other protocols defer entirely to the base class.
		/// </summary>
		protected override bool OnBeforeIsParameterAllowedToDownload(Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
		{
			// Is this a standalone device?
			if (((Kernel)mBO.Kernel).DRASATORDeviceType.DeviceProtocol == DeviceProtocolType.ReelModbus)
			{
				if (parameter.ReadOnly)
				{
					return false; // do not download read only parameters, only ones with offline read or write access on standalone device
				}
				else
				{
					return true; // Yes, it is a standalone device. Proceed with download.
				}
			}
			// No, it is not a standalone so do an 'normal' download
			else
			{
				 return base.OnBeforeIsParameterAllowedToDownload(parameter);
			}
		}

		/// <summary>
		/// An empty list means no high-level read-back is scheduled after a ReelModbus download,
		/// while other protocols get the base selection.
		/// </summary>
		protected override System.Collections.Generic.List<Ixmetia.ProtocolContract.Parameter> GetHighLevelUploadParametersForAfterDownload(ArrayList downloadParameters, bool doUploadOfAllParameters, ParameterDataSet dataSet)
		{
			// Is this a standalone device?
			if (((Kernel)mBO.Kernel).DRASATORDeviceType.DeviceProtocol == DeviceProtocolType.ReelModbus)
			{
				// standalone device, no (real) high level upload after download.
				return new System.Collections.Generic.List<Ixmetia.ProtocolContract.Parameter>();
			}
			// No, it is not a standalone so do an 'normal' download
			else
			{
				return base.GetHighLevelUploadParametersForAfterDownload(downloadParameters, doUploadOfAllParameters, dataSet);
			}
		}

		/// <summary>
		/// Returns false only when the job carries no ParameterValue; a missing payload still
		/// counts as handled and returns true without touching the value.
		/// </summary>
		protected override bool OnParamUploadFinished(Ixmetia.DTMKit.DeviceDescription.Job job)
		{
			ParameterValue newParamValue;
			ValueParameter vp;
			ParameterString sp;
			
			newParamValue = job.Object as Ixmetia.DTMKit.DeviceDescription.ParameterValue;

			if (newParamValue == null)
				return false;

			// The raw register bytes of the last response; value uploads ask for two registers, so
			// a 32-bit value arrives as exactly 4 bytes.
			byte[] data = ((DRASATOR.PumpDriveLib.Communication.XML.TransactionResponse)XmlResponse).Data;

			if (data == null)
				return true;

			vp = newParamValue.ParameterRef as DRASATOR.DTMLib.Parameter.ValueParameter;

			sp = newParamValue.ParameterRef as Ixmetia.DTMKit.DeviceDescription.ParameterString;

			if (vp != null)
			{
				// Any other payload length leaves a value parameter unchanged, so a short or long
				// reply is silently ignored.
				if (data.Length == 4 && newParamValue != null) // 32-Bit value
				{
					newParamValue.SetValue(Convert.ToInt64(IOFrame.GetValue(data, 0)), true, true, false);
				}
			}
			else if (sp != null)
			{
				// The serial number register is rendered as hex text rather than decoded as
				// characters, two hex digits per byte, e.g. bytes 0x12, 0xAB give "12AB".
				if (newParamValue.ParameterRef.SlotAddress == (uint)Devices.Fieldbus.Registers.SerialNumber)
				{
					string serialNumber = "";
					// Only the first SerialNumberlength - 2 bytes are formatted, so data must hold
					// at least that many bytes or indexing throws.
					for (int i = 0; i < Devices.Fieldbus.Settings.SerialNumberlength - 2; i++)
					{
						byte character = data[i];
						serialNumber += character.ToString("X2");
					}
					if (newParamValue != null)
					{
						newParamValue.SetValue(serialNumber, true, true, false);
					}
				}
				else if (newParamValue != null)
				{
					// Every other string register is decoded from the whole payload.
					newParamValue.SetValue(IOFrame.GetString(data, 0, data.Length), true, true, false);
				}
			}
			return true;
		}


		/// <summary>
		/// Disable drive is running for download
		/// </summary>
		/// <param name="invokeId"></param>
		/// <param name="parameters"></param>
		/// <param name="ds"></param>
		/// <param name="onlyModified"></param>
		/// <param name="saveAfterDownloadrequest"></param>
		/// <param name="showProgress"></param>
		/// <param name="showProgessWindow"></param>
		/// <returns></returns>
		public override bool Download(string invokeId, ArrayList parameters, Ixmetia.DTMKit.DeviceDescription.ParameterDataSet ds, bool onlyModified, bool saveAfterDownloadrequest, bool showProgress, bool showProgessWindow)
		{
			// Control flow: function-only lists download straight away without the save request.
			// Lists with no enabled PumpDrive parameter download directly. Otherwise the status
			// words are uploaded first, and the actual download is started later from
			// OnStatusWordsUploadFinished, so a true result here only means the status-word job
			// was queued.
			var result = false;

			if (!Connect())
				return result;

			// Parameters of disabled sub-devices are dropped here and the rest are grouped in
			// sub-device order, so every later branch works on this filtered list.
			ArrayList orderedparameters = OrderParametersByEnabledSubDevices(parameters);

			if (IsFunctionsOnlyDownload(orderedparameters))
			{
				// This passes the ordered list, like the other branches.
				result = base.Download(invokeId, orderedparameters, ds, onlyModified, false, showProgress, false);
			}
			else
			{
				var checkModified = new ArrayList();
				ArrayList downloadParameters = GetValidDownloadParameters(orderedparameters, ds, onlyModified,  ref checkModified);

				//is fieldbusmodule or hmi only download?
				if (IsHmiOrFieldbusModuleOnlyDownload(downloadParameters))
				{
					result = base.Download(invokeId, orderedparameters, ds, onlyModified, saveAfterDownloadrequest, showProgress, false);
				}
				else
				{
					//upload status words before download
					result = UploadStatusWordsOfSubDevices(true, invokeId, orderedparameters, ds, onlyModified, saveAfterDownloadrequest, showProgress, showProgessWindow);
				}
			}
			return result;
		}

		/// <summary>
		/// The result follows the order of Kernel.AllSubDevices rather than the caller's order, and
		/// an empty input or no enabled sub-device yields an empty list.
		/// </summary>
		private ArrayList OrderParametersByEnabledSubDevices(ArrayList parameters)
		{
			var result = new ArrayList();

			foreach (DRASATORSubDevice subDevice in Kernel.AllSubDevices)
			{
				if (subDevice.IsEnabled)
				{
					var extractedParameters = new ArrayList();
					extractedParameters = Manager.ExtractParameters(parameters, subDevice.NSubDev);
					result.AddRange(extractedParameters);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true for an empty list, and true whenever no parameter belongs to an enabled
		/// PumpDrive sub-device, so such downloads skip the status-word check.
		/// </summary>
		private bool IsHmiOrFieldbusModuleOnlyDownload(ArrayList downloadParameters)
		{
			foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in downloadParameters)
			{
				// DeviceAddressIndex is used directly as the index into AllSubDevices, so it must
				// be within that list's range.
				DRASATORSubDevice subDevice = this.Kernel.AllSubDevices[(int)parameter.DeviceAddressIndex];
				if ((subDevice.IsEnabled) && (subDevice.DeviceTypesId == DeviceTypesId.PumpDrive))
				{
					// There is at least one subdevice which is not fieldbus module or hmi 
					return false;
				}
			}
			// No subdevice available which is not a fieldbus module or hmi
			return true;
		}


		/// <summary>
		/// Per-parameter download hook: read-only parameters and types other than ValueParameter or
		/// ParameterString produce no job (null).
		/// </summary>
		protected override Job Download(Ixmetia.DTMKit.DeviceDescription.Parameter _p, ParameterDataSet dataSet, string requestId)
		{
			if (_p.ReadOnly) return null;

			var vp = _p as ValueParameter;
			if (vp != null) return DownloadValueParameter(vp, dataSet, requestId);

			var ps = _p as ParameterString;
			if (ps != null) return DownloadStringParameter(ps, dataSet);

			return null;
		}

		/// <summary>
		/// Function parameters have nothing to read and are skipped; value and string parameters
		/// each get their own register read request.
		/// </summary>
		protected override Job Upload(Ixmetia.DTMKit.DeviceDescription.Parameter _p, ParameterDataSet dataSet, bool showProgressBar, string requestId)
		{
			if (_p.IsFunction) return null;

			ValueParameter vp = _p as ValueParameter;

			if (vp != null) return UploadValueParameter(vp, dataSet, showProgressBar, requestId);

			ParameterString ps = _p as ParameterString;

			if (ps != null) return UploadStringParameter(ps, dataSet, showProgressBar, requestId);

			return null;
		}

		/// <summary>
		/// Same enabled-sub-device filtering as the download path, so uploads never address
		/// disabled sub-devices.
		/// </summary>
		protected override Job OnUpload(ArrayList parameterList, ParameterDataSet dataSet, bool showProgressBar,
			bool showProgressWindow, string requestId)
		{
			ArrayList UploadParameters = new ArrayList();
			foreach (DRASATORSubDevice subDevice in Kernel.AllSubDevices)
			{
				if (subDevice.IsEnabled)
				{
					ArrayList result = new ArrayList();
					result = Manager.ExtractParameters(parameterList, subDevice.NSubDev);
					UploadParameters.AddRange(result);
				}
			}
			return base.OnUpload(UploadParameters, dataSet, showProgressBar, showProgressWindow, requestId);
		}

		private void StatusWordUpload(ParameterDataSet dataSet, uint subDeviceIndex)
		{
			ValueParameter statusParameter = ((Manager)mManager).GetParameter(subDeviceIndex, Devices.Fieldbus.Registers.StatusRegister) as ValueParameter;
			if (statusParameter != null)
			{
				Upload(statusParameter, dataSet, false, Guid.NewGuid().ToString());
			}
		}

		/// <summary>
		/// The manager created here is what the direct (Manager)mManager casts elsewhere in this
		/// class rely on for parameter lookups.
		/// </summary>
		protected override DTMLib.Parameter.Manager CreateNewManager()
		{
			return new Manager(mBO, mBO.Kernel.Localization);
		}

		protected override void ShowIncorrectDevicesProjected()
		{
			mBO.Kernel.OnQuanevelWarningDialog(
													Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_PROJECTING_INCORRECT"),
													Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TITLE_PROJECTING_INCORRECT")
												);
		}

		/// <summary>
		/// When a finished transaction belongs to a DRASATORJob marked Upload, a full upload of all
		/// parameters is started into the same data set the changed value belongs to.
		/// </summary>
		protected override void OnAfterTransactionResponse(Ixmetia.DTMKit.DeviceDescription.Job job, string xmldoc)
		{
			DRASATORJob drasatorJob = null;

			if ((job.CustomObject != null) && (job.Object != null))
			{
				var newParamValue = job.Object as ParameterValue;
				if (newParamValue != null)
				{
					drasatorJob = job.CustomObject as DRASATORJob;
					if (drasatorJob != null && drasatorJob.Upload)
						UploadWithProgressWindow(Guid.NewGuid().ToString(), mManager.Views.AllParameters, newParamValue.DataSetRef, true, false);
				}
			}
		}

		/// <summary>
		/// A 1-to-1 connection loads the device description from the newest firmware zip version
		/// found on disk, with empty parameter set and variant code.
		/// </summary>
		protected override DeviceDescriptionLoadParameters CreateDeviceDescriptionLoadParametersFor1to1Connection()
		{
			return new DeviceDescriptionLoadParameters()
			{
				InformationAvailable = true,
				ParameterSet = string.Empty,
				VariantCode = string.Empty,
				FirmwareVersion = GetLatestZipFileVersion()
			};
		}

		/// <summary>
		/// Yields an empty string when no firmware zip matching the prefix exists.
		/// </summary>
		private string GetLatestZipFileVersion()
		{
			var firmwareZipFileManager = new FirmwareZipfileManager(DTMLib.PumpDriveConfig.FirmwareDirectory, DTMLib.PumpDriveConfig.UnpackedFirmwareDirectory, DeviceFamily.NoFamily, true, DTMLib.PumpDriveConfig.FirmwareZipfilePrefix);
			if (firmwareZipFileManager.LatestFirmwareZipfile != null)
				return firmwareZipFileManager.LatestFirmwareZipfile.Version;
			else
				return string.Empty;
		}

		/// <summary>
		/// Queues a high-level upload of one status word per affected drive and hangs a
		/// StatusWordJob on it as SubJob, carrying the cached download arguments so the download
		/// can resume when that job finishes.
		/// </summary>
		private bool UploadStatusWordsOfSubDevices(bool beforeDownload, string invokeId, ArrayList downloadParameters, 
													ParameterDataSet dataSet, bool onlyModified, 
													bool saveAfterDownloadrequest, 
													bool showProgress, bool showProgessWindow)
		{
			ArrayList statusWordParameters = GetStatusWordParameters(downloadParameters);
			Job uploadJob = base.CreateHighLevelUploadJob(statusWordParameters, showProgress, false, dataSet, Guid.NewGuid().ToString());
			// A null job makes the method return false without starting I/O, which Download passes
			// back as its result.
			if (uploadJob != null)
			{
				if (showProgress) { SetProgressMax(); }
				var statusWordJob = new StatusWordJob(Ixmetia.DTMKit.DeviceDescription.Job.JobType.UploadStatusWords, Guid.Empty.ToString())
				{
					CacheDataSet = dataSet,
					CacheParameters = downloadParameters,
					CacheOnlyModified = onlyModified,
					CacheSaveAfterDownload = saveAfterDownloadrequest,
					CacheInvokeID = invokeId,
					IsBeforeDownload = beforeDownload,
					// no decision dialog to stop the download if the slave drives for example are online projected (no thirdparty devices of this type connected to the bus)
					ShowDecisionDialog = !(dataSet.DataSourceState == DataSourceState.Online),

					ShowProgress = showProgress,
					ShowProgressWindow = showProgessWindow,
					ShowProgressBar = false
				};

				// The sub-job must be attached before StartIO so it is in place when the upload
				// completes and JobFinishedEventHandler receives it.
				uploadJob.SubJob = statusWordJob;
				StartIO(false, false);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Collects at most one status word per enabled PumpDrive sub-device, and only for
		/// sub-devices that own at least one parameter in the list; the break stops after the first
		/// match.
		/// </summary>
		private ArrayList GetStatusWordParameters(ArrayList downloadParameters)
		{
			var result = new ArrayList();
			// use only parameters of enabled subdevices
			foreach (DRASATORSubDevice subDevice in Kernel.AllSubDevices)
			{
				if ((subDevice.IsEnabled) && (subDevice.DeviceTypesId == DeviceTypesId.PumpDrive))
				{
					foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in downloadParameters)
					{
						if (subDevice.NSubDev == p.DeviceAddressIndex)
						{
							// The status word is looked up by sub-device number, so a sub-device
							// without a StatusRegister parameter adds null to the result.
							Ixmetia.DTMKit.DeviceDescription.Parameter statusword = GetStatusWordParameter((uint)subDevice.NSubDev);
							result.Add(statusword);
							break;
						}
					}
				}
			}
			return result;
		}


		#region Download
		/// <summary>
		/// Function parameters become a coil write: the device's bus id is the slave address, the
		/// low byte of SlotAddress is the coil, and 0xFF00 is the Modbus ON value. E.g. SlotAddress
		/// 0x0105 writes coil 5.
		/// </summary>
		private Job DownloadValueParameter(ValueParameter p, ParameterDataSet dataSet, string requestId)
		{
			Job job = null;
			if (p.IsFunction)
			{

				int driveaddress = ((Kernel)mBO.Kernel).Addresses[(int)p.DeviceAddressIndex].BusId;
				string req = WriteCoil(driveaddress, (ushort)(p.SlotAddress & 0xFF), 0xFF00);
				job = mRequests.Add(false, false, req, dataSet.Read(p), p.Label.Text.Value, requestId);
			}
			else
			{
				// A value parameter with no value in the data set produces no job, so it is
				// skipped instead of writing a default.
				ParameterValue oldParamValue = dataSet.Read(p);
				if (oldParamValue != null)
				{
					// The stored value is written as a 32-bit integer across two registers;
					// Convert.ToInt32 throws for values outside the int range.
					string req = WriteRequest(p, FunctionCodes.WriteMultipleRegisters, p.SlotAddress, Convert.ToInt32(oldParamValue.Value));
					job = mRequests.Add(false, false, req, oldParamValue, p.Name, requestId);
				}
			}

			return job;
		}

		private Job DownloadStringParameter(ParameterString _p, ParameterDataSet dataSet)
		{
			return null;
		}
		#endregion

		#region Upload
		private Job UploadValueParameter(ValueParameter p, ParameterDataSet dataSet, bool showProgressBar, string requestId)
		{
			// Two holding registers (4 bytes) are read, matching the 4-byte check in
			// OnParamUploadFinished.
			string req = ReadRequest(p, FunctionCodes.ReadHoldingRegisters, p.SlotAddress, 2);
			return mRequests.Add(true, false, req, dataSet.Read(p), p.Label.Text.Value, showProgressBar, requestId);
		}

		private Job UploadStringParameter(ParameterString p, ParameterDataSet dataSet, bool showProgressBar, string requestId)
		{
			// The byte length defaults to StringLength and is replaced for the registers with
			// their own fixed sizes.
			int length = Devices.Fieldbus.Settings.StringLength;
			switch (p.SlotAddress)
			{
				case (uint)Devices.Fieldbus.Registers.SerialNumber:
					length = Devices.Fieldbus.Settings.SerialNumberlength;
					break;
				case (uint)Devices.Fieldbus.Registers.DeviceType:
					length = Devices.Fieldbus.Settings.DevicetypeStringLength;
					break;
				case (uint)Devices.Fieldbus.Registers.SoftwareVersion:
					length = Devices.Fieldbus.Settings.SoftwareversionStringLength;
					break;
				case (uint)Devices.Fieldbus.Registers.Progr1:
				case (uint)Devices.Fieldbus.Registers.Progr2:
					length = Devices.Fieldbus.Settings.FreeprogrammingStringLength;
					break;
			}
			// The byte length is halved because each holding register holds two bytes; e.g. a
			// 16-byte string requests 8 registers, and an odd length loses its last byte.
			string req = ReadRequest(p, FunctionCodes.ReadHoldingRegisters, p.SlotAddress, length / 2);
			return mRequests.Add(true, false, req, dataSet.Read(p), p.Name, showProgressBar, requestId);
		}

		/// <summary>
		/// Resolves the Modbus slave address from the parameter's sub-device index before building
		/// the frame.
		/// </summary>
		private string ReadRequest(Ixmetia.DTMKit.DeviceDescription.Parameter parameter, FunctionCodes fc, uint deviceAddress, int length) //overload - use deviceAddress instead of slave address
		{
			int slaveAddress = base.Kernel.DRASATORDeviceType.GetSlaveAddressByDeviceAddressIndex(parameter.DeviceAddressIndex);
			return ReadRequest(slaveAddress, fc, deviceAddress, length);
		}

		protected override int WaitAfterReset
		{
			get
			{
				return Communication.HighLevelCommandFactory.DownloadParameterHighLevelCommandCreatorPumpDrive.GetWaitAfterResetTimeInSeconds(base.Kernel);
			}
		}

		/// <summary>
		/// The request object is shared, so building the frame and reading its XML happen under
		/// mReadRequestProtector; the returned string is the finished request, taken while the lock
		/// is still held.
		/// </summary>
		private string ReadRequest(int slv, FunctionCodes fc, uint slotAddress, int length)
		{
			using (mReadRequestProtector.Protect) // allow unique access
			{
				this.XmlRequest.CommunicationReference = this.CommunicationReference;
				((DRASATORTransaction)this.XmlRequest as Communication.XML.TransactionRequest).FunctionCode = (int)fc;
				((DRASATORTransaction)this.XmlRequest as Communication.XML.TransactionRequest).SlaveAddress = slv;
				byte[] data = new byte[4];
				int index = 0;
				// Only the low 16 bits of the slot address fit the frame, so higher bits are
				// dropped.
				ushort addressL = (ushort)(slotAddress & 0xffff);
				IOFrame.Add(data, ref index, addressL);
				IOFrame.Add(data, ref index, (ushort)(length & 0xffff));
				System.Diagnostics.Debug.Assert(this.XmlRequest as Communication.XML.TransactionRequest != null, "Request is null");
				(this.XmlRequest as Communication.XML.TransactionRequest).Data = data;
				return this.XmlRequest.XML;
			}
		}
		#endregion

		private string WriteRequest(Ixmetia.DTMKit.DeviceDescription.Parameter parameter, FunctionCodes fc, uint address, int value)
		{
			int slaveAddress = base.Kernel.DRASATORDeviceType.GetSlaveAddressByDeviceAddressIndex(parameter.DeviceAddressIndex);
			return WriteRequest(slaveAddress, fc, address, value);

		}
		/// <summary>
		/// The payload is laid out as a two-register, four-byte write whatever function code is
		/// passed. Unlike ReadRequest, each call builds its own TransactionRequest, so no lock is
		/// taken.
		/// </summary>
		private string WriteRequest(int _slv, FunctionCodes _fc, uint _address, int _value)
		{
			int offset = 0;
			ushort addressL = (ushort)(_address & 0xffff);
			// The 9 bytes hold the start address, a register count of 2, a byte count of 4 and the
			// 32-bit value.
			byte[] data = new byte[9];
			IOFrame.Add(data, ref offset, addressL);
			IOFrame.Add(data, ref offset, 0x02);
			data[offset++] = 0x04;
			IOFrame.AddValue(data, ref offset, (uint)_value);
			Communication.XML.TransactionRequest req = new Communication.XML.TransactionRequest(mBO.Kernel.XMLManager) { FunctionCode = (int)_fc, SlaveAddress = _slv, CommunicationReference = CommunicationReference, Data = data };

			return req.XML;
		}

		private Ixmetia.DTMKit.DeviceDescription.Parameter GetStatusWordParameter(uint driveSubDeviceIndex)
		{
			return ((Manager)mManager).GetParameter(driveSubDeviceIndex, Registers.StatusRegister) as ValueParameter;
		}

		/// <summary>
		/// Queues a file read request but does not call StartIO, so the caller must start I/O, and
		/// the result is always true. The frame is built from a reserved byte, a sub-function byte,
		/// the file type, a 4-byte offset in high-to-low order and a 2-byte byte count.
		/// </summary>
		internal bool UploadFileRequest(int slaveAddress, Filetype filetype, uint fileOffset, ushort numberOfBytes, bool highPrio)
		{
			int offset = 0;

			byte[] data = new byte[9];

			//	Stammdaten

			data[offset++] = 0x00;									// Reserved
			data[offset++] = 0x07;									// Funktionscode (hexadezimal)
			data[offset++] = (byte) filetype;						// Dateityp

			//	Auftragsspezifische Daten

			IOFrame.AddValueHighLow(data, ref offset, fileOffset);		// Dateioffset mit höchstwertigem Byte zuerst
			IOFrame.Add(data, ref offset, numberOfBytes);		// Anzahl zu lesender Bytes

			TransactionRequest xmlRequest = new TransactionRequest(mBO.Kernel.XMLManager);

			xmlRequest.FunctionCode = (int)FunctionCodes.UploadFile;
			xmlRequest.SlaveAddress = slaveAddress;
			xmlRequest.CommunicationReference = CommunicationReference;
			xmlRequest.Data = data;

			string arbeitsmeldung = filetype.ToString() + " file upload";

			// No value object is attached, so the response is not written into any parameter by
			// this request.
			mRequests.Add(true, highPrio, xmlRequest.XML, null, arbeitsmeldung, Guid.NewGuid().ToString());

			return true;
		}

		/// <summary>
		/// Builds a write-single-coil frame: 2 bytes coil address, then 2 bytes value, where 0xFF00
		/// sets the coil and 0x0000 clears it.
		/// </summary>
		private string WriteCoil(int _driveaddress, ushort _register, ushort _value) // driveaddress = slaveaddress
		{
			int offset = 0;

			ushort registerL = (ushort)(_register & 0xffff);

			byte[] data = new byte[4];
			IOFrame.Add(data, ref offset, registerL);
			IOFrame.Add(data, ref offset, _value);

			DRASATOR.PumpDriveLib.Communication.XML.TransactionRequest req =
				new DRASATOR.PumpDriveLib.Communication.XML.TransactionRequest(mBO.Kernel.XMLManager)
				{
					FunctionCode = (int)FunctionCodes.WriteSingleCoil,
					SlaveAddress = _driveaddress,
					CommunicationReference = CommunicationReference,
					Data = data
				};

			return req.XML;
		}

		/// <summary>
		/// Reads the status word from the data set, which the preceding status-word upload has
		/// filled; a missing parameter or value counts as not running.
		/// </summary>
		private bool CheckDriveIsRunning(ParameterDataSet dataSet, uint driveSubDeviceIndex)
		{
			bool result = false;
			Ixmetia.DTMKit.DeviceDescription.Parameter statusWord = GetStatusWordParameter(driveSubDeviceIndex);
			if (statusWord != null)
			{
				ParameterValue statusWordValue = dataSet.Read(statusWord);
				if (statusWordValue != null)
				{
					// Bit 2 of the status word marks a running drive, e.g. 0x0005 & 4 = 4 is
					// running and 0x0003 & 4 = 0 is not.
					result = 0 != (Convert.ToInt64(statusWordValue.Value) & 4);
				}
			}
			return result;
		}

		#region EventHandling
		protected override void JobFinishedEventHandler(Ixmetia.DTMKit.DeviceDescription.Job job, ParameterDataSet dataSet, string xmlResponseDoc)
		{
			// default handling (Uploads, Downloads..)
			base.JobFinishedEventHandler(job, dataSet, xmlResponseDoc);

			// additional handling:
			if ((job.Type == Ixmetia.DTMKit.DeviceDescription.Job.JobType.Up) && (dataSet != null))
			{
				// A finished plain upload that is a StatusWordJob triggers a status-word upload
				// with beforeDownload false, so its completion is routed to
				// OnStatusWordsUploadFinishedAfterDownload.
				StatusWordJob statusWordJob = job as StatusWordJob;
				if (statusWordJob != null) // maybe not null
				{
					UploadStatusWordsOfSubDevices(false, null, null, dataSet, false, false, statusWordJob.ShowProgress, statusWordJob.ShowProgressWindow);   // only one status word
				}
			}
			else if ((job.Type == Ixmetia.DTMKit.DeviceDescription.Job.JobType.UploadStatusWords) && (job is StatusWordJob))
			{
				// The UploadStatusWords job is the sub-job queued by
				// UploadStatusWordsOfSubDevices; its finish is where a paused download resumes.
				StatusWordJob statusWordJob = job as StatusWordJob;
				if (statusWordJob != null)
				{
					OnStatusWordsUploadFinished(statusWordJob, xmlResponseDoc);
				}
			}
		}

		/// <summary>
		/// In the before-download case, if the response cannot be loaded or deserialized, no drive
		/// is checked and the cached download proceeds anyway.
		/// </summary>
		private void OnStatusWordsUploadFinished(StatusWordJob statusWordJob, string xmlResponseDoc)
		{
			if (statusWordJob.IsBeforeDownload)
			{
				// All statusword uploads finished
				HighLevelTransactionResponse response = new HighLevelTransactionResponse(mBO.Kernel.XMLManager);
				if (response.Load(xmlResponseDoc))
				{
					var command = Ixmetia.ProtocolContract.Serializer.Deserialize(response.SerializedData);
					if (command != null)
					{
						ArrayList subDevicesOnline = new ArrayList();
						foreach (var param in command.UploadParameters)
						{
							// Each uploaded status word is tested against the cached data set, so
							// a drive counts as online only if its bit 2 is set there.
							if (CheckDriveIsRunning(statusWordJob.CacheDataSet, param.SubDeviceIndex))
							{
								subDevicesOnline.Add(param.SubDeviceIndex);
							}
						}

						// The question is only asked when some drive is running and the data set
						// was not already online; otherwise the download goes ahead without
						// asking.
						if ((subDevicesOnline.Count > 0) && (statusWordJob.ShowDecisionDialog))
						{
							string title = Ixmetia.DTMKit.Localisation.Manager.GetResString(DTMLib.Config.DefaultResource + "MSG_TITLE_DOWNLOAD_CONFIRMATION");
							string body = Ixmetia.DTMKit.Localisation.Manager.GetResString(DTMLib.Config.DefaultResource + "MSG_TEXT_DOWNLOAD_CONFIRMATION");
							// Cancel is the default button. On Cancel, the download is
							// reported as finished with the flag set to true and nothing is
							// written.
							if (mBO.Kernel.OnQuanevelDialog(body, title, MessageTypesEnum.messageQuestion, MessageButtonsEnum.buttonsOkCancel, MessageDefaultEnum.buttonCancel) == ResultMessageEnum.buttonCancel)
							{
								mBO.Kernel.IDtmEvents.OnDownloadFinished(statusWordJob.CacheInvokeID, true);
								return;
							}
						}
					}
				}
				// Replays the download with the arguments cached in the StatusWordJob, now
				// including the original save request and progress-window choice.
				base.Download(statusWordJob.CacheInvokeID, statusWordJob.CacheParameters, statusWordJob.CacheDataSet, statusWordJob.CacheOnlyModified, statusWordJob.CacheSaveAfterDownload, statusWordJob.ShowProgress, statusWordJob.ShowProgressWindow);
			}
			else
			{
				// after download of status words
				OnStatusWordsUploadFinishedAfterDownload(statusWordJob);
			}
		}

		/// <summary>
		/// Raises a value change for every changeable parameter that has a value, so that
		/// dependent views re-evaluate after the status words change. Parameters without a value
		/// are skipped.
		/// </summary>
		private void OnStatusWordsUploadFinishedAfterDownload(StatusWordJob statusWordJob)
		{
			foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in statusWordJob.CacheDataSet.ParameterList)
			{
				if (p.CheckCanBeChanged)
				{
					ParameterValue value = statusWordJob.CacheDataSet.Read(p);
					if (value !=null)
						value.OnParameterChanged(new ParameterChangedEventArgs(ChangeElement.ValueChanged, p, value.Value));
				}
			}
		}
		#endregion

		/// <summary>
		/// Sets the coil ON and starts I/O immediately; nothing is attached to the result.
		/// </summary>
		private void Command(int slaveAddress, ushort address)
		{
			string req = WriteCoil(slaveAddress, address, 0xFF00);
			object obj = null;
			string text = "SendCommand";
			string guid = Guid.NewGuid().ToString();
			mRequests.Add(false, false, req, obj, text, guid);

			StartIO(false, false);
		}
		public void Command(int slaveAddress, CoilAddress address)
		{
			Command(slaveAddress, (ushort)address);
		}
		public void KeyPadCommand(int slaveAddress, CoilAddress address)
		{
			KeyPadCommand(slaveAddress, (ushort)address);
		}
		private void KeyPadCommand(int slaveAddress, ushort address)
		{
			string req = "";
			object obj = null;
			string text = "SendCommand";
			// The coil is pulsed: an ON write and an OFF write are queued in that order, and I/O
			// is started once for both.
			req = WriteCoil(slaveAddress, address, 0xFF00);
			mRequests.Add(false, false, req, obj, text, Guid.NewGuid().ToString());
			req = WriteCoil(slaveAddress, address, 0x0000);
			mRequests.Add(false, false, req, obj, text, Guid.NewGuid().ToString());
			StartIO(false, false);
		}

		/// <summary>
		/// Sends a 32-bit register write built by WriteRequest and starts I/O at once.
		/// </summary>
		public void Command(int slaveAddress, FunctionCodes fc, uint register, int value)
		{
			string req = WriteRequest(slaveAddress, fc, register, value);
			object obj = null;
			string text = "SendCommand";
			mRequests.Add(false, false, req, obj, text, Guid.NewGuid().ToString());
			StartIO(false, false);
		}

		protected bool ExcecuteFunction(int deviceAddress, int functionCode, string frame)
		{
			try
			{
				if (Enum.IsDefined(typeof(Devices.Fieldbus.FunctionCodes), functionCode))
				{
					ushort address = (ushort)functionCode;
					Command(deviceAddress, address);
					return true;
				}
			}
			catch (Exception)
			{ }
			return false;
		}

		/// <summary>
		/// Start and stop write the same coil, ON to start and OFF to stop; the frame is stored in
		/// devFunc and sent through the base Command.
		/// </summary>
		public void StartDrive(int subDeviceAddress, DeviceFunction devFunc)
		{
			const ushort startAddress = 2;
			devFunc.XMLRequest = WriteCoil(subDeviceAddress, startAddress,  0xFF00);
			base.Command(devFunc, "Start the Drive");
		}

		public void StopDrive(int subDeviceAddress, DeviceFunction devFunc)
		{
			const ushort startAddress = 2;
			devFunc.XMLRequest = WriteCoil(subDeviceAddress, startAddress,  0x0000);
			base.Command(devFunc, "Stop the Drive");
		}

		/// <summary>
		/// frameLength is passed on as the register count of the read, not a byte count.
		/// </summary>
		public void ReadRegisterCommand(int slaveAddress, FunctionCodes fc, ushort register, DeviceFunction devFunc, int frameLength)
		{
			devFunc.XMLRequest = ReadRequest(slaveAddress, fc, register, frameLength);
			base.Command(devFunc, "Read register data command");
		}
	}
}
