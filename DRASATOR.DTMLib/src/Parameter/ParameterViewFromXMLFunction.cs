/*
 * Builds the parameter views for one function from that function's entry in an XML file named by a
 * subclass, and resolves each listed parameter and group against the device description manager.
 * Reading Views triggers a full rebuild: the file is loaded, the single Function element whose
 * functionId matches FunctionId is selected, and Parse walks its Parameter, Group, axisdescription
 * and charttype children. The walk also fills shared state: the startup list, the per-device-type
 * owner lists, the axis label table, AutoStart and the chart type. The public query methods read
 * that state, so they answer for the last time Views was read.
 */
using System;
using System.Xml;
using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.DeviceTypes;
using String = System.String;

namespace DRASATOR.DTMLib.Parameter
{
    public abstract class ParameterViewFromXMLFunction : ParameterDisplayFunction
    {
        # region members

        /// <summary>
        /// Parameters to show when the function starts. Parse clears it and refills it from
        /// Parameter elements and from visible groups.
        /// </summary>
        private ArrayList mParametersStartup       = new ArrayList();
        /// <summary>
        /// Device types enabled for the parameter being parsed. ParseParameter replaces it on every
        /// call, so between calls it holds only the last parameter's list.
        /// </summary>
        private ArrayList mEnabledParameterDeviceTypes = new ArrayList();
        /// <summary>
        /// Parameters whose first enabled device type is PumpDrive. SetParameterOwner fills it.
        /// </summary>
        private ArrayList mPumpDriveParameter = new ArrayList();
        private ArrayList mPumpDriveHMIParameter = new ArrayList();
        /// <summary>
        /// Maps an axis id to its Label. It is never cleared, so over repeated builds the first
        /// label seen for an id is kept.
        /// </summary>
        private Hashtable mAxisDescription         = new Hashtable();
        private string    mChartType = String.Empty;

        # endregion

        # region construction

        /// <summary>
        /// AutoStart starts false. Only an autoStart="true" attribute changes it, and nothing in
        /// this class resets it.
        /// </summary>
        protected ParameterViewFromXMLFunction(Ixmetia.DTMKit.DTMBObase bo) : base(bo)
        {
            mBO        = bo;
            AutoStart  = false;
        }

        # endregion

        #region properties

        // functions.xml datei
        abstract protected string XMLFile { get; }

        #endregion

        #region public

        /// <summary>
        /// Each read reparses the XML, which rebuilds the views and resets the startup and owner
        /// lists. Returns null if no Function element matches, or more than one does. On an
        /// exception, OnFatal is called and the partly filled views are returned.
        /// </summary>
        public override ParameterViews Views
        {
            get
            {
                return BuildFromXML(FunctionId);
            }
        }


        public ArrayList ParametersStartup
        {
            get
            {
                return mParametersStartup;
            }
        }

        #endregion

        #region private

        private ParameterViews BuildFromXML(int functionId)
        {
            ParameterViews views = new ParameterViews();

            string xmlFilename = XMLFile;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlTextReader reader = new XmlTextReader(xmlFilename);
                // Without a resolver, the reader does not fetch external resources such as DTDs or
                // external entities while loading.
                reader.XmlResolver = null;
                xmlDoc.Load(reader);
                reader.Close();


                // The integer id is inserted directly, so functionId 21 yields
                // Function[@functionId='21'].
                string xpath = @"/DRASATOR/Functions/Function[@functionId='" + functionId + "']";

                XmlNodeList nodes = xmlDoc.SelectNodes(xpath);

                if (nodes == null || nodes.Count != 1) { return null; }


                Parse(views, nodes[0], functionId, xmlFilename);
            }
            catch ( Exception ex )
            {
                mBO.Kernel.OnFatal(xmlFilename, ex);
            }

            return views;
        }


        /// <summary>
        /// Only the exact text "false" hides a node. A missing attribute, or a value such as
        /// "False" under the default case-sensitive compare, counts as visible.
        /// </summary>
        private bool CheckVisibleOnFunctionStart(XmlNode node)
        {
            XmlAttribute attr = node.Attributes["visibleOnFunctionStart"];
            if (attr != null && String.Compare(attr.Value, "false") == 0)
            {
                return false;
            }
            return true;
        }

        private void Parse(ParameterViews views, XmlNode node, int functionId, string functionsXmlFilePath)
        {
            // Cleared first so that repeated reads of Views do not append duplicates.
            mEnabledParameterDeviceTypes.Clear();
            mPumpDriveParameter.Clear();
            mPumpDriveHMIParameter.Clear();

            Ixmetia.DTMKit.DeviceDescription.Manager parameterManager = ( mBO.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters ).Manager;

            // One FunctionView, keyed by the function's Name, holds every parameter and group of
            // the function.
            ParameterView fView = new FunctionView( base.Name, Label, new Ixmetia.Common.Localization.Label( mBO.Kernel.Localization, "", "" ) );
            views.Add(base.Name, fView);

            XmlAttribute attr = node.Attributes["updateDelay"];
            if (attr != null)
            {
                // The value is read as milliseconds, so "500" gives 0.5 s. Non-numeric text
                // throws, and BuildFromXML reports that as fatal.
                base.UpdateTime = new TimeSpan(0, 0, 0, 0, Int32.Parse(attr.Value));
            }

            attr = node.Attributes["autoStart"];
            if (attr != null && String.Compare(attr.Value, "true") == 0)
            {
                AutoStart = true;
            }

            XmlNodeList paramNodes = node.SelectNodes("Parameter");

            mParametersStartup.Clear();

            foreach (XmlNode paramnode in paramNodes)
            {
                ParseParameter(fView, paramnode, parameterManager, functionId, functionsXmlFilePath);
            }

            // Groups are parsed after the single parameters, so the startup list holds the direct
            // parameters first and then the group members.
            ParseGroups(fView, node);
            ParseAxisDescription(node);
            ParseChartType(node);
        }

        private void ParseParameter(ParameterView view, XmlNode paramnode, 
                                    Ixmetia.DTMKit.DeviceDescription.Manager manager, 
                                    int functionId,
                                    string functionsXmlFilePath )
        {
            // This list decides which sub-device is searched. An empty list falls back to
            // PumpDrive in GetDeviceType.
            mEnabledParameterDeviceTypes = DeviceTypesParserHelper.LoadEnabledDeviceTypesOfParameter(paramnode, (DTMBO)mBO, functionsXmlFilePath);
            DeviceTypesId deviceTypesOfParameter = GetDeviceType(mEnabledParameterDeviceTypes);

            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = null;
            XmlAttribute attrId = paramnode.Attributes["id"];
            if (attrId != null)
            {
                // normal parameter
                parameter = GetParameterFromHmiOrPump(attrId.Value, 0, deviceTypesOfParameter, manager);
            }
            else
            {
                // hidden parameter (not defined in GSDML)
                attrId = paramnode.Attributes["internalId"];
                if (attrId != null)
                {
                    // The internal id is read as hexadecimal, so "1A" gives 26. Invalid text
                    // throws and aborts the whole build.
                    uint iid = Convert.ToUInt32(attrId.Value, 16);
                    parameter = GetParameterFromHmiOrPump(null, iid, deviceTypesOfParameter, manager);
                }
            }

            if (parameter != null)
            {
                // main menus: Autoupdate!!
                if (functionId == 21)
                {
                    parameter.IsAutoRefresh = true;
                }

                view.Group.Parameters.Add(parameter);

                if (this.CheckVisibleOnFunctionStart(paramnode))
                {
                    mParametersStartup.Add(parameter);
                }

                // An owner is recorded only when device types were listed. A parameter that fell
                // back to PumpDrive is not added to the pump-drive list.
                if(mEnabledParameterDeviceTypes.Count != 0)
                {
                    SetParameterOwner(mEnabledParameterDeviceTypes, parameter);
                }
            }
            else
            {
                // If neither id nor internalId is present, attrId is null and "N/A" is reported.
                // Otherwise the unresolved id text is reported, and parsing goes on with the next
                // parameter.
                string errorText = "N/A";
                if(attrId != null)
                {
                    errorText = attrId.Value;
                }

                string msg = String.Format(Ixmetia.DTMKit.Localisation.Manager.GetResString(Config.DefaultResource + "ERR_TEXT_FUNCTION_XML_PARAM_NOT_FOUND"), functionId, errorText);
                mBO.Kernel.OnError(msg);
            }
        }

        /// <summary>
        /// When several device types are enabled, only the first one counts.
        /// </summary>
        private DeviceTypesId GetDeviceType(ArrayList enabledParameterDeviceTypes)
        {
            if(enabledParameterDeviceTypes.Count == 0)
            {
                return DeviceTypesId.PumpDrive;
            }

            return (DeviceTypesId)enabledParameterDeviceTypes[0];
        }

        private void ParseGroups(ParameterView view, XmlNode node)
        {
            XmlNodeList groupNodes = node.SelectNodes("Group");

            // now for each Group in V3 FCT

            foreach (XmlNode groupnode in groupNodes)
            {
                XmlAttribute idAttr = groupnode.Attributes["id"];
                string groupId = idAttr.Value;

                // get Group/ParameterList from V4 DT
      
                ParameterGroup group = SearchGroup(groupId);
                // Groups that cannot be found, or that have no parameters, are skipped without an
                // error.
                if (group != null)
                {
                    view.Group.Groups.Add(group);

                    if (this.CheckVisibleOnFunctionStart(groupnode))
                    {
                        // The group's parameters are added one by one. A parameter listed both
                        // directly and in a visible group appears twice in the list.
                        mParametersStartup.AddRange(group.Parameters);
                    }
                }
            }
        }

        private void ParseAxisDescription(XmlNode node)
        {
            XmlNode axisNode = node.SelectSingleNode("axisdescription");
            if (axisNode != null)
            {
                XmlNodeList axisNodes = axisNode.SelectNodes("axis");   

                // for each axis in V3 FCT

                foreach (XmlNode axis in axisNodes)
                {
                    XmlAttribute idAttr = axis.Attributes["id"];

                    // Axes without an id are skipped. For a repeated id, the label loaded first is
                    // kept.
                    if (idAttr != null && !mAxisDescription.Contains(idAttr.Value))
                    {
                        mAxisDescription.Add(idAttr.Value, LoadLabel(axis));
                    }
                }
            }
        }

        private void ParseChartType(XmlNode node)
        {
            XmlNode charttypeNode = node.SelectSingleNode("charttype");

            if (charttypeNode != null)
            {
                XmlAttribute valueAttr = charttypeNode.Attributes["value"];

                if (valueAttr != null)
                {
                    // Set only when the attribute exists. Otherwise the previous value stays,
                    // which is empty before any chart type has been read.
                    ChartType = valueAttr.Value;
                }
            }
        }

        private Ixmetia.DTMKit.DeviceDescription.Parameter GetParameterFromHmiOrPump(string menuId, uint internalId, DeviceTypesId deviceTypesId, Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            // With exactly one sub-device, device types are not matched, and that sub-device is
            // used if it is enabled.
            bool isOneSubDevice = ((Kernel)mBO.Kernel).AllSubDevices.Length == 1;

            // The first enabled sub-device that matches decides the result. Its NSubDev is used
            // for the lookup, and the manager's answer is returned even if it is null, without
            // trying later sub-devices.
            foreach (DRASATORSubDevice subdevice in ((Kernel)mBO.Kernel).AllSubDevices)
            {
                if (subdevice.IsEnabled == false)
                {
                    continue;
                }

                // is it pump or hmi parameter?
                if (isOneSubDevice || IsSameDeviceTypeOrHmi(subdevice.DeviceTypesId, deviceTypesId))
                {
                    // A non-empty menu id takes precedence. An id attribute with an empty value
                    // therefore falls through to a lookup by internal id 0.
                    if (menuId != null && menuId.Length > 0)
                    {
                        return manager.GetParameter((uint)subdevice.NSubDev, menuId);
                    }

                    return manager.GetParameter((uint)subdevice.NSubDev, internalId);
                }
            }

            return null;
        }

        private bool IsSameDeviceTypeOrHmi(DeviceTypesId deviceTypesIdOfSubDevice, DeviceTypesId deviceTypesId)
        {
            // Two different types also match when DeviceTypesHelper.IsHmi classifies both of them
            // as HMI.
            return (deviceTypesId == deviceTypesIdOfSubDevice ||
                   (DeviceTypesHelper.IsHmi(deviceTypesId) && DeviceTypesHelper.IsHmi(deviceTypesIdOfSubDevice)));
        }

        /// <summary>
        /// Builds one Label per axis, adding display and help text per language. An exception on
        /// one languageText entry is reported and the remaining entries are still processed. If
        /// only the help Add fails, the text for that language stays without help.
        /// </summary>
        private Label LoadLabel(XmlNode _node)
        {
            Label label = new Label("", "");

            XmlNodeList textNodes = _node.SelectNodes("languageText");
            if (textNodes != null &&
                textNodes.Count > 0)
            {
                foreach (XmlNode languageText in textNodes)
                {
                    try
                    {
                        string lang = Ixmetia.DTMKit.XML.Util.Attr(languageText, "language");
                        string text = Ixmetia.DTMKit.XML.Util.Attr(languageText, "displayText");
                        string help = Ixmetia.DTMKit.XML.Util.Attr(languageText, "helpText");

                        label.Text.Add(lang, text);
                        label.Help.Add(lang, help);
                    }
                    catch (Exception ex)
                    {
                        mBO.Kernel.OnError("Can not get axis description for histogram function! ", ex);
                    }
                }
            }

            return label;
        }

        private void SetParameterOwner(ArrayList enableDeviceTypes, Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
        {
            // Only the first enabled type decides the owner list. Types other than the two listed
            // here are ignored.
            switch((DeviceTypesId)enableDeviceTypes[0])
            {
                case DeviceTypesId.PumpDrive:
                    mPumpDriveParameter.Add(parameter);
                    break;

                case DeviceTypesId.PumpDriveHMI:
                    mPumpDriveHMIParameter.Add(parameter);
                    break;
            }
        }

        private ParameterGroup SearchGroup(string id)
        {
            // Looks through every view of the device description manager. The first view that has
            // a group with this id and at least one parameter supplies the group.
            ParameterViews _views = ( mBO.Kernel.Configuration.Parameters as Ixmetia.DTMKit.DeviceDescription.Parameters ).Manager.Views;

		    foreach(ParameterView _view in _views.View.Values)
            {
                ParameterGroup _group = _view.GroupByID(id);
                if (_group != null && _group.ParameterCount > 0)
                {
                    return _group;
                }
            }

            return null;
        }

        # endregion

        #region startup

        /// <summary>
        /// Answers from the list filled by the last parse, so it is meaningful only after Views has
        /// been read. The same holds for the two owner checks below.
        /// </summary>
        public bool IsStartupParameter(ParameterNumber parameter)
        {
            return mParametersStartup.Contains(parameter);
        }

        public bool IsPumpDriveParameter(Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
        {
            return mPumpDriveParameter.Contains(parameter);
        }

        public bool IsPumpDriveHMIParameter(Ixmetia.DTMKit.DeviceDescription.Parameter parameter)
        {
            return mPumpDriveHMIParameter.Contains(parameter);
        }

        #endregion

        #region MenuAxisDescription

        /// <summary>
        /// An unknown axis id gets a new empty Label rather than null.
        /// </summary>
        public Label AxisDescription(string axisID)
        {
            if (mAxisDescription.ContainsKey(axisID))
            {
                return (Label)mAxisDescription[axisID];
            }
            return new Label("", "");
        }

        #endregion

        #region boolean

        public bool AutoStart
        {
            get;
            // Only Parse sets this, and only to true, when the XML asks for auto start.
            private set;
        }

        #endregion

        #region ChartType

        public string ChartType
        {
            get
            {
                return mChartType;
            }

            set
            {
                mChartType = value;
            }
        }

        #endregion
    }
}
