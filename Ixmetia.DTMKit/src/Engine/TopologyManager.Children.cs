using Ixmetia.DTMKit.XML;
using Jigfdt.Fdt100;

namespace Ixmetia.DTMKit.Engine
{
    public partial class TopologyManager
    {
        /// <summary>System tags of all child DTMs of a DTM (every channel), empty when the frame has none.</summary>
        public string[] GetSystemTagsChildDTMs(string systemTagDtm)
        {
            try
            {
                string chunk = ((IFdtTopology)mKernel.IFdtContainer).GetChildNodes(systemTagDtm, "");
                XMLDTMSystemTagList xmlChildTags = new XMLDTMSystemTagList(mKernel.XMLManager);
                xmlChildTags.Load(chunk);
                return xmlChildTags.DtmChildList ?? new string[0];
            }
            catch
            {
                return new string[0];
            }
        }
    }
}
