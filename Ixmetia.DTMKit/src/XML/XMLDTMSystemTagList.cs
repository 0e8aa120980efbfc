using System.Xml;

using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLDTMSystemTagList.
	/// </summary>
	public class XMLDTMSystemTagList : DocumentHandler
	{
		public XMLDTMSystemTagList(Manager manager) : base (manager)
		{
		}

		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] {"FDTDataTypesSchema"};
			}
		}

		#endregion
		public string[] DtmChildList 
		{
			get 
			{
				return Childs("//*[name()='DtmChildList']//*[name()='DtmSystemTag']");
			}
		}

		public string[] DtmParentList
		{
			get
			{
				return Childs("//*[name()='DtmParentList']//*[name()='DtmSystemTag']");
			}
		}

		public string DtmParentTag 
		{
			get 
			{
				return Parent("//FDT/DtmParentList/DtmPrimaryParentSystemTag");
			}
		}

		public override string XML 
		{
			get 
			{
				return "";
			}
		}

		/// <summary>
		/// Returns the systemTag of every node selected by the xpath argument. The paths match element
		/// names, so a default namespace declared by the frame does not hide the tags.
		/// </summary>
		private string[] Childs(string xpath) 
		{
			XmlNodeList tags = this.Document.SelectNodes(xpath);
			if (tags.Count  > 0 ) 
			{
				string[] list = new string[tags.Count];
				int count = 0;
				foreach(XmlNode tag in tags) 
				{
					string id = tag.Attributes.GetNamedItem("systemTag").Value;
					list[count++] = id;
				}
				return list;
			}
			// Returns null, not an empty array, when no tags are found.
			return null;
		}

		/// <summary>
		/// The xpath argument is ignored; the first DtmPrimaryParentSystemTag anywhere is used, or
		/// null if none.
		/// </summary>
		private string Parent(string xpath) 
		{
			XmlNodeList tags = this.Document.GetElementsByTagName("DtmPrimaryParentSystemTag");
			if (tags.Count  > 0 ) 
			{
				return tags[0].Attributes.GetNamedItem("systemTag").Value;
			}
			return null;
		}
	}
}
