/*
 * Describes device parameters, the dependency rules that switch them on and off, function stages
 * and the parameter menu tree, and exposes them to remote clients. A Parameter keeps its settings
 * and one default value per default-set index. Text and raw values are converted by a derived
 * class's OnConvert unless a ConvertToString or ConvertFromString handler is attached.
 * Availability, editing and visibility combine the parameter's Dependency with its read and write
 * rights. The explicit IParameter members work through the ParameterValue in IParameterValue and
 * its DataSetRef. ParameterGroup holds parameters and sub groups, and FunctionStage reports its in
 * and out parameters by slot address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.IDTMKitRemote.Kernel;
using Label = Ixmetia.Common.Localization.Label;

namespace Ixmetia.DTMKit.DeviceDescription
{
    /// <summary>
    /// The upload flag is passed through unchanged from OnParameterIORequest to every subscriber.
    /// </summary>
    public delegate void ParameterIORequestHandler(Parameter p, ParameterDataSet ds, bool upload);
    public delegate void ParameterDeviceIOHandler(Parameter p, bool upload);
    /// <summary>
    /// CanBeChanged returns this handler's answer, so returning false refuses the change.
    /// </summary>
    public delegate bool CanBeChangedHandler(Parameter p, ParameterDataSet ds);
    public delegate void ParameterEnumChangedHandler(object sender, ParameterEnumChangedEventArgs e);

    /// <summary>
    /// A parameter of the device description: its address, label, rights and dependency. The
    /// derived classes convert between raw and display values. For remote clients it is an
    /// IParameter whose value is the ParameterValue set in IParameterValue.
    /// </summary>
    public abstract class Parameter : Ixmetia.Common.Remoting.RemotingObject, IParameter8
    {
        /// <summary>
        /// Indexed by default-set index; a null entry means that set has no value of its own, and
        /// GetDefaultValue(int) then falls back to the parameter's own default.
        /// </summary>
        private readonly List<object> mDefaultValues = new List<object>();

        /// <summary>
        /// Neither compare flag is set, so CompareDependencyValue returns true for every data set
        /// and the parameter is always available.
        /// </summary>
        protected Parameter(ILocalizationManager localization)
            : this(localization, new Dependency(false, false))
        {
        }

        protected Parameter(ILocalizationManager localization, Dependency dependency)
        {
            // Only localization is required; a null dependency is allowed, and IsAvailable treats
            // it as no dependency.
            Localization = localization ?? throw new ArgumentNullException(nameof(localization));
            Dependency = dependency;
        }

        public ILocalizationManager Localization { get; }
        public Dependency Dependency { get; }

        public string ID { get; set; }
        public string Name { get; set; }
        public Label Label { get; set; }
        public uint SlotAddress { get; set; }
        public uint DeviceAddressIndex { get; set; }
        public Ixmetia.ProtocolContract.ParameterDataType DeviceDataType { get; set; }
        public Enumeration Enum { get; set; }
        public IAccessRights ReadRights { get; set; }
        public IAccessRights WriteRights { get; set; }
        public bool ReadOnly { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool Printable { get; set; } = true;
        public bool IsForParameterAddressingPrint { get; set; } = true;
        public bool IsAutoRefresh { get; set; }
        public bool IsFunction { get; set; }
        public bool IsFunctionParam { get; set; }
        public bool HasFunctionInputParameters { get; set; }
        public string LinkFunctionId { get; set; }
        public bool IsDependencyParameter { get; set; }
        public bool HasToBeSaved { get; set; } = true;
        public bool CheckCanBeChanged { get; set; }
        public bool UploadDataAfterDownload { get; set; }
        public bool ResetAfterChange { get; set; }
        public DomainEnum Domain { get; set; }
        public string MapToVariable { get; set; }
        public Ixmetia.ProtocolContract.ParameterTypeUsedInProtocol ParameterTypeUsedInProtocol { get; set; }
        /// <summary>
        /// Returns the list itself, so entries added or changed here are the ones
        /// GetDefaultValue(int) and NumberOfDefaultValues see.
        /// </summary>
        public List<object> DefaultValues => mDefaultValues;
        public bool IsVisibleInFunctionStage { get; set; }
        public bool DoFunctionParamUpload { get; set; }
        public bool ExcludeUpDownload { get; set; }
        public bool ResetAfterExecute { get; set; }
        public bool DoUploadAfterFunctionExecuted { get; set; }
        public bool DoCompleteUploadAfterDownload { get; set; }
        public bool NumeralValue { get; set; }
        public bool IORights { get; set; }
        public bool IsMessageSettingsFunctionParameter { get; set; }
        public int RootMenuIndex { get; set; }
        public int CurrentStageNumberToExecute { get; set; }
        public ParameterGroup Group { get; set; }
        public enum DirectModeInformation { None, FunctionStageSelection, Read, ParameterGroupInMMI }
        public bool DirectDeviceAccessRequired { get; set; }
        public DirectModeInformation DirectMode { get; set; }
        public int InternalMenuId { get; set; }
        public string MenuNumber { get; set; }
        public uint? MaximumCollectionSize { get; set; }
        /// <summary>Stages of a function parameter (FunctionStage items).</summary>
        public ArrayList FunctionStages { get; } = new ArrayList();
        /// <summary>Parameters of the other sub devices that share this parameter's value.</summary>
        public List<Parameter> GlobalSiblingParameters { get; } = new List<Parameter>();
        /// <summary>The value the remote IParameter members read and write.</summary>
        public ParameterValue IParameterValue { get; set; }

        public event ParameterIORequestHandler ParameterIORequestEvent;
        public event ParameterDeviceIOHandler IParameterDeviceIOEvent;
        public event CanBeChangedHandler CanBeChangedEvent;
        public event ParameterEnumChangedHandler ParameterEnumChanged;

        /// <summary>
        /// Derived classes supply the copy, byte length, default value, type and the two OnConvert
        /// directions; the OnConvert pair runs only when no conversion handler is attached.
        /// </summary>
        protected abstract bool OnCopy(Parameter other);
        protected abstract int GetLengthInBytes();
        protected abstract string OnConvert(object o, ParameterDataSet ds, Unit unit);
        protected abstract object OnConvert(string value, ParameterDataSet ds, Unit unit);
        protected abstract object GetDefaultValue();
        protected abstract ParameterType ParameterType { get; }
        /// <summary>
        /// Without an override both limits report false and 0, and the remote HighLimit and
        /// LowLimit pass these values on unchanged.
        /// </summary>
        protected virtual bool HasHighLimit => false;
        protected virtual bool HasLowLimit => false;
        protected virtual double GetHighLimitDisplayValue(ParameterDataSet dataSet) => 0;
        protected virtual double GetLowLimitDisplayValue(ParameterDataSet dataSet) => 0;
        protected virtual string GetActiveUnitId(ParameterDataSet dataSet) => string.Empty;
        protected virtual string[] UnitIds => new string[0];
        public virtual string GetRegularExpression(ParameterDataSet ds) => string.Empty;

        /// <summary>
        /// The public Convert overloads pass a null unit, so OnConvert and any attached handler
        /// must accept a null Unit.
        /// </summary>
        public virtual string Convert(object val, ParameterDataSet ds) => ConvertToDisplayValueInternal(val, ds, null);
        public virtual object Convert(string val, ParameterDataSet ds) => ConvertToValueInternal(val, ds, null);

        public delegate object OnConvertFromString(string value, ParameterDataSet ds, Unit unit);
        public delegate string OnConvertToString(object value, ParameterDataSet ds, Unit unit);
        /// <summary>When set, these replace the parameter's own text/value conversion (e.g. time dimensions).</summary>
        public event OnConvertFromString ConvertFromString;
        public event OnConvertToString ConvertToString;

        /// <summary>Display text of a raw value; empty for no value.</summary>
        protected string ConvertToDisplayValueInternal(object val, ParameterDataSet ds, Unit unit)
        {
            // A null value gives "" without calling any converter; otherwise an attached
            // ConvertToString wins over OnConvert.
            return val == null ? string.Empty : ConvertToString != null ? ConvertToString(val, ds, unit) : OnConvert(val, ds, unit);
        }

        /// <summary>Raw value of a display text; null for no text.</summary>
        protected object ConvertToValueInternal(string val, ParameterDataSet ds, Unit unit)
        {
            // Mirrors the display conversion: null text gives null, otherwise ConvertFromString is
            // used when attached, else OnConvert.
            return val == null ? null : ConvertFromString != null ? ConvertFromString(val, ds, unit) : OnConvert(val, ds, unit);
        }

        /// <summary>Value of default set index; without such a set the parameter's own default.</summary>
        public object GetDefaultValue(int defaultSetIndex)
        {
            // With stored values [5, null], index 0 gives 5, while index 1 (null entry), index 3
            // (past the end) and -1 all give GetDefaultValue().
            if (defaultSetIndex >= 0 && defaultSetIndex < mDefaultValues.Count && mDefaultValues[defaultSetIndex] != null)
                return mDefaultValues[defaultSetIndex];
            return GetDefaultValue();
        }

        public void SetDefaultValue(int defaultSetIndex, object value)
        {
            // Pads with nulls up to the index: on an empty list, index 3 gives [null, null, null,
            // value], so four default sets are reported. A negative index skips the loop and the
            // list indexer throws ArgumentOutOfRangeException.
            while (mDefaultValues.Count <= defaultSetIndex)
                mDefaultValues.Add(null);
            mDefaultValues[defaultSetIndex] = value;
        }

        /// <summary>True while the parameter's dependency holds in the data set.</summary>
        public bool IsAvailable(ParameterDataSet dataSet)
        {
            // A null Dependency counts as no restriction.
            return Dependency == null || Dependency.CompareDependencyValue(dataSet);
        }

        public bool IsEditEnabled(ParameterDataSet dataSet, IAccessRights userRights)
        {
            // Editing needs the parameter not read-only, available in this data set, and the write
            // rights passed; missing rights on either side count as passed.
            return !ReadOnly && IsAvailable(dataSet) && (WriteRights == null || userRights == null || WriteRights.Check(userRights));
        }

        public bool CheckVisibility(bool isDirectDeviceAccess, bool isDirectMode, IAccessRights userRights, bool checkAccessRights)
        {
            // With checkAccessRights false only IsVisible decides; otherwise missing read rights
            // or user rights count as passed.
            return IsVisible && (!checkAccessRights || ReadRights == null || userRights == null || ReadRights.Check(userRights));
        }

        /// <summary>Asks the manager to up- or download this parameter in the data set.</summary>
        public void OnParameterIORequest(ParameterDataSet dataSet, bool upload)
        {
            // Without a subscriber nothing is transferred and no error is raised.
            ParameterIORequestEvent?.Invoke(this, dataSet, upload);
        }

        public void OnParameterEnumChanged()
        {
            ParameterEnumChanged?.Invoke(this, new ParameterEnumChangedEventArgs());
        }

        /// <summary>False when a CanBeChangedEvent handler refuses the change.</summary>
        public bool CanBeChanged(ParameterDataSet dataSet)
        {
            // With several handlers attached only the last one's return value counts.
            return CanBeChangedEvent == null || CanBeChangedEvent(this, dataSet);
        }

        #region IParameter

        string IParameter.Id => ID;
        /// <summary>
        /// With C#'s default unchecked conversion a slot address above int.MaxValue comes out
        /// negative.
        /// </summary>
        int IParameter.InternalId => (int)SlotAddress;
        /// <summary>
        /// Uses the label text when the label, its Text and Value are all present, otherwise the
        /// plain Name.
        /// </summary>
        string IParameter.Name => Label?.Text?.Value ?? Name;

        string IParameter.ProjectValue
        {
            // Without an IParameterValue the getter returns null and the setter does nothing;
            // ProjectValue and DeviceValue read and write the same display value.
            get => IParameterValue?.DisplayValue;
            set => IParameterValue?.SetDisplayValue(value, false);
        }

        string IParameter.DeviceValue
        {
            get => IParameterValue?.DisplayValue;
            set => IParameterValue?.SetDisplayValue(value, false);
        }

        string IParameter.GetDefaultValue(int defaultSetIndex)
        {
            // Resolves the default for the set, then converts it with the current value's data
            // set, or a null data set when no value is attached; a null default turns into "".
            return Convert(GetDefaultValue(defaultSetIndex), IParameterValue?.DataSetRef);
        }

        bool IParameter.SetDefaultValue(int defaultSetIndex, string value)
        {
            // A null text, or a conversion that yields null, stores nothing and reports false.
            object raw = Convert(value, IParameterValue?.DataSetRef);
            if (raw == null)
                return false;
            SetDefaultValue(defaultSetIndex, raw);
            return true;
        }

        /// <summary>
        /// Counts padded null slots too, so after SetDefaultValue(3, x) on an empty list this is 4.
        /// </summary>
        int IParameter.NumberOfDefaultValues => mDefaultValues.Count;
        IEnumeration IParameter.Enum => Enum;
        /// <summary>
        /// Global as soon as any sibling parameter is listed, Local otherwise.
        /// </summary>
        IDTMKitRemote.Domain IParameter.Domain => GlobalSiblingParameters.Count > 0 ? IDTMKitRemote.Domain.Global : IDTMKitRemote.Domain.Local;
        /// <summary>
        /// Missing rights are reported as Everybody.
        /// </summary>
        IDTMKitRemote.AccessRights IParameter.ReadRights => ReadRights?.GetAccessLevel() ?? IDTMKitRemote.AccessRights.Everybody;
        IDTMKitRemote.AccessRights IParameter.WriteRights => WriteRights?.GetAccessLevel() ?? IDTMKitRemote.AccessRights.Everybody;
        bool IParameter.HasHighLimit => HasHighLimit;
        bool IParameter.HasLowLimit => HasLowLimit;
        /// <summary>
        /// Limits are evaluated against the attached value's data set, or null when no value is
        /// attached.
        /// </summary>
        double IParameter.HighLimit => GetHighLimitDisplayValue(IParameterValue?.DataSetRef);
        double IParameter.LowLimit => GetLowLimitDisplayValue(IParameterValue?.DataSetRef);
        object IParameter.RawValue => IParameterValue?.Value;
        string IParameter.ActiveUnitId => GetActiveUnitId(IParameterValue?.DataSetRef);
        string[] IParameter.UnitIds => UnitIds;
        ParameterType IParameter.ParameterType => ParameterType;

        bool IParameter.CheckValidity(string displayValue, out string invalidMessage)
        {
            // The out argument is assigned first, so it holds "" when no value is attached and
            // false is returned.
            invalidMessage = string.Empty;
            return IParameterValue != null && IParameterValue.CheckValidityForRemote(displayValue, out invalidMessage);
        }

        bool IParameter5.CheckValidity(string displayValue, string unitId, out string invalidMessage)
        {
            invalidMessage = string.Empty;
            return IParameterValue != null && IParameterValue.CheckValidityForRemote(displayValue, unitId, out invalidMessage);
        }

        /// <summary>
        /// These unit members dereference IParameterValue directly, so it must be set; when it is
        /// null they throw NullReferenceException.
        /// </summary>
        double IParameter5.GetDisplayValueByUnit(string unitId) => IParameterValue.GetDisplayValueByUnitForRemote(unitId);
        double IParameter5.GetHighLimitByUnit(string unitId) => IParameterValue.GetHighLimitByUnitForRemote(unitId);
        double IParameter5.GetLowLimitByUnit(string unitId) => IParameterValue.GetLowLimitByUnitForRemote(unitId);
        void IParameter5.SetDisplayValueByUnit(string unitId, string displayValue) => IParameterValue.SetDisplayValueByUnitForRemote(unitId, displayValue);
        int IParameter5.DeviceIndex => (int)DeviceAddressIndex;
        string IParameter5.RegularExpression => GetRegularExpression(IParameterValue?.DataSetRef);

        void IParameter5.SetSelectionValueByIndex(int ordinal)
        {
            // The ordinal is widened to long before it is stored as the selection value.
            IParameterValue?.SetValue((long)ordinal);
        }

        bool IParameter5.IsFunctionParameter => IsFunctionParam;
        bool IParameter5.IsFunction => IsFunction;
        /// <summary>
        /// A new proxy is made on each read.
        /// </summary>
        ILabel IParameter5.Label => Label == null ? null : new RemoteProxyLabel(Label);

        /// <summary>
        /// The cast reaches the explicit IParameter implementation, so this gives the same text as
        /// IParameter.GetDefaultValue.
        /// </summary>
        string IParameter8.GetDefaultDisplayValue(int index) => ((IParameter)this).GetDefaultValue(index);

        #endregion
    }

    public enum DependencyType
    {
        Equal,
        Less,
        More,
        ExclusiveOr,
        MoreOrEqual,
        LessOrEqual
    }

    /// <summary>
    /// The value of one parameter (DependencyOnParameter) that decides whether a parameter, group
    /// or enum item is used, and the parameters that depend on this one.
    /// </summary>
    public class Dependency
    {
        /// <summary>
        /// The flags choose whether the rule is tested against online data sets, offline data sets,
        /// both or neither.
        /// </summary>
        public Dependency(bool doCompareOnline, bool doCompareOffline)
        {
            DoCompareOnline = doCompareOnline;
            DoCompareOffline = doCompareOffline;
        }

        public bool DoCompareOnline { get; }
        public bool DoCompareOffline { get; }
        public Parameter DependencyOnParameter { get; set; }
        public DependencyType DependencyOperator { get; set; }
        public int DependencyValue { get; set; }
        public List<Parameter> DependentParameters { get; } = new List<Parameter>();
        public List<Parameter> DependentEnumParameters { get; } = new List<Parameter>();
        public ArrayList DependentGroups { get; } = new ArrayList();

        /// <summary>
        /// True when there is no dependency, when it is not compared for this kind of data set, or
        /// when the depended parameter's value in the data set fulfils the operator.
        /// </summary>
        public bool CompareDependencyValue(ParameterDataSet dataSet)
        {
            // No depended parameter or no data set means no restriction.
            if (DependencyOnParameter == null || dataSet == null)
                return true;
            // An online data set is tested only when DoCompareOnline is set, any other only when
            // DoCompareOffline is set; otherwise the result is true.
            if (dataSet.IsOnlineData ? !DoCompareOnline : !DoCompareOffline)
                return true;
            ParameterValue value = dataSet.Read(DependencyOnParameter);
            // A missing or null value of the depended parameter leaves the dependent available.
            if (value == null || value.Value == null)
                return true;
            long v;
            try
            {
                // Convert.ToInt64 rounds fractional numbers to the nearest integer, with halves
                // going to the even one, so 2.5 becomes 2. Values it cannot convert throw, and the
                // catch treats that as available.
                v = System.Convert.ToInt64(value.Value);
            }
            catch (Exception)
            {
                return true;
            }
            // With More and DependencyValue 3, a value of 5 gives true and 3 gives false.
            switch (DependencyOperator)
            {
                case DependencyType.Less: return v < DependencyValue;
                case DependencyType.More: return v > DependencyValue;
                case DependencyType.MoreOrEqual: return v >= DependencyValue;
                case DependencyType.LessOrEqual: return v <= DependencyValue;
                // A bit test: with DependencyValue 2 (binary 010), value 6 (110) gives true and 5
                // (101) gives false.
                case DependencyType.ExclusiveOr: return (v & DependencyValue) != 0;
                // Equal and any value outside the named operators fall through to an equality
                // test.
                default: return v == DependencyValue;
            }
        }
    }

    /// <summary>One stage of a function parameter: its in and out parameters.</summary>
    public class FunctionStage : IFunctionStage
    {
        /// <summary>
        /// Every item must be a Parameter, since Ids casts each one while enumerating and throws
        /// InvalidCastException otherwise.
        /// </summary>
        public ArrayList FunctionInputParameters { get; } = new ArrayList();
        public ArrayList FunctionOutputParameters { get; } = new ArrayList();
        public bool IsEnabled { get; set; } = true;

        public void AddFunctionInputParameter(Parameter p) => FunctionInputParameters.Add(p);
        public void AddFunctionOutputParameter(Parameter p) => FunctionOutputParameters.Add(p);

        int[] IFunctionStage.InParameters() => Ids(FunctionInputParameters);
        int[] IFunctionStage.OutParameters() => Ids(FunctionOutputParameters);

        /// <summary>
        /// Keeps list order and duplicates; slot addresses are cast from uint to int.
        /// </summary>
        private static int[] Ids(ArrayList parameters)
        {
            var ids = new List<int>();
            foreach (Parameter p in parameters)
                ids.Add((int)p.SlotAddress);
            return ids.ToArray();
        }
    }

    /// <summary>A menu of the device description: its parameters and sub groups.</summary>
    public class ParameterGroup : IParameterMenu
    {
        public enum CallingDialog
        {
            ParameterDialog,
            PrintDocument,
            PrintParameterAddressingDocument
        }

        /// <summary>
        /// As with Parameter, the default dependency compares nothing, so the group is available
        /// for every data set.
        /// </summary>
        public ParameterGroup(string name, Label label, Label identifier, ParameterDataSet dataSet)
            : this(name, label, identifier, new Dependency(false, false), dataSet)
        {
        }

        public ParameterGroup(string name, Label label, Label identifier, Dependency dependency, ParameterDataSet dataSet)
        {
            Name = name;
            Label = label;
            Identifier = identifier;
            Dependency = dependency;
            DataSet = dataSet;
        }

        public string Name { get; }
        public Label Label { get; set; }
        public Label Identifier { get; set; }
        public Dependency Dependency { get; set; }
        public ParameterDataSet DataSet { get; }
        public IAccessRights ReadRights { get; set; }
        public IAccessRights WriteRights { get; set; }
        public ArrayList Parameters { get; } = new ArrayList();
        public ArrayList Groups { get; } = new ArrayList();

        /// <summary>The direct sub group whose identifier (e.g. "3-1") is id, or this group when it has that identifier.</summary>
        public ParameterGroup GetGroupByID(string id)
        {
            // Checks this group's own identifier first, then only the direct sub groups, not
            // deeper levels. A null id matches a group without an identifier.
            if (Identifier?.Text.Value == id)
                return this;
            foreach (ParameterGroup group in Groups)
                if (group.Identifier?.Text.Value == id)
                    return group;
            return null;
        }

        public int ParameterCount => Parameters.Count;

        public bool IsAvailable(ParameterDataSet dataSet)
        {
            return Dependency == null || Dependency.CompareDependencyValue(dataSet);
        }

        /// <summary>Position of the parameter with this ID in Parameters; 0 when there is none.</summary>
        public int ParameterArrayIndex(string id)
        {
            // The first parameter with a matching ID wins; every item must be a Parameter.
            for (int i = 0; i < Parameters.Count; i++)
                if (((Parameter)Parameters[i]).ID == id)
                    return i;
            return 0;
        }

        /// <summary>Position of the sub group with this identifier in Groups; 0 when there is none.</summary>
        public int GroupArrayIndex(string id)
        {
            // Matches the menu Id, which falls back to Name when there is no identifier text,
            // unlike GetGroupByID, which looks at identifiers only.
            for (int i = 0; i < Groups.Count; i++)
                if (((IParameterMenu)Groups[i]).Id == id)
                    return i;
            return 0;
        }

        /// <summary>A copy sharing the parameters; the sub groups are cloned too when deep.</summary>
        public ParameterGroup Clone(bool deep)
        {
            // The clone shares the same Dependency object and the same parameter references, so
            // changes to them show in both groups.
            var clone = new ParameterGroup(Name, Label, Identifier, Dependency, DataSet) { ReadRights = ReadRights, WriteRights = WriteRights };
            clone.Parameters.AddRange(Parameters);
            foreach (ParameterGroup group in Groups)
                clone.Groups.Add(deep ? group.Clone(true) : group);
            return clone;
        }

        /// <summary>Visible to a user with these rights (every dialog shows by the read rights).</summary>
        public bool Visible(IAccessRights userRights, CallingDialog dialog)
        {
            // Missing read rights or missing user rights count as visible.
            return ReadRights == null || userRights == null || ReadRights.Check(userRights);
        }

        public bool Visible(IAccessRights userRights)
        {
            return Visible(userRights, CallingDialog.ParameterDialog);
        }

        /// <summary>
        /// A new proxy is made on each read.
        /// </summary>
        ILabel IParameterMenu.Label => Label == null ? null : new RemoteProxyLabel(Label);
        IDTMKitRemote.AccessRights IParameterMenu.ReadRights => ReadRights?.GetAccessLevel() ?? IDTMKitRemote.AccessRights.Everybody;
        IDTMKitRemote.AccessRights IParameterMenu.WriteRights => WriteRights?.GetAccessLevel() ?? IDTMKitRemote.AccessRights.Everybody;
        /// <summary>
        /// Falls back to Name when the identifier or its text is missing.
        /// </summary>
        string IParameterMenu.Id => Identifier?.Text?.Value ?? Name;

        List<IParameter5> IParameterMenu.Parameters
        {
            get
            {
                // A new list is built on each read, so adding to it leaves Parameters unchanged;
                // every item must be a Parameter.
                var list = new List<IParameter5>();
                foreach (Parameter p in Parameters)
                    list.Add(p);
                return list;
            }
        }

        List<IParameterMenu> IParameterMenu.SubMenus
        {
            get
            {
                // Built fresh on each read like Parameters; every item in Groups must be a
                // ParameterGroup.
                var list = new List<IParameterMenu>();
                foreach (ParameterGroup g in Groups)
                    list.Add(g);
                return list;
            }
        }
    }
}
