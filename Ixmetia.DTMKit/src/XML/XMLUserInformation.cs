/*
 * Reads the user information sent by the frame into a UserInformation created by the kernel,
 * covering project, user, session and access rights.
 */
using System.Xml;

using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.Engine;


namespace Ixmetia.DTMKit.XML
{
	/// <summary>
	/// Summary description for XMLUserInformation.
	/// </summary>
	public class XMLUserInformation : DocumentHandler
	{
		private Kernel mKernel;
		public XMLUserInformation(Manager manager, Kernel kernel) : base (manager)
		{
			mKernel = kernel;
		}

		#region DocumentHandler Members

		protected override string[] Schemas
		{
			get
			{
				return new string[] {"FDTUserInformationSchema", "FDTDataTypesSchema"};
			}
		}

		#endregion

		public UserInformation User 
		{ 
			get 
			{
				// A fresh object is created on each read, so with no FDTUserInformation element
				// the kernel's default user is returned.
				UserInformation _user = mKernel.CreateFDTUserInformation();

				XmlNodeList user = this.Document.GetElementsByTagName("FDTUserInformation");
				if (user.Count > 0) 
				{
					XmlNode node = user[0];
					// projectName and userName must be present, because GetNamedItem returns null
					// for a missing attribute and reading Value then throws; sessionDescription
					// and the rights go through Util helpers instead.
					_user.ProjectName = node.Attributes.GetNamedItem("projectName").Value;
					_user.UserName  = node.Attributes.GetNamedItem("userName").Value;
					_user.SessionDesciption = Util.Attr(node, "sessionDescription"); 

					// now with rights information!
					AccessRights _rights = new AccessRights();
					_rights.OEMService = Util.AttrToBool(node, "oemService");
					_rights.Administrator = Util.AttrToBool(node, "administrator");
					_rights.UserLevel = Util.UserLevelFromXML(node);
					// The parsed rights are passed to the user's existing Rights through
					// FromFdtRights rather than replacing that object.
					_user.Rights.FromFdtRights(_rights);
				}
				return _user ;
			}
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
