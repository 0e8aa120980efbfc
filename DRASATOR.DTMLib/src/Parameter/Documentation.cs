/*
 * Builds the device's parameter documentation as XML and can turn it into printable HTML.
 * OnAfterMakeKernel must run first, because it caches the parameter manager and localization that
 * every later step reads. The private GetDocumentation then gathers header values, either from a
 * dialog or from the caller when the DTM is remote-controlled. It switches language and thread
 * culture, walks the menu tree of each device instance into an XMLDocumentation, restores the
 * language and fills header placeholders. The header fields written there are read again by
 * TransformXSLToHTML as stylesheet parameters, so the XML must be built before it is transformed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DTMLib.Engine;


using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.XML;
using Ixmetia.IDTMKitRemote.FactoryManager;
using Ixmetia.IDTMKitRemote.Kernel;
using String = System.String;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Represents the element for creating XML seetings from XMLManager.
    /// </summary>
    /// <remarks>
    /// This class does NOT represent the data of this element. This is done inHandleXMLBase.
    /// </remarks>
    public abstract class Documentation : Ixmetia.DTMKit.DeviceDescription.Documentation, IDocumentation
    {

        /// <summary>
        /// Joins a menu number to its label text, e.g. "3.1" and "Speed" give "3.1\tSpeed"; an
        /// empty menu number gives just the label.
        /// </summary>
        private const string ID_NAME_SEPARATOR = "\t";

        /// <summary>
        /// Kept with its concrete type so OnAfterMakeKernel can reach Kernel.Parameters and
        /// Kernel.Localization.
        /// </summary>
        private readonly DTMBObase mBObase;

        /// <summary>
        /// Null selects the base-class path in GetDocumentation(string); the other public paths use
        /// it without a null check.
        /// </summary>
        private DRASATOR.BusinessModel.Parameter.IParameterManager mParameterManager;

        private ILocalizationManager mLocalization;

        protected abstract string DataDirectory { get; }

        /// <summary>
        /// Header values for the first printed page, overwritten on every documentation build and
        /// later passed to the XSLT by TransformXSLToHTML.
        /// </summary>
        private string mProjectName = string.Empty;
        private string mPumpName = string.Empty;
        private string mCustomerName = string.Empty;
        private string mCustomerPhone = string.Empty;
        private string mLanguage = string.Empty;
        private string mCurrentDate = string.Empty;

        /// <summary>
        /// Created anew on each interactive build; its entered values drive the header fields and
        /// the min/max option.
        /// </summary>
        private TextBoxDialog mTextBoxDialog;

        /// <summary>
        /// The stylesheet text is read from xslFile here, once, so the file must be readable when
        /// the object is created.
        /// </summary>
        protected Documentation(DTMBObase bo, string xslFile)
            : base(bo)
        {
            mBObase = bo;
            XSLStyle = File2String(xslFile);
        }
        public override void OnAfterMakeKernel()
        {
            // Null for the older DTMLib.Parameters, whose documentation the kit's base class builds.
            mParameterManager = (mBObase.Kernel.Parameters as ParametersNew)?.ParameterManager;
            mLocalization = mBObase.Kernel.Localization;
        }
        /// <summary>
        /// (FDT) Tag content to print on the first page of the HTML documentation - Project
        /// </summary>
        public string ProjectNameForPrint
        {
            // Shares mProjectName with GetDocumentation, so a value set here is replaced by the
            // next documentation build.
            get { return mProjectName; }
            set { mProjectName = value; }
        }

        /// <summary>
        /// Accept an xsl style sheet and returns an XML document in a certain structure.
        /// </summary>
        /// <param name="funcdoc">The XSlT document to apply.</param>
        /// <returns>Returns the transformed XML document.</returns>
        public override string GetDocumentation(string funcdoc)
        {
            // All header values start empty; funcdoc is only used by the base-class fallback.
            string project = string.Empty;
            string pumpName = string.Empty;
            string customerName = string.Empty;
            string customerPhone = string.Empty;
            string languageKey = string.Empty;
            if (mParameterManager == null)
                return base.GetDocumentation(funcdoc);
            // Documents the root menus with visibility filtering on and min/max limits off, unless
            // the dialog turns them on.
            return GetDocumentation(project, pumpName, customerName, customerPhone, languageKey, false, mParameterManager.DeviceDescription.RootMenus, false);
        }
        /// <summary>
        /// Caller values are the header defaults. On the interactive path an OK result replaces
        /// each non-empty entry, and a cancel keeps the defaults with an empty date.
        /// showMinMaxRangeOfParameter is then set from the checkbox, or kept as passed on cancel or
        /// remote control.
        /// </summary>
        private string GetDocumentation(string project, string pumpName, string customerName,
            string customerPhone, string languageKey, bool showMinMaxRangeOfParameter, List<MenuGroupDescriptor> menuGroupDescriptors, bool isParameterAddressing)
        {
            // Remembered so the user's language comes back after the documentation was rendered in
            // the one chosen for printing.
            string actualLanguageKey = mLocalization.CurrentCulture.Name;
            string docString = string.Empty;

            mProjectName = project;
            mPumpName = pumpName;
            mCustomerName = customerName;
            mCustomerPhone = customerPhone;
            // Cleared so a cancelled dialog leaves no date from an earlier build.
            mCurrentDate = string.Empty;

            string[] deviceContainer = GetEnabledDeviceContainer();

            // Remote-controlled DTMs show no dialog and use the language key and header values
            // given by the caller.
            if (!((IBO2)BO).IsDtmRemoteControlled)
            {
                mTextBoxDialog = new TextBoxDialog(mLocalization, deviceContainer);

                if (DialogResult.OK == mTextBoxDialog.ShowDialog())
                {
                    // The dialog returns a display name, which is mapped back to its culture key;
                    // an unknown name gives an empty key.
                    languageKey = GetLanguageKeyFromLanguage(mTextBoxDialog.SelectedLanguage);
                    ChangeLanguageByLanguageKey(languageKey);

                    // Only filled-in fields are used; entering "North" gives the localized project
                    // label, a space, then "North".
                    if (string.Compare(mTextBoxDialog.EnteredProjectName, string.Empty) != 0)
                    {
                        mProjectName = mLocalization.GetResString(Config.DefaultResource + "LBL_TEXT_PRINT_SETTINGS_PROJECT") + " " + mTextBoxDialog.EnteredProjectName;
                    }
                    if (string.Compare(mTextBoxDialog.EnteredPumpName, string.Empty) != 0)
                    {
                        mPumpName = mLocalization.GetResString(Config.DefaultResource + "LBL_TEXT_PRINT_SETTINGS_PUMP") + " " + mTextBoxDialog.EnteredPumpName;
                    }
                    if (string.Compare(mTextBoxDialog.EnteredCustomerName, string.Empty) != 0)
                    {
                        mCustomerName = mLocalization.GetResString(Config.DefaultResource + "LBL_TEXT_PRINT_SETTINGS_CUSTOMER") + " " + mTextBoxDialog.EnteredCustomerName;
                    }
                    if (string.Compare(mTextBoxDialog.EnteredCustomerPhoneNumber, string.Empty) != 0)
                    {
                        mCustomerPhone = mLocalization.GetResString(Config.DefaultResource + "LBL_TEXT_PRINT_SETTINGS_PHONE") + " " + mTextBoxDialog.EnteredCustomerPhoneNumber;
                    }
                    // The thread culture follows the chosen language so ToLongDateString formats
                    // the date in that language.
                    SwitchCurrentThreadCulture(mLocalization.CurrentCulture);
                    DateTime date = DateTime.Now;
                    mCurrentDate = date.ToLongDateString();
                    // Checked turns limits on; any other state turns them off, overriding what the
                    // caller passed.
                    showMinMaxRangeOfParameter = mTextBoxDialog.MinMaxCheckBoxState == CheckState.Checked;


                }
            }
            else
            {
                mLocalization.GetResString(Config.DefaultResource + "LBL_PRINT_OPTION_ALL_DEVICE_CONTAINER");
                // GetPrintHtml overloads default this key to the current culture name, so the
                // language stays as it is unless a caller asks otherwise.
                ChangeLanguageByLanguageKey(languageKey);
                SwitchCurrentThreadCulture (mLocalization.CurrentCulture);
                DateTime date = DateTime.Now;
                mCurrentDate = date.ToLongDateString();
                


            }
            // Read by AddXmlDocumentationVariable during the walk, so it must be set before the
            // XML is built.
            ShowMinMaxRangeOfParameter = showMinMaxRangeOfParameter;
            if (null == null)
            {
                // Built while the chosen language is active, so labels, help texts and the range
                // title come out in that language.
                docString = GetDocumentation(menuGroupDescriptors, mParameterManager.DeviceInstances, isParameterAddressing);

            }

            // Also resets the thread culture, so date and number formatting return to the user's
            // language.
            RestoreLanguage(actualLanguageKey);

            // Header placeholders in the generated XML are filled with the final header values.
            return ReplacePlaceHolderInXSLDocument(docString, mProjectName, mPumpName, mCustomerName, mCustomerPhone, mCurrentDate);
        }
        /// <summary>
        /// Collects the name of every device container for the dialog's selection list; returns
        /// null when the kernel is not a Kernel.
        /// </summary>
        private string[] GetEnabledDeviceContainer()
        {
            string[] deviceContainerNames = null;
            Kernel kernel = BO.Kernel as Kernel;
            if (kernel != null)
            {
                ArrayList al = new ArrayList();
                foreach (DRASATOR.DTMLib.DeviceTypes.DeviceContainer deviceContainer in kernel.DeviceContainers)
                {
                    al.Add(deviceContainer.Name);
                }
                deviceContainerNames = (string[])al.ToArray(typeof(string));

            }
            return deviceContainerNames;
        }
        /// <summary>
        /// Returns the views of the container whose name matches. When the argument equals the
        /// localized "all containers" label, it returns the views of every container in order. A
        /// name matching neither gives an empty array.
        /// </summary>
        private ParameterViews[] SelectedView(string deviceContainer)
        {
            ArrayList parameterViewsList = new ArrayList();
            foreach (DRASATOR.DTMLib.DeviceTypes.DeviceContainer dc in (BO.Kernel as Kernel).DeviceContainers)
            {
                if (String.Compare(dc.Name, deviceContainer) == 0)
                {
                    parameterViewsList.Add(dc.ViewsOnSubDevices);
                    break;
                }
                else if (string.Compare(mLocalization.GetResString(Config.DefaultResource + "LBL_PRINT_OPTION_ALL_DEVICE_CONTAINER"),deviceContainer)== 0)
                {
                    parameterViewsList.Add(dc.ViewsOnSubDevices);
                }
            }
            return (ParameterViews[])parameterViewsList.ToArray(typeof(ParameterViews));
        }
        /// <summary>
        /// Sets the localization culture first and then copies its CurrentCulture to the thread, so
        /// both agree.
        /// </summary>
        private void RestoreLanguage(string tempCulture)
        {
            mLocalization.SetCurrentCulture(tempCulture);
            SwitchCurrentThreadCulture(mLocalization.CurrentCulture);
        }
        /// <summary>
        /// Reverse lookup in AvailableLanguages (key to display name); the first key whose name
        /// matches wins, and no match gives an empty string.
        /// </summary>
        private string GetLanguageKeyFromLanguage(string language)
        {
            foreach (string key in mLocalization.AvailableLanguages.Keys)
            {
                if (mLocalization.AvailableLanguages[key] == language)
                {
                    return key;
                }
            }
            return string.Empty;
        }
        private void ChangeLanguageByLanguageKey(string languageKey)
        {
            mLocalization.SetCurrentCulture(languageKey);
        }
        /// <summary>
        /// Only CurrentCulture changes, which drives date and number formatting.
        /// </summary>
        private void SwitchCurrentThreadCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
        /// <summary>
        /// Plain text replacement: every occurrence of each token is replaced, and tokens not
        /// present leave the text unchanged.
        /// </summary>
        private string ReplacePlaceHolderInXSLDocument(string xslDocument, string projectName, string pumpName, string customerName, string customerPhone, string date)
        {
            xslDocument = xslDocument.Replace("$(PROJECT_NAME)", projectName);
            xslDocument = xslDocument.Replace("$(PUMP_NAME)", pumpName);
            xslDocument = xslDocument.Replace("$(CUSTOMER_NAME)", customerName);
            xslDocument = xslDocument.Replace("$(CUSTOMER_PHONE)", customerPhone);
            xslDocument = xslDocument.Replace("$(DATE)", date);
            return xslDocument;
        }
        /// <summary>
        /// Accepts an XML document and applies an XSLT style sheet to it
        /// </summary>
        /// <param name="document">The XML document.</param>
        /// <param name="xslPrintFile">The XSLT document.</param>
        public string TransformXSLToHTML(string document, string xslPrintFile)
        {
            // Stays empty when the XML can't be parsed, the stylesheet file is missing or the
            // transform fails.
            string localHtml = string.Empty;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.LoadXml(document);

                // A missing stylesheet file skips the transform without any error report.
                FileInfo file = new FileInfo(xslPrintFile);
                if (xmlDocument != null && file.Exists)
                {
                    System.Xml.Xsl.XslTransform transformerMY = new System.Xml.Xsl.XslTransform();
                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
                    System.Xml.Xsl.XsltArgumentList xslArgumentList = new System.Xml.Xsl.XsltArgumentList();
                    // Header values from the last GetDocumentation call are passed as stylesheet
                    // parameters in the empty namespace.
                    xslArgumentList.AddParam("PROJECT_NAME", "", mProjectName);
                    xslArgumentList.AddParam("PUMP_NAME", "", mPumpName);
                    xslArgumentList.AddParam("CUSTOMER_NAME", "", mCustomerName);
                    xslArgumentList.AddParam("CUSTOMER_PHONE", "", mCustomerPhone);
                    xslArgumentList.AddParam("DATE", "", mCurrentDate);
                    // The data directory comes from the concrete subclass.
                    xslArgumentList.AddParam("DATADIRECTORY", "", DataDirectory);

                    transformerMY.Load(file.FullName);
                    transformerMY.Transform(xmlDocument, xslArgumentList, xmlTextWriter, null);
                    localHtml = stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through the kernel and the caller receives an empty
                // string.
                BO.Kernel.OnError("Transform Error on print document: " + ex.Message);
            }
            return localHtml;
        }

        /// <summary>
        /// Adds one top-level node per device instance, named by serial number and optional DID.
        /// Serial "123" without DID gives "Parameter (S/N = 123)"; with DID "A7" it gives
        /// "Parameter (S/N = 123, DID = A7)". Each root menu that is included becomes a child node,
        /// filled recursively by Add.
        /// </summary>
        private string GetDocumentation(IList<MenuGroupDescriptor> menuGroupDescriptors, IEnumerable<DeviceInstance> deviceInstances, bool isParameterAddressing)
        {
            XMLDocumentation doc = new XMLDocumentation(BO.Kernel.XMLManager);
            doc.XSLStyle = XSLStyle;
            doc.VersionInformation = BO.Kernel.DeviceType.VersionInformation;
            foreach (var deviceInstance in deviceInstances)
            {
                string name = "Parameter (S/N = " + deviceInstance.SerialNumber;
                name += !string.IsNullOrEmpty(deviceInstance.DeviceDetection) ? ", DID = " + deviceInstance.DeviceDetection + ")" : ")";
                XMLDocumentation.XMLDocumentationVariables docVars = new XMLDocumentation.XMLDocumentationVariables() { Name = name, Description = name };
                doc.Variables.DocumentVariables.Add(docVars);
                foreach (var parameterMenu in menuGroupDescriptors)
                {
                    // With addressing, the root menu is taken without a visibility check; Add
                    // still checks every item inside it against the device's visibility manager.
                    if (isParameterAddressing || mParameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager.IsVisible(parameterMenu))
                    {
                        XMLDocumentation.XMLDocumentationVariables menuVars = new XMLDocumentation.XMLDocumentationVariables()
                        {
                            Description = parameterMenu.Label.Help.Value,
                            Name = ((string.IsNullOrEmpty(parameterMenu.MenuNumber)) ? string.Empty : parameterMenu.MenuNumber + ID_NAME_SEPARATOR) + parameterMenu.Label.Text.Value
                        };
                        docVars.DocumentVariables.Add(menuVars);
                        // The node is attached first and then filled, so nested groups and
                        // parameters end up under it.
                        Add(menuVars, deviceInstance, parameterMenu);
                    }
                }
            }
            // The range title is localized in the active print language, while the limit captions
            // are fixed words.
            return doc.XML.Replace("$(Range)", mLocalization.GetResString(Config.DefaultResource + "TITLE_DOCUMENTATION_RANGE"))
                                               .Replace("$(LowerValue)", "Minimum").Replace("$(UpperValue)", "Maximum");

        }

        /// <summary>
        /// Menu groups become nested nodes named like menus, while parameters become entries on the
        /// current node; info nodes are skipped. A function parameter adds its own entry, then the
        /// entries of the visible, non-info in-parameters of its visible stages, flattened into the
        /// same node. Every item is checked for visibility per device instance.
        /// </summary>
        private void Add(XMLDocumentation.XMLDocumentationVariables xmlvariables, DeviceInstance deviceInstance, MenuGroupDescriptor parameterMenu)
        {
            foreach (MenuDescriptor md in parameterMenu.Items)
            {
                if (mParameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager.IsVisible(md))
                {
                    if (md is MenuGroupDescriptor)
                    {
                        MenuGroupDescriptor mgd = md as MenuGroupDescriptor;
                        XMLDocumentation.XMLDocumentationVariables vars = new XMLDocumentation.XMLDocumentationVariables();
                        xmlvariables.DocumentVariables.Add(vars);
                        vars.Description = mgd.Label.Help.Value;
                        vars.Name = ((string.IsNullOrEmpty(mgd.MenuNumber)) ? string.Empty : mgd.MenuNumber + ID_NAME_SEPARATOR) + mgd.Label.Text.Value;
                        Add(vars, deviceInstance, mgd);
                    }
                    else if (md is ParameterDescriptor)
                    {
                        ParameterDescriptor parameter = md as ParameterDescriptor;
                        if (!(parameter is InfoNodeParameterDescriptor))
                        {
                            AddXmlDocumentationVariable(xmlvariables, deviceInstance, parameter);

                            if (parameter is FunctionParameterDescriptor)
                            {
                                foreach (FunctionStageDescriptor stage
                                    in (parameter as FunctionParameterDescriptor).FunctionStages)
                                {
                                    if (mParameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager.IsVisible(stage))
                                    {
                                        foreach (var subParameter in stage.InParameter.Where(param => !(param is InfoNodeParameterDescriptor)))
                                        {
                                            if (mParameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager.IsVisible(subParameter))
                                            {
                                                AddXmlDocumentationVariable(xmlvariables, deviceInstance, subParameter);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The entry is attached before its values are set, so it remains in the document with name
        /// and description even when reading its value fails.
        /// </summary>
        private void AddXmlDocumentationVariable(XMLDocumentation.XMLDocumentationVariables xmlvariables, DeviceInstance deviceInstance, ParameterDescriptor parameter)
        {
            XMLDocumentation.XMLDocumentationVariable var = new XMLDocumentation.XMLDocumentationVariable();
            xmlvariables.DocumentVariable.Add(var);
            var.Description = parameter.Label.Help.Value;
            var.Name = ((string.IsNullOrEmpty(parameter.MenuNumber)) ? string.Empty : parameter.MenuNumber + ID_NAME_SEPARATOR) + parameter.Label.Text.Value;

            try
            {
                // These types have no single value, so they get a fixed localized display text.
                if (parameter is FunctionParameterDescriptor || parameter is MultipleListViewNodeDescriptor)
                {
                    var.DisplayValue = mLocalization.GetResString(Config.DefaultResource + "DISPLAY_VALUE_FUNCTION_PARAMETER_DESCRIPTOR");
                }
                else
                {
                    // Values come from the data set of this device instance, so each instance's
                    // section shows its own values.
                    IParameterDataSet dataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(deviceInstance);

                    var.DisplayValue = dataSet.GetDisplayValue(parameter);
   
                    // Limits are written only for number parameters whose logic reports the limit;
                    // a missing logic leaves both limits empty.
                    if (ShowMinMaxRangeOfParameter && parameter is NumberParameterDescriptor)
                    {
                        INumberLogic parameterLogic = mParameterManager.ParameterLogicFactory.GetParameterLogic<INumberLogic>(parameter);
                        if ((parameterLogic != null) && parameterLogic.HasLowLimit)
                        {
                            // Commas become dots, so a low limit of 2,5 in a German culture is
                            // written as 2.5.
                            var.MinimumValue = (parameterLogic.GetLowLimit(dataSet, parameter)).ToString().Replace(",", ".");
                        }
                        if ((parameterLogic != null) && parameterLogic.HasHighLimit)
                        {
                            var.MaximumValue = (parameterLogic.GetHighLimit(dataSet, parameter)).ToString().Replace(",", ".");
                        }
                        
                    }
                }
                                    
 
            }
            catch (Exception ex)
            {
                // Any failure while reading values is shown in a message box, and the walk goes on
                // with the next item.
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Starts with empty header values, the current language and min/max limits on; on the
        /// interactive path the dialog can still replace all of these.
        /// </summary>
        public string GetPrintHtml()
        {
            return GetPrintHtml(string.Empty, string.Empty, string.Empty, string.Empty, mLocalization.CurrentCulture.Name, true);
            
        }
        /// <summary>
        /// Builds the XML for all root menus, then renders it with the print stylesheet; the header
        /// values set during the build reach the XSLT.
        /// </summary>
        public string GetPrintHtml(string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
        {
            string xmlDocument = GetDocumentation(project, pumpName, customerName, customerPhone, languageKey, showMinMaxRangeOfParameter, mParameterManager.DeviceDescription.RootMenus, false);
            return TransformXSLToHTML(xmlDocument, PumpDriveConfig.XSLPrintStyleFile);
        }

        public string GetPrintHtml(ParameterAddressing[] parameterAddresses, string project, string pumpName, string customerName, string customerPhone, string languageKey, bool showMinMaxRangeOfParameter)
        {
            // Null arguments become empty header values, and a null language key becomes the
            // current culture.
            project = project ?? string.Empty;
            pumpName = pumpName ?? string.Empty;
            customerName = customerName ?? string.Empty;
            customerPhone = customerPhone ?? string.Empty;
            languageKey = languageKey ?? mLocalization.CurrentCulture.Name;

            // Unknown internal IDs are dropped; the order of the given addresses is kept.
            IEnumerable<ParameterDescriptor> parameterDescriptors = GetParameterDescriptorsByParameterAddressing(parameterAddresses);
            MenuGroupDescriptor menuGroupDescriptor = CreateRemoteMenuGroupDescriptorForDocumentation(parameterDescriptors);
            // The addressed parameters are wrapped in one menu, and true turns off the root-menu
            // visibility check.
            string xmlDocument = GetDocumentation(project, pumpName, customerName, customerPhone, languageKey, showMinMaxRangeOfParameter, new List<MenuGroupDescriptor>() { menuGroupDescriptor }, true);
            return TransformXSLToHTML(xmlDocument, PumpDriveConfig.XSLPrintStyleFile);
        }

        private IEnumerable<ParameterDescriptor> GetParameterDescriptorsByParameterAddressing(IEnumerable<ParameterAddressing> parameterAddresses)
        {
            List<ParameterDescriptor> addressedParameters = new List<ParameterDescriptor>();
            foreach (ParameterAddressing parameterAddress in parameterAddresses)
            {
                // Looked up by internal ID; a null result means the manager has no such parameter.
                ParameterDescriptor parameterDescriptor = mParameterManager.GetParameter(parameterAddress.InternalId);
                if (parameterDescriptor != null)
                {
                    addressedParameters.Add(parameterDescriptor);
                }
            }
            return addressedParameters;
        }

        /// <summary>
        /// The result is a menu group that exists only for this print. Its number and label are
        /// fixed, so its node appears as "1", a tab, then the label text. The parameters become its
        /// items in the order given.
        /// </summary>
        private MenuGroupDescriptor CreateRemoteMenuGroupDescriptorForDocumentation(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            MenuGroupDescriptor remoteMenuGroupDescriptor = new MenuGroupDescriptor();
            remoteMenuGroupDescriptor.MenuNumber = "1";
            remoteMenuGroupDescriptor.Id = "Menu.1.1";
            remoteMenuGroupDescriptor.InternalId = 1;
            remoteMenuGroupDescriptor.Label = new Ixmetia.Common.Localization.Label(mLocalization, "Remote Parameter Menu", "Help text of remote menu control.");

            // Cast succeeds because each parameter descriptor is used as a menu item, which Add
            // then sorts by type.
            remoteMenuGroupDescriptor.Items.AddRange(parameterDescriptors.Cast<MenuDescriptor>());
            return remoteMenuGroupDescriptor;
        }
    }
}
