/*
 * Loads per-language display and help texts for parameters from an XML file, after checking that
 * file against an XSD schema, and attaches them to parameters as labels matched by ID. All state
 * is static: the first GetLocalizedParameters call triggers the load, and later calls reuse the
 * table. Validation errors, collected by the event handler or by the catch block, stop the file
 * from being loaded. Because the table is created before the files are checked, a missing or
 * invalid file leaves it empty and it is not loaded again; the collected errors are then reported
 * through the kernel on every call.
 */
using System;
using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.Engine;
using System.Xml;
using System.IO;


namespace DRASATOR.PumpDriveLib.Parameter
{
	public class LocalizedParameters
	{
		private static bool validated = true;
		private static Hashtable mList;
		private static ArrayList mValidationErrors;

		private static void LoadLocalizedParameters(string pathToXMLFile, string pathToSchemaFile, Ixmetia.Common.Localization.ILocalizationManager localization)
		{
			mList = new Hashtable();
			mValidationErrors = new ArrayList();

			FileInfo fiXMLFile = new FileInfo(pathToXMLFile);
			FileInfo fiSchemaFile = new FileInfo(pathToSchemaFile);

			if(fiXMLFile.Exists && fiSchemaFile.Exists)
			{
				//Validate the XML File agains its Schema
				ValidateLocalizedParametersXML(fiXMLFile,fiSchemaFile);

				//If XML-File is valid load it
				if(validated)
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(fiXMLFile.FullName);

					// Every element with an id attribute, at any depth, is a candidate. Each of
					// its child elements supplies one language with displayText and helpText
					// attributes. Hashtable.Add throws if an id repeats.
					foreach (XmlNode node in doc.SelectNodes("//*[@id]"))
					{
						if(node.ChildNodes.Count > 0)
						{
							Ixmetia.Common.Localization.Label l = new Ixmetia.Common.Localization.Label(localization, "","");
                    
							foreach(XmlNode textNode in node.ChildNodes)
							{
								l.Text.Add(textNode.Attributes["language"].Value, textNode.Attributes["displayText"].Value);
								l.Help.Add(textNode.Attributes["language"].Value, textNode.Attributes["helpText"].Value);
							}
							mList.Add(node.Attributes["id"].Value, l);
						}
					}
				}
			}//fiFile.Exists
		}

		private static void ValidateLocalizedParametersXML(FileInfo xmlFile, FileInfo schemaFile)
		{		
			try
			{
				//Create XML Reader
				XmlValidatingReader xmlReader = new XmlValidatingReader(new XmlTextReader(xmlFile.OpenRead()));
				//Create Schema Reader
				XmlTextReader schemaReader = new XmlTextReader(schemaFile.OpenRead());
                
				//Configure XML Reader to use Schema
				xmlReader.ValidationType = ValidationType.Schema;					
				// The schema is registered under this target namespace. The empty Read loop below
				// only walks the whole document, so that each schema violation reaches the event
				// handler.
				xmlReader.Schemas.Add("DRASATOR-PumpDrive-LocalizedParameters", schemaReader);					
				xmlReader.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(mXmlValidatingReader_ValidationEventHandler);

				//Validate
				while (xmlReader.Read())
				{
                
				}                
			}
			catch(Exception ex)
			{
				// Read or setup failures are collected as messages; they clear the
				// validated flag, so loading does not go ahead.
				validated = false;
				mValidationErrors.Add(ex.Message);
			}
		}

		public static int GetLocalizedParameters (ArrayList parameters, Ixmetia.DTMKit.Engine.Kernel pKernel)
		{
			int iResult = 0;

			if (mList == null)
			{
				LoadLocalizedParameters(DRASATOR.DTMLib.PumpDriveConfig.LocalizedParametersFile, DRASATOR.DTMLib.PumpDriveConfig.LocalizedParemetersSchemaFile, pKernel.Localization);
			}

			// Only parameters whose ID is in the table get a label, and the return value counts
			// them. For example, 3 matches among 10 parameters returns 3.
			if (mList.Count > 0)
			{
				foreach (Ixmetia.DTMKit.DeviceDescription.Parameter p in parameters)
				{
					if (mList.ContainsKey (p.ID))
					{
						p.Label = mList[p.ID] as Ixmetia.Common.Localization.Label;
						iResult ++;
					}
				}
			}
			else if (mValidationErrors.Count > 0)
			{
                // Reached only when nothing was loaded and errors were recorded. If the files are
                // simply absent, no errors are recorded, so no message is raised.
                string sErrMsg = "Could not load localized Parameters !\n\n ";
                foreach (string sVal in mValidationErrors)
				{
                    sErrMsg += sVal + "\n";
                }
                pKernel.OnError(sErrMsg);

            }
			return iResult;
		}

        /// <summary>
        /// EventHandler for Validation    
        /// </summary>
        private static void mXmlValidatingReader_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            validated = false;                                    
			mValidationErrors.Add(string.Format("Validation Error in {0}! \nError: {1}",DRASATOR.DTMLib.PumpDriveConfig.LocalizedParametersFile, e.Message));
        }
    }
}
