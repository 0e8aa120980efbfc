/*
 * Holds the DTM information set by SetInformation and serializes it to XML on request.
 */
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;
using Ixmetia.DTMKit.FDT;

namespace Ixmetia.DTMKit.Engine
{
	public class Information:Handler
	{
		private DTMInformation mDTMInformation;
		
		public Information(DTMBObase bo):base(bo)
		{
		}
		
		public virtual string GetInformation()
		{
		  	XMLInformation xml = new XMLInformation(BO.Kernel.XMLManager);
        	return xml.ToXML(mDTMInformation);
		}
		public void SetInformation(DTMInformation _info)
		{
			mDTMInformation = _info;
		}

		public override bool OnSetDevice(DTMDeviceType _devicetype)
		{
			return true;
		}

        /// <summary>
        /// Reads the version from the stored information, so SetInformation must have been called
        /// first or this throws.
        /// </summary>
        public string VersionNumber
        {
            get
            {
                return this.mDTMInformation.VersionInformation.version;
            }
        }
	}
}
