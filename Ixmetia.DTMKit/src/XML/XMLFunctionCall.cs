/*
 * Reads and writes the FDT function-call document, which names one function by its numeric id.
 */
using System;
using System.Xml;

using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLFunctionCall.
	/// </summary>
	public class XMLFunctionCall : DocumentHandler
	{
		public XMLFunctionCall(Manager manager) : base (manager)
		{
		}
		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] {"DTMFunctionCallSchema", "DTMFunctionsSchema", "FDTApplicationIdSchema", "FDTOperationPhaseSchema"};
			}
		}

		#endregion 
		public int FunctionId 
		{ 
			get 
			{
				XmlNodeList call = this.Document.GetElementsByTagName("FDTFunctionCall");
				if (call.Count > 0) 
				{
					// GetNamedItem matches the prefixed name "func:functionId" as written. A
					// missing attribute throws NullReferenceException and a non-numeric value
					// throws FormatException, while a missing element gives 0.
					return Convert.ToInt32(call[0].Attributes.GetNamedItem("func:functionId").Value);
				}
				else return 0;
			}
		}
        
		/// <summary>
		/// ToXML(7) produces an FDTFunctionCall element with func:functionId="7" under the schema
		/// namespaces.
		/// </summary>
		public string ToXML(int functionID) 
		{
			return "<?xml version=\"1.0\" ?>" + 
				"<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\" >" + 
				"<FDTFunctionCall func:functionId=\"" + functionID.ToString() + "\"/></FDT>";
		}

		public override string XML 
		{
			get 
			{
				return "";
			}
		}
	}
}
