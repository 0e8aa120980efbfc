/*
 * Reads a device description XML file into a menustructureType tree and builds two lists from it:
 * named selections with their ordinals and texts, and device database parameters from menu items
 * that carry an internal access channel. Load finds the file and deserializes it. Parse calls Load
 * if needed, then CheckDefinition, then CheckMenuTree, then CombineParameterAndSelections, and
 * marks itself done only after a run succeeds. Definitions must come before the menu tree because
 * each menu item looks up the default device type among the selections. Parameters are linked to
 * selections only once both lists exist.
 */
using System;
using DRASATOR.DlStKit.BaseLib;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using DRASATOR.DlStKit.BaseLib.Misc;
using DRASATOR.DlStKit.BaseLib.DeviceDBHelper;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.IBaseLib.Parameter;
namespace DRASATOR.DlStKit.PumpWare.Lib.MenuStructur
{
    public class MenuStructureHandler : SimpleObjectFactoryUser
    {
        /// <summary>
        /// Root of the deserialized file; it stays null until a Load call succeeds, and Parse reads
        /// it directly.
        /// </summary>
        private menustructureType XMLList;
        /// <summary>
        /// Filled by CheckDefinition and read by CheckMenuItem, CombineParameterAndSelections and
        /// both lookup methods.
        /// </summary>
        public List<SelectionObject> SelectionObjectList = new List<SelectionObject>();
        /// <summary>
        /// Gets one entry for each menu item that has an access channel with a sapToken, in tree
        /// order.
        /// </summary>
        public List<DeviceDBParameter> DeviceDBParameterList = new List<DeviceDBParameter>();
        public List<DeviceDBParameter> DeviceConfigParameterList = new List<DeviceDBParameter>();
        /// <summary>
        /// Set only after a successful deserialize; Parse checks it to decide whether it must call
        /// Load itself.
        /// </summary>
        bool bLoadOK = false;
        /// <summary>
        /// Set only after Parse succeeds, so a failed Parse lets a later call run all steps again.
        /// </summary>
        bool bParsed = false;
        /// <summary>
        /// Application config key whose value names the XML file when Load is given no file name.
        /// </summary>
        public static string StringToken_DeviceXMLPath = "DRASATOR.DlStKit.PumpWare.Lib.MenuStructur.DeviceXMLPath"; // Device XML Definition
        public static string DefaultDeviceXMLName = "default.xml";

        public MenuStructureHandler() : base()
        {
        }
        public int Load(string Directory, string XMLName)
        {
            string strFullPath = "";
            int nRtc = 0;
            if (XMLName == null || XMLName == "")
            {
                // If the config key is missing, the file name falls back to "default.xml".
                XMLName = this._IParameterHandler.GetParam(StringToken_DeviceXMLPath, MenuStructureHandler.DefaultDeviceXMLName, ParameterSource.PS_AppConfig);
            }
            // A name that already exists as given, relative to the current directory or absolute,
            // is used unchanged and no directory lookup happens.
            if (!File.Exists(XMLName))
            {
                if (Directory == null || Directory == "")
                {
                    // An application parameter can supply the directory. Only when it is empty is
                    // the file searched next to the assembly.
                    string strParameterVariableName = this._IParameterHandler.GetParam("FrameWorkExecutionDirectoryDeviceApplication", "", ParameterSource.PS_Application);
                    if (strParameterVariableName == "")
                    {
                        Type ASType = this.GetType();
                        Assembly assembly = Assembly.GetAssembly(ASType);
                        string strAssemblyPath = assembly.Location;
                        // The module file name in the assembly path is swapped for the XML name,
                        // so "C:\app\Lib.dll" with module "Lib.dll" and "default.xml" gives
                        // "C:\app\default.xml".
                        strFullPath = assembly.Location.Replace(assembly.ManifestModule.Name, XMLName);
                        if (!File.Exists(strFullPath))
                        {
                            strAssemblyPath = assembly.FullName;

                            Trace.WriteLine(strAssemblyPath);
                            // Fallback path: the first comma-separated part of the assembly's full
                            // name, with any occurrence of the module file name replaced by the
                            // XML name.
                            string[] strArray = strAssemblyPath.Split(new char[1] { ',' });

                            strFullPath = strArray[0].Replace(assembly.ManifestModule.Name, XMLName);
                            Trace.WriteLine(strFullPath);
                            Directory = "";
                        }
                    }
                    else
                    {
                        Directory = strParameterVariableName;
                    }
                }
                // A non-empty directory, whether passed in or read from the parameter, overrides
                // the assembly-based path. For example, "C:\cfg" and "default.xml" give
                // "C:\cfg\default.xml".
                if (!string.IsNullOrEmpty(Directory))
                {
                    strFullPath = Directory + "\\" + XMLName;
                }
            }
            else
            {
                strFullPath = XMLName;
            }
            try
            {
                this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, "parse device description file <{0}>\r\n", new object[] { strFullPath }, LogTarget.ILMT_Default);
                // A missing or unreadable file throws here. The catch below turns that into a
                // return value of -1, and bLoadOK stays false.
                TextReader textReader = new StreamReader(strFullPath);
                XmlSerializer deserializer = new XmlSerializer(typeof(menustructureType));
                XMLList = (menustructureType)deserializer.Deserialize(textReader);
                textReader.Close();
                bLoadOK = true;
            }
            catch (Exception ex)
            {
                // Logs to the monitor when one is set, otherwise to Trace.
                if (this._ILogMonitor != null)
                {
                    this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Error, "{0}\r\n{1}\r\n", new object[] { ex.Message, ex.StackTrace }, LogTarget.ILMT_Default);
                }
                else
                {
                    Trace.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                }
                nRtc = -1;
            }
            return nRtc;
        }
        public int Parse()
        {
            int nRtc = 0;
            if (!bParsed)
            {
                try
                {
                    // If Load fails here, XMLList is still null, so the next line throws and Parse
                    // returns -1.
                    if (!bLoadOK)
                    {
                        this.Load(null, null);
                    }
                    if (XMLList.definition != null)
                    {
                        this.CheckDefinition(XMLList.definition);
                    }
                    if (XMLList.menutree != null)
                    {
                        this.CheckMenuTree(XMLList.menutree);
                    }
                    // Parse returns this count of parameter/selection links on success.
                    nRtc = this.CombineParameterAndSelections();
                    bParsed = true;
                }
                catch (Exception ex)
                {
                    this._ILogMonitor2.LogException("Parse()", ex);
                    nRtc = -1;
                }
            }
            return nRtc;
        }
        public int CheckMenuTree(menutreeTypeMainSection[] menuTree)
        {
            try
            {
                // Only items that are menuMainSectionTypeSection are descended into; other kinds
                // of main section items are skipped.
                for (int i = 0; i < menuTree.Length; i++)
                {
                    // This is true for every non-null element, so it only filters out null
                    // entries.
                    if (menuTree[i] is menutreeTypeMainSection)
                    {
                        menutreeTypeMainSection mainSectionType = menuTree[i];
                        if (mainSectionType.Items != null)
                        {
                            for (int k = 0; k < mainSectionType.Items.Length; k++)
                            {
                                if (mainSectionType.Items[k] is menuMainSectionTypeSection)
                                {
                                    menuMainSectionTypeSection section = (menuMainSectionTypeSection)mainSectionType.Items[k];
                                    this.CheckSection(section);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Exception, "CheckMenuTree failed with {0}\r\n{1}\r\n", new object[] { ex.Message, ex.StackTrace }, LogTarget.ILMT_Default);

            }
            // The count covers the whole DeviceDBParameterList, including entries added by earlier
            // calls.
            this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, "CheckMenuTree found {0} SAP\r\n", new object[] { this.DeviceDBParameterList.Count }, LogTarget.ILMT_Default);
            return 0;
        }
        /// <summary>
        /// Walks a top-level section recursively. Menu items become parameters, and both kinds of
        /// nested section are followed to any depth.
        /// </summary>
        private void CheckSection(menuMainSectionTypeSection section)
        {
            if (section.Items != null)
            {
                for (int i = 0; i < section.Items.Length; i++)
                {
                    if (section.Items[i] is menuItemType)
                    {
                        menuItemType menuItem = (menuItemType)section.Items[i];
                        this.CheckMenuItem(menuItem);
                    }
                    else if (section.Items[i] is menuMainSectionTypeSection)
                    {
                        menuMainSectionTypeSection subSection = (menuMainSectionTypeSection)section.Items[i];
                        this.CheckSection(subSection);
                    }
                    else if (section.Items[i] is menuSectionType)
                    {
                        menuSectionType subSection = (menuSectionType)section.Items[i];
                        this.CheckSection(subSection);
                    }
                }
            }
        }
        /// <summary>
        /// Walks a nested section. Here only menu items and further menuSectionType children are
        /// handled.
        /// </summary>
        private void CheckSection(menuSectionType component)
        {
            if (component.Items != null)
            {
                for (int i = 0; i < component.Items.Length; i++)
                {
                    if (component.Items[i] is menuItemType)
                    {
                        menuItemType menuItem = (menuItemType)component.Items[i];
                        this.CheckMenuItem(menuItem);
                    }
                    else if (component.Items[i] is menuSectionType)
                    {
                        menuSectionType subSection = (menuSectionType)component.Items[i];
                        this.CheckSection(subSection);
                    }
                }
            }
        }
        private void CheckMenuItem(menuItemType component)
        {
            DeviceDBParameter devDBParameter = null;
            menuItemTypeAccessChannel accessChannel = null;
            String InternalID = "";
            String strDeviceType = "";
            // The device type comes from the item's devType attribute. When that attribute is
            // missing or empty, it comes from the Description of the first default ordinal in the
            // selection whose Reference is "devType". With no such selection or no default, it
            // stays "".
            if (component.devType != null)
            {
                strDeviceType = component.devType;
                if (component.devType == "")
                {
                    SelectionObject selectionObject = this.GetSelectionObjectByReference("devType");
                    if (selectionObject != null)
                    {
                        foreach (NamedOrdinalItem namedItem in selectionObject.Ordinals)
                        {
                            if (namedItem.Default)
                            {
                                strDeviceType = namedItem.Description;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                SelectionObject selectionObject = this.GetSelectionObjectByReference("devType");
                if (selectionObject != null)
                {
                    foreach (NamedOrdinalItem namedItem in selectionObject.Ordinals)
                    {
                        if (namedItem.Default)
                        {
                            strDeviceType = namedItem.Description;
                            break;
                        }
                    }
                }
            }
            // Items is read without a null check, so an item without children throws, and the
            // exception reaches the catch in CheckMenuTree.
            for (int i = 0; i < component.Items.Length; i++)
            {
                if (component.Items[i] is menuItemTypeAccessChannel)
                {
                    accessChannel = (menuItemTypeAccessChannel)component.Items[i];
                    // A parameter is created only for an internal access channel with a sapToken.
                    // A later such channel in the same item replaces the earlier one, so only the
                    // last one is added.
                    if (accessChannel.accessInternal != null)
                    {
                        if (accessChannel.accessInternal.sapToken != null)
                        {
                            devDBParameter = new DeviceDBParameter();
                            devDBParameter.DBAttributeName = accessChannel.accessInternal.sapToken;
                            devDBParameter.InternalID = accessChannel.accessInternal.internalId;
                            // Every "#F" in the internal id becomes "#0", so "X#F1" is stored as
                            // "X#01".
                            devDBParameter.InternalID = devDBParameter.InternalID.Replace("#F", "#0");
                            devDBParameter.ParameterType = accessChannel.accessInternal.cType.ToString();
                            devDBParameter.ParameterVariableName = accessChannel.accessInternal.mapToVariable;
                            this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Result, "{0}-{1}\r\n", new object[] { accessChannel.accessInternal.internalId, accessChannel.accessInternal.sapToken }, LogTarget.ILMT_Default);
                            InternalID = devDBParameter.InternalID;
                            for (int j = 0; j < component.languageText.Length; j++)
                            {
                                devDBParameter.AddLanguageText(component.languageText[j].language.ToString(), component.languageText[j].displayText, component.languageText[j].helpText);
                            }
                            // The value is required unless cfgInput says optional.
                            devDBParameter.ValueRequired = true;
                            if (accessChannel.accessInternal.cfgInput == menuItemTypeAccessChannelAccessInternalCfgInput.optional)
                            {
                                devDBParameter.ValueRequired = false;
                            }
                        }
                    }
                }
                else if (component.Items[i] is selectionParameterType)
                {
                    selectionParameterType component2 = (selectionParameterType)component.Items[i];
                    this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Result, "{0}-selectionParameterType with {1}\r\n", new object[] { InternalID, component2.selectionName }, LogTarget.ILMT_Default);
                    if (devDBParameter != null)
                    {
                        devDBParameter.SelectionName = component2.selectionName;
                        // Only the first factory value is used as the default.
                        devDBParameter.ParameterDefaultValue = component2.factoryValue[0];
                    }
                }
                else if (component.Items[i] is numeralParameterType)
                {

                    numeralParameterType component2 = (numeralParameterType)component.Items[i];
                    if (devDBParameter != null)
                    {
                        devDBParameter.ParameterDefaultValue = component2.factoryValue[0].ToString();
                    }
                }
            }
            // The device type is attached only at the end, so it applies to whichever parameter
            // was built last.
            if (devDBParameter != null)
            {
                devDBParameter.DeviceType = strDeviceType;
                DeviceDBParameterList.Add(devDBParameter);
            }
        }

        /// <summary>
        /// Turns each enumeration with an id into a SelectionObject. Its Reference is the enum name
        /// of the reference attribute, such as "devType", and each item becomes an ordinal with its
        /// SAP value text, name, language texts and default flag.
        /// </summary>
        public int CheckDefinition(definitionType Definitions)
        {

            int nRtc = -1;
            if (Definitions.enumerations != null)
            {
                for (int i = 0; i < Definitions.enumerations.Length; i++)
                {
                    enumerationsTypeSelection component = Definitions.enumerations[i];
                    if (component.id != null)
                    {
                        SelectionObject selection = new SelectionObject();
                        selection.SelectionName = component.id;
                        selection.Reference = component.reference.ToString();
                        for (int j = 0; j < component.Item.Length; j++)
                        {
                            enumerationsTypeSelectionItem itm = component.Item[j];
                            NamedOrdinalItem new_itm = null;
                            int nOrdinalValue = System.Convert.ToInt32(itm.ordinal);
                            String strValueText = itm.sapValue.ToString();
                            // AddOrdinal hands back the created item through new_itm, which the
                            // following lines fill with texts and the default flag.
                            selection.AddOrdinal(nOrdinalValue, strValueText, itm.name, ref new_itm);
                            for (int k = 0; k < itm.languageText.Length; k++)
                            {
                                LanguageTextItem text = new LanguageTextItem(itm.languageText[k].language.ToString(), itm.languageText[k].displayText, itm.languageText[k].helpText);
                                new_itm.LanguageTexts.Add(text);
                            }
                            new_itm.Default = itm.@default;
                        }
                        // Selections that end up with no ordinals are not kept.
                        if (selection.Ordinals.Count > 0)
                        {
                            SelectionObjectList.Add(selection);
                        }
                    }
                }
                this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, "CheckXMLDefinition: {0} selections found for SAP mapping\r\n", new object[] { SelectionObjectList.Count }, LogTarget.ILMT_Default);
            }



            return nRtc;
        }
        public int CombineParameterAndSelections()
        {
            // Assign Selections to parameters


            int nRtc = 0;

            try
            {
                // Links each selection parameter to the selection with exactly the same name; the
                // comparison here is case-sensitive. There is no break, so with duplicate names
                // the last match wins and every match adds to the count. For example, three
                // selection parameters that each match one selection give 3.
                foreach (DeviceDBParameter parameter in DeviceDBParameterList)
                {
                    if (parameter.isSelection)
                    {
                        foreach (SelectionObject selection in SelectionObjectList)
                        {
                            if (parameter.SelectionName == selection.SelectionName)
                            {
                                parameter.Selection = selection;
                                nRtc++;
                            }
                        }
                    }
                }
                this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, "CombineParameterAndSelections: {0} selections found for parameter/selection mapping\r\n", new object[] { nRtc }, LogTarget.ILMT_Default);

            }
            catch (Exception ex)
            {

                if (this._ILogMonitor != null)
                {
                    this._ILogMonitor.AddLogEntry(LogFilter.ILMF_Error, "{0}\r\n{1}\r\n", new object[] { ex.Message, ex.StackTrace }, LogTarget.ILMT_Default);
                }
                else
                {
                    Trace.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                }
                nRtc = -1;
            }
            return nRtc;
        }

        /// <summary>
        /// Returns the first selection whose name matches ignoring case, or null if none does.
        /// </summary>
        public SelectionObject GetSelectionObjectByName(string strName)
        {
            SelectionObject selectionfound = null;
            foreach (SelectionObject selection in SelectionObjectList)
            {
                if (selection.SelectionName.ToLower() == strName.ToLower())
                {
                    selectionfound = selection;
                    break;
                }
            }
            return selectionfound;
        }

        /// <summary>
        /// Matches Reference ignoring case and returns the first hit or null. CheckMenuItem uses it
        /// with "devType" to find the default device type.
        /// </summary>
        public SelectionObject GetSelectionObjectByReference(string strReference)
        {
            SelectionObject selectionfound = null;
            foreach (SelectionObject selection in SelectionObjectList)
            {
                if (selection.Reference.ToLower() == strReference.ToLower())
                {
                    selectionfound = selection;
                    break;
                }
            }
            return selectionfound;
        }
    }
}
