/*
 * Turns an XML device description read from a text stream into descriptor objects: dimensions and
 * units, typed data objects, dependencies, dimension conversions, a menu tree with a flat id
 * index, alerts and online actions. The constructor deserializes, validates and initializes the
 * XML model, then runs the loaders in a fixed order, because each one resolves ids against the
 * dictionaries the earlier ones filled. Labels are built on demand and cached in one shared
 * dictionary. Menu access levels are inherited down the group tree. The user rights read once from
 * the kernel decide which data objects become writable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DRASATOR.DeviceDescription.Alerts;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.MultipleConversion;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DeviceDescription.Parser.XmlClasses;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDataObject;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDependencies;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlDimensionConversion;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlMenu;
using DRASATOR.DeviceDescription.Parser.XmlClasses.XmlModule;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DeviceDescription.Parser
{
	/// <summary>
	/// Each instance converts exactly one description during construction; afterwards it only
	/// exposes the finished results through its properties.
	/// </summary>
	internal class XmlDeviceDescriptionToDescriptorConverter
	{
		#region Fields

		/// <summary>
		/// Deserialized and initialized XML model that every loader reads from.
		/// </summary>
		private readonly XmlDeviceDescription mXmlDeviceDescriptor;
		/// <summary>
		/// Label cache keyed by text id, or by the fallback text when no text id is given, so each
		/// text is built only once.
		/// </summary>
		private readonly Dictionary<string, Label> mLabels;
		private readonly Dictionary<string, DimensionDescriptor> mDimensionDescriptors;
		/// <summary>
		/// Maps each unit descriptor to the enumeration ordinal item id it came from.
		/// </summary>
		private readonly Dictionary<UnitDescriptor, string> mUnitDescriptor2OrdinalItemRef;
		private readonly Dictionary<string, DataObjectDescriptorBase> mDataObjectDescriptors;
		private readonly Dictionary<string, MenuDescriptor> mFlatMenuItems;
		private readonly Dictionary<string, DependencyDescriptor> mDependencies;
		/// <summary>
		/// Despite its name, this map is keyed by the XML unit ID. Numeric menu nodes use it to
		/// resolve their UnitSelectionRef.
		/// </summary>
		private readonly Dictionary<string, UnitDescriptor> mUnitDescriptor2UnitId;
		private readonly List<AlertDescriptor> mAlertDescriptors;
		private readonly List<OnlineActionDescriptor> mOnlineActionDescriptors;
		private readonly List<MenuGroupDescriptor> mRootMenuDescriptors;
		private readonly Dictionary<string, DimensionConversionDescriptor> mDimensionConversionDescriptors;
		private readonly ILogging mILog;
		private readonly IKernel mKernel;
		/// <summary>
		/// Shared dimension for data objects without a dimension reference; it is created on first
		/// use.
		/// </summary>
		private DimensionDescriptor mEmptyDimensionDescriptor;
		/// <summary>
		/// Read once in the constructor; compared with a parameter's write level to decide whether
		/// its data object becomes writable.
		/// </summary>
		private AccessRights mCurrentDongleUserRights;

		#endregion

		#region Properties

		public Dictionary<string, DimensionDescriptor> DimensionDescriptors => mDimensionDescriptors;

		public Dictionary<string, DataObjectDescriptorBase> RawDataObjectDescriptors => mDataObjectDescriptors;

		/// <summary>
		/// A new dictionary is built on every access. Only entries that are DataObjectDescriptor
		/// instances are included, keyed by InternalId instead of the XML id. Two such descriptors
		/// with the same InternalId make Add throw.
		/// </summary>
		public Dictionary<int, DataObjectDescriptor> DataObjectDescriptors
		{
			get
			{
				var result = new Dictionary<int, DataObjectDescriptor>();
				foreach (var kvPair in mDataObjectDescriptors)
				{
					var descriptor = kvPair.Value as DataObjectDescriptor;
					if (descriptor != null)
					{
						result.Add(descriptor.InternalId, descriptor);
					}
				}

				return result;
			}
		}

		public List<MenuGroupDescriptor> RootMenuDescriptors => mRootMenuDescriptors;

		public Dictionary<string, MenuDescriptor> FlatMenuItems => mFlatMenuItems;

		public List<AlertDescriptor> AlertDescriptors => mAlertDescriptors;

		public List<OnlineActionDescriptor> OnlineActionDescriptors => mOnlineActionDescriptors;

		/// <summary>
		/// Parses the version text of the description into a new Version instance on every access;
		/// text that is not a valid version string throws.
		/// </summary>
		public Version Version => new Version(mXmlDeviceDescriptor.Version.Version);

		#endregion

		#region Construction

		/// <summary>
		/// Every argument is checked before any work starts. Deserializer, Validate or Init
		/// failures propagate out of the constructor, so no partially built converter is ever
		/// returned.
		/// </summary>
		public XmlDeviceDescriptionToDescriptorConverter(IKernel kernel, TextReader textReader, ILogging iLog)
		{
			if (textReader == null)
			{
				throw new ArgumentNullException(nameof(textReader));
			}

			this.mKernel = kernel ?? throw new ArgumentNullException(nameof(kernel));
			this.mILog = iLog ?? throw new ArgumentNullException(nameof(iLog));

			var serializer = new XmlSerializer(typeof(XmlDeviceDescription));
			// XmlSerializer reports malformed or mismatching XML as an InvalidOperationException.
			var xmlDeviceDescription = (XmlDeviceDescription)serializer.Deserialize(textReader);

			this.mCurrentDongleUserRights = this.mKernel.GetCurrentDongleUserRights();
			xmlDeviceDescription.Validate();
			xmlDeviceDescription.Init();

			this.mXmlDeviceDescriptor = xmlDeviceDescription;
			this.mLabels = new Dictionary<string, Label>();
			// Dimensions come first: data object creation reads them, and enum data objects attach
			// themselves to dimensions as their unit data object.
			this.mDimensionDescriptors = this.LoadDimensionDescriptors(out this.mUnitDescriptor2OrdinalItemRef, out this.mUnitDescriptor2UnitId);
			// Data objects must exist before dependencies, conversions and menus, because all of
			// those look them up by id and throw on an unknown id.
			this.mDataObjectDescriptors = this.LoadDataObjectDescriptors();
			this.mDependencies = this.LoadDependencies();
			this.mDimensionConversionDescriptors = this.LoadDimensionConversionDescriptors();
			// The out argument assigns mFlatMenuItems at the start of the call. Menus need
			// dependencies and dimension conversions, so they load after both.
			this.mRootMenuDescriptors = this.LoadMenuDescriptors(out this.mFlatMenuItems);
			this.mAlertDescriptors = this.LoadAlertDescriptors();
			// Online actions are loaded last because they search the flat menu for their function
			// parameters.
			this.mOnlineActionDescriptors = this.LoadOnlineActionDescriptors();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds one dependency descriptor per XML dependency id. If an id appears more than once,
		/// the first definition is kept and later ones are silently skipped. A missing Dependencies
		/// section yields an empty map, which makes every dependency reference skipped later.
		/// </summary>
		private Dictionary<string, DependencyDescriptor> LoadDependencies()
		{
			var result = new Dictionary<string, DependencyDescriptor>();

			if (this.mXmlDeviceDescriptor.Definitions.Dependencies != null)
			{
				foreach (var xmlDependencyItem in this.mXmlDeviceDescriptor.Definitions.Dependencies)
				{
					if (!result.ContainsKey(xmlDependencyItem.Id))
					{
						var dependencyDescriptor = new DependencyDescriptor();
						dependencyDescriptor.LinkType = ConvertToDependencyLinkType(xmlDependencyItem.Logic);
						foreach (var xmlDependencyCondition in xmlDependencyItem.Conditions)
						{
							dependencyDescriptor.Conditions.Add(this.CreateDependencyCondition(xmlDependencyCondition));
						}

						result.Add(xmlDependencyItem.Id, dependencyDescriptor);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// An empty ParameterDORef gives a null DependentOnDataObject; an id that was not loaded as
		/// a data object throws.
		/// </summary>
		private DependencyConditionDescriptor CreateDependencyCondition(XmlConditionItemType xmlDependencyCondition)
		{
			return new DependencyConditionDescriptor
			{
				DependencyOperator = ConvertToDependencyOperator(xmlDependencyCondition.CompType),
				DependentOnDataObject = this.GetDataObjectDescriptorById<DataObjectDescriptor>(xmlDependencyCondition.ParameterDORef),
				CompareValue = Convert.ToString(xmlDependencyCondition.CompareItem),
				CompareValueIsDataObject = xmlDependencyCondition.ItemElementName == ItemChoiceType.CompParameterDORef
			};
		}

		/// <summary>
		/// Maps the XML comparison type to the runtime operator; any value without a case throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static DependencyOperator ConvertToDependencyOperator(XmlConditionComparisonType xmlComparisonType)
		{
			switch (xmlComparisonType)
			{
				case XmlConditionComparisonType.EqualTo:
					return DependencyOperator.Equal;
				case XmlConditionComparisonType.NotEqualTo:
					return DependencyOperator.ExclusiveOr;
				case XmlConditionComparisonType.GreaterThan:
					return DependencyOperator.More;
				case XmlConditionComparisonType.GreaterEqualThan:
					return DependencyOperator.MoreOrEqual;
				case XmlConditionComparisonType.SmallerThan:
					return DependencyOperator.Less;
				case XmlConditionComparisonType.SmallerEqualThan:
					return DependencyOperator.LessOrEqual;
				case XmlConditionComparisonType.Set:
					return DependencyOperator.Set;
				case XmlConditionComparisonType.NotSet:
					return DependencyOperator.NotSet;
				case XmlConditionComparisonType.BWAnd:
					return DependencyOperator.BitwiseAnd;
				case XmlConditionComparisonType.BWOr:
					return DependencyOperator.BitwiseOr;
				case XmlConditionComparisonType.BWNot:
					return DependencyOperator.BitwiseNot;
				case XmlConditionComparisonType.BWXOr:
					return DependencyOperator.BitwiseXOr;
				default:
					throw new ArgumentOutOfRangeException($"Conversion for the comparison type '{Enum.GetName(typeof(XmlConditionComparisonType), xmlComparisonType)}' to a dependency operator type is not defined.");
			}
		}

		/// <summary>
		/// AND, OR and NEVER are the only accepted logic types; anything else throws.
		/// </summary>
		private static DependencyLinkType ConvertToDependencyLinkType(XmlDependencyLogicType xmlDependencyLogicType)
		{
			switch (xmlDependencyLogicType)
			{
				case XmlDependencyLogicType.AND:
					return DependencyLinkType.And;
				case XmlDependencyLogicType.OR:
					return DependencyLinkType.Or;
				case XmlDependencyLogicType.NEVER:
					return DependencyLinkType.Never;
				default:
					throw new ArgumentOutOfRangeException($"Conversion for the dependency logic type '{Enum.GetName(typeof(XmlDependencyLogicType), xmlDependencyLogicType)}' to a dependency link type is not defined.");
			}
		}

		/// <summary>
		/// AfterParameterUpload is the only trigger with a mapping; every other trigger value
		/// throws, which aborts loading of the online actions.
		/// </summary>
		private static OnlineActionTrigger ConvertToOnlineActionTrigger(XmlExecutionTriggerType xmlExecutionTriggerType)
		{
			switch (xmlExecutionTriggerType)
			{
				case XmlExecutionTriggerType.AfterParameterUpload:
					return OnlineActionTrigger.AfterUpload;
				default:
					throw new ArgumentOutOfRangeException($"Conversion for the execution trigger type '{Enum.GetName(typeof(XmlExecutionTriggerType), xmlExecutionTriggerType)}' to an online action trigger is not defined.");
			}
		}

		/// <summary>
		/// Conversions are built in two passes. The first pass creates every conversion and its
		/// items and records items that point to another conversion. The second pass links those
		/// items once all conversions exist, so a reference may point to a conversion defined
		/// later. A duplicate conversion id makes Add throw.
		/// </summary>
		private Dictionary<string, DimensionConversionDescriptor> LoadDimensionConversionDescriptors()
		{
			var result = new Dictionary<string, DimensionConversionDescriptor>();

			// Items whose OtherConvItemRef still has to be resolved, paired with their XML source;
			// filled by CreateDimensionConversionItemDescriptor.
			var dimensionConversionItemsWithOtherDimensionConversion = new Dictionary<DimensionConversionItemDescriptor, XmlDimConvItemType>();

			foreach (var xmlDimensionConversionBaseDescriptor in this.GetAllDimensionConversions())
			{
				var dimensionConversionDescriptor = new DimensionConversionDescriptor();
				dimensionConversionDescriptor.Name = xmlDimensionConversionBaseDescriptor.Name;
				dimensionConversionDescriptor.IntervalConversion = xmlDimensionConversionBaseDescriptor.IntervalConversion;

				// A simple conversion always contributes exactly one item.
				if (xmlDimensionConversionBaseDescriptor is XmlSimpleDimensionConversionType)
				{
					var simpleDimensionConversion = (XmlSimpleDimensionConversionType)xmlDimensionConversionBaseDescriptor;
					var dimensionConversionItem = this.CreateDimensionConversionItemDescriptor(dimensionConversionItemsWithOtherDimensionConversion, simpleDimensionConversion.DimConvItem);
					dimensionConversionDescriptor.DimensionConversionItems.Add(dimensionConversionItem);
				}
				else if (xmlDimensionConversionBaseDescriptor is XmlDoDependendDimensionConversionType)
				{
					var dodDimensionConversion = (XmlDoDependendDimensionConversionType)xmlDimensionConversionBaseDescriptor;
					// The selecting enum data object decides at runtime which item applies. Each
					// item names the enumeration ordinal it belongs to.
					dimensionConversionDescriptor.ConversionSelectionDataObject = this.GetDataObjectDescriptorById<EnumDataObjectDescriptor>(dodDimensionConversion.EnumDoRef);
					var ordinalItemIds = new List<string>();
					foreach (var xmlDimensionConversionItem in dodDimensionConversion.OrdinalDoDepDimConvItem)
					{
						var dimensionConversionItem = this.CreateDimensionConversionItemDescriptor(dimensionConversionItemsWithOtherDimensionConversion, xmlDimensionConversionItem);
						dimensionConversionItem.EnumOrdinalRef = xmlDimensionConversionItem.EnumOrdinalRef;
						// Ordinals are collected without duplicates so that coverage can be
						// checked below.
						if (!ordinalItemIds.Contains(xmlDimensionConversionItem.EnumOrdinalRef))
						{
							ordinalItemIds.Add(xmlDimensionConversionItem.EnumOrdinalRef);
						}

						// An ordinal missing from the enumeration is only logged; the item is
						// still added.
						if (!EnumOrdinalRefExists(dimensionConversionDescriptor.ConversionSelectionDataObject, xmlDimensionConversionItem.EnumOrdinalRef))
						{
							this.mILog.LogError($"Enumeration item '{xmlDimensionConversionItem.EnumOrdinalRef}' defined in dimension conversion item with id '{xmlDimensionConversionItem.Id}' doesn't exist in enumeration of dataobject '{dodDimensionConversion.EnumDoRef}'.");
						}

						dimensionConversionDescriptor.DimensionConversionItems.Add(dimensionConversionItem);
					}

					// Coverage check. For example, an enumeration with 3 items and conversion
					// items for A, A and B gives 2 distinct ordinals. Because 2 differs from 3, an
					// error is logged, but the conversion is still kept.
					if (ordinalItemIds.Count != dimensionConversionDescriptor.ConversionSelectionDataObject.Enumeration.Items.Count)
					{
						this.mILog.LogError($"DimensionConversion '{xmlDimensionConversionBaseDescriptor.Id}' doesn't contain an conversion item for each enumeration item of enumeration of dataobject '{dodDimensionConversion.EnumDoRef}'.");
					}
				}

				result.Add(xmlDimensionConversionBaseDescriptor.Id, dimensionConversionDescriptor);
			}

			foreach (var dimensionConversionItem in dimensionConversionItemsWithOtherDimensionConversion.Keys)
			{
				var xmlDimensionConversionItem = dimensionConversionItemsWithOtherDimensionConversion[dimensionConversionItem];
				// The indexer throws KeyNotFoundException when OtherConvItemRef names an id that
				// no conversion has.
				dimensionConversionItem.OtherDimensionConversion = result[xmlDimensionConversionItem.OtherConvItemRef];
			}

			return result;
		}

		/// <summary>
		/// Linear search over the enumeration items by ItemId.
		/// </summary>
		private static bool EnumOrdinalRefExists(EnumDataObjectDescriptor conversionSelectionDataObject, string enumOrdinalRef)
		{
			return conversionSelectionDataObject.Enumeration.Items.Find(item => item.ItemId == enumOrdinalRef) != null;
		}

		/// <summary>
		/// Gathers both conversion kinds into one list, data-object-dependent ones first. A missing
		/// Relations section or a missing list simply contributes nothing.
		/// </summary>
		private IEnumerable<XmlDimensionConversionBaseType> GetAllDimensionConversions()
		{
			var conversions = new List<XmlDimensionConversionBaseType>();
			var relations = this.mXmlDeviceDescriptor.Definitions.Relations;
			if (relations != null)
			{
				if (relations.DoDependendDimensionConversions != null)
				{
					conversions.AddRange(relations.DoDependendDimensionConversions);
				}

				if (relations.SimpleDimensionConversions != null)
				{
					conversions.AddRange(relations.SimpleDimensionConversions);
				}
			}

			return conversions;
		}

		/// <summary>
		/// Each bound comes either from a referenced number data object or, when that reference is
		/// empty, from the literal second field. A null literal converts to 0.
		/// </summary>
		private DimensionConversionItemDescriptor CreateDimensionConversionItemDescriptor(Dictionary<DimensionConversionItemDescriptor, XmlDimConvItemType> dimensionConversionItemsWithOtherDimensionConversion, XmlDimConvItemType xmlDimensionConversionItem)
		{
			var result = new DimensionConversionItemDescriptor();
			result.Dimension = this.GetDimensionDescriptorByDimensionRef(xmlDimensionConversionItem.DimensionRef);
			result.Id = xmlDimensionConversionItem.Id;
			result.MinimumDataObject = this.GetDataObjectDescriptorById<NumberDataObjectDescriptor>(xmlDimensionConversionItem.MinParameterRef);
			result.MaximumDataObject = this.GetDataObjectDescriptorById<NumberDataObjectDescriptor>(xmlDimensionConversionItem.MaxParameterRef);

			if (string.IsNullOrEmpty(xmlDimensionConversionItem.MinParameterRef))
			{
				result.MinValue = Convert.ToDouble(xmlDimensionConversionItem.MinParameterRef2);
			}

			if (string.IsNullOrEmpty(xmlDimensionConversionItem.MaxParameterRef))
			{
				result.MaxValue = Convert.ToDouble(xmlDimensionConversionItem.MaxParameterRef2);
			}

			// Items that refer to another conversion are only recorded here; the caller links them
			// after all conversions are built.
			if (!string.IsNullOrEmpty(xmlDimensionConversionItem.OtherConvItemRef))
			{
				dimensionConversionItemsWithOtherDimensionConversion.Add(result, xmlDimensionConversionItem);
			}

			return result;
		}

		/// <summary>
		/// Builds one DimensionDescriptor per XML dimension and fills both unit lookup maps as a
		/// side effect. Unit ids must be unique across all dimensions and dimension ids must be
		/// unique, or Add throws.
		/// </summary>
		private Dictionary<string, DimensionDescriptor> LoadDimensionDescriptors(out Dictionary<UnitDescriptor, string> unitDescriptor2OrdinalItemRef, out Dictionary<string, UnitDescriptor> unitDescriptor2UnitId)
		{
			unitDescriptor2OrdinalItemRef = new Dictionary<UnitDescriptor, string>();
			unitDescriptor2UnitId = new Dictionary<string, UnitDescriptor>();
			var dimensionDescriptors = new Dictionary<string, DimensionDescriptor>();

			foreach (var xmlDimension in this.mXmlDeviceDescriptor.Definitions.Dimensions)
			{
				var dimensionDescriptor = new DimensionDescriptor { Name = xmlDimension.Name };
				foreach (var xmlUnitItem in xmlDimension.Unit)
				{
					var unitDescriptor = new UnitDescriptor
					{
						Id = xmlUnitItem.ID,
						Factor = xmlUnitItem.Factor,
						Decimals = xmlUnitItem.Decimals,
						Label = this.GetLabelByTextIdRef(xmlUnitItem.TextIdRef, xmlUnitItem.Name),
						Name = xmlUnitItem.Name,
						Offset = xmlUnitItem.Offset,
						OrdinalItemRef = xmlUnitItem.OrdinalItemRef
					};

					dimensionDescriptor.Units.Add(unitDescriptor);
					unitDescriptor2OrdinalItemRef.Add(unitDescriptor, xmlUnitItem.OrdinalItemRef);
					unitDescriptor2UnitId.Add(xmlUnitItem.ID, unitDescriptor);
				}

				dimensionDescriptors.Add(xmlDimension.Id, dimensionDescriptor);
			}

			return dimensionDescriptors;
		}

		/// <summary>
		/// Dispatches on the concrete XML class to the matching descriptor type and its
		/// default-value type. Unsupported classes are logged and left out, so any later reference
		/// to their id fails with "Unable to find". A duplicate data object id makes Add throw.
		/// </summary>
		private Dictionary<string, DataObjectDescriptorBase> LoadDataObjectDescriptors()
		{
			var dataObjectDescriptors = new Dictionary<string, DataObjectDescriptorBase>();

			foreach (XmlDataObject xmlDataObjectDescriptor in this.mXmlDeviceDescriptor.Definitions.DataObjects)
			{
				DataObjectDescriptorBase descriptor = null;
				switch (xmlDataObjectDescriptor)
				{
					// The second type argument has to match the default-value type of the XML
					// class. Otherwise the default-value and range branches in
					// CreateDataObjectDescriptor are silently skipped.
					case XmlFloat32DataObject _:
						descriptor = this.CreateDataObjectDescriptor<FloatDataObjectDescriptor, double>(xmlDataObjectDescriptor);
						break;
					case XmlUInt8DataObject _:
						descriptor = this.CreateDataObjectDescriptor<UIntDataObjectDescriptor, byte>(xmlDataObjectDescriptor);
						break;
					case XmlUInt16DataObject _:
						descriptor = this.CreateDataObjectDescriptor<UIntDataObjectDescriptor, ushort>(xmlDataObjectDescriptor);
						break;
					case XmlUInt32DataObject _:
						descriptor = this.CreateDataObjectDescriptor<UIntDataObjectDescriptor, uint>(xmlDataObjectDescriptor);
						break;
					case XmlInt8DataObject _:
						descriptor = this.CreateDataObjectDescriptor<IntDataObjectDescriptor, sbyte>(xmlDataObjectDescriptor);
						break;
					case XmlInt16DataObject _:
						descriptor = this.CreateDataObjectDescriptor<IntDataObjectDescriptor, short>(xmlDataObjectDescriptor);
						break;
					case XmlInt32DataObject _:
						descriptor = this.CreateDataObjectDescriptor<IntDataObjectDescriptor, int>(xmlDataObjectDescriptor);
						break;
					case XmlEnumDataObject _:
						descriptor = this.ProcessXmlEnumDataObject((XmlEnumDataObject)xmlDataObjectDescriptor);
						break;
					case XmlStringDataObject _:
						descriptor = this.CreateDataObjectDescriptor<StringDataObjectDescriptor, string>(xmlDataObjectDescriptor);
						break;
					case XmlBoolDataObject _:
						descriptor = this.CreateDataObjectDescriptor<BoolDataObjectDescriptor, bool>(xmlDataObjectDescriptor);
						break;
					case XmlFunctionDataObject _:
						descriptor = this.CreateDataObjectDescriptor<FunctionDataObjectDescriptor, string>(xmlDataObjectDescriptor);
						((DataObjectDescriptor)descriptor).DefaultValue = 0;
						break;
					case XmlAlertDataObject _:
						descriptor = ProcessXmlAlertDataObject((XmlAlertDataObject)xmlDataObjectDescriptor);
						break;
					case XmlListDataObject _:
						descriptor = ProcessXmlListDataObject((XmlListDataObject)xmlDataObjectDescriptor);
						break;
					case XmlUInt32ArrayDataObject _:
						descriptor = ProcessXmlUInt32ArrayDataObject((XmlUInt32ArrayDataObject)xmlDataObjectDescriptor);
						break;
					default:
						this.mILog.LogInfo("Support of '" + xmlDataObjectDescriptor.GetType().Name + "' not yet implemented.");
						break;
				}

				if (descriptor != null)
				{
					dataObjectDescriptors.Add(xmlDataObjectDescriptor.Id, descriptor);
				}
			}

			return dataObjectDescriptors;
		}

		/// <summary>
		/// The list size, default elements and data type are copied here directly, in addition to
		/// what the generic helper sets.
		/// </summary>
		private ListDataObjectDescriptor ProcessXmlListDataObject(XmlListDataObject xmlListDataObject)
		{
			var result = this.CreateDataObjectDescriptor<ListDataObjectDescriptor, int>(xmlListDataObject);
			result.MaxListSize = xmlListDataObject.MaxListSize;
			result.DefaultElements.AddRange(xmlListDataObject.DefaultElements);
			// Lists map to ParameterDataType.ListOfParameters.
			result.DataObjectType = GetParameterDataTypeFromXmlType(xmlListDataObject);

			return result;
		}

		/// <summary>
		/// Array objects get their bounds, dimension, size limit and default elements here. The
		/// data type is the element type, UInt32.
		/// </summary>
		private UIntArrayDataObjectDescriptor ProcessXmlUInt32ArrayDataObject(XmlUInt32ArrayDataObject xmlUInt32ArrayDataObject)
		{
			var result = this.CreateDataObjectDescriptor<UIntArrayDataObjectDescriptor, uint>(xmlUInt32ArrayDataObject);
			result.DataObjectType = GetParameterDataTypeFromXmlType(xmlUInt32ArrayDataObject);
			result.MinValue = xmlUInt32ArrayDataObject.MinValue;
			result.MaxValue = xmlUInt32ArrayDataObject.MaxValue;
			result.Dimension = this.GetDimensionDescriptorByDimensionRef(xmlUInt32ArrayDataObject.DimensionRef);
			result.MaxArraySize = xmlUInt32ArrayDataObject.MaxArraySize;
			result.DefaultArrayElements.AddRange(xmlUInt32ArrayDataObject.DefaultArrayElements);

			return result;
		}

		/// <summary>
		/// Every top-level node is converted and registered in the flat map. Only group nodes are
		/// returned as roots, so a top-level parameter is reachable through FlatMenuItems but not
		/// through the root list.
		/// </summary>
		private List<MenuGroupDescriptor> LoadMenuDescriptors(out Dictionary<string, MenuDescriptor> flatMenu)
		{
			var result = new List<MenuGroupDescriptor>();
			flatMenu = new Dictionary<string, MenuDescriptor>();
			var xmlMenu = this.mXmlDeviceDescriptor.GetXmlMenu();
			foreach (var item in xmlMenu.Items)
			{
				var menuDescriptor = this.CreateMenuDescriptorFromXmlSectionNode(item, flatMenu: flatMenu);
				if (menuDescriptor is MenuGroupDescriptor)
				{
					result.Add((MenuGroupDescriptor)menuDescriptor);
				}
			}

			return result;
		}

		/// <summary>
		/// Each alert references an alert data object. An empty reference gives a null DataObject,
		/// and a reference to another data object type throws InvalidCastException. The label falls
		/// back to the alert Name.
		/// </summary>
		private List<AlertDescriptor> LoadAlertDescriptors()
		{
			var result = new List<AlertDescriptor>();

			foreach (var xmlAlert in this.mXmlDeviceDescriptor.Definitions.Alerts)
			{
				result.Add(new AlertDescriptor
				{
					DataObject = this.GetDataObjectDescriptorById<AlertDataObjectDescriptor>(xmlAlert.AlertObjectRef),
					ErrorCode = xmlAlert.ErrorCode,
					Label = this.GetLabelByTextIdRef(xmlAlert.TextIdRef, xmlAlert.Name)
				});
			}

			return result;
		}

		/// <summary>
		/// Walks every device and module and collects their auto actions. Modules without an action
		/// list or with an empty list are skipped, and actions that cannot be resolved are dropped.
		/// </summary>
		private List<OnlineActionDescriptor> LoadOnlineActionDescriptors()
		{
			var result = new List<OnlineActionDescriptor>();

			foreach (var xmlDevice in this.mXmlDeviceDescriptor.Device)
			{
				foreach (var xmlModule in xmlDevice.Module)
				{
					if (xmlModule.ActionList?.AutoAction != null && xmlModule.ActionList.AutoAction.Any())
					{
						foreach (var xmlAutoAction in xmlModule.ActionList.AutoAction)
						{
							var onlineAction = this.CreateOnlineActionDescriptor(xmlAutoAction);
							if (onlineAction != null)
							{
								result.Add(onlineAction);
							}
						}
					}
				}
			}

			return result;
		}

		private OnlineActionDescriptor CreateOnlineActionDescriptor(XmlAutoAction xmlAutoAction)
		{
			OnlineActionDescriptor result = null;

			// This is a linear search by Id over the flat menu. A match that is not a function
			// parameter counts as not found.
			var functionParameterDescriptor = this.mFlatMenuItems.Values.FirstOrDefault(x => x.Id == xmlAutoAction.ExecuteFunction) as FunctionParameterDescriptor;
			if (functionParameterDescriptor != null)
			{
				result = new OnlineActionDescriptor
				{
					ActionTrigger = ConvertToOnlineActionTrigger(xmlAutoAction.ExecutionTriggerType),
					ExecutionDependenciesDescriptor = this.CreateDependenciesDescriptor(xmlAutoAction.ExecutionDependencies),
					FunctionParameterDescriptor = functionParameterDescriptor
				};
			}
			else
			{
				// The action is dropped after logging, and the caller filters out the null result.
				var errorMessage = $"Couldn't create an online action descriptor for the function '{xmlAutoAction.ExecuteFunction}'.";
				this.mKernel.Logging.LogError(errorMessage);
			}

			return result;
		}

		/// <summary>
		/// Enum data objects store the ordinal of their default item instead of its id. Example:
		/// items ("a", ordinal 0) and ("b", ordinal 1) with default "b" give DefaultValue 1; a
		/// default that matches no item throws.
		/// </summary>
		private DataObjectDescriptorBase ProcessXmlEnumDataObject(XmlEnumDataObject xmlEnumDataObject)
		{
			// The converter lambda runs only if the generic default-value branch applies, which
			// requires the XML class to carry a string default.
			var enumDataObject = this.CreateDataObjectDescriptor<EnumDataObjectDescriptor, string>(xmlEnumDataObject, () => this.GetOrdinalIdByDefaultValue(xmlEnumDataObject.EnumerationRefId, xmlEnumDataObject.DefaultValue));
			var xmlEnumerationItem = this.mXmlDeviceDescriptor.GetXmlEnumerationItemById(xmlEnumDataObject.EnumerationRefId);
			enumDataObject.Enumeration.Name = xmlEnumerationItem.Name;

			foreach (var ordinalItem in xmlEnumerationItem.Item)
			{
				var enumItem = new EnumerationItemDescriptor { ItemId = ordinalItem.Id, Ordinal = ordinalItem.Ordinal };
				enumDataObject.Enumeration.Items.Add(enumItem);
			}

			// An enum data object referenced by a dimension's EnumDoRef becomes that dimension's
			// unit selector. This must run after LoadDimensionDescriptors, which the constructor
			// order ensures.
			if (this.IsUnitDataObject(xmlEnumDataObject))
			{
				var linkedXmlDimensions = this.GetLinkedXmlDimensions(xmlEnumDataObject);
				foreach (var linkedXmlDimension in linkedXmlDimensions)
				{
					if (this.mDimensionDescriptors.ContainsKey(linkedXmlDimension.Id))
					{
						this.mDimensionDescriptors[linkedXmlDimension.Id].UnitDataObject = enumDataObject;
					}
				}
			}

			return enumDataObject;
		}

		/// <summary>
		/// True when any XML dimension names this enum data object as its EnumDoRef.
		/// </summary>
		private bool IsUnitDataObject(XmlEnumDataObject xmlEnumDataObject)
		{
			return this.mXmlDeviceDescriptor.Definitions.Dimensions.Any(dim => dim.EnumDoRef == xmlEnumDataObject.Id);
		}

		private IEnumerable<XmlDimension> GetLinkedXmlDimensions(XmlEnumDataObject xmlEnumDataObject)
		{
			return this.mXmlDeviceDescriptor.Definitions.Dimensions.Where(dim => dim.EnumDoRef == xmlEnumDataObject.Id);
		}

		/// <summary>
		/// Adds the alert-specific priority, auto-acknowledge flag and mapped failure type to the
		/// common data object fields.
		/// </summary>
		private DataObjectDescriptorBase ProcessXmlAlertDataObject(XmlAlertDataObject xmlAlertDataObject)
		{
			var result = this.CreateDataObjectDescriptor<AlertDataObjectDescriptor, string>(xmlAlertDataObject);
			result.Priority = xmlAlertDataObject.Priority;
			result.AutoAcknowledge = xmlAlertDataObject.AutoAcknowledge;
			result.Type = GetAlertTypeFromXmlAlertType(xmlAlertDataObject.Type);

			return result;
		}

		/// <summary>
		/// Converts one menu node recursively and attaches it to its parent group. A group passes
		/// its own effective read and write levels to its children, so restrictions flow downward.
		/// A node is registered in the flat map only after its subtree, so children are registered
		/// before their group. On a duplicate id the first registration stays in the map and the
		/// later one is logged, yet it is still attached to its parent.
		/// </summary>
		private MenuDescriptor CreateMenuDescriptorFromXmlSectionNode(object xmlSectionNode,
			Dictionary<string, MenuDescriptor> flatMenu,
			AccessRights readLevelParent = AccessRights.Unknown,
			AccessRights writeLevelParent = AccessRights.Unknown,
			MenuGroupDescriptor parentMenuGroupDescriptor = null)
		{
			MenuDescriptor result = null;
			if (xmlSectionNode is XmlSectionNode)
			{
				var xmlSectionNodeDescriptor = (XmlSectionNode)xmlSectionNode;
				result = this.CreateMenuDescriptor<MenuGroupDescriptor>(xmlSectionNodeDescriptor, readLevelParent, writeLevelParent);
				if (xmlSectionNodeDescriptor.Items != null)
				{
					foreach (var item in xmlSectionNodeDescriptor.Items)
					{
						// The return value is ignored because the recursive call adds each child
						// to this group itself.
						this.CreateMenuDescriptorFromXmlSectionNode(item,
							readLevelParent: result.ReadLevel,
							writeLevelParent: result.WriteLevel,
							flatMenu: flatMenu,
							parentMenuGroupDescriptor: (MenuGroupDescriptor)result);
					}
				}
			}
			else if (xmlSectionNode is XmlNumeralParameterNode)
			{
				// The array node is checked first because it is tested as a special kind of
				// numeral node.
				result = xmlSectionNode is XmlNumeralArrayParameterNode ?
					this.ProcessXmlNumeralArrayParameterNode((XmlNumeralArrayParameterNode)xmlSectionNode, readLevelParent: readLevelParent, writeLevelParent: writeLevelParent) :
					this.ProcessXmlNumeralParameterNode((XmlNumeralParameterNode)xmlSectionNode, readLevelParent: readLevelParent, writeLevelParent: writeLevelParent);
			}
			else if (xmlSectionNode is XmlSelectionParameterNode)
			{
				result = this.ProcessXmlSelectionParameterNode((XmlSelectionParameterNode)xmlSectionNode, readLevelParent: readLevelParent, writeLevelParent: writeLevelParent);
			}
			else if (xmlSectionNode is XmlStringParameterNode)
			{
				result = this.CreateMenuDescriptor<StringParameterDescriptor>((XmlStringParameterNode)xmlSectionNode, readLevelParent, writeLevelParent);
			}
			else if (xmlSectionNode is XmlBoolParameterNode)
			{
				result = this.ProcessXmlBoolParameterNode((XmlBoolParameterNode)xmlSectionNode, readLevelParent: readLevelParent, writeLevelParent: writeLevelParent);
			}
			else if (xmlSectionNode is XmlFunctionParameterNode)
			{
				// Function nodes need the flat map so that the parameters nested in their stages
				// can be registered as well.
				result = this.ProcessXmlFunctionParameterNode((XmlFunctionParameterNode)xmlSectionNode, flatMenu, readLevelParent, writeLevelParent);
			}
			else if (xmlSectionNode is XmlViewNode)
			{
				result = this.ProcessXmlViewNode((XmlViewNode)xmlSectionNode, readLevelParent: readLevelParent, writeLevelParent: writeLevelParent);
			}
			else if (xmlSectionNode is XmlMultipleListViewNode)
			{
				result = this.ProcessXmlMultipleListViewNode((XmlMultipleListViewNode)xmlSectionNode, readLevelParent: readLevelParent, writeLevelParent: writeLevelParent);
			}
			else if (xmlSectionNode == null)
			{
				// A null node is logged and yields null, so nothing is attached or registered.
				this.mILog.LogInfo("Null XmlSectionNode not supported.");
			}
			else
			{
				this.mILog.LogInfo("Support of '" + xmlSectionNode.GetType().Name + "' XmlSectionNode not implemented.");
			}

			// The child is added before the duplicate check below, so the parent keeps the node
			// even when its id is already taken.
			if (parentMenuGroupDescriptor != null && result != null)
			{
				parentMenuGroupDescriptor.Items.Add(result);
			}

			if (result != null)
			{
				if (flatMenu.ContainsKey(result.Id))
				{
					var errorMessage = "Menu item with id '" + result.Id + "' already exists.";
					this.mILog.LogError(errorMessage);
				}
				else
				{
					flatMenu.Add(result.Id, result);
				}
			}

			return result;
		}

		/// <summary>
		/// Copies the linked DTM function and the mapped view type onto the common menu fields.
		/// </summary>
		private ViewNodeDescriptor ProcessXmlViewNode(XmlViewNode xmlViewNode, AccessRights readLevelParent, AccessRights writeLevelParent)
		{
			var result = this.CreateMenuDescriptor<ViewNodeDescriptor>(xmlViewNode, readLevelParent, writeLevelParent);
			result.LinkedDTMFunction = xmlViewNode.LinkedDTMFunction;
			result.ViewType = ConvertToViewType(xmlViewNode.XmlViewNodeType);

			return result;
		}

		/// <summary>
		/// Assignments with an empty NodeIdRef are skipped; the rest keep their default visibility.
		/// </summary>
		private MultipleListViewNodeDescriptor ProcessXmlMultipleListViewNode(XmlMultipleListViewNode xmlMultipleListViewNode, AccessRights readLevelParent, AccessRights writeLevelParent)
		{
			var result = this.CreateMenuDescriptor<MultipleListViewNodeDescriptor>(xmlMultipleListViewNode, readLevelParent, writeLevelParent);
			result.LinkedDTMFunction = xmlMultipleListViewNode.LinkedDTMFunction;
			result.MaxNumberOfAllowedViews = xmlMultipleListViewNode.MaxNumberOfAllowedViews;

			foreach (var xmlMultipleViewNodeAssignmentType in xmlMultipleListViewNode.Assignments)
			{
				if (!string.IsNullOrEmpty(xmlMultipleViewNodeAssignmentType.NodeIdRef))
				{
					result.Assignments.Add(new MultipleViewNodeAssignment { DefaultVisible = xmlMultipleViewNodeAssignmentType.DefaultVisible, NodeIdRef = xmlMultipleViewNodeAssignmentType.NodeIdRef });
				}
			}

			return result;
		}

		/// <summary>
		/// The defaults of Unknown let function parameters call this without inheriting any parent
		/// access levels.
		/// </summary>
		private UIntArrayParameterDescriptor ProcessXmlNumeralArrayParameterNode(XmlNumeralArrayParameterNode xmlNumeralArrayParameterNode, AccessRights readLevelParent = AccessRights.Unknown, AccessRights writeLevelParent = AccessRights.Unknown)
		{
			var result = this.CreateMenuDescriptor<UIntArrayParameterDescriptor>(xmlNumeralArrayParameterNode, readLevelParent, writeLevelParent);
			result.DisplayType = ConvertToDisplayType(xmlNumeralArrayParameterNode.DisplayType);

			return result;
		}

		/// <summary>
		/// Maps the four XML display types one to one; any other value throws
		/// NotSupportedException.
		/// </summary>
		private static DisplayType ConvertToDisplayType(XmlNumeralArrayParameterDisplayType xmlNumeralArrayParameterDisplayType)
		{
			switch (xmlNumeralArrayParameterDisplayType)
			{
				case XmlNumeralArrayParameterDisplayType.Default:
					return DisplayType.Default;
				case XmlNumeralArrayParameterDisplayType.Horizontal:
					return DisplayType.Horizontal;
				case XmlNumeralArrayParameterDisplayType.Subtree:
					return DisplayType.Subtree;
				case XmlNumeralArrayParameterDisplayType.Vertical:
					return DisplayType.Vertical;
				default:
					throw new NotSupportedException("Conversion of '" + Enum.GetName(typeof(XmlNumeralArrayParameterDisplayType), xmlNumeralArrayParameterDisplayType) + "' is not defined.");
			}
		}

		/// <summary>
		/// Every XML view type, including Unknown, has a counterpart; any other value throws.
		/// </summary>
		private static ViewType ConvertToViewType(XmlViewNodeType xmlViewNodeType)
		{
			switch (xmlViewNodeType)
			{
				case XmlViewNodeType.DateView:
					return ViewType.DateView;
				case XmlViewNodeType.DigitalIOView:
					return ViewType.DigitalIOView;
				case XmlViewNodeType.MeasurementView:
					return ViewType.MeasurementView;
				case XmlViewNodeType.ProcessView:
					return ViewType.ProcessView;
				case XmlViewNodeType.ProgressBarView:
					return ViewType.ProgressBarView;
				case XmlViewNodeType.PumpStateView:
					return ViewType.PumpStateView;
				case XmlViewNodeType.TimeAndDateView:
					return ViewType.TimeAndDateView;
				case XmlViewNodeType.TimeView:
					return ViewType.TimeView;
				case XmlViewNodeType.Unknown:
					return ViewType.Unknown;
				default:
					throw new ArgumentOutOfRangeException("Conversion for the view node type '" + Enum.GetName(typeof(XmlViewNodeType), xmlViewNodeType) + "' to a view type is not defined.");
			}
		}

		/// <summary>
		/// Builds the parameters of one function stage direction. The levels are not inherited from
		/// a parent, because no parent levels are passed. Null items and unsupported node types are
		/// skipped without logging. Each parameter is flagged as a function parameter. It enters
		/// the flat map only if its id is not there yet, and unlike in the menu tree a duplicate is
		/// skipped without a log entry.
		/// </summary>
		private IEnumerable<ParameterDescriptor> CreateFunctionParameterDescriptorList(IEnumerable<object> parameterList, Dictionary<string, MenuDescriptor> flatMenu)
		{
			var functionParameterList = new List<ParameterDescriptor>();
			foreach (var item in parameterList)
			{
				if (item != null)
				{
					ParameterDescriptor parameter = null;
					if (item is XmlNumeralParameterNode)
					{
						parameter = item is XmlNumeralArrayParameterNode ? this.ProcessXmlNumeralArrayParameterNode((XmlNumeralArrayParameterNode)item) : this.ProcessXmlNumeralParameterNode((XmlNumeralParameterNode)item);
					}
					else if (item is XmlSelectionParameterNode)
					{
						parameter = this.ProcessXmlSelectionParameterNode((XmlSelectionParameterNode)item);
					}
					else if (item is XmlStringParameterNode)
					{
						parameter = this.CreateMenuDescriptor<StringParameterDescriptor>((XmlStringParameterNode)item);
					}
					else if (item is XmlBoolParameterNode)
					{
						parameter = this.ProcessXmlBoolParameterNode((XmlBoolParameterNode)item);
					}
					else if (item is XmlInfoNode)
					{
						// Info nodes have no data object in the XML. They get an empty write
						// dependency set, a required info text label and a synthetic read-only
						// data object that carries the node's InternalId.
						var xmlInfoNode = (XmlInfoNode)item;
						parameter = this.CreateMenuDescriptor<InfoNodeParameterDescriptor>(xmlInfoNode);
						parameter.WriteDependenciesDescriptor = new DependenciesDescriptor();
						((InfoNodeParameterDescriptor)parameter).InfoText = this.GetLabelByTextIdRef(xmlInfoNode.InfoTextIdRef);
						parameter.DataObject = new InfoNodeDataObjectDescriptor { InternalId = xmlInfoNode.InternalId, Writable = false };
					}

					if (parameter != null)
					{
						parameter.IsFunctionParameter = true;
						functionParameterList.Add(parameter);
						if (!flatMenu.ContainsKey(parameter.Id))
						{
							flatMenu.Add(parameter.Id, parameter);
						}
					}
				}
			}

			return functionParameterList;
		}

		/// <summary>
		/// A function node collects its stages in XML order; null stage entries are skipped.
		/// </summary>
		private ParameterDescriptor ProcessXmlFunctionParameterNode(XmlFunctionParameterNode xmlFunctionParameterNode, Dictionary<string, MenuDescriptor> flatMenu, AccessRights readLevelParent = AccessRights.Unknown, AccessRights writeLevelParent = AccessRights.Unknown)
		{
			var parameterDescriptor = this.CreateMenuDescriptor<FunctionParameterDescriptor>(xmlFunctionParameterNode, readLevelParent, writeLevelParent);
			parameterDescriptor.LinkedDTMFunction = xmlFunctionParameterNode.LinkedDTMFunction;
			foreach (var xmlFunctionStage in xmlFunctionParameterNode.Stages)
			{
				if (xmlFunctionStage != null)
				{
					var function = CreateFunctionStageDescriptor(xmlFunctionStage, flatMenu);
					parameterDescriptor.FunctionStages.Add(function);
				}
			}

			return parameterDescriptor;
		}

		/// <summary>
		/// Converts one stage and, recursively, its sub-stages. Each sub-stage points back to its
		/// parent stage. The stage's own dependency list controls its read visibility.
		/// </summary>
		private FunctionStageDescriptor CreateFunctionStageDescriptor(XmlFunctionStageNode xmlFunctionStageNode, Dictionary<string, MenuDescriptor> flatMenu)
		{
			var result = new FunctionStageDescriptor
			{
				ReadDependenciesDescriptor = this.CreateDependenciesDescriptor(xmlFunctionStageNode.DependencyRefList),
				StageNumber = xmlFunctionStageNode.Number,
				Name = xmlFunctionStageNode.Name,
				ReloadAfterChange = xmlFunctionStageNode.ReloadAfterChange,
				ResetAfterChange = xmlFunctionStageNode.ResetAfterChange
			};

			if (xmlFunctionStageNode.FunctionParameter != null)
			{
				foreach (var xmlFunctionParameterNodeType in xmlFunctionStageNode.FunctionParameter)
				{
					// A parameter block may be IN or OUT. The two directions are tested
					// separately, so a block with any other direction contributes nothing.
					if (xmlFunctionParameterNodeType.Direction == XmlFunctionStageFunctionParameterTypeDirection.IN)
					{
						var inParameter = this.CreateFunctionParameterDescriptorList(xmlFunctionParameterNodeType.Items, flatMenu);
						result.InParameter.AddRange(inParameter);
					}

					if (xmlFunctionParameterNodeType.Direction == XmlFunctionStageFunctionParameterTypeDirection.OUT)
					{
						var outParameter = this.CreateFunctionParameterDescriptorList(xmlFunctionParameterNodeType.Items, flatMenu);
						result.OutParameter.AddRange(outParameter);
					}
				}
			}

			if (xmlFunctionStageNode.SubStages != null)
			{
				foreach (var subStage in xmlFunctionStageNode.SubStages)
				{
					var function = CreateFunctionStageDescriptor(subStage, flatMenu);
					function.ParentFunctionStage = result;
					result.SubFunctionStages.Add(function);
				}
			}

			return result;
		}

		/// <summary>
		/// A bit mask node is a special kind of numeral node, so it is tested first; every other
		/// numeral node becomes a number parameter.
		/// </summary>
		private ParameterDescriptor ProcessXmlNumeralParameterNode(XmlNumeralParameterNode xmlNumeralParameterNode, AccessRights readLevelParent = AccessRights.Unknown, AccessRights writeLevelParent = AccessRights.Unknown)
		{
			if (xmlNumeralParameterNode is XmlBitMaskNode)
			{
				return this.CreateBitMaskParameterDescriptor((XmlBitMaskNode)xmlNumeralParameterNode, readLevelParent, writeLevelParent);
			}

			return this.CreateNumberParameterDescriptor(xmlNumeralParameterNode, readLevelParent, writeLevelParent);
		}

		/// <summary>
		/// Each bit definition sets the label and the inverted flag at its zero-based index. A
		/// later definition for the same index replaces an earlier one. Each bit needs a non-empty
		/// TextIdRef.
		/// </summary>
		private BitMaskParameterDescriptor CreateBitMaskParameterDescriptor(XmlBitMaskNode xmlBitMaskNode, AccessRights readLevelParent, AccessRights writeLevelParent)
		{
			var descriptor = this.CreateMenuDescriptor<BitMaskParameterDescriptor>(xmlBitMaskNode, readLevelParent, writeLevelParent);
			foreach (var bitNameDefinition in xmlBitMaskNode.BitAndNameCollection)
			{
				var index = bitNameDefinition.IndexZeroBased;
				var label = this.GetLabelByTextIdRef(bitNameDefinition.TextIdRef);

				descriptor.BitLabelByIndex[index] = label;
				descriptor.IsInvertedByIndex[index] = bitNameDefinition.Inverted;
			}

			return descriptor;
		}

		/// <summary>
		/// The parameter class depends on the type of the referenced data object, not on the XML
		/// node. A float object gives FloatParameterDescriptor, and unsigned or signed integer
		/// objects give the matching integer descriptor with display settings. An empty reference
		/// or any other data object type ends in the ArgumentException below.
		/// </summary>
		private NumberParameterDescriptor CreateNumberParameterDescriptor(XmlNumeralParameterNode xmlNumeralParameterNode, AccessRights readLevelParent, AccessRights writeLevelParent)
		{
			var descriptor = this.GetDataObjectDescriptorById<DataObjectDescriptor>(xmlNumeralParameterNode.ParameterIdRef);
			switch (descriptor)
			{
				case FloatDataObjectDescriptor _:
					return this.CreateMenuDescriptor<FloatParameterDescriptor>(xmlNumeralParameterNode, readLevelParent, writeLevelParent);
				case UIntDataObjectDescriptor _:
				case IntDataObjectDescriptor _:
					BaseIntParameterDescriptor instance;

					if (descriptor is UIntDataObjectDescriptor)
					{
						instance = this.CreateMenuDescriptor<UIntParameterDescriptor>(xmlNumeralParameterNode, readLevelParent, writeLevelParent);
					}
					else
					{
						instance = this.CreateMenuDescriptor<IntParameterDescriptor>(xmlNumeralParameterNode, readLevelParent, writeLevelParent);
					}

					instance.DisplayFormat = GetDisplayFormat(xmlNumeralParameterNode.DisplayAs);
					instance.DisplayDigitsAtAll = xmlNumeralParameterNode.DisplayDigitsAtAll;
					return instance;
				case null:
					break;
			}

			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Suitable NumberParameterDescriptor by ParameterIdRef '{0}' not found", xmlNumeralParameterNode.ParameterIdRef));
		}

		/// <summary>
		/// Each enumeration element contributes a label, a visibility dependency set and,
		/// optionally, a string data object, all keyed by its OrdinalRef. Element labels require a
		/// non-empty TextIdRef.
		/// </summary>
		private ParameterDescriptor ProcessXmlSelectionParameterNode(XmlSelectionParameterNode xmlSelectionParameterNode, AccessRights readLevelParent = AccessRights.Unknown, AccessRights writeLevelParent = AccessRights.Unknown)
		{
			var result = this.CreateMenuDescriptor<EnumParameterDescriptor>(xmlSelectionParameterNode, readLevelParent, writeLevelParent);
			foreach (var xmlEnumerationElementNode in xmlSelectionParameterNode.XmlEnumerationElementNodes)
			{
				result.EnumerationItemLabels.Add(xmlEnumerationElementNode.OrdinalRef, this.GetLabelByTextIdRef(xmlEnumerationElementNode.TextIdRef));
				result.EnumerationItemReadDependencies.Add(xmlEnumerationElementNode.OrdinalRef, this.CreateDependenciesDescriptor(xmlEnumerationElementNode.VisibilityDependencies));

				if (!string.IsNullOrEmpty(xmlEnumerationElementNode.StringDOIdRef))
				{
					result.StringDataObjectByOrdinalRef.Add(xmlEnumerationElementNode.OrdinalRef, this.GetStringDataObjectByStringDOIdRef(xmlEnumerationElementNode.StringDOIdRef));
				}
			}

			return result;
		}

		private ParameterDescriptor ProcessXmlBoolParameterNode(XmlBoolParameterNode xmlBoolParameterNode, AccessRights readLevelParent = AccessRights.Unknown, AccessRights writeLevelParent = AccessRights.Unknown)
		{
			var result = this.CreateMenuDescriptor<BoolParameterDescriptor>(xmlBoolParameterNode, readLevelParent, writeLevelParent);
			result.TextTrue = this.GetLabelByTextIdRef(xmlBoolParameterNode.TextIdRefTrue);
			result.TextFalse = this.GetLabelByTextIdRef(xmlBoolParameterNode.TextIdRefFalse);

			return result;
		}

		/// <summary>
		/// An unknown id throws KeyNotFoundException. An id that names a non-string data object
		/// yields null.
		/// </summary>
		private StringDataObjectDescriptor GetStringDataObjectByStringDOIdRef(string stringDOIdRef)
		{
			return this.mDataObjectDescriptors[stringDOIdRef] as StringDataObjectDescriptor;
		}

		/// <summary>
		/// An empty id returns null, so callers treat an absent reference as "none". An unknown id
		/// throws ArgumentException, and a stored object of another type throws
		/// InvalidCastException.
		/// </summary>
		private TDataObjectDescriptorBase GetDataObjectDescriptorById<TDataObjectDescriptorBase>(string dataObjectId) where TDataObjectDescriptorBase : DataObjectDescriptorBase
		{
			if (string.IsNullOrEmpty(dataObjectId))
			{
				return null;
			}

			if (!this.RawDataObjectDescriptors.ContainsKey(dataObjectId))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to find DataObjectDescriptor by Id '{0}'", dataObjectId));
			}

			return (TDataObjectDescriptorBase)this.RawDataObjectDescriptors[dataObjectId];
		}

		/// <summary>
		/// Without a reference the shared neutral dimension is returned. Its single unit has factor
		/// 1, offset 0 and 0 decimals, so values pass through unchanged. A non-empty reference must
		/// name a loaded dimension or the call throws.
		/// </summary>
		private DimensionDescriptor GetDimensionDescriptorByDimensionRef(string dimensionRef)
		{
			if (string.IsNullOrEmpty(dimensionRef))
			{
				if (this.mEmptyDimensionDescriptor == null)
				{
					this.mEmptyDimensionDescriptor = new DimensionDescriptor();
					this.mEmptyDimensionDescriptor.Units.Add(new UnitDescriptor { Decimals = 0, Factor = 1, Offset = 0, Name = string.Empty, Label = this.GetLabelByTextIdRef(string.Empty, string.Empty) });
				}

				return this.mEmptyDimensionDescriptor;
			}

			if (!this.DimensionDescriptors.ContainsKey(dimensionRef))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to find DimensionDescriptor by DimensionRef '{0}'", dimensionRef));
			}

			return this.DimensionDescriptors[dimensionRef];
		}

		/// <summary>
		/// Conversions are looked up only after LoadDimensionConversionDescriptors has filled the
		/// map. An unknown reference throws instead of returning null.
		/// </summary>
		private DimensionConversionDescriptor GetDimensionConversionById(string conversionRef)
		{
			if (!this.mDimensionConversionDescriptors.ContainsKey(conversionRef))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to find DimensionConversionDescriptor by ConversionRef '{0}'", conversionRef));
			}

			return this.mDimensionConversionDescriptors[conversionRef];
		}

		/// <summary>
		/// This overload is for places where a text id is mandatory; an empty id throws
		/// ArgumentException.
		/// </summary>
		private Label GetLabelByTextIdRef(string textIdRef)
		{
			if (string.IsNullOrEmpty(textIdRef))
				throw new ArgumentException(nameof(textIdRef));

			return this.GetLabelByTextIdRef(textIdRef, string.Empty);
		}

		/// <summary>
		/// Without a text id the label shows the fallback text, and an empty or null fallback
		/// becomes an empty label. With a text id the label is built once from the XML text item:
		/// text and help for each language, keyed by the language short name. It is then served
		/// from the cache.
		/// </summary>
		private Label GetLabelByTextIdRef(string textIdRef, string defaultValue)
		{
			if (string.IsNullOrEmpty(textIdRef))
			{
				if (string.IsNullOrEmpty(defaultValue))
				{
					defaultValue = string.Empty;
				}

				if (!this.mLabels.ContainsKey(defaultValue))
				{
					this.mLabels[defaultValue] = new Label(this.mKernel.Localization, defaultValue, string.Empty);
				}

				return this.mLabels[defaultValue];
			}

			if (!this.mLabels.ContainsKey(textIdRef))
			{
				var xmlTextItem = this.mXmlDeviceDescriptor.GetXmlTextById(textIdRef);
				var label = new Label(this.mKernel.Localization, string.Empty, string.Empty);
				foreach (var languageText in xmlTextItem.LanguageText)
				{
					var shortName = this.mXmlDeviceDescriptor.GetLanguageShortNameById(languageText.LanguageIdRef);
					label.Text.Add(shortName, languageText.Text);
					label.Help.Add(shortName, languageText.HelpText);
				}

				this.mLabels[textIdRef] = label;
			}

			return this.mLabels[textIdRef];
		}

		/// <summary>
		/// Only Global and Local are accepted; any other value throws.
		/// </summary>
		private static Domain GetDomainFromXmlDomain(XmlParameterDomain xmlDomain)
		{
			switch (xmlDomain)
			{
				case XmlParameterDomain.Global:
					return Domain.Global;
				case XmlParameterDomain.Local:
					return Domain.Local;
				default:
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert XmlParameterDomain '{0}' to correct Domain.", xmlDomain));
			}
		}

		/// <summary>
		/// Maps each of the six XML permission levels to the access right of the same name; any
		/// other value throws NotSupportedException.
		/// </summary>
		private static AccessRights GetAccessRightsFromXmlPermissionLevel(XmlPermissionLevel xmlPermissionLevel)
		{
			switch (xmlPermissionLevel)
			{
				case XmlPermissionLevel.Customer:
					return AccessRights.Customer;
				case XmlPermissionLevel.Develop:
					return AccessRights.Develop;
				case XmlPermissionLevel.Everybody:
					return AccessRights.Everybody;
				case XmlPermissionLevel.Factory:
					return AccessRights.Factory;
				case XmlPermissionLevel.Nobody:
					return AccessRights.Nobody;
				case XmlPermissionLevel.Service:
					return AccessRights.Service;
				default:
					throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Specified XmlPermissionLevel '{0}' not supported.", xmlPermissionLevel));
			}
		}

		/// <summary>
		/// The XML Alarm type becomes FailureType.Error; Info and Warning map to their namesakes.
		/// </summary>
		private static FailureType GetAlertTypeFromXmlAlertType(XmlAlertDataObjectType xmlAlertType)
		{
			switch (xmlAlertType)
			{
				case XmlAlertDataObjectType.Alarm:
					return FailureType.Error;
				case XmlAlertDataObjectType.Info:
					return FailureType.Info;
				case XmlAlertDataObjectType.Warning:
					return FailureType.Warning;
				default:
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unable to convert XmlAlertDataObjectType '{0}' to correct AlertType.", xmlAlertType));
			}
		}

		/// <summary>
		/// The array class maps to UInt32, its element type. Classes without a case, such as
		/// function or alert objects, throw here. That is why the caller only asks for classes that
		/// carry a default value, plus lists and arrays.
		/// </summary>
		private static ParameterDataType GetParameterDataTypeFromXmlType(XmlDataObject xmlDataObject)
		{
			switch (xmlDataObject)
			{
				case XmlFloat32DataObject _:
					return ParameterDataType.Float;
				case XmlUInt8DataObject _:
					return ParameterDataType.UInt8;
				case XmlUInt16DataObject _:
					return ParameterDataType.UInt16;
				case XmlUInt32DataObject _:
				case XmlUInt32ArrayDataObject _:
					return ParameterDataType.UInt32;
				case XmlInt8DataObject _:
					return ParameterDataType.Int8;
				case XmlInt16DataObject _:
					return ParameterDataType.Int16;
				case XmlInt32DataObject _:
					return ParameterDataType.Int32;
				case XmlEnumDataObject _:
					return ParameterDataType.Enum;
				case XmlStringDataObject _:
					return ParameterDataType.String;
				case XmlBoolDataObject _:
					return ParameterDataType.Bool;
				case XmlListDataObject _:
					return ParameterDataType.ListOfParameters;
				default:
					throw new ArgumentException($"Unable to detect ParameterDataType for Xml type '{xmlDataObject.GetType().Name}'");
			}
		}

		/// <summary>
		/// Returns the ordinal of the first enumeration item whose Id equals the default value; no
		/// match throws.
		/// </summary>
		private int GetOrdinalIdByDefaultValue(string enumerationRefId, string defaultValue)
		{
			var xmlEnumerationElement = this.mXmlDeviceDescriptor.GetXmlEnumerationItemById(enumerationRefId);
			foreach (var ordinalItem in xmlEnumerationElement.Item)
			{
				if (ordinalItem.Id == defaultValue)
				{
					return ordinalItem.Ordinal;
				}
			}

			throw new ArgumentException($"Unable to convert default value '{defaultValue}' to OrdinalId in Enumeration '{enumerationRefId}'");
		}

		private XmlEnumerationOrdinalItem GetXmlEnumerationOrdinalItemByUnitDescriptor(string enumerationRefId, UnitDescriptor unitDescriptor)
		{
			if (!this.mUnitDescriptor2OrdinalItemRef.ContainsKey(unitDescriptor))
			{
				throw new ArgumentException($"Unable to obtain OrdinalItemRef for UnitDescriptor with name '{unitDescriptor.Name}'");
			}

			var ordinalItemRef = this.mUnitDescriptor2OrdinalItemRef[unitDescriptor];
			var xmlEnumerationElement = this.mXmlDeviceDescriptor.GetXmlEnumerationItemById(enumerationRefId);
			foreach (var ordinalItem in xmlEnumerationElement.Item)
			{
				if (ordinalItem.Id == ordinalItemRef)
				{
					return ordinalItem;
				}
			}

			throw new ArgumentException($"Ordinal item with ID '{ordinalItemRef}' not found in Enumeration '{enumerationRefId}'");
		}

		private void OnDeserializeUnknownAttribute(object sender, XmlAttributeEventArgs e)
		{
			this.mILog.LogInfo(string.Format("UnknownAttribute '{0}' at Line {1} position. {2}. ", e.Attr.Name, e.LineNumber, e.LinePosition));
		}

		private void OnDeserializeUnknownElement(object sender, XmlElementEventArgs e)
		{
			this.mILog.LogInfo(string.Format("UnknownElement '{0}' at Line {1} position. {2}. ", e.Element.Name, e.LineNumber, e.LinePosition));
		}

		private void OnDeserializeUnknownNode(object sender, XmlNodeEventArgs e)
		{
			this.mILog.LogInfo(string.Format("UnknownNode '{0}' at Line {1} position. {2}. ", e.Name, e.LineNumber, e.LinePosition));
		}

		/// <summary>
		/// Fills the fields common to all data objects and then the optional typed parts. Each data
		/// object starts read-only; CreateMenuDescriptor may make it writable later. The
		/// default-value branch applies only when the XML object carries a default of exactly the
		/// second type argument. In that case the optional converter, when given, replaces the raw
		/// default.
		/// </summary>
		private TDataObjectDescriptorBase CreateDataObjectDescriptor<TDataObjectDescriptorBase, TXmlDataObjectDefaultValueType>(XmlDataObject xmlDataObject, Func<object> defaultvalueConverter = null) where TDataObjectDescriptorBase : DataObjectDescriptorBase, new()
		{
			var result = new TDataObjectDescriptorBase();
			result.InternalId = xmlDataObject.InternalId;
			result.Name = xmlDataObject.Name;
			result.Domain = GetDomainFromXmlDomain(xmlDataObject.Domain);
			result.RebootRequiredAfterChange = xmlDataObject.RebootRequiredAfterChange;
			result.Writable = false;

			var defaultValueDescriptor = result as DataObjectDescriptor;
			var xmlDataObjectWithDefaultValue = xmlDataObject as XmlDataObjectWithDefaultValue<TXmlDataObjectDefaultValueType>;
			if (defaultValueDescriptor != null && xmlDataObjectWithDefaultValue != null)
			{
				defaultValueDescriptor.DataObjectType = GetParameterDataTypeFromXmlType(xmlDataObjectWithDefaultValue);

				if (defaultvalueConverter != null)
				{
					defaultValueDescriptor.DefaultValue = defaultvalueConverter();
				}
				else
				{
					defaultValueDescriptor.DefaultValue = xmlDataObjectWithDefaultValue.DefaultValue;
				}
			}

			var numberDescriptor = result as NumberDataObjectDescriptor;
			var xmlNumberDataObject = xmlDataObject as XmlNumberDataObject<TXmlDataObjectDefaultValueType>;
			// Number objects get a dimension, which is the shared neutral one when the reference
			// is empty, and their XML bounds converted to double.
			if (numberDescriptor != null && xmlNumberDataObject != null)
			{
				numberDescriptor.Dimension = this.GetDimensionDescriptorByDimensionRef(xmlNumberDataObject.DimensionRef);
				numberDescriptor.MinValue = Convert.ToDouble(xmlNumberDataObject.MinValue);
				numberDescriptor.MaxValue = Convert.ToDouble(xmlNumberDataObject.MaxValue);
			}

			var stringDescriptor = result as StringDataObjectDescriptor;
			var xmlStringDataObject = xmlDataObject as XmlStringDataObject;
			if (stringDescriptor != null && xmlStringDataObject != null)
			{
				stringDescriptor.MaxLength = xmlStringDataObject.MaxLength;
			}

			return result;
		}

		/// <summary>
		/// Builds the parts shared by all menu nodes. Read and write levels are combined with the
		/// parent levels. Parameter nodes additionally get their data object and write
		/// dependencies, and numeric nodes get bounds, a unit and a conversion. Every node needs a
		/// non-empty TextIdRef for its label.
		/// </summary>
		private TMenuDescriptor CreateMenuDescriptor<TMenuDescriptor>(XmlMenuNode xmlMenuNode, AccessRights readLevelParent = AccessRights.Unknown, AccessRights writeLevelParent = AccessRights.Unknown) where TMenuDescriptor : MenuDescriptor, new()
		{
			var result = new TMenuDescriptor();
			result.Id = xmlMenuNode.Id;
			result.Label = this.GetLabelByTextIdRef(xmlMenuNode.TextIdRef);
			result.MenuNumber = xmlMenuNode.MenuNumber;
			result.ReadLevel = GetAccessRight(xmlMenuNode.AccessRights.ReadLevel, readLevelParent);
			result.WriteLevel = GetAccessRight(xmlMenuNode.AccessRights.WriteLevel, writeLevelParent);
			result.ReadDependenciesDescriptor = this.CreateDependenciesDescriptor(xmlMenuNode.VisibilityDependencies);
			result.InternalId = xmlMenuNode.InternalId;

			var parameterDescriptor = result as ParameterDescriptor;
			var xmlParameterMenuNode = xmlMenuNode as XmlParameterMenuNode;
			if (parameterDescriptor != null && xmlParameterMenuNode != null)
			{
				parameterDescriptor.DataObject = this.GetDataObjectDescriptorById<DataObjectDescriptor>(xmlParameterMenuNode.ParameterIdRef);
				parameterDescriptor.WriteDependenciesDescriptor = this.CreateDependenciesDescriptor(xmlParameterMenuNode.WriteDependencies);
				parameterDescriptor.ReloadAfterChange = xmlParameterMenuNode.ReloadAfterChange;
				parameterDescriptor.ResetAfterChange = xmlParameterMenuNode.ResetAfterChange;

				// A data object only changes while it is still read-only. If the write level is
				// Nobody or lower, it stays read-only. Otherwise it becomes writable exactly when
				// the dongle rights are at least the write level. Once one node has made it
				// writable, later nodes sharing it leave it writable. A node that fails the check
				// does not block a later node with a lower write level.
				if (!parameterDescriptor.DataObject.Writable)
				{
					parameterDescriptor.DataObject.Writable = parameterDescriptor.DataObject.Writable || parameterDescriptor.WriteLevel > AccessRights.Nobody;

					if (parameterDescriptor.WriteLevel > AccessRights.Nobody)
					{
						parameterDescriptor.DataObject.Writable = this.mCurrentDongleUserRights >= parameterDescriptor.WriteLevel;
					}
				}
			}

			var numberDescriptor = result as NumberParameterDescriptor;
			var xmlNumeralParameterNode = xmlMenuNode as XmlNumeralParameterNode;
			if (numberDescriptor != null && xmlNumeralParameterNode != null)
			{
				// Referenced bound objects are optional; an empty reference leaves them null.
				numberDescriptor.MaximumDataObject = this.GetDataObjectDescriptorById<NumberDataObjectDescriptor>(xmlNumeralParameterNode.MaxParameterRef);
				numberDescriptor.MinimumDataObject = this.GetDataObjectDescriptorById<NumberDataObjectDescriptor>(xmlNumeralParameterNode.MinParameterRef);
				var valueDependentDataObject = (NumberDataObjectDescriptor)numberDescriptor.DataObject;
				if (!string.IsNullOrEmpty(xmlNumeralParameterNode.MinValue))
				{
					// Literal bounds are parsed with the invariant culture, so "1.5" parses and
					// "1,5" throws.
					var minValue = double.Parse(xmlNumeralParameterNode.MinValue, CultureInfo.InvariantCulture);
					numberDescriptor.MinimumValue = minValue;
				}

				if (!string.IsNullOrEmpty(xmlNumeralParameterNode.MaxValue))
				{
					var maxValue = double.Parse(xmlNumeralParameterNode.MaxValue, CultureInfo.InvariantCulture);
					numberDescriptor.MaximumValue = maxValue;
				}

				if (!string.IsNullOrEmpty(xmlNumeralParameterNode.UnitSelectionRef))
				{
					// An unknown unit id is only logged, and the descriptor keeps no unit.
					if (this.mUnitDescriptor2UnitId.ContainsKey(xmlNumeralParameterNode.UnitSelectionRef))
					{
						numberDescriptor.Unit = this.mUnitDescriptor2UnitId[xmlNumeralParameterNode.UnitSelectionRef];
					}
					else
					{
						var errorMessage = $"Couldn't find unit for id '{xmlNumeralParameterNode.UnitSelectionRef}'.";
						this.mKernel.Logging.LogError(errorMessage);
					}
				}

				numberDescriptor.AdditionalDecimals = xmlNumeralParameterNode.AdditionalDecimals;
				if (!string.IsNullOrEmpty(xmlNumeralParameterNode.ConversionRef))
				{
					numberDescriptor.DimensionConversion = this.GetDimensionConversionById(xmlNumeralParameterNode.ConversionRef);
				}
			}

			return result;
		}

		/// <summary>
		/// Hexadecimal and Binary are mapped; Decimal and every unmapped value fall back to
		/// Decimal.
		/// </summary>
		private DisplayFormatType GetDisplayFormat(XmlDisplayFormatType displayAs)
		{
			switch (displayAs)
			{
				case XmlDisplayFormatType.Hexadecimal:
					return DisplayFormatType.Hexadecimal;
				case XmlDisplayFormatType.Binary:
					return DisplayFormatType.Binary;
				case XmlDisplayFormatType.Decimal:
				default:
					return DisplayFormatType.Decimal;
			}
		}

		/// <summary>
		/// Combines a node's own level with its parent's. Without a parent (Unknown) the node's own
		/// level is used. If either level is Nobody, the result is Nobody. Otherwise the greater of
		/// the two is returned. For example, a parent level that compares greater than the child's
		/// own level replaces it, so a child can be stricter than its group but never laxer.
		/// </summary>
		private AccessRights GetAccessRight(XmlPermissionLevel xmlPermissionLevel, AccessRights accessRightParent = AccessRights.Unknown)
		{
			var accessRight = GetAccessRightsFromXmlPermissionLevel(xmlPermissionLevel);

			if (accessRightParent != AccessRights.Unknown)
			{
				if (accessRightParent == AccessRights.Nobody || accessRight == AccessRights.Nobody)
				{
					return AccessRights.Nobody;
				}

				if (accessRightParent > accessRight)
				{
					return accessRightParent;
				}
			}

			return accessRight;
		}

		/// <summary>
		/// A null list gives an empty descriptor whose link type is left at its default. Otherwise
		/// the logic type is mapped, and each reference found in the loaded dependencies is added
		/// in order. References to unknown dependency ids are skipped without logging.
		/// </summary>
		private DependenciesDescriptor CreateDependenciesDescriptor(XmlDependencyRefListType xmlDependencyRefListType)
		{
			var result = new DependenciesDescriptor();

			if (xmlDependencyRefListType != null)
			{
				result.LinkType = ConvertToDependencyLinkType(xmlDependencyRefListType.DependencyLogic);

				if (xmlDependencyRefListType.DependencyRefs != null && xmlDependencyRefListType.DependencyRefs.Length > 0)
				{
					foreach (var dependencyRef in xmlDependencyRefListType.DependencyRefs)
					{
						if (this.mDependencies.ContainsKey(dependencyRef))
						{
							var dependency = this.mDependencies[dependencyRef];
							result.Dependencies.Add(dependency);
						}
					}
				}
			}

			return result;
		}

		#endregion
	}
}
