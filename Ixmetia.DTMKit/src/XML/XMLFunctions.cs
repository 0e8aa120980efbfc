/*
 * Builds the FDT Functions document for a Functions object. ToXML(Functions) wraps the root list,
 * which ToXML(Functions, FunctionList) renders as a Functions element holding the sorted,
 * executable entries, each written by FunctionToXML. Both helpers fill empty help and label texts
 * on the objects passed in, so rendering also changes those objects.
 */
using System;
using System.Text;

using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;


namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLFunctions.
	/// </summary>
	public class XMLFunctions : DocumentHandler
	{
		public XMLFunctions(Manager manager) : base (manager)
		{
		}
		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] {"FDTDataTypesSchema", "FDTApplicationIdSchema"};
			}
		}

		public override string XML
		{
			get
			{
				return ""; 
			}
		}

		#endregion

		/// <summary>
		/// Virtual, so a subclass can replace the whole document while reusing the protected
		/// helpers.
		/// </summary>
		public virtual string ToXML(Functions functions) 
		{
			return "<?xml version=\"1.0\" ?>" + 
				"<FDT xmlns=\"x-schema:DTMFunctionsSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\">" +
				ToXML(functions,functions.List) + "</FDT>";
		}

		protected string ToXML(Functions functions,FunctionList f) 
		{
			try 
			{
				StringBuilder b = new StringBuilder();

				// Fills an empty help from the label on the list itself; the change persists after
				// rendering.
				if (f.Help == null || f.Help.Equals("")) 
				{
					f.Help = f.Label;
				}
				b.Append("<Functions " + Util.XMLAttribute("label", f.Label) +
					Util.XMLAttribute("fdt:name", f.Name) + Util.XMLAttribute("help", f.Help) + ">");
				if (f.Count > 0) 
				{
					// The entries are copied so that sorting does not touch the list. Array.Sort
					// orders them by Function's own comparison, which must exist or Sort throws
					// InvalidOperationException.
					Function[] fList = new Function[f.Values.Count];
					f.Values.CopyTo(fList, 0);
					Array.Sort(fList);

					foreach(Function fun in fList) 
					{
						// Entries rejected by CanExecute are left out entirely rather than written
						// as disabled.
						if (functions.CanExecute(fun)) 
						{
							b.Append(FunctionToXML(functions, fun));
						}
					}
				}
				b.Append("</Functions>");
				return b.ToString();
			}
			catch(Exception ex)
			{
				// Logs to the shared error logger, then rethrows with the original stack intact.
				KitLogger.GetErrorLogger().Error(ex.Message, ex);
				throw;
			}
		}
		protected string FunctionToXML(Functions functions, Function f)
		{
			string ret = "";
  
			if (f.Label.Text.Value.Length == 0)
				f.Label.Text.Value = f.Name;
  
			// help not documented
			if (f.Label.Help.Value.Length == 0)
				f.Label.Help.Value = f.Label.Text.Value;

			string element = "StandardFunction";
    
			// Standard functions are written as StandardFunction, without label, hasGUI, printable
			// or resizable, and with a bare ApplicationId. Others are written as Function and wrap
			// the ApplicationId in appId:FDTApplicationIds.
			if (!f.IsStandard) 
			{
				element = "Function";
			}
			ret = "<" + element;
			if (!f.IsStandard) 
			{
				ret += Util.XMLAttribute("label", f.Label.Text.Value);
			}
			ret += Util.XMLAttribute("fdt:name", f.Name) +	Util.XMLAttribute("help", f.Label.Help.Value);
		
			// now only for non standard functions
			if (!f.IsStandard) 
			{
				ret += Util.XMLAttribute("hasGUI", Util.ToXML(f.HasGUI));
				ret += Util.XMLAttribute("printable", Util.ToXML(f.IsPrintable));
			}
			bool reszable = f.Resizeable;
    
			// for standard functions not allowed
			if (!f.IsStandard) 
			{
				ret += Util.XMLAttribute("resizable", Util.ToXML(reszable));
			}
			int fid = f.FunctionId;

			ret +=	Util.XMLAttribute("functionId",  fid.ToString()) + ">";
    
			// hidden is written as the inverse of Visible, so a visible function gets hidden set
			// from false.
			ret += String.Format("<Status toggle=\"{0}\" checked=\"{1}\" enabled=\"{2}\" hidden=\"{3}\" separator=\"{4}\"/>",
				Util.ToXML(f.Toggle),
				Util.ToXML(f.Checked),
				Util.ToXML(f.IsEnabled),
				Util.ToXML(!f.Visible),
				Util.ToXML(f.IsSeperator));
    

			if (!f.IsStandard)
			{
				ret+=("<appId:FDTApplicationIds>");
			}
			ret +=("<appId:ApplicationId" + Util.XMLAttribute("applicationId", f.ApplicationId.ToString()) + "/>");
			if (!f.IsStandard) 
			{
				ret+=("</appId:FDTApplicationIds>");
			}
			ret += ("</" + element + ">");
    
			return ret;
		}
	}
}
