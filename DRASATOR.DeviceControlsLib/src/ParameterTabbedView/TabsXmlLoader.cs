/*
 * Reads a tabbed-view XML file and adds, for each device container, a TabDeviceContainer of tabs,
 * sub-tabs, parameter groups and parameters to the ParameterTabbedView. Parse stores the manager
 * and kernel that every later step uses, loads the document with external resolution turned off,
 * and reads the root's deviceFamily attribute. An empty or "pumpControl" family keeps every node
 * and looks parameters up by address alone; any other family filters each tab, sub-tab, group and
 * parameter node by operating-mode and sub-device-type attributes and looks parameters up per
 * device type. Most failures are reported through ShowNodeError, which shows and logs the message
 * with the node's XPath and XML, and parsing continues with the next node.
 */
using System.Xml;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.Engine;
using System;
using System.Collections;
using System.IO;
using System.Resources;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.XML;
using static DRASATOR.DTMLib.DeviceTypes.DeviceTypeIdentifierString;
using Manager = DRASATOR.DTMLib.Parameter.Manager;

namespace DRASATOR.DeviceControlsLib.ParameterTabbedView
{
    /// <summary>
    /// Parse is the only public entry point and must be given a manager whose DRASATORKernel is
    /// set, since every helper reports errors through mKernel.
    /// </summary>
    public class TabsXmlLoader
    {
        DRASATOR.DTMLib.Engine.Kernel mKernel = null;

        DRASATOR.DTMLib.Parameter.Manager mManager = null;

        ParameterTabbedView mParameterTabbedViewControl = null;
        System.Xml.XmlDocument mXmlDocument = null;
        string mTabbedViewXmlFile = null;
        int mCurrentDeviceContainerId = -1;
        /// <summary>
        /// Defaults to pump-control mode; Parse only ever switches it off.
        /// </summary>
        bool mIsPumpControlDeviceFamily = true;

        public TabsXmlLoader(ParameterTabbedView parameterTabbedView)
        {
            this.mParameterTabbedViewControl = parameterTabbedView;
        }
        
        /// <summary>
        /// Each stage has its own catch, so a failure in one is reported and the next stage still
        /// runs.
        /// </summary>
        public void Parse(string tabbedViewXmlFile, Manager manager)
        {
            this.mTabbedViewXmlFile = tabbedViewXmlFile;
            this.mManager = manager;
            this.mKernel = manager.DRASATORKernel;

            try
            {
                using (StreamReader streamReader = new StreamReader(tabbedViewXmlFile))
                {
                    XmlTextReader xmlTextReader = new XmlTextReader(streamReader);
                    // With a null XmlResolver, external entities and DTDs referenced by the file
                    // are not fetched.
                    xmlTextReader.XmlResolver = null;
                    mXmlDocument = new XmlDocument();
                    mXmlDocument.Load(xmlTextReader);
                }
            }
            catch (Exception ex)
            {
                // Load errors go through Handler.Error instead of ShowNodeError, as no node exists
                // yet.
                Handler.Error(ErrorNumber.FileFormatNotFit, "Error on parsing TabbedView.xml\n" + ex.Message);
            }

            string deviceFamily = ReadDeviceFamilyInfo(mXmlDocument);
            // "" (no attribute or a failed read) and "pumpControl" keep pump-control mode; any
            // other value turns on per-node filtering.
            if (deviceFamily != "" && deviceFamily != "pumpControl")
            {
                mIsPumpControlDeviceFamily = false;
            }

            XmlNode rootNode = null;
            try
            {
                rootNode = this.mXmlDocument.SelectSingleNode("tabViewStructure");
                LoadTabs(rootNode);
            }
            catch (Exception ex)
            {
                ShowNodeError(ex, rootNode);
            }
        }
                
        /// <summary>
        /// Returns "" when the attribute is absent; a missing root node makes node.Attributes
        /// throw, which is logged, reported and also yields "".
        /// </summary>
        private string ReadDeviceFamilyInfo(XmlDocument mXmlDocument)
        {
            string returnValue = "";
            try
            {
                XmlNode node = mXmlDocument.SelectSingleNode("tabViewStructure");
                XmlAttribute attribute = node.Attributes.GetNamedItem("deviceFamily") as XmlAttribute;
                if (attribute != null)
                {
                    returnValue = attribute.Value;
                }
            }
            catch (Exception ex)
            {
                this.mKernel.ErrorLogger.Error("Error while reading device family info of TabbedView.xml: \n" + ex.ToString());
                this.mKernel.OnError("Unknown error while reading device family info of TabbedView.xml. Check error log for detailed information");
            }
            return returnValue;
        }

        /// <summary>
        /// The whole XML tree is walked once per device container, so each container gets its own
        /// filtered copy of the tabs.
        /// </summary>
        private void LoadTabs(XmlNode rootNode)
        {
            // Devices
            foreach (DeviceContainer deviceContainer in mKernel.DeviceContainers)
            {
                this.mCurrentDeviceContainerId = deviceContainer.Id;
                TabDeviceContainer tabDeviceContainer = new TabDeviceContainer(deviceContainer.Id);

                // Top-level tabs are added even when they end up with no groups, unlike sub-tabs
                // in LoadTab.
                foreach (XmlNode tabNode in rootNode.SelectNodes("tabControl/tab"))
                {
                    bool nodeIsSupported = true;

                    if (!mIsPumpControlDeviceFamily)
                    {
                        nodeIsSupported = CheckIfNodeIsSupported(deviceContainer, tabNode);
                    }                   

                    if (nodeIsSupported)
                    {
                        Tab tab = new Tab();
                        tab.Label = LoadLabel(tabNode);
                        LoadTab(tab, tabNode, deviceContainer);
                        tabDeviceContainer.TheFourMainTabs.Add(tab);
                    }
                }
                this.mParameterTabbedViewControl.TabDeviceContainers.Add(tabDeviceContainer);
            }
        }

        /// <summary>
        /// Recurses through nested tabControl/tab elements, loading sub-tabs first and then this
        /// tab's own groups and control.
        /// </summary>
        private void LoadTab(Tab tab, XmlNode tabNode, DeviceContainer deviceContainer)
        {
            XmlNodeList subTabs = tabNode.SelectNodes("tabControl/tab");
            if (subTabs != null && subTabs.Count > 0)
            {
                tab.SubTabs = new ArrayList();
                
                foreach (XmlNode subTabNode in subTabs)
                {
                    try
                    {
                        bool nodeIsSupported = true;

                        if (!mIsPumpControlDeviceFamily)
                        {
                            nodeIsSupported = CheckIfNodeIsSupported(deviceContainer, subTabNode);
                        }

                        if (nodeIsSupported)
                        {
                            Tab subTab = new Tab();
                            subTab.Label = LoadLabel(subTabNode);
                            LoadTab(subTab, subTabNode, deviceContainer);
                            // A sub-tab is kept only if it got at least one group or an
                            // EmbeddedDTMPO other than string.Empty.
                            if ((subTab.Groups != null && subTab.Groups.Count > 0) || subTab.EmbeddedDTMPO != string.Empty)
                            {
                                tab.SubTabs.Add(subTab);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowNodeError(ex, subTabNode);
                    }
                }
            }
            

            try
            {
                LoadTabContent(tab, tabNode, deviceContainer);
            }
            catch (Exception ex)
            {
                ShowNodeError(ex, tabNode);
            }

        }

        /// <summary>
        /// Both checks always run, so a node missing both attributes gets two error reports; it is
        /// supported only when both return true.
        /// </summary>
        private bool CheckIfNodeIsSupported(DeviceContainer deviceContainer, XmlNode currentNode)
        {            
            bool retVal = false;
            bool deviceTypeSupported = false;

            bool operationModeSupported = CheckIfOperationModeIsSupported(deviceContainer, currentNode);
            deviceTypeSupported = CheckIfDeviceTypeIsSupported(deviceContainer, currentNode);

            if (operationModeSupported && deviceTypeSupported)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// True as soon as one sub-device of the container has its type attribute set true on the
        /// node; false for a container with no sub-devices.
        /// </summary>
        private bool CheckIfDeviceTypeIsSupported(DeviceContainer deviceContainer, XmlNode currentNode)
        {
            bool retVal = false;
            try
            {
                foreach (DRASATOR.DTMLib.DeviceTypes.DRASATORSubDevice subDevice in deviceContainer.ContainedSubDevices)
                {
                    string attributeName;
                    // HMI sub-devices are matched by their HmiType, all others by their type
                    // identifier string, each mapped to an attribute name.
                    if (subDevice.ModuleType == IDTMLib.DeviceInformation.ModuleType.HMI)
                    {
                        attributeName = DeviceTypeIdentifierString.GetMappedHmiTypeIdentifierString(subDevice.HmiType);
                    }
                    else
                    {
                        attributeName = DeviceTypeIdentifierString.GetMappedSubdeviceTypeAttributeName(subDevice.TypeIdentifierString);
                    }
                    

                    XmlAttribute attribute = currentNode.Attributes.GetNamedItem(attributeName) as XmlAttribute;
                    if (attribute != null)
                    {
                        retVal = Util.AttrToBool(currentNode, attribute.Name);
                    }
                    else
                    {
                        // A missing attribute is reported and that sub-device counts as
                        // unsupported; the loop goes on to the next one.
                        string msg = string.Format("Error while parsing TabbedView.xml: Attribute with name '{0}' not found", subDevice.TypeIdentifierString);
                        ShowNodeError(new Exception(msg), currentNode);
                    }

                    // E.g. sub-devices A with attribute "false" and B with "true": A leaves retVal
                    // false, B sets it true and the loop stops.
                    if (retVal)
                    {
                        // Found subdevice that is suppported, break inner loop
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                this.mKernel.ErrorLogger.Error(ex.ToString());
                this.mKernel.OnError(ex.Message);
            }

            return retVal;
        }

        private bool CheckIfOperationModeIsSupported(DeviceContainer deviceContainer, XmlNode currentNode)
        {
            bool retVal = false;
            try
            {
                // The attribute name is the kernel's operating mode in lower case, e.g. a mode
                // named Xyz looks for attribute "xyz"; a missing attribute is reported and gives
                // false.
                XmlAttribute attribute = currentNode.Attributes.GetNamedItem(this.mKernel.OperatingMode.ToString().ToLower()) as XmlAttribute;
                if (attribute != null)
                {
                    retVal = Util.AttrToBool(currentNode, attribute.Name);
                }
                else
                {
                    string msg = string.Format("Error while parsing TabbedView.xml: Attribute with name '{0}' not found", this.mKernel.OperatingMode.ToString().ToLower());
                    ShowNodeError(new Exception(msg), currentNode);
                }
            }
            catch (Exception ex)
            {
                this.mKernel.ErrorLogger.Error(ex.ToString());
                this.mKernel.OnError(ex.Message);
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Each languageText child adds its displayText and helpText under its language; an entry
        /// that throws is reported and the rest still load, and with no entries the label keeps its
        /// initial empty texts.
        /// </summary>
        private Label LoadLabel(XmlNode tabNode)
        {
            Label labelResult = new Label("", "");
            XmlNodeList nodeList = tabNode.SelectNodes("languageText");
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (XmlNode node in nodeList)
                {
                    try
                    {
                        string language = Util.Attr(node, "language");
                        string displayText = Util.Attr(node, "displayText");
                        string helpText = Util.Attr(node, "helpText");
                        labelResult.Text.Add(language, displayText);
                        labelResult.Help.Add(language, helpText);
                    }
                    catch (Exception ex)
                    {
                        ShowNodeError(ex, node);
                    }
                }
            }
            return labelResult;
        }

        private void LoadTabContent(Tab tab, XmlNode tabNode, DeviceContainer deviceContainer)
        {
            // Load groups
            XmlNodeList groups = tabNode.SelectNodes("group");
            // tab.Groups is only replaced when group elements exist; otherwise it keeps whatever
            // the Tab had.
            if (groups != null && groups.Count > 0)
            {
                tab.Groups = new ArrayList();

                foreach (XmlNode node in groups)
                {
                    try
                    {
                        bool nodeIsSupported = true;

                        if (!mIsPumpControlDeviceFamily)
                        {
                            nodeIsSupported = CheckIfNodeIsSupported(deviceContainer, node);
                        }

                        if (nodeIsSupported)
                        {
                            TabParameterGroup tabParameterGroup = new TabParameterGroup();
                            tabParameterGroup.Label = LoadLabel(node);           
                            
                            GetParameters(tabParameterGroup.Parameters, node, deviceContainer);
                            // Groups that resolved no parameters are dropped, so a group whose
                            // every parameter was filtered out or not found does not show.
                            if (tabParameterGroup.Parameters != null && tabParameterGroup.Parameters.Count > 0)
                            {
                                tab.Groups.Add(tabParameterGroup);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowNodeError(ex, node);
                    }
                }
            }

            // Load EmbeddedDTMPO
            XmlNode controlNode = tabNode.SelectSingleNode("control");
            // A control element's className is kept as the tab's embedded DTM class; with several,
            // only the first is read.
            if (controlNode != null)
            {
                tab.EmbeddedDTMPO = Util.Attr(controlNode, "className");
            }
        }

        /// <summary>
        /// Read and get parameter from kernel's parameters
        /// </summary>       
        private void GetParameters(ArrayList parameters, XmlNode groupNode, DeviceContainer deviceContainer)
        {
            // Appends to the caller's list; filtered-out or unresolvable parameter nodes add
            // nothing.
            XmlNodeList parameterNodes = groupNode.SelectNodes("parameter");
            if (parameterNodes != null && parameterNodes.Count > 0)
            {
                foreach (XmlNode parameterNode in parameterNodes)
                {
                    try
                    {
                        bool paramIsSupported = true;

                        if (!mIsPumpControlDeviceFamily)
                        {
                            paramIsSupported = CheckIfNodeIsSupported(deviceContainer, parameterNode);
                        }

                        if (paramIsSupported)
                        {
                            int tabbedViewInternalId = -1;
                            tabbedViewInternalId = LoadAddress(parameterNode);
                            // LoadAddress returns -1 on failure after reporting it; any negative
                            // id, e.g. internalId "-5", is also rejected here, and the
                            // non-negative check makes the uint cast below exact.
                            if (tabbedViewInternalId > -1)
                            {
                                if (mIsPumpControlDeviceFamily)
                                {
                                    GetPumpControlParameters(ref parameters, (uint)tabbedViewInternalId);
                                }
                                else
                                {
                                    GetPumpDriveParameters(ref parameters, deviceContainer, (uint)tabbedViewInternalId, parameterNode);
                                }                                
                            }
                            else
                            {
                                string msg = string.Format("TabbedView.xml parse error while trying to parse internalId '{0}' of parameter node", parameterNode.InnerText);
                                ShowNodeError(new Exception(msg), parameterNode);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowNodeError(ex, parameterNode);
                    }
                }
            }
        }

        /// <summary>
        /// One parameter node can add several entries, one per enabled device type found in this
        /// container.
        /// </summary>
        private void GetPumpDriveParameters(ref System.Collections.ArrayList parameters, DeviceContainer deviceContainer, uint slotAddress, XmlNode parameterNode)
        {            
            ArrayList deviceTypesOfParameter = DeviceTypesParserHelper.LoadEnabledDeviceTypesOfParameter(parameterNode, (DRASATOR.DTMLib.DTMBO)this.mKernel.BO, this.mTabbedViewXmlFile);

            // When any enabled type is HMI, only the parameter at sub-device 0 is looked up and
            // the other types are ignored.
            if (DeviceTypesHelper.ContainsHmiDeviceType(deviceTypesOfParameter))
            {
                uint hmiSubDeviceId = 0;
                Parameter param = this.mManager.GetParameter(hmiSubDeviceId, slotAddress);
                if (param != null)
                {
                    parameters.Add(param);
                    return;
                }
                else
                {
                    // Both branches report a missing parameter through OnError and go on without
                    // adding it.
                    string msg = GetErrorMessageTabbedViewParameterNotFound(slotAddress);
                    mKernel.OnError(msg);
                    return;
                }
            }

            foreach (DeviceTypesId deviceTypesId in deviceTypesOfParameter)
            {
                Parameter param = this.mManager.GetParameterByDeviceContainerAndDeviceType(deviceContainer.Id, deviceTypesId, slotAddress);

                if (param != null)
                {
                    parameters.Add(param);
                }
                else
                {
                    string msg = GetErrorMessageTabbedViewParameterNotFound(slotAddress);
                    mKernel.OnError(msg);                    
                }
            }
        }

        /// <summary>
        /// Shows the address in decimal and hex, e.g. 255 gives "'255'(ff)".
        /// </summary>
        private string GetErrorMessageTabbedViewParameterNotFound(uint slotAddress)
        {
            return string.Format("Error while trying to get tabbed view parameter with internalId '{0}'({1})", slotAddress.ToString(), slotAddress.ToString("x"));
        }

        private void GetPumpControlParameters(ref System.Collections.ArrayList parameters, uint slotAddress)
        {
            // In pump-control mode an address with no parameter is skipped without any report.
            Parameter param = mManager.GetParameter(slotAddress);
            if (param != null)
            {
                parameters.Add(param);
            }
        }

        /// <summary>
        /// Reads internalId as hex when it starts with '#', e.g. "#1A" gives 26, and as decimal
        /// otherwise, e.g. "26" gives 26.
        /// </summary>
        private int LoadAddress(XmlNode parameterNode)
        {
            try
            {
                if (parameterNode == null) return -1;

                int slotAddress = -1;
                try
                {
                    string str = Util.Attr(parameterNode, "internalId"); // address of DRASATORParameter
                    // An empty internalId makes Substring throw, which ends in the catch below and
                    // a return of -1.
                    if (str.Substring(0, 1) == "#")
                    {
                        // Every '#' is removed, not only the leading one, before the base-16
                        // conversion.
                        str = str.Replace("#", "");
                        slotAddress = Convert.ToInt32(str, 16);
                    }
                    else
                    {
                        slotAddress = Convert.ToInt32(str);
                    }
                }
                catch (Exception ex)
                {
                    this.mKernel.ErrorLogger.Error(ex.ToString());
                    // The full exception is logged here and a new one carrying only its message
                    // goes to the outer catch, which reports it with the node and returns -1.
                    throw new Exception(ex.Message);
                }
                return slotAddress;
            }
            catch (Exception ex)
            {
                ShowNodeError(ex, parameterNode);
                return -1;
            }
        }

        private void ShowNodeError(Exception ex, XmlNode node)
        {
            string message = ex.Message;
            string xpath = GetXPath(node);
            // For a null node both the XPath and the XML part are empty; OuterXml is preferred and
            // InnerXml is used only when OuterXml is empty.
            string xml = node == null ? "" : (node.OuterXml != null && node.OuterXml.Length > 0 ? node.OuterXml : node.InnerXml);
            string _errormessage = "ERROR (during XML-Parse-Process):"
                + "\n'" + message + "'"
                + "\n\nAT (xpath-expr.):"
                + "\n'" + xpath + "' "
                + "\n\nXML-ELEMENT:"
                + "\n'" + xml + "'";

            // The message is shown to the user first, then logged together with the full exception
            // text.
            this.mKernel.OnError(_errormessage);
            this.mKernel.ErrorLogger.Error(_errormessage + "\n\n" + ex.ToString());
        }

        /// <summary>
        /// Builds the path by walking ParentNode up to the document, prepending "/Name" at each
        /// step; attributes are listed only for the node and its parent.
        /// </summary>
        private string GetXPath(XmlNode _node)
        {
            XmlNode _current_node = _node;
            string _result = "";

            while (_current_node != null)
            {
                string _attr_value = "";
                // E.g. a parameter in a group yields
                // "/#document/tabViewStructure/tabControl/tab/group[@a='1']/parameter[@internalId='#1A']",
                // the higher ancestors shown without attributes.
                if (_current_node == _node || _current_node == _node.ParentNode)
                {
                    _attr_value = GetAttributesAndValues(_current_node);
                }
                _result = "/" + _current_node.Name + _attr_value + _result;

                _current_node = _current_node.ParentNode;
            }

            return _result;
        }

        private string GetAttributesAndValues(XmlNode _node)
        {
            string _result = "";
            if (_node != null && _node.Attributes != null && _node.Attributes.Count > 0)
            {
                _result = "[";
                int _counter = 0;
                foreach (XmlAttribute _attribute in _node.Attributes)
                {
                    if (_counter > 0)
                    {
                        _result += ", ";
                    }
                    _result += "@" + _attribute.Name + "='" + _attribute.Value + "'";
                    ++_counter;
                }
                _result += "]";
            }
            return _result;
        }
    }
}
