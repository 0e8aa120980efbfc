/*
 * Turns an XML device description string into the parameter model of one device view. Parse loads
 * the document and runs the loaders in a fixed order: version data, physical dimensions with their
 * units, the menu tree, then failure entries. The menu tree becomes nested ParameterGroups whose
 * typed parameters get addresses, labels, access rights, limits and factory values. References
 * that may point forward in the document, such as dependency_on targets and unit variables, are
 * only collected into lookup tables and transient lists while loading, and PostBuild links them
 * once every parameter exists. Errors on single nodes are reported to the kernel and the parse
 * logger, and loading moves on to the next node.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using XML = Ixmetia.DTMKit.XML;
using Manager = DRASATOR.DTMLib.Parameter.Manager;
using DeviceView = DRASATOR.DTMLib.Parameter.DeviceView;
using UnitManager = DRASATOR.DTMLib.Parameter.UnitManager;
using FailureConfigEntry = DRASATOR.DTMLib.Parameter.FailureConfigEntry;
using ParameterString = DRASATOR.DTMLib.Parameter.ParameterString;
using ParameterValue = Ixmetia.DTMKit.DeviceDescription.ParameterValue;
using ParameterNumber = Ixmetia.DTMKit.DeviceDescription.ParameterNumber;
using ParameterGroup = Ixmetia.DTMKit.DeviceDescription.ParameterGroup;
using Dependency = Ixmetia.DTMKit.DeviceDescription.Dependency;
using FunctionStage = Ixmetia.DTMKit.DeviceDescription.FunctionStage;
using Label = Ixmetia.Common.Localization.Label;

namespace DRASATOR.DTMLib.Loader
{
  /// <summary>
  /// Keeps its working state in the fields below. None of the tables or lists declared here is ever
  /// cleared, so a second Parse on the same instance still sees the entries from the first one.
  /// </summary>
  public class XMLParameterLoader : ParamLoader
  {
    /// <summary>
    /// Maps the "id" attribute of each loaded menuItem to its Parameter, keeping the first one for
    /// each id. SetRemainingDependencyInfo uses it to find the target of each dependency_on
    /// reference. Function parameters are never entered here, so they cannot be such a target.
    /// </summary>
    private readonly Hashtable mAllParameterIDs = new Hashtable();
    private const string CONST_DEFAULT_XPATH_ACCESSRIGHTS = "/menustructure/definition/accessLevels/level";
    private const string CONST_DEFAULT_XPATH_DIMENSION = "/menustructure/definition/physicalDimensions/dimension";
    private const string CONST_XPATH_ENUMERATIONS_SELECTION = "/menustructure/definition/enumerations/selection";
    /// <summary>
    /// Set at the start of every string-based Parse call. SetUniqueIDs needs it to fetch parameters
    /// by sub-device index and slot address.
    /// </summary>
    protected Parameter.Manager mParamManager;
    /// <summary>
    /// Numeric parameters whose dimension names a unit variable. SetRemainingUnitInfos links each
    /// of them to the parameter that maps to that variable.
    /// </summary>
    private readonly ArrayList mTransientDependentUnitParams = new ArrayList();
    /// <summary>
    /// Maps each parameter's SlotAddress (uint) to the menu ID it was given. Hashtable.Add throws
    /// on a repeated key, so a second parameter with the same address fails inside LoadParameter
    /// and is never added to the manager or its group.
    /// </summary>
    private readonly Hashtable mMappedIDs = new Hashtable();
    /// <summary>
    /// Groups whose dependency_on target could not be resolved yet. They are linked in
    /// SetRemainingDependencyInfo by an exact, case-sensitive id match.
    /// </summary>
    private readonly ArrayList mTransientDependentGroups = new ArrayList();
    /// <summary>
    /// Enumeration items that carry their own dependency_on, together with the owning parameter and
    /// the item's ordinal. SetRemainingDependencyInfo resolves them.
    /// </summary>
    private readonly ArrayList mTransientEnumerations = new ArrayList();
    private readonly Hashtable mAllGroupIDs = new Hashtable();
    protected DTMBO mBO;
    private readonly Ixmetia.Common.Localization.ILocalizationManager mLocalization;
    protected KitLogger mParseLogger;
    private readonly string parseLoggerName = "Parser.Errors";
    private readonly bool mDoCompareDependenciesOffline;
    private readonly bool mDoCompareDependenciesOnline;

    /// <summary>
    /// Takes the localization manager and the "Parser.Errors" logger from the kernel of bo. The two
    /// flags are passed, as (online, offline), to every Dependency object this loader creates.
    /// </summary>
    public XMLParameterLoader(DTMBO bo, bool doCompareDependenciesOffline, bool doCompareDependenciesOnline)
    {
      this.mBO = bo;
      this.mLocalization = this.mBO.Kernel.Localization;
      this.mParseLogger = this.mBO.Kernel.GetLogger(this.parseLoggerName);
      this.mDoCompareDependenciesOffline = doCompareDependenciesOffline;
      this.mDoCompareDependenciesOnline = doCompareDependenciesOnline;
    }

    public bool DoCompareDependenciesOffline
    {
      get
      {
        return this.mDoCompareDependenciesOffline;
      }
    }

    public bool DoCompareDependenciesOnline
    {
      get
      {
        return this.mDoCompareDependenciesOnline;
      }
    }

    /// <summary>
    /// Loads without a sub-device type filter. An empty devtype makes
    /// CheckLoadXmlElementForSubdevice accept every menuItem and failure entry.
    /// </summary>
    public bool Parse(Manager _paramManager, DeviceView view, string xmlParamDescription)
    {
      return this.Parse(_paramManager, view, xmlParamDescription, "");
    }

    /// <summary>
    /// Full load of one description into _paramManager for view. The steps must run in this order:
    /// the inner Parse fills the manager and the transient lists, Build runs next, PostBuild
    /// resolves cross references against the complete parameter set, and OnParse comes last so that
    /// overrides see the finished model.
    /// </summary>
    public bool Parse(Manager _paramManager, DeviceView view, string xmlParamDescription, string _devtyp)
    {
      this.mParamManager = _paramManager;
      try
      {
        XmlDocument _xmlfile = new XmlDocument();
        _xmlfile.RemoveAll();
        // LoadXml throws on malformed XML. That exception, and any exception from Build, PostBuild
        // or OnParse, lands in the catch below. The inner Parse catches its own errors and does
        // not let them through.
        _xmlfile.LoadXml(xmlParamDescription);
        this.Parse(_paramManager, view, _xmlfile, _devtyp);
        this.Build(_paramManager);
        // The sub-device number of the view is used as the device index when SetUniqueIDs looks
        // parameters up by slot address.
        this.PostBuild(_paramManager, (uint) view.SubDevice.NSubDev);
        this.OnParse(_xmlfile, view);
        return true;
      }
      catch (Exception ex)
      {
        // Any exception that escapes here is reported as FileFormatNotFit and makes Parse return
        // false. The manager may already hold part of the parameters at that point.
        Handler.Error(ErrorNumber.FileFormatNotFit, "", ex);
        return false;
      }
    }

    /// <summary>
    /// Extension point that runs after PostBuild with the parsed document and the view. The base
    /// implementation does nothing.
    /// </summary>
    protected virtual void OnParse(XmlDocument deviceDescriptionXmlDocument, DeviceView view)
    {
    }

    /// <summary>
    /// Finishes the model after all nodes are loaded: it links unit variables and makes IDs unique
    /// for every parameter, then resolves dependencies, checks values against their limits, and
    /// finally lets the unit manager build its user-unit data from the complete parameter list.
    /// </summary>
    private void PostBuild(Manager _paramManager, uint indexSubdevice)
    {
      if (_paramManager.Parameters.Count > 0)
      {
        foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in _paramManager.Parameters)
        {
          ParameterNumber pNum = parameter as ParameterNumber;
          // Only numeric parameters with a non-empty mapToVariable can serve as the unit parameter
          // of a dimension, so only these are matched against the queued unit-dependent
          // parameters.
          if (pNum != null && pNum.MapToVariable != null && pNum.MapToVariable.Length > 0)
            this.SetRemainingUnitInfos(pNum, _paramManager.UnitManager);
          if (parameter != null)
            this.SetUniqueIDs(parameter, indexSubdevice);
        }
      }
      // Runs after the loop so that dependency links are made between parameters whose IDs have
      // already been given their final form.
      this.SetRemainingDependencyInfo();
      this.CheckLimitsAndDefaultValues(_paramManager);
      _paramManager.UnitManager.InitUserUnits();
      _paramManager.UnitManager.BuildUserUnitDependentParamList(_paramManager.Parameters);
    }

    /// <summary>
    /// Reads each parameter's current value from the instance data set and lets the value check
    /// itself. Parameters without a stored value are skipped. A failed check is only reported, with
    /// the label, the slot address in hex and the check text; loading is not aborted.
    /// </summary>
    private void CheckLimitsAndDefaultValues(Manager manager)
    {
      if (manager.Parameters.Count <= 0)
        return;
      foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in manager.Parameters)
      {
        ParameterValue parameterValue = manager.InstanceDataSet.Read(p);
        if (parameterValue != null)
        {
          string checkInfo = "";
          if (!parameterValue.Check(ref checkInfo))
            this.ShowError(string.Format("Parse-Error: The parameter '{0}' with the internalID '{1}' is invalid ((factory-)value is not in definition range)! : {2}", p.Label.Text.Value, p.SlotAddress.ToString("X"), checkInfo));
        }
      }
    }

    /// <summary>
    /// Resolves dependency_on references now that every menu parameter is registered in
    /// mAllParameterIDs. For each registered id, every transient parameter, group and enumeration
    /// item that refers to it is added to the target's dependent lists and gets the target as its
    /// DependencyOnParameter.
    /// </summary>
    private void SetRemainingDependencyInfo()
    {
      // Returns without linking anything when mTransientParameters is empty. Group and enumeration
      // references then stay unresolved as well.
      if (this.mTransientParameters.Count <= 0)
        return;
      foreach (string index in this.mAllParameterIDs.Keys)
      {
        Ixmetia.DTMKit.DeviceDescription.Parameter p = this.mAllParameterIDs[index] as Ixmetia.DTMKit.DeviceDescription.Parameter;
        if (index.Length > 0)
        {
          foreach (TransientParameter mTransientParameter in this.mTransientParameters)
          {
            // Parameter references match the id case-insensitively, while the group and
            // enumeration loops below use ==, which is case-sensitive.
            if (string.Compare(mTransientParameter.RefOnDependencyParameter, index, true) == 0)
            {
              p.Dependency.DependentParameters.Add(mTransientParameter.Param);
              mTransientParameter.Param.Dependency.DependencyOnParameter = p;
            }
          }
          foreach (XMLParameterLoader.TransientGroup mTransientDependentGroup in this.mTransientDependentGroups)
          {
            if (mTransientDependentGroup.RefOnDependencyParameter == index)
            {
              p.Dependency.DependentGroups.Add(mTransientDependentGroup.Group);
              mTransientDependentGroup.Group.Dependency.DependencyOnParameter = p;
            }
          }
          foreach (XMLParameterLoader.TransientEnumeration mTransientEnumeration in this.mTransientEnumerations)
          {
            if (mTransientEnumeration.RefOnDependencyParameter == index)
            {
              p.Dependency.DependentEnumParameters.Add(mTransientEnumeration.ParameterOfEnumeration);
              // The target is set on the dependency of the single enumeration item with that
              // ordinal, while the whole owning parameter is listed as enum-dependent on the
              // target.
              mTransientEnumeration.Enumeration.GetDependency(mTransientEnumeration.Ordinal).DependencyOnParameter = p;
            }
          }
        }
      }
    }

    /// <summary>
    /// Makes IDs distinct where several non-function parameters were given the same menu ID. For
    /// example, two entries in mMappedIDs with ID "2-4" become "2-4.1" and "2-4.2", and inputs of
    /// their function stages become "2-4.1.1", "2-4.1.2" and so on. A function that was not renamed
    /// numbers its inputs per stage instead: "3-1.1.1", "3-1.1.2", "3-1.2.1".
    /// </summary>
    private void SetUniqueIDs(Ixmetia.DTMKit.DeviceDescription.Parameter param, uint indexSubdevice)
    {
      ArrayList sharedParameters = new ArrayList();
      ArrayList sharedKeys = new ArrayList();
      // Function parameters are skipped here; they are renamed through the function they belong
      // to.
      if (!param.IsFunctionParam)
      {
        foreach (uint key in this.mMappedIDs.Keys)
        {
          string mappedId = this.mMappedIDs[key] as string;
          if (param.ID == mappedId)
          {
            // Finds all slot addresses whose recorded ID equals this parameter's ID. The parameter
            // itself is one of them, so a count of 1 means its ID is unique.
            sharedParameters.Add(this.mParamManager.GetParameter(indexSubdevice, key));
            sharedKeys.Add(key);
          }
        }
        if (sharedParameters.Count > 1)
        {
          int parameterSuffix = 1;
          foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in sharedParameters)
          {
            parameter.ID = parameter.ID + "." + parameterSuffix.ToString();
            if (parameter.FunctionStages.Count > 0)
            {
              foreach (FunctionStage functionStage in parameter.FunctionStages)
              {
                int inputSuffix = 1;
                foreach (object functionInput in functionStage.FunctionInputParameters)
                {
                  ((Ixmetia.DTMKit.DeviceDescription.Parameter) functionInput).ID = parameter.ID + "." + inputSuffix.ToString();
                  ++inputSuffix;
                }
              }
            }
            ++parameterSuffix;
          }
          // Removing the shared keys prevents the other parameters of the same set from being
          // matched and suffixed again on their own turn.
          foreach (uint sharedKey in sharedKeys)
            this.mMappedIDs.Remove(sharedKey);
        }
        if (param.IsFunction && sharedParameters.Count <= 1)
        {
          // An ID that already contains a dot has been given a suffix before, so its inputs are
          // not renamed a second time.
          if (param.FunctionStages.Count > 0 && param.ID.IndexOf('.') == -1)
          {
            int stageSuffix = 1;
            foreach (FunctionStage functionStage in param.FunctionStages)
            {
              int inputSuffix = 1;
              foreach (object functionInput in functionStage.FunctionInputParameters)
              {
                ((Ixmetia.DTMKit.DeviceDescription.Parameter) functionInput).ID = param.ID + "." + stageSuffix.ToString() + "." + inputSuffix.ToString();
                ++inputSuffix;
              }
              ++stageSuffix;
            }
          }
          foreach (uint sharedKey in sharedKeys)
            this.mMappedIDs.Remove(sharedKey);
        }
      }
    }

    /// <summary>
    /// Links pNum, a parameter mapped to a variable, as the unit parameter of every queued
    /// parameter whose dimension's UnitVariable equals pNum.MapToVariable. The first match marks
    /// the unit manager as having a unit parameter.
    /// </summary>
    private void SetRemainingUnitInfos(ParameterNumber pNum, UnitManager _unitManager)
    {
      foreach (ParameterNumber mTransientDependentUnitParam in this.mTransientDependentUnitParams)
      {
        if (pNum.MapToVariable == mTransientDependentUnitParam.Dimension.UnitVariable)
        {
          pNum.UnitRefParams.Add(mTransientDependentUnitParam);
          mTransientDependentUnitParam.UnitParam = pNum;
          mTransientDependentUnitParam.Dimension.UnitParameter = pNum;
          _unitManager.UnitParameterAvailable = true;
        }
      }
    }

    /// <summary>
    /// Runs the loaders in dependency order. Version data comes first so that view.DDFVersion is
    /// known when functions are loaded. Dimensions come before parameters so that
    /// ApplyDimensionToNumeralParam can find them by id.
    /// </summary>
    private bool Parse(Manager _paramManager, DeviceView view, XmlDocument _xmlfile, string _devtyp)
    {
      try
      {
        this.LoadVersionInfos(_paramManager, view, _xmlfile);
        this.LoadDimensions(_paramManager, _xmlfile);
        this.LoadParameters(_paramManager, view, _xmlfile, _devtyp);
        this.LoadFailureConfig(_paramManager, view, _xmlfile, _devtyp);
      }
      catch (Exception ex)
      {
        // An exception in any loader stops the remaining loaders. It is reported with a localized
        // message naming the sub-device, and the method still returns true, so the public Parse
        // goes on to Build and PostBuild.
        string errMsg = string.Format(this.mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_XMLPARSER_UNKNOWN_ERROR", view.SubDevice.DisplayedName));
        this.mBO.Kernel.OnError(errMsg, ex);
        this.mParseLogger.Error(errMsg, ex);
      }
      return true;
    }

    /// <summary>
    /// Reads the "device" and "ddfVersion" attributes of the root's version element. A product ID
    /// that is not a valid uint turns SupportProductId off and is logged. An empty attribute leaves
    /// the related value unchanged.
    /// </summary>
    private void LoadVersionInfos(Manager _paramManager, DeviceView _view, XmlDocument _xmlfile)
    {
      XmlNode node = _xmlfile.DocumentElement.SelectSingleNode("version");
      string productIDString = "";
      string ddfVersionString = "";
      try
      {
        productIDString = XML.Util.Attr(node, "device");
        ddfVersionString = XML.Util.Attr(node, "ddfVersion");
      }
      catch (Exception ex)
      {
        Handler.Error(ErrorNumber.FileFormatNotFit, "'" + ex.Message + "' at node '" + node.Name + "': " + node.InnerXml);
      }
      if (productIDString.Length > 0)
      {
        try
        {
          // uint.Parse accepts decimal digits only. For example, "4711" sets ProductId to 4711,
          // while "0x12" throws and takes the error path.
          _paramManager.ProductId = uint.Parse(productIDString);
          _paramManager.SupportProductId = true;
        }
        catch (Exception)
        {
          _paramManager.SupportProductId = false;
          string message = string.Format("Error on parsing Product ID into an INTEGER! Check productID at node '{0}'!", node.OuterXml);
          this.mParseLogger.Error(message);
        }
      }
      if (ddfVersionString.Length <= 0)
        return;
      try
      {
        // int.Parse failures are reported to the kernel and logged, and DDFVersion keeps its
        // previous value.
        _view.DDFVersion = int.Parse(ddfVersionString);
      }
      catch (Exception ex)
      {
        string message = string.Format("Error on parsing ddfVersion into an INTEGER! Check ddfVersion at node '{0}'!", node.OuterXml);
        this.mBO.Kernel.OnError(message, ex);
        this.mParseLogger.Error(message);
      }
    }

    /// <summary>
    /// Builds one FailureConfigEntry per definition/failureconfig/failure element and registers it
    /// with the failures manager under the element's id. A node that throws is logged and skipped,
    /// and the loop continues with the next node.
    /// </summary>
    private void LoadFailureConfig(Manager _paramManager, DeviceView _view, XmlDocument _xmlfile, string _devtype)
    {
      XmlNodeList xmlNodeList = _xmlfile.DocumentElement.SelectNodes("definition/failureconfig/failure");
      int messageId = 1;
      bool isOldFormat = false;
      foreach (XmlNode failureNode in xmlNodeList)
      {
        try
        {
          FailureConfigEntry config = _paramManager.LoadFailure(failureNode);
          if (config != null)
          {
            string devtypeFailure = XML.Util.Attr(failureNode, "devType");
            // Entries outside this sub-device's devType are still loaded and registered, only
            // flagged as disabled.
            config.IsEnabledForThisSubdevice = CheckLoadXmlElementForSubdevice(_devtype, devtypeFailure);
            // Message IDs are 1-based and count only entries that were created. The Alarms and
            // Warnings tables below use the 0-based value, so the third entry gets MessageID 3 and
            // key 2.
            config.MessageID = Convert.ToInt64(messageId++);
            string Index = XML.Util.Attr(failureNode, "id");
            string id = XML.Util.Attr(failureNode, "messageRef");
            // The messageRef attribute selects definition/messages/messageText by id. When nothing
            // matches, the entry gets an empty label instead of failing.
            XmlNode messageTextNode = _xmlfile.DocumentElement.SelectSingleNode("definition/messages/messageText[@id='" + id + "']");
            if (messageTextNode != null)
              config.MessageText = this.LoadLabel(messageTextNode);
            else
              config.MessageText = new Label(this.mLocalization, "", "");
            _paramManager.FailuresManager.AddFailureConfigEntry(_view.SubDevice.NSubDev, Index, config);
            // Both tables share the same label. Add throws on a key that already exists, and the
            // catch then reports that node.
            _view.Alarms.Add(config.MessageID - 1L, config.MessageText);
            _view.Warnings.Add(config.MessageID - 1L, config.MessageText);
            // A shutDown attribute on any single failure element marks the whole configuration as
            // old format.
            if (failureNode.Attributes["shutDown"] != null)
              isOldFormat = true;
          }
        }
        catch (Exception ex)
        {
          string errorMessage = string.Format("'{0}' at node '{1}': {2}", ex.Message, failureNode.Name, failureNode.InnerXml);
          this.mParseLogger.Error(errorMessage);
          Handler.Error(ErrorNumber.FileFormatNotFit, errorMessage);
        }
      }
      _paramManager.FailuresManager.HasOldFormat = isOldFormat;
    }

    /// <summary>
    /// Registers each physical dimension once under its id. Elements with an empty id or an id that
    /// already exists are ignored, so the first definition wins. Dimensions with a non-empty
    /// unitSelection also get a label and are registered with the unit manager as user-selectable.
    /// </summary>
    private void LoadDimensions(Manager _paramManager, XmlDocument _xmlfile)
    {
      foreach (XmlNode _dimNode in _xmlfile.SelectNodes(XMLParameterLoader.CONST_DEFAULT_XPATH_DIMENSION))
      {
        try
        {
          string id = XML.Util.Attr(_dimNode, "id");
          if (id.Length > 0 && !_paramManager.Dimensions.ContainsKey(id))
          {
            UserSelectionDimension selectionDimension = new UserSelectionDimension(this.mLocalization);
            selectionDimension.ID = id;
            selectionDimension.UnitVariable = XML.Util.Attr(_dimNode, "unitVariable");
            this.LoadUnits(selectionDimension, _dimNode, _xmlfile);
            // Added only after LoadUnits, which catches its own errors, so a dimension whose units
            // failed to load is still registered, with the units read up to that point.
            _paramManager.Dimensions.Add(selectionDimension.ID, selectionDimension);
            selectionDimension.UnitSelection = XML.Util.Attr(_dimNode, "unitSelection");
            if (selectionDimension.UnitSelection != string.Empty)
            {
              selectionDimension.Label = this.LoadLabel(_dimNode);
              _paramManager.UnitManager.UserVariableDimensions.Add(selectionDimension.ID, selectionDimension);
            }
          }
        }
        catch (Exception ex)
        {
          this.ShowNodeError(ex.Message, _dimNode);
        }
      }
    }

    /// <summary>
    /// Fills the unit table of a dimension from its unit elements. Without a unit variable, units
    /// are keyed by position 0, 1, 2. With one, each unit is keyed by the ordinal of the
    /// enumeration item whose English displayText equals the unit id, and takes that item's label.
    /// A unit with no matching item is left out. An exception stops the remaining units of this
    /// dimension.
    /// </summary>
    private void LoadUnits(Ixmetia.DTMKit.DeviceDescription.Dimension _dimObj, XmlNode _dimNode, XmlDocument _xmlfile)
    {
      try
      {
        XmlNodeList xmlNodeList = _dimNode.SelectNodes("unit");
        int ordinal = 0;
        foreach (XmlNode _unitNode in xmlNodeList)
        {
          UserSelectionUnit unit = new UserSelectionUnit(this.mLocalization);
          unit.ID = XML.Util.Attr(_unitNode, "id");
          unit.Offset = Convert.ToInt32(XML.Util.Attr(_unitNode, "offset"));
          unit.Factor = Convert.ToDouble(XML.Util.Attr(_unitNode, "factor").Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
          unit.Format = Convert.ToInt32(XML.Util.Attr(_unitNode, "format"));
          if (_dimObj.UnitVariable == null || _dimObj.UnitVariable.Length == 0)
          {
            _dimObj.Units.Add(ordinal, unit);
          }
          else
          {
            string selectionName = this.GetSelectionName(_xmlfile, _dimObj.UnitVariable);
            // The selection is looked up by its exact id first and, when that finds no items, by
            // the upper-case id.
            XmlNodeList xmlNodeList2 = _xmlfile.DocumentElement.SelectNodes("definition/enumerations/selection[@id='" + selectionName + "']/Item");
            if (xmlNodeList2.Count == 0)
              xmlNodeList2 = _xmlfile.DocumentElement.SelectNodes("definition/enumerations/selection[@id='" + selectionName.ToUpper() + "']/Item");
            foreach (XmlNode _enumItemNode in xmlNodeList2)
            {
              if (_enumItemNode.SelectSingleNode("languageText[@language='en']").Attributes["displayText"].Value == unit.ID)
              {
                unit.Label = this.LoadLabel(_enumItemNode);
                _dimObj.Units.Add(Convert.ToInt32(_enumItemNode.Attributes["ordinal"].Value), unit);
                break;
              }
            }
          }
          // The position counter keeps counting in both branches but is used as a key only when
          // the dimension has no unit variable.
          ++ordinal;
        }
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _dimNode);
      }
    }

    private string GetSelectionName(XmlDocument _xmlfile, string unitVariable)
    {
      string xpath = string.Format("//accessInternal[@mapToVariable='{0}']", unitVariable);
      XmlNode accessInternalNode = _xmlfile.SelectSingleNode(xpath);
      if (accessInternalNode != null && accessInternalNode.ParentNode != null)
      {
        XmlNode menuItemNode = accessInternalNode.ParentNode.ParentNode;
        if (menuItemNode != null)
        {
          XmlNode selectionNameNode = menuItemNode.SelectSingleNode("selectionParameter/@selectionName");
          if (selectionNameNode != null && selectionNameNode.Value != null)
          {
            string selectionName = selectionNameNode.Value;
            if (selectionName.Length > 0)
            {
              int firstQuote = selectionName.IndexOf("'");
              if (firstQuote >= 0)
              {
                int lastQuote = selectionName.LastIndexOf("'");
                if (lastQuote >= 0 && lastQuote > firstQuote)
                  selectionName = selectionName.Substring(firstQuote + 1, lastQuote - firstQuote - 1);
              }
              return selectionName;
            }
          }
        }
      }
      return unitVariable;
    }

    /// <summary>
    /// Only the first menutree element under the root is loaded.
    /// </summary>
    private void LoadParameters(Manager _paramManager, DeviceView view, XmlDocument _xmlfile, string _devtype)
    {
      this.LoadMainMenus(_paramManager, view, _xmlfile, _xmlfile.DocumentElement.SelectNodes("menutree")[0], _devtype);
    }

    /// <summary>
    /// Creates one top-level ParameterGroup for each mainSection and adds it to the view's group,
    /// using the number attribute as identifier. It then loads the section's contents with the
    /// section's own read rights as the inherited menu rights. A failing section is reported and
    /// the next one is loaded.
    /// </summary>
    private void LoadMainMenus(Manager _paramManager, DeviceView view, XmlDocument _xmlfile, XmlNode _devnode, string _devtype)
    {
      string _identifier = "";
      foreach (XmlNode node in _devnode.SelectNodes("mainSection"))
      {
        try
        {
          _identifier = XML.Util.Attr(node, "number");
          Label identifierLabel = new Label(this.mLocalization, _identifier, "");
          Label nameLabel = this.LoadLabel(node);
          Dependency dependency = new Dependency(this.DoCompareDependenciesOnline, this.DoCompareDependenciesOffline);
          ParameterGroup parameterGroup = new ParameterGroup(nameLabel.Text.Value, nameLabel, identifierLabel, dependency, _paramManager.InstanceDataSet);
          // Returns the same group it is given, after queuing its dependency_on reference when
          // there is one.
          ParameterGroup _parentGroup = this.LoadGroupDependencyInfo(parameterGroup, node);
          view.Group.Groups.Add(_parentGroup);
          DRASATORAccessRights accessRightsMenus = this.GetReadAccessRight(_xmlfile, node);
          DRASATORAccessRights writeAccessRight = this.GetWriteAccessRight(_xmlfile, node);
          _parentGroup.ReadRights = accessRightsMenus;
          _parentGroup.WriteRights = writeAccessRight;
          this.LoadMenu(identifierLabel.Text.Value, _parentGroup, _paramManager, view, _xmlfile, node, accessRightsMenus, _devtype);
        }
        catch (Exception ex)
        {
          this.ShowNodeError(ex.Message, node);
        }
      }
    }

    /// <summary>
    /// Reads the comparison type and the value of a dependency from the node's attributes.
    /// Convert.ToInt32 throws on a missing or non-numeric dependency_value, and the caller's catch
    /// then reports the node.
    /// </summary>
    private void LoadDependencyInfo(Dependency dependency, XmlNode nodeWithDependencyInfo)
    {
      string dependencyType = XML.Util.Attr(nodeWithDependencyInfo, "dependency_type");
      string dependencyValue = XML.Util.Attr(nodeWithDependencyInfo, "dependency_value");
      dependency.DependencyOperator = this.GetDependencyComparisonType(dependencyType);
      dependency.DependencyValue = Convert.ToInt32(dependencyValue);
    }

    /// <summary>
    /// Maps the dependency_type strings to DependencyType. Any other string is logged, reported to
    /// the kernel, and treated as Equal.
    /// </summary>
    private DependencyType GetDependencyComparisonType(string dependencyType)
    {
      if (dependencyType != null)
      {
        switch (dependencyType)
        {
          case "CE_EQUAL":
            return DependencyType.Equal;
          case "CE_LESS":
            return DependencyType.Less;
          case "CE_MORE":
            return DependencyType.More;
          case "CE_EXCLUSIVE_OR":
            return DependencyType.ExclusiveOr;
          case "CE_MORE_OR_EQUAL":
            return DependencyType.MoreOrEqual;
          case "CE_LESS_OR_EQUAL":
            return DependencyType.LessOrEqual;
        }
      }
      string str = "New dependency_type " + dependencyType.ToString() + ". Check enum DependencyType.";
      this.mParseLogger.Error(str);
      this.mBO.Kernel.OnError(str);
      return DependencyType.Equal;
    }

    /// <summary>
    /// Applies dependency settings and queues the group for linking only when dependency_on is
    /// non-empty. If LoadDependencyInfo throws, the group is still returned but is not queued.
    /// </summary>
    private ParameterGroup LoadGroupDependencyInfo(ParameterGroup childGroup, XmlNode _node)
    {
      try
      {
        string refOnDependencyParameter = XML.Util.Attr(_node, "dependency_on");
        if (refOnDependencyParameter != null && refOnDependencyParameter != "")
        {
          this.LoadDependencyInfo(childGroup.Dependency, _node);
          XMLParameterLoader.TransientGroup transientGroup = new XMLParameterLoader.TransientGroup();
          transientGroup.Group = childGroup;
          transientGroup.RefOnDependencyParameter = refOnDependencyParameter;
          this.mTransientDependentGroups.Add(transientGroup);
        }
        return childGroup;
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
        return childGroup;
      }
    }

    /// <summary>
    /// Loads one menu level recursively. The menuItems of this level become parameters of
    /// _parentGroup first, then each section becomes a child group and is loaded with a dash-joined
    /// identifier. Each failing node is reported on its own, so one bad item does not stop its
    /// siblings.
    /// </summary>
    private void LoadMenu(string _identifier, ParameterGroup _parentGroup, Manager _paramManager, DeviceView view, XmlDocument _xmlfile, XmlNode _devnode, DRASATORAccessRights accessReadRightsMenu, string _devtype)
    {
      foreach (XmlNode _node in _devnode.SelectNodes("menuItem"))
      {
        try
        {
          string accessFromServiceInterface = XML.Util.Attr(_node, "accessFromServiceInterface");
          string devtypeDeviceDescription = XML.Util.Attr(_node, "devType");
          // A menuItem is loaded only when accessFromServiceInterface is absent or exactly "true"
          // (case-sensitive) and its devType passes the sub-device filter.
          if ((accessFromServiceInterface.Length == 0 || accessFromServiceInterface.Equals("true")) && this.CheckLoadXmlElementForSubdevice(_devtype, devtypeDeviceDescription))
            this.LoadParameter(_identifier, _paramManager, view, _parentGroup, _xmlfile, _node, accessReadRightsMenu);
        }
        catch (Exception ex)
        {
          this.ShowNodeError(ex.Message, _node);
        }
      }
      foreach (XmlNode node in _devnode.SelectNodes("section"))
      {
        try
        {
          // Child identifiers extend the parent path, for example parent "2" and number "3" give
          // "2-3".
          Label identifierLabel = new Label(this.mLocalization, this.NextIdent(_identifier, XML.Util.Attr(node, "number")), "");
          Label nameLabel = this.LoadLabel(node);
          DRASATORAccessRights accessRightsMenu = this.GetReadAccessRight(_xmlfile, node);
          // A section without its own levelRead inherits the parent's read rights. One with its
          // own rights that are not nobody takes the parent's rights when those compare greater; a
          // nobody setting on the section is kept.
          if (accessRightsMenu == null)
          {
            accessRightsMenu = accessReadRightsMenu;
          }
          else
          {
            if (accessRightsMenu.AccessLevel != Ixmetia.IDTMKitRemote.AccessRights.nobody && accessReadRightsMenu != null && accessReadRightsMenu > accessRightsMenu)
              accessRightsMenu = accessReadRightsMenu;
          }
          // Write rights are not inherited for groups; a section without levelWrite gets null.
          DRASATORAccessRights writeAccessRight = this.GetWriteAccessRight(_xmlfile, node);
          Dependency dependency = new Dependency(this.DoCompareDependenciesOnline, this.DoCompareDependenciesOffline);
          ParameterGroup _parentGroup2 = new ParameterGroup(nameLabel.Text.Value, nameLabel, identifierLabel, dependency, _paramManager.InstanceDataSet);
          _parentGroup2.ReadRights = accessRightsMenu;
          _parentGroup2.WriteRights = writeAccessRight;
          // A duplicate identifier among siblings is only logged, and the duplicate group is still
          // added.
          foreach (ParameterGroup parameterGroup in _parentGroup.Groups)
          {
            if (parameterGroup.Identifier.Text.Value == _parentGroup2.Identifier.Text.Value)
              this.mParseLogger.Error(string.Format("The device description for the menu group '{0}' not unique. Following descriptions for that ID found: '{1}', '{2}'", parameterGroup.Identifier.Text.Value, parameterGroup.Name, _parentGroup2.Name));
          }
          _parentGroup.Groups.Add(_parentGroup2);
          ParameterGroup _parentGroup1 = this.LoadGroupDependencyInfo(_parentGroup2, node);
          this.LoadMenu(identifierLabel.Text.Value, _parentGroup1, _paramManager, view, _xmlfile, node, accessRightsMenu, _devtype);
        }
        catch (Exception ex)
        {
          this.ShowNodeError(ex.Message, node);
        }
      }
    }

    /// <summary>
    /// Decides whether an element with devType devtypeDeviceDescription belongs to the sub-device
    /// type devtypeSubdevice. An empty sub-device type accepts everything. The Pump type accepts
    /// only elements with a blank devType. Any other type needs a case-insensitive exact match, so
    /// blank-devType elements are then rejected.
    /// </summary>
    private bool CheckLoadXmlElementForSubdevice(string devtypeSubdevice, string devtypeDeviceDescription)
    {
      if (devtypeSubdevice == null || devtypeSubdevice.Length == 0)
        return true;
      if (string.Compare(devtypeSubdevice, DeviceTypeIdentifierString.Pump, true) == 0)
      {
        if (devtypeDeviceDescription.Trim().Length == 0)
          return true;
      }
      else if (string.Compare(devtypeDeviceDescription, devtypeSubdevice, true) == 0)
        return true;
      return false;
    }

    /// <summary>
    /// Joins a parent identifier and a number with "-". An empty parent gives the number alone,
    /// which is how function parameters end up with bare numbers.
    /// </summary>
    private string NextIdent(string _parentident, string _nr)
    {
      if (_parentident.Length != 0)
        _parentident += "-";
      return _parentident + _nr;
    }

    /// <summary>
    /// Builds one parameter from a menuItem or functionParameter node. The first present child of
    /// numeralParameter, numeralValue, selectionParameter, singleSelectionValue, selectionValue,
    /// stringParameter or function decides its type. The common attributes are then applied.
    /// Returns null when no type matched, the type loader returned null, no read rights could be
    /// found, or anything threw.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.Parameter LoadParam(string _identifier, Manager _paramManager, DeviceView view, ParameterGroup _group, XmlDocument _xmlfile, XmlNode _node, DRASATORAccessRights accessReadRightsMenu, DRASATORAccessRights accessWriteRightsParent, ref ParameterValue _pVal, bool isFunctionParameterNode)
    {
      try
      {
        Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
        Dependency dependency = new Dependency(this.DoCompareDependenciesOnline, this.DoCompareDependenciesOffline);
        // Read rights come from the node, or from the menu when the node has none. Function
        // parameters fall back to the function's write rights when they define none themselves.
        DRASATORAccessRights accessRightsParam = this.GetAccessReadRightsParam(_xmlfile, _node, accessReadRightsMenu);
        DRASATORAccessRights accessWriteRightsParam = this.GetWriteAccessRight(_xmlfile, _node);
        if (isFunctionParameterNode && accessWriteRightsParam == null)
          accessWriteRightsParam = accessWriteRightsParent;
        XmlNodeList xmlNodeList = _node.SelectNodes("numeralParameter");
        if (xmlNodeList.Count > 0)
          parameter = this.LoadNumeralParameter(_paramManager, _xmlfile, xmlNodeList[0], ref _pVal, dependency);
        // Each later lookup runs only while the previous one found nothing, so xmlNodeList ends up
        // holding the node of the type that was actually used.
        if (xmlNodeList.Count == 0)
        {
          xmlNodeList = _node.SelectNodes("numeralValue");
          if (xmlNodeList.Count > 0)
          {
            parameter = this.LoadNumeralValue(_paramManager, _xmlfile, xmlNodeList[0], ref _pVal, dependency);
            parameter.NumeralValue = true;
          }
        }
        if (xmlNodeList.Count == 0)
        {
          xmlNodeList = _node.SelectNodes("selectionParameter");
          if (xmlNodeList.Count > 0)
            parameter = this.LoadSelectionParameter(_paramManager, _xmlfile, xmlNodeList[0], ref _pVal, dependency);
        }
        if (xmlNodeList.Count == 0)
        {
          xmlNodeList = _node.SelectNodes("singleSelectionValue");
          if (xmlNodeList.Count > 0)
            parameter = this.LoadSingleSelectionValue(_paramManager, _xmlfile, xmlNodeList[0], ref _pVal, dependency);
        }
        if (xmlNodeList.Count == 0)
        {
          xmlNodeList = _node.SelectNodes("selectionValue");
          if (xmlNodeList.Count > 0)
            parameter = this.LoadSelectionValue(_paramManager, _xmlfile, xmlNodeList[0], ref _pVal, dependency);
        }
        if (xmlNodeList.Count == 0)
        {
          xmlNodeList = _node.SelectNodes("stringParameter");
          if (xmlNodeList.Count > 0)
            parameter = this.LoadStringParameter(_paramManager, _xmlfile, xmlNodeList[0], ref _pVal, dependency);
        }
        if (xmlNodeList.Count == 0)
        {
          xmlNodeList = _node.SelectNodes("function");
          if (xmlNodeList.Count > 0)
            parameter = this.LoadFunction(view, _paramManager, _group, _xmlfile, xmlNodeList[0], accessRightsParam, accessWriteRightsParam, ref _pVal, dependency);
        }
        // Parameters without resolvable read rights are dropped here, which also keeps
        // LoadAccessRights from reading AccessLevel of a null value.
        if (parameter != null && accessRightsParam != null)
        {
          parameter.DeviceDataType = this.LoadParameterDataType(_node);
          parameter.Domain = XMLParameterLoader.LoadParameterDomain(_node);
          string resetAfterChange = XML.Util.Attr(xmlNodeList[0], "resetAfterChange");
          // bool.Parse accepts only "true" or "false", in any letter case. Other text throws, and
          // the whole parameter is discarded through the catch below.
          parameter.ResetAfterChange = resetAfterChange.Length <= 0 ? false : bool.Parse(resetAfterChange);
          string reloadData = XML.Util.Attr(xmlNodeList[0], "reloadData");
          parameter.DoCompleteUploadAfterDownload = reloadData.Length <= 0 ? false : bool.Parse(reloadData);
          string changeWhileRunning = XML.Util.Attr(xmlNodeList[0], "changeWhileRunning");
          parameter.CheckCanBeChanged = changeWhileRunning.Length <= 0 ? false : bool.Parse(changeWhileRunning);
          parameter.DeviceAddressIndex = (uint) view.SubDevice.NSubDev;
          // The ID is the menu path, for example "2-3-5" for number 5 in section "2-3".
          // SetUniqueIDs may add suffixes to it later.
          parameter.ID = this.NextIdent(_identifier, XML.Util.Attr(_node, "number"));
          parameter.SlotAddress = this.LoadAddress(_node);
          parameter.Label = this.LoadLabel(_node);
          this.LoadAccessRights(parameter, accessRightsParam, accessWriteRightsParam);
          parameter.RootMenuIndex = this.LoadRootMenuIndex(_node);
          string mapToVariable = this.LoadMapToVariable(_node);
          parameter.MapToVariable = mapToVariable;
          // Only numeralParameter nodes register their mapToVariable. The first parameter for a
          // variable keeps it, and each later one is passed to the virtual MapToVariableNotUnique.
          if (_node.SelectSingleNode("numeralParameter") != null && mapToVariable.Length > 0)
          {
            if (this.mMappingParameters.ContainsKey(mapToVariable))
              this.MapToVariableNotUnique(parameter, mapToVariable, isFunctionParameterNode);
            else
              this.mMappingParameters.Add(mapToVariable, parameter);
          }
          return parameter;
        }
        return null;
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
        return null;
      }
    }

    /// <summary>
    /// Read rights of a parameter node, combined with the menu's inherited read rights by
    /// GetAccessRightsParam.
    /// </summary>
    private DRASATORAccessRights GetAccessReadRightsParam(XmlDocument _xmlfile, XmlNode xmlNodeAccessRightsParent, DRASATORAccessRights accessReadRightsMenu)
    {
      DRASATORAccessRights accessRightsParam = this.GetReadAccessRight(_xmlfile, xmlNodeAccessRightsParent);
      return this.GetAccessRightsParam(accessRightsParam, accessReadRightsMenu);
    }

    /// <summary>
    /// Uses the parameter's own rights, or the menu's rights when it has none. The menu's rights
    /// replace the parameter's when they compare greater, unless the parameter is nobody. Returns
    /// null only when both are null.
    /// </summary>
    private DRASATORAccessRights GetAccessRightsParam(DRASATORAccessRights accessRightsParam, DRASATORAccessRights accessRightsMenu)
    {
      if (accessRightsParam == null)
        accessRightsParam = accessRightsMenu;
      if (accessRightsMenu != null && accessRightsParam.AccessLevel != Ixmetia.IDTMKitRemote.AccessRights.nobody && accessRightsMenu > accessRightsParam)
        accessRightsParam = accessRightsMenu;
      return accessRightsParam;
    }

    private DRASATORAccessRights GetReadAccessRight(XmlDocument xmlfile, XmlNode xmlNodeAccessRightsParent)
    {
      if (xmlNodeAccessRightsParent != null)
      {
        XmlNode _accessLevelNode = xmlNodeAccessRightsParent.SelectSingleNode("accessRights/@levelRead");
        if (_accessLevelNode != null)
          return this.GetAccessRights(xmlfile, _accessLevelNode);
      }
      return null;
    }

    private DRASATORAccessRights GetWriteAccessRight(XmlDocument xmlfile, XmlNode xmlNodeAccessRightsParent)
    {
      if (xmlNodeAccessRightsParent != null)
      {
        XmlNode _accessLevelNode = xmlNodeAccessRightsParent.SelectSingleNode("accessRights/@levelWrite");
        if (_accessLevelNode != null)
          return this.GetAccessRights(xmlfile, _accessLevelNode);
      }
      return null;
    }

    private DRASATORAccessRights GetAccessRights(XmlDocument _xmlfile, XmlNode _accessLevelNode)
    {
      try
      {
        if (_accessLevelNode == null)
          return null;
        Ixmetia.IDTMKitRemote.AccessRights _level = Ixmetia.IDTMKitRemote.AccessRights.nobody;
        string levelReference = _accessLevelNode.Value;
        string xpath = levelReference.IndexOf("/") != -1 ? levelReference : string.Format("{0}[@id='{1}']", XMLParameterLoader.CONST_DEFAULT_XPATH_ACCESSRIGHTS, levelReference);
        XmlNode xmlNode = _xmlfile.DocumentElement.SelectSingleNode(xpath);
        string levelId = xmlNode == null ? "nobody" : XML.Util.Attr(xmlNode, "id");
        switch (levelId.ToLower())
        {
          case "nobody":
            _level = Ixmetia.IDTMKitRemote.AccessRights.nobody;
            break;
          case "none":
            _level = Ixmetia.IDTMKitRemote.AccessRights.none;
            break;
          case "everybody":
            _level = Ixmetia.IDTMKitRemote.AccessRights.everybody;
            break;
          case "customer":
            _level = Ixmetia.IDTMKitRemote.AccessRights.customer;
            break;
          case "service":
            _level = Ixmetia.IDTMKitRemote.AccessRights.service;
            break;
          case "factory":
            _level = Ixmetia.IDTMKitRemote.AccessRights.factory;
            break;
          case "develop":
            _level = Ixmetia.IDTMKitRemote.AccessRights.develop;
            break;
        }
        return new DRASATORAccessRights(_level);
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _accessLevelNode);
      }
      return null;
    }

    protected virtual void MapToVariableNotUnique(Ixmetia.DTMKit.DeviceDescription.Parameter p, string mappedToVariable, bool isFunctionParameterNode)
    {
      string.Format(this.mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_XMLPARSER_MAPTOVARIABLE_MUST_BE_UNIQUE"), p.SlotAddress.ToString("x"), mappedToVariable);
    }

    /// <summary>
    /// A parameter is Global only when its accessInternal has global="true" (any letter case);
    /// every other case, including a missing accessInternal, gives Device.
    /// </summary>
    private static DomainEnum LoadParameterDomain(XmlNode _node)
    {
      XmlNode node = _node.SelectSingleNode("accessChannel/accessInternal");
      return node == null || string.Compare(XML.Util.Attr(node, "global"), "true", true) != 0 ? DomainEnum.Device : DomainEnum.Global;
    }

    /// <summary>
    /// Determines the device data type. A function with returnType "string" is String. Otherwise
    /// the accessInternal cType is used, with the C-style names mapped explicitly. Without
    /// accessInternal or cType the result is NoType.
    /// </summary>
    private ParameterDataType LoadParameterDataType(XmlNode _node)
    {
      XmlNode node1 = _node.SelectSingleNode("function/@returnType");
      if (node1 != null && string.Compare(node1.Value, "string", true) == 0)
        return ParameterDataType.String;
      XmlNode node2 = _node.SelectSingleNode("accessChannel/accessInternal");
      if (node2 != null)
      {
        string cType = XML.Util.Attr(node2, "cType");
        if (cType != null && cType.Length > 0)
        {
          try
          {
            if (string.Compare(cType, "BYTE", true) == 0)
              return ParameterDataType.Int8;
            if (string.Compare(cType, "UBYTE", true) == 0)
              return ParameterDataType.UInt8;
            if (string.Compare(cType, "SHORT", true) == 0)
              return ParameterDataType.Int16;
            if (string.Compare(cType, "USHORT", true) == 0)
              return ParameterDataType.UInt16;
            if (string.Compare(cType, "INT", true) == 0)
              return ParameterDataType.Int32;
            if (string.Compare(cType, "UINT", true) == 0)
              return ParameterDataType.UInt32;
            if (string.Compare(cType, "LONG", true) == 0)
              return ParameterDataType.Int64;
            if (string.Compare(cType, "ULONG", true) == 0)
              return ParameterDataType.UInt64;
            if (string.Compare(cType, "FLOAT", true) == 0)
              return ParameterDataType.Float;
            // Other cType names must match a ParameterDataType member case-insensitively; unknown
            // names are reported and give NoType.
            return (ParameterDataType) Enum.Parse(typeof (ParameterDataType), cType, true);
          }
          catch (Exception ex)
          {
            string msg = string.Format(this.mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_XMLPARSER_DATATYPE_UNKNOWN"), node2.OuterXml);
            this.mParseLogger.Error(msg, ex);
            this.mBO.Kernel.OnError(msg, ex);
          }
        }
        return ParameterDataType.NoType;
      }
      return ParameterDataType.NoType;
    }

    /// <summary>
    /// Loads one menuItem and wires it in: dependency queueing, registration of its id, recording
    /// of its slot address for SetUniqueIDs, adding it to the manager and the group, and the
    /// back-reference to the group. A null result from LoadParam adds nothing.
    /// </summary>
    private void LoadParameter(string _identifier, Manager _paramManager, DeviceView view, ParameterGroup _group, XmlDocument _xmlfile, XmlNode _node, DRASATORAccessRights accessReadRightsMenu)
    {
      try
      {
        ParameterValue _pVal = null;
        Ixmetia.DTMKit.DeviceDescription.Parameter loadedParameter = this.LoadParam(_identifier, _paramManager, view, _group, _xmlfile, _node, accessReadRightsMenu, null, ref _pVal, false);
        if (loadedParameter == null)
          return;
        Ixmetia.DTMKit.DeviceDescription.Parameter p = this.LoadParameterDependencyInfo(loadedParameter, _node);
        this.MapParameterIDsToParameter(p, _node);
        // Must come before the manager and group adds. A repeated slot address throws here and
        // leaves the parameter out of both.
        this.mMappedIDs.Add(p.SlotAddress, p.ID);
        _paramManager.Add(p, _pVal);
        _group.Parameters.Add(p);
        p.Group = _group;
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
      }
    }

    /// <summary>
    /// Registers the menuItem's id for dependency resolution. A duplicate id is reported and
    /// ignored, so references resolve to the first parameter with that id while both parameters
    /// stay loaded.
    /// </summary>
    private void MapParameterIDsToParameter(Ixmetia.DTMKit.DeviceDescription.Parameter _p, XmlNode _node)
    {
      string key = XML.Util.Attr(_node, "id");
      if (this.mAllParameterIDs.ContainsKey(key))
      {
        string msg = string.Format(this.mLocalization.GetResString(Config.DefaultResource + "ERR_TEXT_XMLPARSER_ID_ALREADY_EXISTS"), key);
        this.mBO.Kernel.OnError(msg);
        this.mParseLogger.Error(msg);
      }
      else
        this.mAllParameterIDs.Add(key, _p);
    }

    /// <summary>
    /// Dependency targets may appear later in the document, so the reference is only queued here.
    /// It is linked in SetRemainingDependencyInfo, and the same parameter is always returned.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.Parameter LoadParameterDependencyInfo(Ixmetia.DTMKit.DeviceDescription.Parameter p, XmlNode _node)
    {
      try
      {
        string refOnDependencyParameter = XML.Util.Attr(_node, "dependency_on");
        if (refOnDependencyParameter != null && refOnDependencyParameter != "")
        {
          this.LoadDependencyInfo(p.Dependency, _node);
          TransientParameter transientParameter = new TransientParameter();
          transientParameter.Param = p;
          transientParameter.RefOnDependencyParameter = refOnDependencyParameter;
          this.mTransientParameters.Add(transientParameter);
        }
        return p;
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
        return p;
      }
    }

    /// <summary>
    /// Reads the slot address from the internalId attribute as hex after removing "#": "#1A2F"
    /// gives 0x1A2F, which is 6703. A node without accessInternal, or text that does not parse,
    /// gives address 0.
    /// </summary>
    private uint LoadAddress(XmlNode _node)
    {
      try
      {
        XmlNode xmlNode = _node.SelectNodes("accessChannel/accessInternal").Item(0);
        if (xmlNode == null)
          return 0;
        uint result = 0;
        string internalIdText = XML.Util.Attr(xmlNode, "internalId").Replace("#", "");
        try
        {
          result = Convert.ToUInt32(internalIdText, 16);
        }
        catch (Exception ex)
        {
          KitLogger.GetErrorLogger().Error(string.Empty, ex);
        }
        return result;
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
        return 0;
      }
    }

    /// <summary>
    /// Assigns the dimension registered under the dimension node's id to a numeric parameter. When
    /// the dimension has a unit variable, the parameter is queued so PostBuild can link it to the
    /// parameter that holds that variable.
    /// </summary>
    private void ApplyDimensionToNumeralParam(Manager _paramManager, Ixmetia.DTMKit.DeviceDescription.Parameter p, XmlNode dimNode)
    {
      try
      {
        ParameterNumber pNum = p as ParameterNumber;
        if (pNum == null)
          return;
        string id = XML.Util.Attr(dimNode, "id");
        if (id != null && id.Length > 0)
          pNum.Dimension = _paramManager.Dimensions[id] as Ixmetia.DTMKit.DeviceDescription.Dimension;
        if (pNum.Dimension.UnitVariable == null || pNum.Dimension.UnitVariable.Length <= 0)
          return;
        this.mTransientDependentUnitParams.Add(pNum);
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, dimNode);
      }
    }

    /// <summary>
    /// Returns null when the node has no accessChannel/accessInternal element.
    /// </summary>
    private string LoadMapToVariable(XmlNode _node)
    {
      try
      {
        XmlNode node = _node.SelectSingleNode("accessChannel/accessInternal");
        if (node == null)
          return null;
        return XML.Util.Attr(node, "mapToVariable");
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
        return null;
      }
    }

    /// <summary>
    /// Editable numeric parameter; LoadNumeralValue below builds the same thing and marks it
    /// read-only.
    /// </summary>
    private DRASATOR.DTMLib.Parameter.ValueParameter LoadNumeralParameter(Manager _paramManager, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal, Dependency dependency)
    {
      FactorValueParameter p = new FactorValueParameter(this.mLocalization, dependency);
      this.LoadNumeralType(_paramManager, p, _xmlfile, _node, ref _pVal);
      return p;
    }

    private DRASATOR.DTMLib.Parameter.ValueParameter LoadNumeralValue(Manager _paramManager, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal, Dependency dependency)
    {
      FactorValueParameter p = new FactorValueParameter(this.mLocalization, dependency);
      this.LoadNumeralType(_paramManager, p, _xmlfile, _node, ref _pVal);
      p.ReadOnly = true;
      return p;
    }

    /// <summary>
    /// Fills a numeric parameter from its node: factor, format and offset, the unit via the
    /// referenced dimension, fixed or referenced minimum and maximum, and factory values. The
    /// parameter value is created before the try, so the caller always receives one, even when
    /// later steps fail.
    /// </summary>
    private void LoadNumeralType(Manager _paramManager, FactorValueParameter p, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal)
    {
      _pVal = new ParameterValue(this.mLocalization, p, _paramManager.InstanceDataSet);
      try
      {
        TransientParameter transientParameter = new TransientParameter();
        string factorText = XML.Util.Attr(_node, "factor");
        double parsedFactor = 1.0;
        if (factorText != null && factorText.Length > 0)
        {
          try
          {
            // Both "." and "," are turned into the current decimal separator, so "0.1" and "0,1"
            // both give 0.1. A missing or unparsable factor leaves 1.0, and a missing or
            // unparsable format or offset leaves 0.
            string localizedFactorText = factorText.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            parsedFactor = Convert.ToDouble(localizedFactorText);
          }
          catch (Exception ex)
          {
            KitLogger.GetErrorLogger().Error(string.Empty, ex);
          }
        }
        p.Factor = parsedFactor;
        string formatText = XML.Util.Attr(_node, "format");
        int parsedFormat = 0;
        if (formatText != null)
        {
          try
          {
            parsedFormat = Convert.ToInt32(formatText);
          }
          catch (Exception ex)
          {
            KitLogger.GetErrorLogger().Error(string.Empty, ex);
          }
        }
        p.Format = parsedFormat;
        string offsetText = XML.Util.Attr(_node, "offset");
        int parsedOffset = 0;
        if (offsetText != null)
        {
          try
          {
            parsedOffset = Convert.ToInt32(offsetText);
          }
          catch (Exception ex)
          {
            KitLogger.GetErrorLogger().Error(string.Empty, ex);
          }
        }
        p.Offset = parsedOffset;
        string index = XML.Util.Attr(_node, "dimension");
        if (index.Length == 0)
        {
          this.ShowNodeError("This numeral parameter/value has no dimension attribute set!\nPlease check your device description file!", _node);
        }
        else
        {
          // A plain dimension id is turned into an XPath under physicalDimensions, for example
          // "abc" becomes dimension[@id='abc']. A value containing "/" is taken as an XPath as it
          // is.
          if (index.IndexOf("/") == -1)
            index = string.Format("{0}[@id='{1}']", XMLParameterLoader.CONST_DEFAULT_XPATH_DIMENSION, index);
          XmlNode _dimNode = _xmlfile.DocumentElement.SelectSingleNode(index);
          if (_dimNode != null)
          {
            // Without a unitVariable the unit is fixed: the first unit's id becomes the label text
            // in every language, and the dimension's displayText becomes help. Dimensions with a
            // unit variable get their unit through PostBuild instead.
            if (_dimNode.Attributes["unitVariable"] == null)
            {
              string unit = "";
              XmlNodeList xmlNodeList = _dimNode.SelectNodes("unit");
              if (xmlNodeList.Count == 0)
                this.ShowNodeError("no units in unitlist", _dimNode);
              else
                unit = XML.Util.Attr(xmlNodeList[0], "id");
              p.SetUnit(this.LoadLabelUnit(_dimNode, unit));
            }
            this.ApplyDimensionToNumeralParam(_paramManager, p, _dimNode);
          }
          else
            this.ShowNodeError("The dimension this parameter refers to is not valid.\nEither there is an error in the xpath expression or the referred dimension doesn´t exist.\nPlease check your device description file!", _node);
        }
        XmlNode minimumNode = _node.SelectNodes("minimum").Item(0);
        if (minimumNode != null)
        {
          // Only the first child node is examined. A "parameter" child records a reference in a
          // TransientParameter instead of a fixed limit; a "value" child sets the limit through
          // the parameter's Convert; any other node name sets no limit.
          XmlNode childNode = minimumNode.ChildNodes[0];
          switch (childNode.Name)
          {
            case "parameter":
              string parameterRef = XML.Util.Attr(childNode, "parameterRef");
              transientParameter.MiniumumRefID = parameterRef;
              transientParameter.Param = p;
              transientParameter.HasMinimumRef = true;
              break;
            case "value":
              string limit = XML.Util.Attr(childNode, "limit");
              p.SetMinimum(this.GetValue(p, limit, true));
              break;
          }
        }
        XmlNode maximumNode = _node.SelectNodes("maximum").Item(0);
        if (maximumNode != null)
        {
          XmlNode childNode = maximumNode.ChildNodes[0];
          switch (childNode.Name)
          {
            case "parameter":
              string parameterRef = XML.Util.Attr(childNode, "parameterRef");
              transientParameter.MaximumRefID = parameterRef;
              transientParameter.Param = p;
              transientParameter.HasMaximumRef = true;
              break;
            case "value":
              string limit = XML.Util.Attr(childNode, "limit");
              p.SetMaximum(this.GetValue(p, limit, true));
              break;
          }
        }
        // The transient entry is kept only when a minimum or maximum reference, or a unit
        // reference, was recorded.
        if (transientParameter.HasMinimumRef || transientParameter.HasMaximumRef || transientParameter.HasUnitRef)
          this.mTransientParameters.Add(transientParameter);
        // Factory values are parsed as plain numbers with both separators normalized, without the
        // factor conversion used for the limits. The first one becomes the initial value.
        foreach (XmlNode selectNode in _node.SelectNodes("factoryValue"))
          p.DefaultValues.Add(this.GetValue(p, selectNode.InnerText, false));
        p.SetDefaultValue(0, p.GetDefaultValue(0));
        _pVal.SetValue(p.GetDefaultValue(0), false, false, false);
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
      }
    }

    private DRASATOR.DTMLib.Parameter.ValueParameter LoadSelectionParameter(Manager _paramManager, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal, Dependency dependency)
    {
      FactorValueParameter p = new FactorValueParameter(this.mLocalization, dependency);
      this.LoadSelectionType(_paramManager, p, _xmlfile, _node, ref _pVal);
      return p;
    }

    private DRASATOR.DTMLib.Parameter.ValueParameter LoadSelectionValue(Manager _paramManager, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal, Dependency dependency)
    {
      FactorValueParameter p = new FactorValueParameter(this.mLocalization, dependency);
      this.LoadSelectionType(_paramManager, p, _xmlfile, _node, ref _pVal);
      p.ReadOnly = true;
      return p;
    }

    private DRASATOR.DTMLib.Parameter.ValueParameter LoadSingleSelectionValue(Manager _paramManager, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal, Dependency dependency)
    {
      FactorValueParameter p = new FactorValueParameter(this.mLocalization, dependency);
      this.LoadSelectionType(_paramManager, p, _xmlfile, _node, ref _pVal);
      p.ReadOnly = true;
      return p;
    }

    /// <summary>
    /// Fills a selection parameter: it loads the referenced enumeration, sets the factory values,
    /// the initial value and mapToVariable. A plain selectionName is treated as a selection id
    /// under definition/enumerations; a name containing "/" is used as an XPath as it is.
    /// </summary>
    private void LoadSelectionType(Manager _paramManager, FactorValueParameter p, XmlDocument _xmlfile, XmlNode _node, ref ParameterValue _pVal)
    {
      _pVal = new ParameterValue(this.mLocalization, p, _paramManager.InstanceDataSet);
      try
      {
        string selectionName = XML.Util.Attr(_node, "selectionName");
        string selectionNameXpath = string.Empty;
        if (selectionName.IndexOf("/") == -1)
          selectionNameXpath = "/menustructure/definition/enumerations/selection[@id='" + selectionName + "']";
        else
          selectionNameXpath = selectionName;
        if (selectionNameXpath.Length > 0)
          p.Enum = this.LoadEnumeration(p, _xmlfile, selectionNameXpath);
        XmlNodeList xmlNodeList = _node.SelectNodes("factoryValue");
        if (xmlNodeList != null && xmlNodeList.Count > 0)
        {
          foreach (XmlNode xmlNode in xmlNodeList)
            p.DefaultValues.Add(Convert.ToDouble(xmlNode.InnerText));
          p.SetDefaultValue(0, p.GetDefaultValue(0));
        }
        else
          p.SetDefaultValue(0, Convert.ToDouble(p.Enum.GetLowestKey()));
        _pVal.SetValue(p.GetDefaultValue(0), false, false, false);
        if (p != null)
          p.MapToVariable = this.LoadMapToVariable(_node.ParentNode);
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
      }
    }

    /// <summary>
    /// Builds an Enumeration from every child node of the selected element, using the ordinal
    /// attribute as key and the languageText entries as label. A child that fails is reported and
    /// skipped. When the XPath matches nothing, an error is reported and an empty enumeration is
    /// returned.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.Enumeration LoadEnumeration(FactorValueParameter parameter, XmlDocument _xmlfile, string selectionNameXpath)
    {
      Ixmetia.DTMKit.DeviceDescription.Enumeration enumeration = new Ixmetia.DTMKit.DeviceDescription.Enumeration();
      XmlNode xmlNode = _xmlfile.DocumentElement.SelectSingleNode(selectionNameXpath);
      if (xmlNode != null)
      {
        foreach (XmlNode _node in xmlNode.ChildNodes)
        {
          try
          {
            long key = global::Ixmetia.DTMKit.XML.Util.AttrToInt64(_node, "ordinal");
            Label _label = this.LoadLabel(_node);
            enumeration.Add(key, _label);
            this.LoadDependencyInfoEnumeration(enumeration, key, _node, parameter);
          }
          catch (Exception ex)
          {
            this.ShowNodeError(ex.Message, _node);
          }
        }
      }
      else
        this.mBO.Kernel.OnError(string.Format("Can't load xpath for enumeration '{0}'", selectionNameXpath));
      return enumeration;
    }

    /// <summary>
    /// Items with a non-empty dependency_on get their own Dependency, stored on the enumeration
    /// under the item's ordinal. They are also queued so that SetRemainingDependencyInfo can set
    /// the target parameter.
    /// </summary>
    private void LoadDependencyInfoEnumeration(Ixmetia.DTMKit.DeviceDescription.Enumeration enumeration, long ordinal, XmlNode enumItemNode, FactorValueParameter parameter)
    {
      string refOnDependencyParameter = XML.Util.Attr(enumItemNode, "dependency_on");
      if (refOnDependencyParameter.Length <= 0)
        return;
      Dependency dependency = new Dependency(this.DoCompareDependenciesOnline, this.DoCompareDependenciesOffline);
      this.LoadDependencyInfo(dependency, enumItemNode);
      enumeration.AddDependency(ordinal, dependency);
      XMLParameterLoader.TransientEnumeration transientEnumeration = new XMLParameterLoader.TransientEnumeration();
      transientEnumeration.ParameterOfEnumeration = parameter;
      transientEnumeration.Enumeration = enumeration;
      transientEnumeration.RefOnDependencyParameter = refOnDependencyParameter;
      transientEnumeration.Ordinal = ordinal;
      this.mTransientEnumerations.Add(transientEnumeration);
    }

    /// <summary>
    /// Reports a node-level error to the kernel and the parse logger, with the message, a readable
    /// path and the node's XML. InnerXml is used when OuterXml is empty.
    /// </summary>
    private void ShowNodeError(string msg, XmlNode node)
    {
      string xpath = this.GetXPath(node);
      string str = node.OuterXml == null || node.OuterXml.Length <= 0 ? node.InnerXml : node.OuterXml;
      string errMsg = "ERROR (during XML-Parse-Process):\n'" + msg + "'\n\nAT (xpath-expr.):\n'" + xpath + "' \n\nXML-ELEMENT:\n'" + str + "'";
      this.mBO.Kernel.OnError(errMsg);
      this.mParseLogger.Error(errMsg);
    }

    protected void ShowError(string errorMessage)
    {
      this.mBO.Kernel.OnError(errorMessage);
      this.mParseLogger.Error(errorMessage);
    }

    private string GetXPath(XmlNode _node)
    {
      XmlNode xmlNode = _node;
      string readablePath = "";
      for (; xmlNode != null; xmlNode = xmlNode.ParentNode)
      {
        string attributesAndValues = "";
        if (xmlNode == _node || xmlNode == _node.ParentNode)
          attributesAndValues = this.GetAttributesAndValues(xmlNode);
        readablePath = "/" + xmlNode.Name + attributesAndValues + readablePath;
      }
      return readablePath;
    }

    private string GetAttributesAndValues(XmlNode _node)
    {
      string attributesAndValues = "";
      if (_node != null && _node.Attributes.Count > 0)
      {
        attributesAndValues = "[";
        int attributeIndex = 0;
        foreach (XmlAttribute attribute in _node.Attributes)
        {
          if (attributeIndex > 0)
            attributesAndValues += ", ";
          attributesAndValues = attributesAndValues + "@" + attribute.Name + "='" + attribute.Value + "'";
          ++attributeIndex;
        }
        attributesAndValues += "]";
      }
      return attributesAndValues;
    }

    /// <summary>
    /// Builds the parameter for a function node. Functions marked hmiFunction="true" are skipped by
    /// returning null. A function with child nodes always takes the staged path, whatever its
    /// returnType says. Otherwise returnType "string" gives a string parameter, and any other value
    /// is logged and gives null.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.Parameter LoadFunction(DeviceView view, Manager _paramManager, ParameterGroup _group, XmlDocument _xmlfile, XmlNode _node, DRASATORAccessRights accessReadRightsParam, DRASATORAccessRights accessWriteRightsParam, ref ParameterValue _pVal, Dependency dependency)
    {
      try
      {
        string accessFromServiceInterface = XML.Util.Attr(_node, "accessFromServiceInterface");
        if (XML.Util.Attr(_node, "hmiFunction").Equals("true"))
          return null;
        string returnType = XML.Util.Attr(_node, "returnType");
        if (_node.ChildNodes != null && _node.ChildNodes.Count > 0)
          returnType = "";
        if (returnType != null)
        {
          switch (returnType)
          {
            case "":
              FactorValueParameter function = new FactorValueParameter(this.mLocalization, dependency);
              function.IsFunction = true;
              function.ExcludeUpDownload = true;
              // Staged functions are excluded from upload and download, and their visibility comes
              // from accessFromServiceInterface. A non-empty linkDtmFunction makes the function
              // visible in any case.
              function.DirectMode = Ixmetia.DTMKit.DeviceDescription.Parameter.DirectModeInformation.FunctionStageSelection;
              _pVal = new ParameterValue(this.mLocalization, function, _paramManager.InstanceDataSet);
              function.IsVisible = bool.Parse(accessFromServiceInterface);
              string resetAfterExecute = XML.Util.Attr(_node, "resetAfterExecute");
              function.ResetAfterExecute = resetAfterExecute.Equals("true");
              string reloadData = XML.Util.Attr(_node, "reloadData");
              function.DoUploadAfterFunctionExecuted = reloadData.Equals("true");
              string linkDtmFunction = XML.Util.Attr(_node, "linkDtmFunction");
              if (string.Compare(linkDtmFunction, string.Empty) != 0)
              {
                function.LinkFunctionId = linkDtmFunction;
                function.IsVisible = true;
              }
              string handleOutAsInText = XML.Util.Attr(_node, "handleOutAsIn");
              bool handleOutAsIn = handleOutAsInText.Equals("true");
              XmlNodeList xmlNodeList = _node.SelectNodes("stage");
              // Without stage elements the function node itself is read as a single stage.
              // Otherwise each stage element adds one FunctionStage, in document order.
              if (xmlNodeList.Count == 0)
              {
                function = this.LoadFunctionParameters(function, handleOutAsIn, view, _paramManager, _xmlfile, _group, accessReadRightsParam, accessWriteRightsParam, _node);
              }
              else
              {
                foreach (XmlNode stageNode in xmlNodeList)
                  function = this.LoadFunctionParameters(function, handleOutAsIn, view, _paramManager, _xmlfile, _group, accessReadRightsParam, accessWriteRightsParam, stageNode);
              }
              // Uses the DDF version set by LoadVersionInfos, which runs before the menu tree is
              // loaded.
              this.EnableDisableFunctionStages(function, view.DDFVersion);
              return function;
            case "string":
              // A string function is written as a protocol parameter when isParameter is true;
              // otherwise it is a read-only protocol function. Its maximum length is int.MaxValue.
              ParameterString stringFunction = new ParameterString(this.mLocalization, int.MaxValue, dependency);
              bool _isParameter = false;
              if (_node.Attributes.GetNamedItem("isParameter") is XmlAttribute)
                _isParameter = XML.Util.AttrToBool(_node, "isParameter");
              if (_isParameter)
              {
                stringFunction.ParameterTypeUsedInProtocol = ParameterTypeUsedInProtocol.Parameter;
              }
              else
              {
                stringFunction.ReadOnly = true;
                stringFunction.ParameterTypeUsedInProtocol = ParameterTypeUsedInProtocol.Function;
              }
              _pVal = new ParameterValue(this.mLocalization, stringFunction, _paramManager.InstanceDataSet);
              return stringFunction;
          }
        }
        this.mParseLogger.Error("unknown returnType=" + returnType);
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
      }
      return null;
    }

    /// <summary>
    /// Sets IsEnabled on every stage to the same value: true only when ddfVersion is at least 21
    /// and there is more than one stage. For example, version 21 with 3 stages enables all three,
    /// while version 20, or a single stage, gives false.
    /// </summary>
    protected virtual void EnableDisableFunctionStages(FactorValueParameter function, int ddfVersion)
    {
      bool _disable = false;
      if (ddfVersion >= 21 && function.FunctionStages.Count > 1)
        _disable = true;
      foreach (FunctionStage functionStage in function.FunctionStages)
        functionStage.IsEnabled = _disable;
    }

    /// <summary>
    /// Adds one FunctionStage to pFunc for the functionParameter children of _node, and only when
    /// there is at least one. Each child is loaded like a menu parameter with an empty identifier
    /// and the function's rights, hidden from normal view and marked as a function parameter.
    /// Parameters that fail to load are left out of the stage.
    /// </summary>
    private FactorValueParameter LoadFunctionParameters(FactorValueParameter pFunc, bool handleOutAsIn, DeviceView view, Manager _paramManager, XmlDocument _xmlfile, ParameterGroup _group, DRASATORAccessRights accessReadRightsParam, DRASATORAccessRights accessWriteRightsParam, XmlNode _node)
    {
      XmlNodeList xmlNodeList = _node.SelectNodes("functionParameter");
      FunctionStage p = null;
      if (xmlNodeList.Count > 0)
      {
        p = new FunctionStage();
        foreach (XmlNode parameterNode in xmlNodeList)
        {
          string direction = XML.Util.Attr(parameterNode, "dir");
          ParameterValue _pVal = null;
          Ixmetia.DTMKit.DeviceDescription.Parameter _p = this.LoadParam("", _paramManager, view, _group, _xmlfile, parameterNode, accessReadRightsParam, accessWriteRightsParam, ref _pVal, true);
          if (_p != null)
          {
            _p.IsVisible = false;
            _p.IsFunctionParam = true;
            string upload = XML.Util.Attr(parameterNode, "upload");
            if (upload.Length > 0)
              _p.DoFunctionParamUpload = bool.Parse(upload);
            string show = XML.Util.Attr(parameterNode, "show");
            if (show.Length > 0)
              _p.IsVisibleInFunctionStage = bool.Parse(show);
            // Inputs, and outputs when handleOutAsIn is set, go to the manager, the group and the
            // stage inputs. Other outputs go only to the manager and the stage outputs, never to
            // the group.
            if (!direction.Equals("out") || handleOutAsIn && direction.Equals("out"))
            {
              _paramManager.Add(_p, _pVal);
              _group.Parameters.Add(_p);
              p.AddFunctionInputParameter(_p);
            }
            else
            {
              _paramManager.Add(_p, _pVal);
              p.AddFunctionOutputParameter(_p);
            }
            this.LoadParameterDependencyInfo(_p, parameterNode);
          }
        }
        pFunc.FunctionStages.Add(p);
      }
      return pFunc;
    }

    /// <summary>
    /// Limits (hasFactor true) go through the parameter's own Convert. Other values are parsed with
    /// both "." and "," normalized to the current decimal separator.
    /// </summary>
    private double GetValue(FactorValueParameter p, string val, bool hasFactor)
    {
      double value = 0.0;
      if (hasFactor)
      {
        value = Convert.ToDouble(p.Convert(val, null, null));
      }
      else
      {
        string str = val.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator).Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = Convert.ToDouble(str);
      }
      return value;
    }

    /// <summary>
    /// String parameter with the maxlen attribute as its length and factory values taken from the
    /// val attributes. It is always sent as a protocol parameter.
    /// </summary>
    private ParameterString LoadStringParameter(Manager _paramManager, XmlDocument _xmlfile, XmlNode _n, ref ParameterValue _pVal, Dependency dependency)
    {
      int maxlen = this.LoadMaxLength(_n);
      ParameterString p = new ParameterString(this.mLocalization, maxlen, dependency);
      this.LoadDefaultValueOfParameterString(_n, p);
      _pVal = new ParameterValue(this.mLocalization, p, _paramManager.InstanceDataSet);
      p.ParameterTypeUsedInProtocol = ParameterTypeUsedInProtocol.Parameter;
      return p;
    }

    /// <summary>
    /// String factory values come from the val attribute of each factoryValue element, unlike
    /// numeric ones, which use the element text.
    /// </summary>
    private void LoadDefaultValueOfParameterString(XmlNode stringParameterNode, ParameterString parameterString)
    {
      XmlNodeList xmlNodeList = stringParameterNode.SelectNodes("factoryValue");
      if (xmlNodeList == null || xmlNodeList.Count <= 0)
        return;
      foreach (XmlNode xmlNode in xmlNodeList)
      {
        string defaultValue = XML.Util.Attr(xmlNode, "val");
        parameterString.DefaultValues.Add(defaultValue);
      }
    }

    private int LoadMaxLength(XmlNode node)
    {
      return XML.Util.AttrToInt(node, "maxlen");
    }

    /// <summary>
    /// Collects display text and help text for each languageText language, and a hint only when one
    /// is given. A failing entry is reported and the remaining languages are still read.
    /// </summary>
    private Label LoadLabel(XmlNode _node)
    {
      Label label = new Label(this.mLocalization, "", "", "");
      XmlNodeList xmlNodeList = _node.SelectNodes("languageText");
      if (xmlNodeList != null && xmlNodeList.Count > 0)
      {
        foreach (XmlNode _node1 in xmlNodeList)
        {
          try
          {
            string attr1 = XML.Util.Attr(_node1, "language");
            string attr2 = XML.Util.Attr(_node1, "displayText");
            string attr3 = XML.Util.Attr(_node1, "helpText");
            string attr4 = XML.Util.Attr(_node1, "hint");
            label.Text.Add(attr1, attr2);
            label.Help.Add(attr1, attr3);
            if (attr4 != string.Empty)
              label.Hint.Add(attr1, attr4);
          }
          catch (Exception ex)
          {
            this.ShowNodeError(ex.Message, _node1);
          }
        }
      }
      return label;
    }

    /// <summary>
    /// Label for a fixed unit: every language shows the unit id as text, and the language's
    /// displayText is kept as help.
    /// </summary>
    private Label LoadLabelUnit(XmlNode _node, string unit)
    {
      Label label = new Label(this.mLocalization, "", "");
      XmlNodeList xmlNodeList = _node.SelectNodes("languageText");
      if (xmlNodeList.Count > 0)
      {
        foreach (XmlNode _node1 in xmlNodeList)
        {
          try
          {
            string attr1 = XML.Util.Attr(_node1, "language");
            string attr2 = XML.Util.Attr(_node1, "displayText");
            label.Text.Add(attr1, unit);
            label.Help.Add(attr1, attr2);
          }
          catch (Exception ex)
          {
            this.ShowNodeError(ex.Message, _node1);
          }
        }
      }
      return label;
    }

    /// <summary>
    /// Applies the resolved rights. Read level nobody hides the parameter. Write rights that are
    /// missing or nobody make it read-only. accessReadRightsParam must not be null.
    /// </summary>
    private void LoadAccessRights(Ixmetia.DTMKit.DeviceDescription.Parameter parameter, DRASATORAccessRights accessReadRightsParam, DRASATORAccessRights accessWriteRightsParam)
    {
      parameter.ReadRights = accessReadRightsParam;
      if (accessReadRightsParam.AccessLevel == Ixmetia.IDTMKitRemote.AccessRights.nobody)
        parameter.IsVisible = false;
      parameter.WriteRights = accessWriteRightsParam;
      if (accessWriteRightsParam == null || accessWriteRightsParam != null && accessWriteRightsParam.AccessLevel == Ixmetia.IDTMKitRemote.AccessRights.nobody)
        parameter.ReadOnly = true;
    }

    /// <summary>
    /// Reads rmenu as an int. A missing value gives -1; an unparsable value is reported and also
    /// gives -1.
    /// </summary>
    private int LoadRootMenuIndex(XmlNode _node)
    {
      int rootMenuIndex = -1;
      try
      {
        string s = XML.Util.Attr(_node, "rmenu");
        if (s.Length > 0)
          rootMenuIndex = Convert.ToInt32(s);
      }
      catch (Exception ex)
      {
        this.ShowNodeError(ex.Message, _node);
      }
      return rootMenuIndex;
    }

    /// <summary>
    /// Reads the file through XML.Util.ReadXML and delegates to the string overload.
    /// </summary>
    public static string GetXMLAttributeValue(FileInfo xmlFileDeviceDescription, string xPathElement, string attributName)
    {
      return XMLParameterLoader.GetXMLAttributeValue(XML.Util.ReadXML(xmlFileDeviceDescription.FullName), xPathElement, attributName);
    }

    /// <summary>
    /// Returns the named attribute of the first element matching xPathElement, evaluated from the
    /// document node. Returns an empty string when the element or the attribute is missing.
    /// Malformed XML throws out of LoadXml.
    /// </summary>
    public static string GetXMLAttributeValue(string xmlStringDeviceDescription, string xPathElement, string attributName)
    {
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.RemoveAll();
      xmlDocument.LoadXml(xmlStringDeviceDescription);
      XmlNode xmlNode = xmlDocument.SelectSingleNode(xPathElement);
      if (xmlNode != null)
      {
        XmlNode namedItem = xmlNode.Attributes.GetNamedItem(attributName);
        if (namedItem != null)
          return namedItem.Value;
      }
      return "";
    }

    /// <summary>
    /// Pairs a group with the id it depends on until SetRemainingDependencyInfo resolves the
    /// reference.
    /// </summary>
    private class TransientGroup
    {
      public ParameterGroup Group;
      public string RefOnDependencyParameter;

      public TransientGroup()
      {
        this.RefOnDependencyParameter = "";
      }
    }

    /// <summary>
    /// Records an enumeration item's dependency: which enumeration and ordinal it belongs to, which
    /// parameter owns that enumeration, and the id of the parameter it depends on.
    /// </summary>
    private class TransientEnumeration
    {
      public Ixmetia.DTMKit.DeviceDescription.Enumeration Enumeration;
      public Ixmetia.DTMKit.DeviceDescription.Parameter ParameterOfEnumeration;
      public long Ordinal;
      public string RefOnDependencyParameter;

      public TransientEnumeration()
      {
        this.RefOnDependencyParameter = "";
      }
    }
  }
}
