using System;
using System.Linq;
using System.Threading;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.IDTMKit;
using Ixmetia.IDTMKitRemote;
using Ixmetia.IDTMKitRemote.Exceptions;
using Ixmetia.IDTMKitRemote.Kernel;
using Ixmetia.ProtocolContract;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;
using DeviceInstance = DRASATOR.BusinessModel.DeviceInstance;
using Domain = Ixmetia.IDTMKitRemote.Domain;
using IOnlineManager = DRASATOR.BusinessModel.IOnlineManager;
using IParameterManager = DRASATOR.BusinessModel.Parameter.IParameterManager;
using ProgressDisplay = DRASATOR.BusinessModel.ProgressDisplay;
using UnitDescriptor = DRASATOR.DeviceDescription.UnitDescriptor;

namespace DRASATOR.DTMLib.Remoting
{
    /// <summary>
    /// Provides functions for access of Parameter from outside world (e.g. Portal, HMI)
    /// </summary>
    public class RemoteParameter : RemotingObject, IParameter8
    {
        #region private members

        /// <summary>
        /// The parameter descriptor
        /// </summary>
        private readonly ParameterDescriptor mParameterDescriptor;

        /// <summary>
        /// The parameter manager
        /// </summary>
        private readonly IParameterManager mParameterManager;

        /// <summary>
        /// Online manager
        /// </summary>
        private readonly IOnlineManager mOnlineManager;

        /// <summary>
        /// The Kernel
        /// </summary>
        private readonly IKernel mKernel;

        /// <summary>
        /// The parameter instance dataset
        /// </summary>
        private readonly IParameterDataSet mInstanceDeviceDataSet;

        /// <summary>
        /// The parameter logic set.
        /// </summary>
        private readonly IParameterLogicFactory mParameterLogicFactory;

        /// <summary>
        /// The parameter logic.
        /// </summary>
        private IParameterLogic mParameterLogic;

        /// <summary>
        /// The number logic.
        /// </summary>
        private INumberLogic mNumberLogic;

        /// <summary>
        /// The selection logic.
        /// </summary>
        private ISelectionLogic mSelectionLogic;

        private bool mParameterLogicInitialized;
        private bool mNumberLogicInitialized;
        private bool mSelectionLogicInitialized;

        #endregion

        #region properties
        /// <summary>
        /// Gets the parameter logic.
        /// </summary>
        /// <value>The parameter logic.</value>
        private IParameterLogic ParameterLogic
        {
            get
            {
                // The flag, not a null check, guards the lookup, so a factory result of null is
                // cached too and the factory is asked at most once per instance. The same pattern
                // is used for the number and selection logic.
                if (this.mParameterLogicInitialized == false)
                {
                    this.mParameterLogicInitialized = true;
                    this.mParameterLogic = this.mParameterLogicFactory.GetParameterLogic<IParameterLogic>(this.mParameterDescriptor);
                }
                return this.mParameterLogic;
            }
        }

        /// <summary>
        /// Gets the number logic.
        /// </summary>
        /// <value>The number logic.</value>
        private INumberLogic NumberLogic
        {
            get
            {
                if (this.mNumberLogicInitialized == false)
                {
                    this.mNumberLogicInitialized = true;
                    // The factory may return null when this parameter has no number logic (for
                    // example a string or enum parameter); every caller of NumberLogic checks for
                    // null and falls back to 0.0, an empty array or doing nothing.
                    this.mNumberLogic = this.mParameterLogicFactory.GetParameterLogic<INumberLogic>(this.mParameterDescriptor);
                }
                return this.mNumberLogic;
            }
        }

        /// <summary>
        /// Gets the selection logic.
        /// </summary>
        /// <value>The selection logic.</value>
        private ISelectionLogic SelectionLogic
        {
            get
            {
                if (this.mSelectionLogicInitialized == false)
                {
                    this.mSelectionLogicInitialized = true;
                    // Null is returned here when the parameter has no selection logic;
                    // SetSelectionValueByIndex then silently does nothing.
                    this.mSelectionLogic = this.mParameterLogicFactory.GetParameterLogic<ISelectionLogic>(this.mParameterDescriptor);
                }
                return this.mSelectionLogic;
            }
        }
        #endregion 

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteParameter"/> class.
        /// </summary>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <param name="iParameterManager">The portal param user interface.</param>
        /// <param name="iOnlineManager">The iManager.</param>
        /// <param name="iKernel">The i kernel.</param>
        /// <param name="iParameterLogicFactory">The iParameterLogic set.</param>
        /// <param name="deviceIndex">Index of the device.</param>
        /// <exception cref="System.ArgumentNullException">
        /// iKernel
        /// or
        /// iManager
        /// or
        /// iParameterManager
        /// or
        /// parameterDescriptor
        /// or
        /// deviceIndex
        /// </exception>
        public RemoteParameter(ParameterDescriptor parameterDescriptor, IParameterManager iParameterManager, IOnlineManager iOnlineManager, IKernel iKernel, IParameterLogicFactory iParameterLogicFactory, int deviceIndex = 0)
        {
            if (iKernel == null)
            {
                throw new ArgumentNullException("iKernel");
            }

            if (iOnlineManager == null)
            {
                throw new ArgumentNullException("iOnlineManager");
            }

            if (iParameterManager == null)
            {
                throw new ArgumentNullException("iParameterManager");
            }

            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException("parameterDescriptor");
            }

            if (iParameterLogicFactory == null)
            {
                throw new ArgumentNullException("iParameterLogicFactory");
            }

            this.mKernel = iKernel;
            this.mOnlineManager = iOnlineManager;
            this.mParameterManager = iParameterManager;
            this.mParameterDescriptor = parameterDescriptor;
            this.mParameterLogicFactory = iParameterLogicFactory;

            // Device index 0 selects the directly connected device; any other value selects the
            // device whose DeviceAddress equals the index. First throws InvalidOperationException
            // when no matching device exists, so construction fails in that case.
            if (deviceIndex == 0)
            {
                this.mInstanceDeviceDataSet = this.mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(this.mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
            }
            else
            {
                this.mInstanceDeviceDataSet = this.mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(this.mParameterManager.DeviceInstances.First(x => x.DeviceAddress == deviceIndex));
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Deprecated. Use get method for specific type e.g. GetDefaultDisplayValue
        /// </summary>
        public string GetDefaultValue(int defaultSetIndex)
        {
            // The default set index is ignored; there is only one default value, matching
            // NumberOfDefaultValues returning 1.
            object defaultValue = this.mParameterDescriptor.DataObject.DefaultValue;
            if (defaultValue == null)
            {
                return string.Empty;
            }
            return defaultValue.ToString();
        }

        /// <summary>
        /// Deprecated. Use set method for specific type e.g. GetDefaultDisplayValue
        /// </summary>
        public bool SetDefaultValue(int defaultSetIndex, string value)
        {
            try
            {
                // The raw string is converted by the parameter logic before being stored; any
                // conversion failure is reported through the kernel and turned into a false return
                // instead of an exception.
                this.mParameterDescriptor.DataObject.DefaultValue = this.ParameterLogic.ConvertRawValueToLogicSpecificValue(value);
                return true;
            }
            catch (Exception ex)
            {
                this.mKernel.OnError(string.Format("Unable to set value '{0}' as default value for parameter with id '{1}'. Error: {2}", value, this.mParameterDescriptor.Id, ex));
                return false;
            }
        }

        /// <summary>
        /// Returns the user-friendly representation of the default value for the parameter.
        /// Expensive method call, which should be called once.
        /// </summary>
        public string GetDefaultDisplayValue(int index)
        {
            // The index is ignored; the descriptor's single default value is converted to its
            // display form using the current instance data set.
            return this.ParameterLogic.ConvertFromValueToDisplayValue(this.mInstanceDeviceDataSet, this.mParameterDescriptor, this.mParameterDescriptor.DataObject.DefaultValue);
        }
        #endregion

        #region IParameter

        /// <summary>
        ///  User-friendly access to the valid upload value of this parameter.
        ///  All number values are displayed in the upload unit (e.g. 500 °C)
        ///  Strings are displayed exactly as in the device.
        ///  The getter performs an upload on the value.
        ///  The setter uses PerformDownloadAction (most up-to-date value)
        /// </summary>
        public string DeviceValue
        {
            get
            {
                // Both reading and writing the device value require the DTM to be in the
                // process-data-active state; otherwise no upload or download is attempted.
                if (mKernel.State != DTMState.Online)
                {
                    throw new NoConnectToDeviceException("No connection to device available, DTM is not online!");
                }

                var evt = new AutoResetEvent(false);

                // Uploads only this one data object into the instance data set. A false return
                // means the upload was never started, and the callback will not fire, so waiting
                // would block forever; this throws instead.
                if (!mOnlineManager.Upload(new[] { mParameterDescriptor.DataObject }, mInstanceDeviceDataSet, ProgressDisplay.WithProgress, UploadType.Normal, new Action<Command, IParameterDataSet>[] { (_, __) => evt.Set() }))
                {
                    throw new UploadFailedException("Unable to start upload process...");
                }

                // Blocks the calling thread until the upload callback sets the event. There is no
                // timeout, so if the upload never reports completion this getter never returns.
                evt.WaitOne();

                // After the upload completes, the device value has been written into the instance
                // data set, so the project value now reflects what the device returned.
                return this.ProjectValue;
            }
            set
            {
                if (mKernel.State != DTMState.Online)
                {
                    throw new NoConnectToDeviceException("No connection to device available, DTM is not online!");
                }

                // Store current value in case of an error during the download:
                string currentValue = this.ProjectValue;

                // The new value goes into the project data set first because the download reads
                // from the edit data set obtained below; if starting the download fails or the
                // device rejects the write, the value captured above is written back so the
                // project is not left holding a value the device never took.
                this.ProjectValue = value;

                var evt = new AutoResetEvent(false);

                bool throwDownloadFailedException = false;

                // Runs when the download command finishes. A DownloadParameter that reports
                // DownloadExecutedSuccessfully == false only sets a flag here; the exception is
                // raised on the calling thread after WaitOne, so the project value can be restored
                // before throwing.
                Action<Command, IParameterDataSet> endDownload = (command, parameterDataSet) =>
                {
                    DownloadParameter downloadCommand = command as DownloadParameter;
                    if (downloadCommand != null && !downloadCommand.DownloadExecutedSuccessfully)
                    {
                        throwDownloadFailedException = true;
                    }

                    evt.Set();
                };

                // The download writes to the edit data set of the device chosen in the constructor,
                // which receives the value just set in that device's instance data set.
                if (!mOnlineManager.Download(new[] { mParameterDescriptor.DataObject }, GetEditDataSet(), ProgressDisplay.WithProgress, new[] { endDownload }))
                {
                    // Restore correct value:
                    this.ProjectValue = currentValue;
                    throw new DownloadFailedException("Unable to start download process...");
                }

                // Waits without a timeout for the end-of-download callback. The flag set by that
                // callback is only read after this point.
                evt.WaitOne();

                if (throwDownloadFailedException)
                {
                    // Restore correct value:
                    this.ProjectValue = currentValue;
                    throw new DownloadFailedException(string.Format("The data object with 'InternalId = {0}' is not allowed to be written to the device!", mParameterDescriptor.DataObject.InternalId));
                }
            }
        }
        
        /// <summary>
        /// Gets the IEnum interface of an Enumeration parameter
        /// </summary>
        /// <returns>IEnum interface containing all valid enumeration values of the device, will be null if the current parameter isnt an enumeration</returns>

        public IEnumeration Enum
        {
            get
            {
                // Non-enum parameters are reported as an error through the kernel and yield null
                // rather than an exception.
                var enumDescriptor = this.mParameterDescriptor as EnumParameterDescriptor;
                if (enumDescriptor == null)
                {
                    string nonEnumerableParameterError = string.Format("Unable to obtain enum from ParameterDescriptor with id '{0}'", this.mParameterDescriptor.Id);
                    this.mKernel.OnError(nonEnumerableParameterError);
                    return null;
                }
                
                return new RemoteEnumeration(enumDescriptor);
            }
        }

        /// <summary>
        /// The Id  Identifier id from the device
        /// </summary>
        public string Id
        {
            get
            {
                return this.mParameterDescriptor.Id;
            }
        }

        /// <summary>
        /// The iid  Internal Identifier id from the device
        /// </summary>
        public int InternalId
        {
            get
            {
                return this.mParameterDescriptor.DataObject.InternalId;
            }
        }

        /// <summary>
        /// The name
        /// </summary>
        public string Name
        {
            get
            {
                return this.mParameterDescriptor.Label.Text.Value;
            }
        }

        /// <summary>
        /// The number of default values
        /// </summary>
        public int NumberOfDefaultValues
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        ///  User-friendly access to the valid project value of this parameter.
        ///  All number values are displayed in the upload unit (e.g. 500 °C)
        ///  Strings are displayed exactly as in the device.
        /// </summary>
        public string ProjectValue
        {
            get
            {
                return this.mInstanceDeviceDataSet.GetDisplayValue(this.mParameterDescriptor);
            }
            set
            {
                this.mInstanceDeviceDataSet.SetDisplayValue(this.mParameterDescriptor, value);
            }
        }

        /// <summary>
        /// Gets the domain
        /// </summary>
        public Domain Domain
        {
            get
            {
                return (Domain)this.mParameterDescriptor.DataObject.Domain;
            }
        }

        /// <summary>
        /// Gets the read rights
        /// </summary>
        public AccessRights ReadRights
        {
            get
            {
                return this.mParameterDescriptor.ReadLevel;
            }
        }

        /// <summary>
        /// Gets the write rights
        /// </summary>
        public AccessRights WriteRights
        {
            get
            {
                return this.mParameterDescriptor.WriteLevel;
            }
        }

        /// <summary>
        ///  Abfrage ob ein HighLimit am ParameterDescriptor vorhanden ist
        ///  return true: DescriptorHasHighLimit
        ///  return false: DescriptorHasNooHighLimit
        /// </summary>
        public bool HasHighLimit
        {
            get
            {
                return this.NumberLogic != null && this.NumberLogic.HasHighLimit;
            }
        }

        /// <summary>
        ///  Abfrage ob ein LowLimit am ParameterDescriptor vorhanden ist
        ///  return true: DescriptorHasLowLimit
        ///  return false: DescriptorHasNooLowLimit
        /// </summary>
        public bool HasLowLimit
        {
            get
            {
                return this.NumberLogic != null && this.NumberLogic.HasLowLimit;
            }
        }

        /// <summary>
        /// Return the highLimit from the ParameterDescriptor
        /// Return converted Limit of deviceValue in the active unit selected by the user
        /// </summary>
        public double HighLimit
        {
            get
            {
                // For string parameters the high limit is the maximum string length of the data
                // object, not a numeric bound. For example, a MaxLength of 32 is returned as 32.0.
                if (this.mParameterDescriptor is StringParameterDescriptor)
                {
                    var dataObjectDescriptor = this.mParameterDescriptor.DataObject as StringDataObjectDescriptor;
                    if (dataObjectDescriptor == null)
                    {
                        this.mKernel.OnError(string.Format("Unable to cast DataObject of StringParameterDescriptor with id '{0}' as StringDataObjectDescriptor", this.mParameterDescriptor.Id));
                        return 0.0;
                    }

                    return dataObjectDescriptor.MaxLength;
                }

                // Parameters without number logic report 0.0, which cannot be told apart from a
                // real limit of zero; check HasHighLimit first.
                if (this.NumberLogic == null)
                {
                    return 0.0;
                }
                return this.NumberLogic.GetHighLimit(this.mInstanceDeviceDataSet, this.mParameterDescriptor);
            }
        }

        /// <summary>
        /// Return the lowLimit from the ParameterDescriptor
        /// Return converted Limit of deviceValue in the active unit selected by the user
        /// </summary>
        public double LowLimit
        {
            get
            {
                if (this.NumberLogic == null)
                {
                    return 0.0;
                }
                return this.NumberLogic.GetLowLimit(this.mInstanceDeviceDataSet, this.mParameterDescriptor);
            }
        }

        /// <summary>
        /// Gets the RawValue of an DeviceParameter, no conversion is done
        /// </summary>
        public object RawValue
        {
            get
            {
                return this.mInstanceDeviceDataSet.GetValue(this.mParameterDescriptor.DataObject);
            }
        }
        
        /// <summary>
        /// Gets the unsigned interger offers the possibility to never use the ID and IID and the direct uploadvalue
        /// </summary>
        public string ActiveUnitId
        {
            get
            {
                // Returns the label text of the active unit, not its name, whereas UnitIds returns
                // unit names.
                UnitDescriptor unit = this.NumberLogic != null ? this.NumberLogic.GetActiveUnit(this.mInstanceDeviceDataSet, this.mParameterDescriptor) : null;
                if (unit == null)
                {
                    return null;
                }
                return unit.Label.Text.Value;
            }
        }

        /// <summary>
        /// Gets the UnitIds of an Unit
        /// </summary>
        public string[] UnitIds
        {
            get
            {
                // No number logic gives an empty array, but number logic that returns no units
                // gives null, so callers must handle both.
                if (this.NumberLogic == null)
                {
                    return new string[0];
                }

                UnitDescriptor[] units = this.NumberLogic.GetAllUnits(this.mInstanceDeviceDataSet, this.mParameterDescriptor);

                if (units == null)
                {
                    return null;
                }

                return units.Select(unit => unit.Name).ToArray();
            }
        }

        /// <summary>
        /// Gets or sets if DTM is uploaded from device after an download to restore consistent values
        /// </summary>
        public bool UploadDataAfterDownload { get; set; }

        /// <summary>
        /// Gets or sets the state if resetAfterChange is set to true or false
        /// </summary>
        public bool ResetAfterChange
        {
            get
            {
                return this.mParameterDescriptor.DataObject.RebootRequiredAfterChange;
            }
            set
            {
                this.mParameterDescriptor.DataObject.RebootRequiredAfterChange = value;
            }
        }

        /// <summary>
        /// Gets the ParameterType ()
        /// </summary>
        public ParameterType ParameterType
        {
            get
            {
                // The order of the type checks decides the result when a descriptor matches more
                // than one type; anything unmatched is ParameterType.None.
                if (this.mParameterDescriptor is StringParameterDescriptor)
                {
                    return ParameterType.String;
                }
                else if (this.mParameterDescriptor is EnumParameterDescriptor)
                {
                    return ParameterType.Enum;
                }
                else if (this.mParameterDescriptor is IntParameterDescriptor || this.mParameterDescriptor is UIntParameterDescriptor)
                {
                    return ParameterType.Int;
                }
                else if (this.mParameterDescriptor is FloatParameterDescriptor)
                {
                    return ParameterType.Float;
                }
                else if (this.mParameterDescriptor is UIntArrayParameterDescriptor)
                {
                    return ParameterType.FixedArray64;
                }
                else if (this.mParameterDescriptor is MultipleListViewNodeDescriptor)
                {
                    return ParameterType.DynamicArray;
                }

                return ParameterType.None;
            }
        }

        /// <summary>
        /// Ueberpruefung eines als String vorhandenen VOLATILE Wertes auf den Wertebereich
        /// </summary>
        /// <param name="displayValue">Uebergabe des String value</param>
        /// <param name="invalidMessage">Errormessage vom Devicedriver</param>
        /// <returns>gibt true oder false zurueck wenn der Wert gefueltig ist oder nicht</returns>
        public bool CheckValidity(string displayValue, out string invalidMessage)
        {
            return this.mInstanceDeviceDataSet.IsDisplayValueValid(this.mParameterDescriptor, displayValue, out invalidMessage);
        }
       
        /// <summary>
        /// Check the validity of a given value (which is in the supplied unit) for this parameter
        /// </summary>
        /// <remarks>
        /// Check the validity of a given value (which is in the supplied unit) for this parameter
        /// </remarks>
        /// <param name="displayValue">The value to check, in the supplied unit</param>
        /// <param name="unitId">The value is devised in this unit</param>
        /// <param name="invalidMessage">Error message to be given back</param>
        /// <returns>True if the value is valid and false if it is not</returns>
        public bool CheckValidity(string displayValue, string unitId, out string invalidMessage)
        {
            // The unit is resolved from its id in the instance data set, and the value is checked
            // in that unit rather than in the active unit.
            var unit = this.mInstanceDeviceDataSet.GetUnit(this.mParameterDescriptor, unitId);
            return this.mInstanceDeviceDataSet.IsDisplayValueValid(this.mParameterDescriptor, displayValue, unit, out invalidMessage);
        }

        /// <summary>
        /// Return the converted value to display Value in the given Unit
        /// </summary>
        /// <remarks>
        /// Return the converted value in th given unit id
        /// </remarks>
        /// <param name="unitId">The unit to convert the display value</param>
        /// <returns>The double value according to the unit</returns>
        public double GetDisplayValueByUnit(string unitId)
        {
            if (this.NumberLogic == null)
            {
                return 0.0;
            }
            return this.NumberLogic.GetDisplayValueByUnit(this.mInstanceDeviceDataSet, this.mParameterDescriptor, unitId);
        }
       
        /// <summary>
        /// Return the HighLimit from the ParameterDescriptor
        /// Converted in the  upload param unit
        /// </summary>
        /// <remarks>Return the HighLimit from the ParameterDescriptor</remarks>
        /// <param name="unitId">The unit to convert the high limit for</param>
        /// <returns>The high limit generated</returns>
        public double GetHighLimitByUnit(string unitId)
        {
            if (this.NumberLogic == null)
            {
                return 0.0;
            }
            return this.NumberLogic.GetHighLimitByUnit(this.mInstanceDeviceDataSet, this.mParameterDescriptor, unitId);
        }

        /// <summary>
        /// Return the LowLimit from the ParameterDescriptor
        /// Converted in the  upload param unit
        /// </summary>
        /// <param name="unitId">The unit to convert the low limit for</param>
        /// <returns>The converted low limit</returns>
        public double GetLowLimitByUnit(string unitId)
        {
            if (this.NumberLogic == null)
            {
                return 0.0;
            }
            return this.NumberLogic.GetLowLimitByUnit(this.mInstanceDeviceDataSet, this.mParameterDescriptor, unitId);
        }
        
        /// <summary>
        /// The the displayValue to devicevalue according the given unit and store it in the device data set
        /// </summary>
        /// <param name="unitId">The unitId which is used to calculate the display value</param>
        /// <param name="displayValue">The displayValue which should be converted into the deviceValue according the unitId</param>
        public void SetDisplayValueByUnit(string unitId, string displayValue)
        {
            // For non-numeric parameters this is a silent no-op; no value is stored and no error
            // is raised.
            if (this.NumberLogic != null)
            {
                this.NumberLogic.SetDisplayValueByUnit(this.mInstanceDeviceDataSet, this.mParameterDescriptor, unitId, displayValue);
            }
        }

      /// <summary>
       /// Gets the index of the device.
       /// </summary>
       /// <value>The index of the device.</value>
        public int DeviceIndex
        {
            get
            {
                // Always 0 here, regardless of the device index passed to the constructor.
                return 0;
            }
        }

        /// <summary>
        /// Regular expression for number and string types
        /// </summary>
        public string RegularExpression
        {
            get
            {
                return this.ParameterLogic.GetRegularExpressionPattern(this.mInstanceDeviceDataSet, this.mParameterDescriptor);
            }
        }

        /// <summary>
        /// Sets the valueof the ordinal of the DeviceValue
        /// </summary>
        /// <param name="ordinal">The ordinal which value should be given by the index</param>
        public void SetSelectionValueByIndex(int ordinal)
        {
            if (this.SelectionLogic != null)
            {
                this.SelectionLogic.SetSelectionValueByIndex(this.mInstanceDeviceDataSet, this.mParameterDescriptor, ordinal);
            }
        }

      /// <summary>
       /// Gets a value indicating whether [is function call].
       /// </summary>
       /// <value>
       /// <c>true</c> if [is function call]; otherwise, <c>false</c>.
       /// </value>
        public bool IsFunctionParameter
        {
            get
            {
                return this.mParameterDescriptor.IsFunctionParameter;
            }
        }

      /// <summary>
       /// Gets a value indicating whether this instance is function.
       /// </summary>
       /// <value>
       /// <c>true</c> if this instance is function; otherwise, <c>false</c>.
       /// </value>
        public bool IsFunction
        {
            get
            {
                return this.mParameterDescriptor is FunctionParameterDescriptor;
            }
        }

        /// <summary>
        /// Gets the label object of the parameter.
        /// </summary>
        public ILabel Label
        {
            get
            {
                return new RemoteProxyLabel(this.mParameterDescriptor.Label);
            }
        }

        /// <summary>
        /// Gets the internal menu id of the parameter.
        /// </summary>
        public int InternalMenuId
        {
            get
            {
                // This is the descriptor's own internal id, unlike InternalId above, which comes
                // from the data object.
                return this.mParameterDescriptor.InternalId;
            }
        }

        public string MenuNumber
        {
            get
            {
                return this.mParameterDescriptor.MenuNumber;
            }
        }

        public uint? MaximumCollectionSize
        {
            get
            {
                return this.GetMaximumCollectionSize();
            }
        }
        #endregion

        /// <summary>
        /// Gets the edit data set of the device whose instance data set this parameter uses.
        /// </summary>
        /// <returns>That device's edit data set.</returns>
        private IParameterDataSet GetEditDataSet()
        {
            DeviceInstance deviceInstance = this.mInstanceDeviceDataSet.DeviceInstance;

            return this.mParameterManager.GlobalEditDataSet.GetDeviceDataSet(deviceInstance);
        }

        private uint? GetMaximumCollectionSize()
        {
            // Array data objects report MaxArraySize and list data objects report MaxListSize; any
            // other data object has no collection size and yields null.
            var dataObject = this.mParameterDescriptor.DataObject;
            var uintArrayDataObjectDescriptor = dataObject as UIntArrayDataObjectDescriptor;
            if (uintArrayDataObjectDescriptor != null)
            {
                return uintArrayDataObjectDescriptor.MaxArraySize;
            }
            var listDataObjectDescriptor = dataObject as ListDataObjectDescriptor;
            if (listDataObjectDescriptor != null)
            {
                return listDataObjectDescriptor.MaxListSize;
            }
            return null;
        }
    }
}
