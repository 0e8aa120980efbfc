/*
 * Turns registered HART command descriptions into queued read and write jobs, and writes the
 * device's responses back into parameter values. Upload and Download find the first registered
 * command that carries the parameter. They gather that command's current values from the data set
 * into a HartCommandJob, build the transaction XML and queue it through mRequests. Each queued job
 * stays in mCurrentHartCommandJobs until its finish handler, OnCancel or a new job-creation cycle,
 * so other parameters of the same command do not queue a second job. Finish handlers parse the
 * response bytes into every value of the job. Commands must be added with AddHartCommand before
 * any up- or download, because lookups only search the registered lists.
 */
using System;
using System.Collections;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Trace;
using Ixmetia.DTMKit.Util;
using Ixmetia.DTMKit.XML;
using Manager = DRASATOR.DTMLib.Parameter.Manager;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.BusinessModel.Fdt.XML;
using ParameterValue = Ixmetia.DTMKit.DeviceDescription.ParameterValue;
using DRASATOR.DTMLib;
using Config = DRASATOR.DTMLib.Config;
using DRASATOR.HartLib.DeviceDescription;
using DRASATOR.HartLib.Xml.Communication;
using Job = Ixmetia.DTMKit.DeviceDescription.Job;
using String = System.String;
using DRASATOR.DTMLib.Engine; 

namespace DRASATOR.HartLib.Parameter
{
  using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;

  /// <summary>
  /// Hart specific online manager
  /// </summary>
  public class OnlineManager : DRASATOR.DTMLib.Parameter.OnlineManager
  {
    /// <summary>
    /// Every registered command, searched by GetHartCommand by command number, where the first
    /// match wins.
    /// </summary>
    private readonly ArrayList mAllHartCommands = new ArrayList();
    /// <summary>
    /// Subset of registered commands with type Read, used to pick the command for Upload.
    /// </summary>
    private readonly ArrayList mAllReadHartCommands = new ArrayList();
    private readonly ArrayList mAllWriteHartCommands = new ArrayList();
    /// <summary>
    /// Jobs queued but not yet finished; holding one blocks another job for the same command
    /// number.
    /// </summary>
    private readonly ArrayList mCurrentHartCommandJobs = new ArrayList();
    /// <summary>
    /// Command numbers whose job failed after it was created in the current creation cycle;
    /// OnJobCreationFinished empties it.
    /// </summary>
    private readonly ArrayList mCommandsWithErrorsDuringJobCreation = new ArrayList();
    private Protector mProtectCurrentHartCommandJobs = new Protector();

    public OnlineManager(DTMBObase bo) : base(bo)
    {
    }

    /// <summary>
    /// Adds a new hart command to online managers hart command list. Later added hart commands are used
    /// with "Upload" and "Download" methods of online manager. Make sure all hart commands are registered before
    /// starting auto (up/down) load.
    /// Read commands are added to a different list therefore read command list is updated appropriately and not
    /// only the sum of all hart command list.
    /// </summary>
    /// <param name="hartCommandDescription">Hart command description</param>
    public void AddHartCommand(HartCommandDescription hartCommandDescription)
    {
      // Contains compares descriptions with Equals, not by command number, so two different
      // descriptions with the same number can both be added.
      if (! mAllHartCommands.Contains(hartCommandDescription))
      {
        mAllHartCommands.Add(hartCommandDescription);
        // A command whose type is neither Read nor Write goes only into the full list, so Upload
        // and Download never choose it.
        if (hartCommandDescription.CommandType == HartCommandType.Read)
        {
          mAllReadHartCommands.Add(hartCommandDescription);
        }
        if (hartCommandDescription.CommandType == HartCommandType.Write)
        {
          mAllWriteHartCommands.Add(hartCommandDescription);
        }
      }
      else
      {
        string message = String.Format("Error: Hart command with number '{0}' already exists.", hartCommandDescription.CommandNumber);
        mBO.Kernel.ErrorLogger.Error(message);
      }
    }

    /// <summary>
    /// Start online parameter writing.
    /// </summary>
    /// <param name="parameter">The parameter to be downloaded</param>
    /// <param name="dataSet">The ParameterDataSet that contains the parameters value</param>
    /// <param name="requestId">Optional request id in order to match trace log entries more easily</param>
    /// <returns>The job created. <c>NULL</c> is returned in case of an failure.</returns>
    protected override Job Download(Parameter parameter, ParameterDataSet dataSet, string requestId)
    {
      Job result = null;
      HartCommandJob hartCommandJob = null;

      try
      {
        using (mProtectCurrentHartCommandJobs.Protect)
        {
          // One write command can carry several parameters, so once a job for that command is
          // queued, the other parameters it carries return null here instead of queuing a
          // duplicate.
          if (IsWirteCommandJobAlreadyInJobList(parameter))
            return null;

          // Returns null when no write command maps the parameter or when any value of that
          // command is missing from the data set.
          hartCommandJob = GetHartCommandJob(parameter, mAllWriteHartCommands, dataSet);

          if (hartCommandJob != null &&
             !IsAlreadyErrorOccurredForRelatedParameters(hartCommandJob.CommandNumber))
          {
            string request = CreateWriteRequest(hartCommandJob);
            // The request goes with false as the first flag, where Upload passes true; the job is
            // tracked only if the queue accepted it.
            result = mRequests.Add(false, false, request, hartCommandJob, hartCommandJob.Description, requestId);
            if (result != null)
            {
              mCurrentHartCommandJobs.Add(hartCommandJob);
            }
          }
        }
      }
      catch (Exception e)
      {
        // hartCommandJob is still null if CreateHartCommandJob threw, so the generic message is
        // shown and no command number is recorded.
        ShowUpDownloadErrorMessage(false, parameter, hartCommandJob, e);
        result = null;
      }

      return result;
    }

    /// <summary>
    /// Requests a device to transmit it's data.
    /// </summary>
    /// <param name="parameter">A device parameter instance to be uploaded</param>
    /// <param name="dataSet">A <c>ParameterDataSet</c> object where the parameters value is written to</param>
    /// <param name="showProgressBar">Indicator for an optional progress</param>
    /// <param name="requestId">Optional request id in order to match trace log entries more easily</param>
    /// <returns>The job created. <c>NULL</c> is returned in case of an failure.</returns>
    protected override Job Upload(Parameter parameter, ParameterDataSet dataSet, bool showProgressBar, string requestId)
    {
      Job result = null;
      HartCommandJob hartCommandJob = null;

      try
      {
        using (mProtectCurrentHartCommandJobs.Protect)
        {
          if (IsReadCommandJobAlreadyInJobList(parameter))
            return null;

          // The job reads back every parameter of the command, not only the requested one, into
          // the same data set.
          hartCommandJob = GetHartCommandJob(parameter, mAllReadHartCommands, dataSet);

          if (hartCommandJob != null &&
             !IsAlreadyErrorOccurredForRelatedParameters(hartCommandJob.CommandNumber))
          {
            string request = CreateReadRequest(hartCommandJob.CommandNumber);
            // Unlike Download, this passes showProgressBar through to the queue.
            result = mRequests.Add(true, false, request, hartCommandJob, hartCommandJob.Description, showProgressBar, requestId);
            if (result != null)
            {
              mCurrentHartCommandJobs.Add(hartCommandJob);
            }
          }
        }
      }
      catch (Exception e)
      {
        ShowUpDownloadErrorMessage(true, parameter, hartCommandJob, e);
        result = null;
      }

      return result;
    }

    /// <summary>
    /// Hart command association: Determines if a command job for the same command like @p parameter is already in the joblist (<c>mCurrentHartCommandJobs</c>).
    /// E.g. for command write 50: If a command job for this command (Write 50) is already in the job list, return true otherwise returns false.
    /// </summary>
    /// <returns>
    /// <c>True</c> if a job for the same command like associated with @p parameter is already in the joblist.
    /// </returns>
    private bool IsWirteCommandJobAlreadyInJobList(Parameter parameter)
    {
      HartCommandDescription hartCommandDescription = GetHartWriteCommandByParameter(parameter);

      return IsCommandJobAlreadyInJobList(hartCommandDescription);
    }

    /// <summary>
    /// Hart command association: Determines if a command job for the same command like @p parameter is already in the joblist (<c>mCurrentHartCommandJobs</c>).
    /// </summary>
    /// <seealso cref="IsWirteCommandJobAlreadyInJobList"/>
    /// <returns>
    /// <c>True</c> if a job for the same command like associated with @p parameter is already in the joblist.
    /// </returns>
    private bool IsReadCommandJobAlreadyInJobList(Parameter parameter)
    {
      HartCommandDescription hartCommandDescription = GetHartReadCommandByParameter(parameter);

      return IsCommandJobAlreadyInJobList(hartCommandDescription);
    }

    /// <summary>
    /// Combines the lookup and value gathering; null means there is nothing to send for this
    /// parameter.
    /// </summary>
    private HartCommandJob GetHartCommandJob(Parameter parameter, ArrayList hartCommands, ParameterDataSet dataSet)
    {
      HartCommandDescription hartCommandDescription = GetHartCommandByParameter(parameter, hartCommands);

      if (hartCommandDescription == null)
        return null;

      return CreateHartCommandJob(hartCommandDescription, dataSet);
    }

    private bool IsCommandJobAlreadyInJobList(HartCommandDescription hartCommandDescription)
    {
      if(hartCommandDescription == null)
        return false;

      return IsCommandJobAlreadyInJobList(hartCommandDescription.CommandNumber);
    }

    /// <summary>
    /// Matches by command number only, so a read job and a write job for the same number also block
    /// each other.
    /// </summary>
    private bool IsCommandJobAlreadyInJobList(int commandNumber)
    {
      using (mProtectCurrentHartCommandJobs.Protect)
      {
        foreach (HartCommandJob commandJob in mCurrentHartCommandJobs)
        {
          if (commandJob.CommandNumber.Equals(commandNumber))
            return true;
        }
      }
      return false;
    }

    private HartCommandDescription GetHartReadCommandByParameter(Parameter parameter)
    {
      return GetHartCommandByParameter(parameter, mAllReadHartCommands);
    }

    private HartCommandDescription GetHartWriteCommandByParameter(Parameter parameter)
    {
      return GetHartCommandByParameter(parameter, mAllWriteHartCommands);
    }

    private HartCommandDescription GetHartCommand(int commandNumber)
    {
      foreach (HartCommandDescription hartCommand in mAllHartCommands)
      {
        if (hartCommand.CommandNumber.Equals(commandNumber))
        {
          return hartCommand;
        }
      }

      return null;
    }

    /// <summary>
    /// Linear scan in registration order: a parameter mapped by several commands always resolves to
    /// the first of them in the given list.
    /// </summary>
    private HartCommandDescription GetHartCommandByParameter(Parameter parameter, ArrayList hartCommands)
    {
      foreach (HartCommandDescription hartCommandDescription in hartCommands)
      {
        ArrayList hartParameterDescriptions = hartCommandDescription.GetHartParameterList();
        foreach (HartParameterDescription hartParameterDescription in hartParameterDescriptions)
        {
          // Matches the description's MappedParameterId against the parameter's MapToVariable.
          if (hartParameterDescription.MappedParameterId.Equals(parameter.MapToVariable))
          {
            return hartCommandDescription;
          }
        }
      }
      return null;
    }

    private bool IsAlreadyErrorOccurredForRelatedParameters(int commandNumber)
    {
      foreach (int errorCommandNumber in mCommandsWithErrorsDuringJobCreation)
      {
        if (errorCommandNumber.Equals(commandNumber))
          return true;
      }

      return false;
    }

    private void ShowUpDownloadErrorMessage(bool isUpload, Parameter parameter, HartCommandJob commandJob, Exception ex)
    {
      string uploadDownloadType = "Download";
      if (isUpload) uploadDownloadType = "Upload";

      string message;
      // Only when a job was already built, meaning the failure came from building or queuing its
      // request, is the command number stored. Later parameters of that command are then skipped
      // until the cycle ends.
      if (parameter != null && commandJob != null)
      {
        // Both branches read an upload-named resource text and take the direction word "Upload" or
        // "Download" as its first argument.
        message = string.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_UPLOAD_JOB_ERROR_DETAILED"),
                                      uploadDownloadType, parameter.Name, parameter.SlotAddress, commandJob.CommandNumber);
        mCommandsWithErrorsDuringJobCreation.Add(commandJob.CommandNumber);
      }
      else
      {
        message = string.Format( Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_UPLOAD_JOB_ERROR"),
                                        uploadDownloadType);
      }

      mBO.Kernel.OnError(message, ex);
    }

    /// <summary>
    /// Collects one value per parameter of the command, in the command's parameter order; that
    /// order is later used to walk the response bytes.
    /// </summary>
    private HartCommandJob CreateHartCommandJob(HartCommandDescription hartCommandDescription, ParameterDataSet dataSet)
    {
      HartCommandJob result = null;
      ArrayList values = new ArrayList();

      ArrayList hartParameterDescriptions = hartCommandDescription.GetHartParameterList();
      foreach (HartParameterDescription hartParameterDescription in hartParameterDescriptions)
      {
        string mappedParameterId = hartParameterDescription.MappedParameterId;
        // A mapped parameter that the manager does not know aborts the job with an exception,
        // which Download or Upload catches.
        Parameter parameterReference = ((Manager)mManager).GetByMapToVariable(mappedParameterId);
        if (parameterReference != null)
        {
          ParameterValue parameterValue = dataSet.Read(parameterReference);

          if (parameterValue != null)
          {
            values.Add(parameterValue);
          }
          else
          {
            // A single missing value drops all values, so the job is not created and null is
            // returned; a partial write is never sent.
            values.Clear();
            break;
          }
        }
        else
        {
          string errorMessage = String.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource + "ERR_TEXT_MISSING_PARAMETER_IN_DATASET", mappedParameterId));
          throw new Exception(errorMessage);
        }
      }

      // Also yields null for a command with no parameter descriptions.
      if (values.Count > 0)
      {
        result = new HartCommandJob(hartCommandDescription.CommandNumber, values, dataSet);
      }

      return result;
    }

    /// <summary>
    /// The read request is built from the command description alone; no values are sent.
    /// </summary>
    private string CreateReadRequest(int commandNumber)
    {
      HartCommandDescription hartCommandDescription = GetHartCommand(commandNumber);
      TransactionRequestXml request = new TransactionRequestXml(hartCommandDescription, CommunicationReference,
                                                                mBO.Kernel.XMLManager);
      return request.XML;
    }

    private string CreateWriteRequest(HartCommandJob writeCommandJob)
    {
      HartCommandDescription hartCommandDescription = GetHartCommand(writeCommandJob.CommandNumber);
      // The write request carries the job's values, which were gathered from the data set when the
      // job was created.
      TransactionRequestXml request = new TransactionRequestXml(hartCommandDescription, writeCommandJob.GetParameterValues(), 
        CommunicationReference, mBO.Kernel.XMLManager);
      return request.XML;
    }

    protected override DRASATOR.BusinessModel.Fdt.XML.Communication CreateTransactionResponse(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new TransactionResponseXml(xmlManager);
    }

    /// <summary>
    /// Only the upload half is done here; the method returns after logging when the job object is
    /// not a HartCommandJob.
    /// </summary>
    private void DoResetOrUploadIfNecessary(Job job, DRASATORJob drasatorJob)
    {
      HartCommandJob hartCommandJob = job.Object as HartCommandJob;
      if (hartCommandJob == null)
      {
        LogAndAssertObjectOfJobCastingError();
        return;
      }

      DoUploadAfterLastJobFinished(drasatorJob, hartCommandJob.DataSet);
    }


    /// <summary>
    /// Needs a data set to upload into, which is the data set the finished job wrote to.
    /// </summary>
    protected void DoUploadAfterLastJobFinished(DRASATORJob drasatorJob, ParameterDataSet dataSet)
    {
      //in case of Upload() is true upload all parameters
      if (drasatorJob.Upload)
      {
        base.DoUploadAfterLastJobFinished(mManager.Views.AllParameters, dataSet);
      }
      //in case of Upload() is false upload only the dependent parameters
      else if (drasatorJob.UploadListOfDependentParams.Count > 0)
      {
        base.DoUploadAfterLastJobFinished(drasatorJob.UploadListOfDependentParams, dataSet);
      }

    }


    #region CommandSeqenceProcessing defaults to override

    protected override string ProtocolId
    {
      get { return UUId.CatHart.ToString(); }
    }

    protected override DRASATORConnectRequest CreateConnectRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      ConnectRequestXml connectRequestXml = new ConnectRequestXml(xmlManager);
      int devicePos = 0;
      // Uses the UserId of the first sub-device's address as the HART short address, so the kernel
      // must hold at least one sub-device.
      connectRequestXml.ShortAddress = ((DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel).AllSubDevices[devicePos].Address.UserId;
      return connectRequestXml;
    }

    protected override DRASATORDisconnectRequest CreateDisconnectRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new DisconnectRequestXml(xmlManager);
    }

    protected override DRASATORConnectResponse CreateConnectResponse(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      return new ConnectResponseXml(xmlManager);
    }

    protected override DRASATOR.BusinessModel.Fdt.XML.Communication CreateTransactionRequest(Ixmetia.DTMKit.XML.Manager xmlManager)
    {
      // HART requests are built per job by CreateReadRequest and CreateWriteRequest, so this
      // factory only throws.
      string message = "XmlRequest is not required by Hart OnlineManager.";
      throw new NotImplementedException(message);
    }

    protected override bool IsConnectSucceeded(DRASATOR.BusinessModel.Fdt.XML.Communication connectResponseDocument)
    {
      // Any non-empty CommunicationError text counts as a failed connect; a null or empty one
      // counts as success.
      if (connectResponseDocument.CommunicationError != null && connectResponseDocument.CommunicationError.Length > 0)
      {
         return false;
      }
      return true;
    }

    protected override bool IsUploadOrDownloadSucceeded(Job job, bool isUpload)
    {
      HartCommandJob hartCommandJob = job.Object as HartCommandJob;
      if (hartCommandJob == null)
      {
        LogAndAssertObjectOfJobCastingError();
        return false;
      }

      // XmlResponse is the response the base class holds for the current transaction, expected to
      // come from CreateTransactionResponse.
      TransactionResponseXml xmlResponse = XmlResponse as TransactionResponseXml;
      if (xmlResponse == null)
      {
        string error = "TransactionResponseXml casting error in OnlineManager should never happen.";
        mBO.Kernel.ErrorLogger.Error(error);
        return false;
      }
      
      if (xmlResponse.CommunicationError != null &&
          xmlResponse.CommunicationError.Length > 0)
      {
        // The error text is reported together with the job description, and the direction is
        // passed on.
        HandleUpDownloadError(xmlResponse.CommunicationError, hartCommandJob.Description, isUpload);
        return false;
      }

      return true;
    }

    protected override bool OnParamUploadFinished(Job job)
    {
      using (mProtectCurrentHartCommandJobs.Protect)
      {
        HartCommandJob hartCommandJob = job.Object as HartCommandJob;
        try
        {
          // Removing the job first frees the command for new jobs even when parsing below throws.
          mCurrentHartCommandJobs.Remove(hartCommandJob);

          TransactionResponseXml xmlResponse = XmlResponse as TransactionResponseXml;
          UpdateParameterValues(hartCommandJob, xmlResponse);
        }
        catch (Exception ex)
        {
          ShowParameterUpDownloadErrorMessage(hartCommandJob, ex);
        }
      }
      // Returns true even when parsing failed; that error was already reported.
      return true;
    }

    /// <summary>
    /// Walks the response with one shared pointer, so each value is read where the previous one
    /// ended. A value is read again from the same start when it shares a ByteIndexInResponse of -1
    /// or more with the value before it.
    /// </summary>
    private void UpdateParameterValues(HartCommandJob hartCommandJob, TransactionResponseXml xmlResponse)
    {
      string[] responseData = xmlResponse.ResponseData;
      ArrayList parameterValues = hartCommandJob.GetParameterValues();

      int pointer = 0;
      int priorPointer = 0;

      HartParameterDescription priorHartParameterDescription = null;
      foreach (ParameterValue parameterValue in parameterValues)
      {
        // Looked up again for each value, although the command number does not change inside the
        // loop.
        HartCommandDescription hartCommandDescription =
          GetHartCommand(hartCommandJob.CommandNumber);

        HartParameterDescription hartParameterDescription =
          hartCommandDescription.GetHartParameterDescriptionByMapToVariable(parameterValue.ParameterRef.MapToVariable);

        // Example: a value read one byte at pointer 4 and left the pointer at 5. If the next value
        // has the same ByteIndexInResponse, the pointer goes back to 4 and both read the same
        // byte, usually with different bitmasks.
        if (priorHartParameterDescription != null &&
            priorHartParameterDescription.ByteIndexInResponse > -1 &&
            priorHartParameterDescription.ByteIndexInResponse == hartParameterDescription.ByteIndexInResponse)
        {
          pointer = priorPointer;
        }
        // Saved before any offset is added, so a rewind lands on the start of the earlier read.
        priorPointer = pointer;

        object value = GetParameterValueFromResponse(responseData, ref pointer, hartParameterDescription);
        // The order in which the parameters sit in the job must match the byte order of the
        // response, or values are taken from the wrong bytes.
        parameterValue.SetValue(value, true, false, false);

        priorHartParameterDescription = hartParameterDescription;
      }
    }

    /// <summary>
    /// Reads the bytes of one parameter from the hex string array, advances pointer past them and
    /// converts them to a typed value. Strings use the description's string length and no offset.
    /// Other types use their type's byte size and skip OffsetInResponse first.
    /// </summary>
    private object GetParameterValueFromResponse(string[] responseData, ref int pointer,
                                                 HartParameterDescription hartParameterDescription)
    {
      object result = null;

      Parameter parameterRef = ((Manager)mManager).
        GetByMapToVariable(hartParameterDescription.MappedParameterId);

      //determine byte repetition
      int byteRepetition;
      int currentPointer = pointer;
      int offset = 0;

      //set repetition to string length or to parameter data type size
      if (ParameterDataTypeUtil.IsStringOrPackedString(parameterRef.DeviceDataType))
      {
        byteRepetition = hartParameterDescription.StringLengthInBytes;
      }
      else
      {
        byteRepetition = ParameterDataTypeUtil.GetParameterDataTypeByteSize(parameterRef.DeviceDataType);
        offset = hartParameterDescription.OffsetInResponse;
        // Example: pointer 2, OffsetInResponse 1 and a 2-byte type make the loop read indices 3
        // and 4 and leave pointer at 5.
        pointer += offset;
      }

      //retrieve the amount of bytes (byteRepetition) starting from pointer/offset
      string[] resultHexValues = new string[byteRepetition];
      int index = 0;
      while (pointer < currentPointer + byteRepetition + offset)
      {
        // Too few response entries end the read with a logged exception rather than a partial
        // value.
        if (responseData.Length == 0 || pointer >= responseData.Length)
        {
          string errorMessage = string.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(Ixmetia.DTMKit.Config.DefaultResource+"ERR_TEXT_MISSING_RESPONSE_VALUES"), parameterRef.ID, parameterRef.SlotAddress.ToString("x"));
          LogAssertAndThrowNewException(errorMessage);
        }
        resultHexValues[index++] = responseData[pointer];
        pointer++;
      }

      // Only true when nothing was read and no offset was added, such as a zero byte size or a
      // zero string length.
      if (currentPointer == pointer)
      {
        string errorMessage = string.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(Ixmetia.DTMKit.Config.DefaultResource+"ERR_TEXT_INCORRECT_RESPONSE_DATA"), parameterRef.ID, parameterRef.SlotAddress.ToString("x"), Ixmetia.DTMKit.Util.String.ConvertStringArrayToString(responseData));
        LogAssertAndThrowNewException(errorMessage);
      }

      result = ParameterDataTypeUtil.
        ConvertHexStringArrayToParameterValue(resultHexValues, parameterRef.DeviceDataType);

      //calculations using bitmask or shift-right; note: both are ignored when one or both are 0 (zero)
      if (hartParameterDescription.Bitmask > 0 || hartParameterDescription.BitShiftRight > 0)
      {
        // Mask first, then shift. Example: value 0xB4 with mask 0xF0 and shift 4 gives 0xB0, then
        // 0x0B, which is 11.
        result = GetValueFromCertainBits(hartParameterDescription, parameterRef, result);
      }

      if(ParameterDataTypeUtil.IsStringOrPackedString(parameterRef.DeviceDataType))
      {
        // Strings are padded with NUL characters to their fixed length in the response, and those
        // trailing NULs are cut off here.
        result = RemoveEndingZeroes(Convert.ToString(result));
      }

      return result;
    }

    /// <summary>
    /// Example: "TAG\0\0" becomes "TAG"; a string with no NUL is returned unchanged.
    /// </summary>
    private object RemoveEndingZeroes(string value)
    {
      string result = value;
      while(result.EndsWith("\x00"))
      {
        result = result.Remove(result.Length-1, 1);
      }

      return result;
    }

    private object GetValueFromCertainBits(HartParameterDescription hartParameterDescription,
                                           Parameter parameter, object value)
    {
      // Bit extraction is limited to UInt8 parameters; other types end the read with a logged
      // exception.
      if (parameter.DeviceDataType != Ixmetia.ProtocolContract.ParameterDataType.UInt8)
      {
        var error =
          string.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(Ixmetia.DTMKit.Config.DefaultResource+"ERR_TEXT_PARAMETER_NOT_OF_TYPE_UINT8"),
                       parameter.ID, parameter.SlotAddress.ToString("x"), Ixmetia.ProtocolContract.ParameterDataType.UInt8);
        LogAssertAndThrowNewException(error);
      }

      byte valueAsBytes = Convert.ToByte(value);
      valueAsBytes &= hartParameterDescription.Bitmask; //value & bitmask
      valueAsBytes >>= hartParameterDescription.BitShiftRight; //value shiftright
      value = valueAsBytes;

      return value;
    }

    /// <summary>
    /// The exception propagates to the finish handlers, which report it through
    /// ShowParameterUpDownloadErrorMessage.
    /// </summary>
    private void LogAssertAndThrowNewException(string error)
    {
      KitLogger.GetErrorLogger().Error(error);
      throw new Exception(error);
    }

    protected override void OnParamDownloadFinished(Job job)
    {
      using (mProtectCurrentHartCommandJobs.Protect)
      {
        HartCommandJob hartCommandJob = job.Object as HartCommandJob;
        if (hartCommandJob != null)
        {
          try
          {
            mCurrentHartCommandJobs.Remove(hartCommandJob);

            TransactionResponseXml xmlResponse = XmlResponse as TransactionResponseXml;
            // The write response is parsed the same way as a read response, so the data set holds
            // what the device returned.
            UpdateParameterValues(hartCommandJob, xmlResponse);

            ArrayList valuesList = hartCommandJob.GetParameterValues();
            foreach (ParameterValue downloadedValue in valuesList)
            {
              // Listeners are told about every value of the command, not only the parameter that
              // started the download.
              RaiseOnInstanceParameterChangedEvent(downloadedValue);
            }
          }
          catch (Exception ex)
          {
            ShowParameterUpDownloadErrorMessage(hartCommandJob, ex);
          }
        }
        else
        {
          LogAndAssertObjectOfJobCastingError();
        }
      }
    }

    private void ShowParameterUpDownloadErrorMessage(HartCommandJob hartCommandJob, Exception ex)
    {
      string errorDescription = "";
      if (hartCommandJob != null)
      {
        errorDescription = String.Format(" for command '{0}'", hartCommandJob.CommandNumber);
      }

      string message =
        String.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.Config.DefaultResource+"ERR_TEXT_ERROR_AFTER_PARAM_UPLOAD_DOWNLOAD", errorDescription));
      mBO.Kernel.OnError(message, ex);
    }

    protected override void OnConnected()
    {
      // Same IO enabling as CheckDevice; then online state, functions and parameters are refreshed
      // so views pick up the connection.
      IOEnabled = true;
      OnOnlineStateChanged(mBO.Kernel.Systemtag, true);
      mBO.Kernel.Functions.Changed();
      mBO.Kernel.Parameters.OnParametersChanged("<FDT/>");   
    }

    public override void CheckDevice()
    {
      // Only enables IO; no device identification is checked here.
      IOEnabled = true;
    }

    /// <summary>
    /// A HART device sits under a HART communication DTM, which has no DRASATOR device list: the
    /// base's identification check on SetCommunication is not subscribed, as CheckDevice skips it.
    /// </summary>
    public override void OnSetDevice(DTMDeviceType devicetype)
    {
    }

    protected override bool CheckDeviceType()
    {
      return true;
    }

    protected override bool CheckIsFileUpload(Job job)
    {
      return false;
    }

    /// <summary>
    /// This method is called automatically when a job creation cycle is finished. It could 
    /// be overwritten and enhanced for own purpose.
    /// </summary>
    protected override void OnJobCreationFinished()
    {
      // Called at the end of each job-creation cycle, so a failed command is skipped only for the
      // rest of that cycle.
      mCommandsWithErrorsDuringJobCreation.Clear();
    }

    #endregion CommandSeqenceProcessing defaults to override

    #region Tracing

    protected override void LogFdtTransactionRequest(Job job, bool isCyclicalUpload)
    {
      // Expects job.Object to be a HartCommandJob; any other object makes this direct cast throw.
      HartCommandJob hartCommandJob = (HartCommandJob)job.Object;

      KitLogger trace = mBO.FdtLogger;
      // Format index 2 uses "000", so command 3 is logged as "003"; isFinishJob is true when the
      // job has a sub-job.
      string message = String.Format("HART command ({0})request: cmdNr={2:000}, isFinishJob={5}, isCyclical={1}, jobId={3}, requestId={6}, requestXml={4}",
         job.Type, isCyclicalUpload, hartCommandJob.CommandNumber, job.invokeId, job.xmldoc, (job.SubJob != null), job.RequestId);
      trace.Info(message);
    }

    protected override void LogFdtTransactionResponse(Job job, string xmldoc)
    {
      HartCommandJob hartCommandJob = (HartCommandJob)job.Object;

      KitLogger trace = mBO.FdtLogger;
      string message =
        String.Format("HART command ({0})resoponse: cmdNr={1:000}, isFinishJob={4}, jobId={2}, requestId={5}, responseXml={3}",
                      job.Type, hartCommandJob.CommandNumber, job.invokeId, xmldoc, (job.SubJob != null), job.RequestId);
      trace.Info(message);
    }

    protected override void LogFdtTransactionRequestStart(string invokeId, Job.JobType requestType, bool isCyclical)
    {
      string message = String.Format("Starting new '{0}' request: requestId={1}, isCyclical={2}", requestType, invokeId, isCyclical);
      mBO.FdtLogger.Info(message);
    }

    protected override bool IsLastJob(Job job)
    {
      // Decided by the request queue, which holds every job created through mRequests.Add.
      return mRequests.IsLastJobOfRequest(job);
    }
    #endregion

    protected override void OnCancel()
    {
      using (mProtectCurrentHartCommandJobs.Protect)
      {
        // Clears the jobs in progress so later up- and downloads can queue jobs for those commands
        // again.
        mCurrentHartCommandJobs.Clear();		
      }
    }

    protected override void OnAfterTransactionResponse(Job job, string xmldoc)
    {
      if (job.CustomObject != null)
      {
        // Only jobs carrying a DRASATORJob trigger the follow-up upload; other custom objects are
        // ignored.
        DRASATORJob drasatorJob = job.CustomObject as DRASATORJob;
        if (drasatorJob != null)
        {
          DoResetOrUploadIfNecessary(job, drasatorJob);
        }
      }
    }
    public override DRASATOR.DTMLib.Parameter.PumpStatus PumpStatus
    {
      // HART devices have no pump status here, so callers must handle null.
      get { return null; }
    }

    protected override DRASATOR.DTMLib.Parameter.Manager CreateNewManager()
    {
      return new Manager(mBO);
    }
  }
}
