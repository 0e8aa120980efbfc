/*
 * Shows a table of the parameters whose displayed values differ between two sources: project
 * against default values, device against project values, or device against default values. OnInit
 * picks the comparison from the function id and adds the browser control. When that control
 * reports ready, the default comparison runs at once. The two device comparisons first load device
 * values through DeviceDtmCompareDataSetLoader and compare when its event arrives. A comparison
 * builds an XML document with a header and, per device instance, rows for differing visible
 * parameters. Transform then turns that XML into text through the XSL file and hands it to the
 * control.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Collections.Generic;

using Ixmetia.Common;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.ProtocolContract;

using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DTMLib;

namespace DRASATOR.DTMLib.OCX
{
	/// <summary>
	/// Each comparison rebuilds the whole document from the current data sets; CompareParameters is
	/// the single entry point for both the immediate and the upload-driven path.
	/// </summary>
	public class ParameterComparer : DTMPO
	{
		/// <summary>
		/// The possible comparison types.
		/// </summary>
		private enum ComparisonTypeEnum
		{
			/// <summary>
			/// Compares the project values to the default values.
			/// </summary>
			Default = 1,
			/// <summary>
			/// Compares the values uploaded from the device to the project values.
			/// </summary>
			Device = 2, 
			/// <summary>
			/// Compares the values uploaded from the device to the default values.
			/// </summary>
			DefaultToDevice = 3,
		} 

		/// <summary>
		/// The text shown when no differences are found.
		/// </summary>
		private string mTextNoDifferencesFound = "";

		/// <summary>
		/// Representes GUI_Control.
		/// </summary>
		private ParameterComparerControl mParameterComparerControl;

		/// <summary>
		/// File contains XSL-code for transformation.
		/// </summary>
		private FileInfo mXSLFile;

		/// <summary>
		/// The comparison type.
		/// </summary>
		private ComparisonTypeEnum mComparisonType;
		
		/// <summary>
		/// The current parameter data set.
		/// </summary>
		private IGlobalParameterDataSet mGlobalInstanceDataSet;

		/// <summary>
		/// The edit cache parameter data set.
		/// </summary>
		private IGlobalParameterDataSet mGlobalEditDataSet;

		/// <summary>
		/// Resolved from the DTM in OnInit; it converts stored values to the display strings that
		/// are compared.
		/// </summary>
		private ParameterLogicFactory LogicFactory;


		private IOnlineManager mOnlineManager;
		private IParameterManager mParameterManager;
		/// <summary>
		/// Created in OnInit; its GlobalParameterDataSetLoaded event is the only place
		/// mGlobalEditDataSet gets a value.
		/// </summary>
		private DeviceDtmCompareDataSetLoader mDeviceDtmCompareDataSetLoader;

		public ParameterComparer(ILocalizationManager localization)
		{
			// The no-differences text is read here already, so the localization manager is
			// required before OnInit runs.
			if (localization == null)
				throw new ArgumentNullException("localization");

			Localization = localization;
			mTextNoDifferencesFound = localization.GetResString(Config.DefaultResource + "XSLVAR_COMPAREPARAMS_NODIFFERENCESFOUNDTEXT");
		}
	
		// Public properties
		//------------------------------------------------------------
		/// <summary>
		/// Gets the path to the transfomation XSL file.
		/// </summary>
		public virtual string XSLFile
		{
			// Read only in OnInit, which builds a FileInfo from it; new FileInfo throws on a null
			// path, so this must be set before OnInit.
			protected get;
			set;
		}
	
		/// <summary>
		/// Gets the path to the directory.
		/// </summary>
		public virtual string DataDirectory
		{
			// Passed to the XSL as the DATADIRECTORY parameter.
			protected get;
			set;
		}

		/// <summary>
		/// Gets the control name.
		/// </summary>
		public string ControlName
		{
			// Applied as the control Name only for an embedded control and only when not empty.
			private get;
			set;
		}

		  
		/// <summary>
		/// Gets the function ID
		/// </summary>
		public int FunctionId
		{
			// For an embedded control this must be set before OnInit; otherwise OnInit overwrites
			// it with its argument.
			private get;
			set;
		}

		/// <summary>
		/// Provides initialize of the ocx.
		/// </summary>
		/// <param name="functionId"></param>
		protected override void OnInit(int functionId)
		{
			// Cleared so that device values from an earlier initialization are not reused before a
			// new upload completes.
			mGlobalEditDataSet = null;
			mXSLFile = new FileInfo(XSLFile);
			Localization = DTM.Kernel.Localization;

			InitializeComponent();

			ParameterComparerControlSetup();

			if (IsEmbeddedControl)
			{
				mParameterComparerControl.DisableCloseButton();
				InitializeControlName();
				mDTMFunction = DTM.Kernel.Configuration.Functions.List.Get(FunctionId);
			}
			else
			{
				FunctionId = functionId;
			}

			mParameterComparerControl.DisableSaveButton();
			
			// Ids 16, 17 and 18 select the three comparisons; any other id leaves the field at its
			// zero default, which no switch in this class handles, so OnBrowserReady starts
			// nothing.
			switch (FunctionId)
			{
				case 16:
					mComparisonType = ComparisonTypeEnum.Default;
					break;

				case 17:
					mComparisonType = ComparisonTypeEnum.Device;
					break;

				case 18:
					mComparisonType = ComparisonTypeEnum.DefaultToDevice;
					break;
			}

			// The loader is created before the browser can report ready; OnBrowserReady relies on
			// it for the device comparisons.
			mDeviceDtmCompareDataSetLoader = new DeviceDtmCompareDataSetLoader((DTMBO) DTM);
			mDeviceDtmCompareDataSetLoader.GlobalParameterDataSetLoaded +=
				GlobalParameterDataSetLoadedEventHandler;

			LogicFactory = DTM.Resolve<ParameterLogicFactory>();
			mOnlineManager = ((ParametersNew) DTM.Kernel.Parameters).OnlineManager;
			mParameterManager = ((ParametersNew) DTM.Kernel.Parameters).ParameterManager;
			mGlobalInstanceDataSet = mParameterManager.GlobalInstanceDataSet;
		}

		/// <summary>
		/// Both release paths call CleanResources; repeating the unsubscribe there does no harm.
		/// </summary>
		protected override void OnPrepareToRelease()
		{
			CleanResources();
		}

		public override void PrepareToReleaseDTM2()
		{
			CleanResources();
			base.PrepareToReleaseDTM2();
		}

		/// <summary>
		/// Initialization of parameter comparer control.
		/// </summary>
		private void ParameterComparerControlSetup()
		{
			// Layout is suspended while the fill-docked control is added, and its
			// BrowserReadyEvent is what later triggers the first comparison.
			SuspendLayout();
			mParameterComparerControl = new ParameterComparerControl(this);
			mParameterComparerControl.BrowserReadyEvent += OnBrowserReady;
			mParameterComparerControl.Dock = DockStyle.Fill;
			Controls.Add(mParameterComparerControl);
			ResumeLayout();
		}

		/// <summary>
		/// Creates an XML dataset with all parameter attributes.
		/// The dataset contains only parameters with different values.
		/// </summary>
		/// <returns>XML dataset with device parameters.</returns>
		private XmlDocument CompareDataSets()
		{
			// Create xmlDataSet and fill header
			XmlDocument xmlDataSet = CreateHeader();

			// Append Data
			AppendComparedResultLines(xmlDataSet);

			return xmlDataSet;
		}

		private string GetParameterDefaultValue(ParameterDescriptor parameter, DeviceInstance deviceInstance)
		{
			// The default value is formatted through the instance data set for the same device
			// instance, so it gets the same display rules as the project value.
			return GetParameterValue(parameter, parameter.DataObject.DefaultValue, 
				mGlobalInstanceDataSet, deviceInstance);
		}

		private string GetParameterProjectValue(ParameterDescriptor parameter, DeviceInstance deviceInstance)
		{
			return GetParameterValue(parameter, mGlobalInstanceDataSet.GetValue(parameter.DataObject, deviceInstance),
				mGlobalInstanceDataSet, deviceInstance);
		}

		private string GetParameterDeviceValue(ParameterDescriptor parameter, DeviceInstance deviceInstance)
		{
			// Reads mGlobalEditDataSet, which is only set once the loader event has arrived; only
			// the device comparisons call this, and they run only after that event.
			return GetParameterValue(parameter, mGlobalEditDataSet.GetValue(parameter.DataObject, deviceInstance),
				mGlobalEditDataSet, deviceInstance);
		}

		private string GetParameterValue(ParameterDescriptor parameter, object parameterValue, 
			IGlobalParameterDataSet globalParameterDataSet, DeviceInstance deviceInstance)
		{
			try
			{
				// Differences are judged on these display strings, not on raw values; two raw
				// values that render the same text count as equal.
				IParameterLogic parameterLogic = LogicFactory.GetParameterLogic<IParameterLogic>(parameter);
				IParameterDataSet parameterDataSet = globalParameterDataSet.GetDeviceDataSet(deviceInstance);

				string parameterDisplayValue = parameterLogic.ConvertFromValueToDisplayValue(parameterDataSet, parameter, parameterValue);

				if (parameter is NumberParameterDescriptor)
				{
					// The unit label always comes from the instance data set, whichever set
					// supplied the value, so for example "5" becomes "5 mm" on both sides when the
					// label is "mm".
					var unitDescriptor = mGlobalInstanceDataSet.GetUnit(parameter, deviceInstance);
					if (unitDescriptor != null && !string.IsNullOrEmpty(unitDescriptor.Label.Text.Value))
					{
						parameterDisplayValue = parameterDisplayValue + " " +  unitDescriptor.Label.Text.Value;
					}						
				}

				return parameterDisplayValue;
			}
			catch (Exception exception)
			{
				// An exception turns into a visible "ERR: " text instead of stopping the
				// comparison; that text then takes part in the equality check.
				return "ERR: " + exception.Message;
			}
		}

		private void AppendComparedResultLines(XmlDocument xmlDocument)
		{
			var noDifferencesFound = true;
			// Only up- and downloadable parameters are considered; visibility is then checked
			// separately for each device instance.
			var visibleParameters = ParameterManager.GetUpDownloadableParameters(mParameterManager.ParameterDescriptors).ToList();

			foreach (DeviceInstance deviceInstance in mParameterManager.DeviceInstances)
			{
				// The device node is built for every instance but attached only if at least one of
				// its parameters differs.
				XmlNode deviceInstanceNode = CreateDeviceInstanceTag(xmlDocument, deviceInstance);

				var deviceParameterNodes = new List<XmlNode>();

				foreach (ParameterDescriptor parameterDescriptor in visibleParameters)
				{
					if (!mParameterManager.StateManagerByDeviceInstance[deviceInstance].VisibilityManager.IsVisible(parameterDescriptor))
						continue;

					var valueDevice = string.Empty;
					var valueProject = string.Empty;

					// CompareParameterValues fills valueDevice with its first value and
					// valueProject with its second; CreateParameterTag receives them swapped, so
					// the first column holds the second value. For Default this puts the default
					// value before the project value, matching the headings in CreateHeader.
					if (!CompareParameterValues(ref valueDevice, ref valueProject, parameterDescriptor, deviceInstance))
					{
						deviceParameterNodes.Add(CreateParameterTag(xmlDocument, valueProject, valueDevice, parameterDescriptor, deviceInstance));
						noDifferencesFound = false;
					}
				}

				if (!deviceParameterNodes.Any())
					continue;

				xmlDocument.SelectSingleNode("//ParameterComparison/DeviceInstances").AppendChild(deviceInstanceNode);
				var xmlRows = deviceInstanceNode.SelectSingleNode("Rows");
				foreach (var xmlNode in deviceParameterNodes)
					xmlRows.AppendChild(xmlNode);
			}

			// Added only when no instance had any difference; the XSL presumably shows
			// NODIFFERENCESFOUNDTEXT for it, which after a failed upload holds the error text.
			if (noDifferencesFound)
			{
				xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateNode(XmlNodeType.Element, "NODIFFERENCESFOUND", ""));	
			}
		}

		private bool CompareParameterValues(ref string val1String, ref string val2String, ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance)
		{
			switch (mComparisonType)
			{
				// Each case returns its values in the reverse order of the column headings;
				// AppendComparedResultLines swaps them back. For Device the device value comes
				// first and the project value second, while the columns are project then device.
				case ComparisonTypeEnum.Default:
					val1String = GetParameterProjectValue(parameterDescriptor, deviceInstance);
					val2String = GetParameterDefaultValue(parameterDescriptor, deviceInstance);
					break;

				case ComparisonTypeEnum.Device:
					val1String = GetParameterDeviceValue(parameterDescriptor, deviceInstance);
					val2String = GetParameterProjectValue(parameterDescriptor, deviceInstance);
					break;

				case ComparisonTypeEnum.DefaultToDevice:
					val1String = GetParameterDeviceValue(parameterDescriptor, deviceInstance);
					val2String = GetParameterDefaultValue(parameterDescriptor, deviceInstance);
					break;
			}

			return val1String == val2String;
		}

		private void FormatStringIfEmpty(ref string valString)
		{
			// Because of the Trim, a string of only spaces also counts as empty.
			if (valString.Trim().Length == 0)
			{
				// Empty or blank values become a non-breaking space so the table cell keeps its
				// shape; escaping turns it into &amp;nbsp;, which Transform converts back.
				valString = "&nbsp;";
			}
		}

		private XmlDocument CreateHeader()
		{		
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.CreateXmlDeclaration("1.0", string.Empty, string.Empty);

			// The document has the shape ParameterComparison with DocumentTitle and DTMName
			// attributes, a Columns element holding two ColumnHeading elements, and an empty
			// DeviceInstances element that AppendComparedResultLines fills.
			XmlNode comparisonNode = xmlDocument.CreateNode(XmlNodeType.Element, "ParameterComparison", string.Empty);
			XmlAttribute documentTitleAttribute = xmlDocument.CreateAttribute("DocumentTitle");
			XmlAttribute dtmNameAttribute = xmlDocument.CreateAttribute("DTMName");

			XmlNode columnsNode = xmlDocument.CreateNode(XmlNodeType.Element, "Columns", string.Empty);

			XmlNode firstColumnHeadingNode = xmlDocument.CreateNode(XmlNodeType.Element, "ColumnHeading", string.Empty);
			XmlNode secondColumnHeadingNode = xmlDocument.CreateNode(XmlNodeType.Element, "ColumnHeading", string.Empty);

			XmlAttribute firstColumnHeadingTextAttribute = xmlDocument.CreateAttribute("Text");
			XmlAttribute secondColumnHeadingTextAttribute = xmlDocument.CreateAttribute("Text");

			// Title and column headings must follow the value order that CreateParameterTag
			// writes; changing one without the other mislabels the columns.
			switch (mComparisonType)
			{
				case ComparisonTypeEnum.Default:
					documentTitleAttribute.Value = Localization.GetResString(Config.DefaultResource + "LBL_FUNCTIONS_COMPAREDEFAULTPARAMS");
					firstColumnHeadingTextAttribute.Value = Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DEFAULT");
					secondColumnHeadingTextAttribute.Value = Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_PROJECT");
					break;

				case ComparisonTypeEnum.Device:
					documentTitleAttribute.Value = Localization.GetResString(Config.DefaultResource + "LBL_FUNCTIONS_COMPAREDEVICEPARAMS");
					firstColumnHeadingTextAttribute.Value = Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_PROJECT");
					secondColumnHeadingTextAttribute.Value = Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DEVICE");
					break;

				case ComparisonTypeEnum.DefaultToDevice:
					documentTitleAttribute.Value = Localization.GetResString(Config.DefaultResource + "LBL_FUNCTIONS_COMPARE_DEFAULT_TO_DEVICE_PARAMS");
					firstColumnHeadingTextAttribute.Value = Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DEFAULT");
					secondColumnHeadingTextAttribute.Value = Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DEVICE");
					break;
			}

			dtmNameAttribute.Value = DTM.DeviceName;
			XmlNode deviceInstancesNode = xmlDocument.CreateNode(XmlNodeType.Element, "DeviceInstances", "");

			comparisonNode.Attributes.Append(documentTitleAttribute);
			comparisonNode.Attributes.Append(dtmNameAttribute);
			
			firstColumnHeadingNode.Attributes.Append(firstColumnHeadingTextAttribute);
			secondColumnHeadingNode.Attributes.Append(secondColumnHeadingTextAttribute);
			
			xmlDocument.AppendChild(comparisonNode);
			comparisonNode.AppendChild(columnsNode);
			columnsNode.AppendChild(firstColumnHeadingNode);
			columnsNode.AppendChild(secondColumnHeadingNode);
			comparisonNode.AppendChild(deviceInstancesNode);		

			return xmlDocument;
		}

		private XmlNode CreateParameterTag(XmlDocument xmlDocument, string val1, string val2, ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance)
		{
			var parameterTag = xmlDocument.CreateNode(XmlNodeType.Element, "Parameter", string.Empty);
			var attributeId = xmlDocument.CreateAttribute("Id");
			var attributeName = xmlDocument.CreateAttribute("Name");
			var attributeDeviceAddress = xmlDocument.CreateAttribute("DeviceAddress");

			// The menu number serves as the displayed id; the device address is repeated on each
			// row.
			attributeId.Value = parameterDescriptor.MenuNumber;
			attributeName.Value = parameterDescriptor.Label.Text.Value;
			attributeDeviceAddress.Value = deviceInstance.DeviceAddress.ToString();

			parameterTag.Attributes.Append(attributeId);
			parameterTag.Attributes.Append(attributeName);
			parameterTag.Attributes.Append(attributeDeviceAddress);

			var firstValueNode = xmlDocument.CreateNode(XmlNodeType.Element, "ParameterValue", string.Empty);
			var secondValueNode = xmlDocument.CreateNode(XmlNodeType.Element, "ParameterValue", string.Empty);
			var firstValueAttribute = xmlDocument.CreateAttribute("Value");
			var secondValueAttribute = xmlDocument.CreateAttribute("Value");
			
			// Blank values are replaced only now, after the equality check, so a blank on one side
			// and "&nbsp;" on the other never count as equal.
			FormatStringIfEmpty(ref val1);
			firstValueAttribute.Value = val1;
			FormatStringIfEmpty(ref val2);
			secondValueAttribute.Value = val2;

			firstValueNode.Attributes.Append(firstValueAttribute);
			secondValueNode.Attributes.Append(secondValueAttribute);
			
			parameterTag.AppendChild(firstValueNode);
			parameterTag.AppendChild(secondValueNode);

			return parameterTag;
		}

		private XmlNode CreateDeviceInstanceTag(XmlDocument xmlDocument, DeviceInstance deviceInstance)
		{			
			XmlNode deviceInstanceTag = xmlDocument.CreateNode(XmlNodeType.Element, "DeviceInstance", string.Empty);	

			XmlAttribute serialNumberAttribute = xmlDocument.CreateAttribute("SerialNumber");
			XmlAttribute deviceAddressAttribute = xmlDocument.CreateAttribute("DeviceAddress");
			XmlAttribute mainControlAttribute = xmlDocument.CreateAttribute("MainControl");
			XmlAttribute directlyConnectedAttribute = xmlDocument.CreateAttribute("DirectlyConnected");
			XmlAttribute deviceIDAttribute = xmlDocument.CreateAttribute("DeviceID");

			serialNumberAttribute.Value = deviceInstance.SerialNumber;
			deviceAddressAttribute.Value = deviceInstance.DeviceAddress.ToString();
			mainControlAttribute.Value = ConvertToYesOrNo(deviceInstance.IsMainControl); 
			directlyConnectedAttribute.Value = ConvertToYesOrNo(deviceInstance.IsDirectlyConnected);
			deviceIDAttribute.Value = deviceInstance.DeviceDetection;

			deviceInstanceTag.Attributes.Append(serialNumberAttribute);
			deviceInstanceTag.Attributes.Append(deviceAddressAttribute);
			deviceInstanceTag.Attributes.Append(mainControlAttribute);
			deviceInstanceTag.Attributes.Append(directlyConnectedAttribute);
			deviceInstanceTag.Attributes.Append(deviceIDAttribute);

			XmlNode columnHeadersNode = xmlDocument.CreateNode(XmlNodeType.Element, "ColumnHeaders", string.Empty);

			// The four column headers pair a fixed Name, for the XSL, with localized text.
			columnHeadersNode.AppendChild(CreateColumnHeader(xmlDocument, "DeviceID", 
				Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DEVICE_ID")));

			columnHeadersNode.AppendChild(CreateColumnHeader(xmlDocument, "DeviceAddress", 
				Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DEVICE_ADDRESS")));

			columnHeadersNode.AppendChild(CreateColumnHeader(xmlDocument, "MainControl", 
				Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_MAIN_CONTROL")));

			columnHeadersNode.AppendChild(CreateColumnHeader(xmlDocument, "DirectlyConnected", 
				Localization.GetResString(Config.DefaultResource + "PARAMETER_COMPARER_COLUMN_HEADER_DIRECTLY_CONNECTED")));

			deviceInstanceTag.AppendChild(columnHeadersNode);

			// Left empty here; AppendComparedResultLines finds it with SelectSingleNode("Rows")
			// and appends the parameter rows.
			XmlNode rowsNode = xmlDocument.CreateNode(XmlNodeType.Element, "Rows", string.Empty);

			deviceInstanceTag.AppendChild(rowsNode);

			return deviceInstanceTag;
		}
    
		private static XmlNode CreateColumnHeader(XmlDocument xmlDocument, string columnHeaderName, string columnHeaderText)
		{
			XmlNode columnHeaderNode = xmlDocument.CreateNode(XmlNodeType.Element, "ColumnHeader", string.Empty);

			XmlAttribute nameAttribute = xmlDocument.CreateAttribute("Name");
			XmlAttribute textAttribute = xmlDocument.CreateAttribute("Text");

			nameAttribute.Value = columnHeaderName;
			textAttribute.Value = columnHeaderText;

			columnHeaderNode.Attributes.Append(nameAttribute);
			columnHeaderNode.Attributes.Append(textAttribute);

			return columnHeaderNode;		
		}  

		/// <summary>
		/// Reuses localized Yes and No labels from the resource set for the two boolean attributes.
		/// </summary>
		private string ConvertToYesOrNo(bool booleanValue)
		{
			if (!booleanValue)
			{
				return Localization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_NO");
			}
			else
			{
				return Localization.GetResString(Config.DefaultResource + "LBL_FIRMWARE_WIZARD_BUTTON_YES");
			}
		}

		private void OnBrowserReady(object sender, EventArgs args)
		{		
			switch (mComparisonType)
			{		
				// no upload command needed
				case ComparisonTypeEnum.Default:
					CompareParameters();
					break;
				
				case ComparisonTypeEnum.Device:			
				case ComparisonTypeEnum.DefaultToDevice:
					// Only up- and downloadable data objects are requested, matching the
					// parameters AppendComparedResultLines considers.
					var visibleDataObjects = ParameterManager.GetUpDownloadableDataObjects(
						mParameterManager.DataObjects);
					mDeviceDtmCompareDataSetLoader.LoadDataSet(visibleDataObjects);
					break;
			}
		}

		private void GlobalParameterDataSetLoadedEventHandler(object sender, DataSetLoaderEventArgs e)
		{
			// Even after a failed upload the returned copy is stored and compared, so the table is
			// still built.
			mGlobalEditDataSet = e.GlobalParameterDataSet;
			if (!e.Succeeded)
			{
				// The error text takes the place of the no-differences message in the XSL output;
				// it stays in place for later comparisons in this instance.
				mTextNoDifferencesFound = e.Error;
			}
			CompareParameters();
			if (!e.Succeeded)
			{
				// The error is reported after the results have been shown.
				DTM.Kernel.OnError(e.Error);
			}
		}

		private void CompareParameters()
		{
			string transformedBrowserText = Transform(CompareDataSets());
			// An empty result, such as a missing XSL file, leaves the control's previous content
			// unchanged.
			if (!string.IsNullOrEmpty(transformedBrowserText))
			{
				mParameterComparerControl.ShowResults(transformedBrowserText);
			}
		}

		/// <summary>
		/// Reads the XML-String and the XSL-File and returns the transformation as string
		/// </summary>
		/// <param name="xmlDoc">XML-Document</param>
		/// <returns>HTML-String</returns>
		private string Transform(XmlDocument xmlDoc)
		{
			// Without the XSL file no transformation is attempted and the empty string tells
			// CompareParameters to show nothing.
			if (xmlDoc != null && mXSLFile.Exists)
			{
				StringWriter stringWriter = new StringWriter();
				XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
				XslCompiledTransform xslCompiledTransform = new XslCompiledTransform();
				XsltArgumentList xsltArgumentList = new XsltArgumentList();
				xsltArgumentList.AddParam("DATADIRECTORY", "", DataDirectory);
				xsltArgumentList.AddParam("NODIFFERENCESFOUNDTEXT", "", mTextNoDifferencesFound);

				try
				{
					xslCompiledTransform.Load(mXSLFile.FullName);
					xslCompiledTransform.Transform(xmlDoc, xsltArgumentList, xmlTextWriter, null);
				}
				catch (Exception ex)
				{
					// A load or transform error is reported, and whatever was written before it is
					// still returned.
					DTM.Kernel.OnError("Transform Error: " + ex.Message);
				}

				string returnString = stringWriter.ToString();
				// Undoes the escaping of the "&nbsp;" placeholder from FormatStringIfEmpty so that
				// the browser shows a real non-breaking space.
				returnString = returnString.Replace("&amp;nbsp;", "&nbsp;");
				return returnString;
			}
			else
			{
				return string.Empty;
			}
		}

		#region Windows Designer Generated Code

		/// <summary>
		/// Required method for the InitializeComponent.
		/// Do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "ParameterComparer";
			this.Size = new System.Drawing.Size(280, 176);
		}

		#endregion

		private void InitializeControlName()
		{
			if (!string.IsNullOrEmpty(ControlName))
			{
				Name = ControlName;
			}
		}

		private void CleanResources()
		{
			// Only the browser event is detached; a control that was never created is skipped.
			if (mParameterComparerControl != null)
			{
				mParameterComparerControl.BrowserReadyEvent -= OnBrowserReady;
			}
		}
	}
}
