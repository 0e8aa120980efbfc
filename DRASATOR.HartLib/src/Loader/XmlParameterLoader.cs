using System;
using System.Xml;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.HartLib.DeviceDescription;
using Ixmetia.DTMKit;

namespace DRASATOR.HartLib.Loader
{
    /// <summary>
    /// Device description loader of the HART DTMs. Besides the parameters it reads the HART command
    /// table of the description and registers each command with the HART online manager:
    /// &lt;hartCommands&gt;&lt;command number="48" type="Read"&gt;&lt;parameter mapToVariable="..."
    /// offset="0" byteIndex="-1" bitmask="0" shift="0" stringLength="0"/&gt;...
    /// Parameters are listed in the order of their bytes in the command data; missing attributes
    /// count as 0 (byteIndex as -1).
    /// </summary>
    public class XmlParameterLoader : DRASATOR.DTMLib.Loader.XMLParameterLoader
    {
        public XmlParameterLoader(DTMBObase bo, bool doCompareDependenciesOffline, bool doCompareDependenciesOnline)
            : base((DRASATOR.DTMLib.DTMBO)bo, doCompareDependenciesOffline, doCompareDependenciesOnline)
        {
        }

        protected override void OnParse(XmlDocument deviceDescriptionXmlDocument, DeviceView view)
        {
            var onlineManager = ((DRASATOR.DTMLib.Parameters)mBO.Kernel.Parameters).DRASATOROnlineManager as DRASATOR.HartLib.Parameter.OnlineManager;
            foreach (XmlElement commandNode in deviceDescriptionXmlDocument.DocumentElement.SelectNodes("hartCommands/command"))
            {
                var command = new HartCommandDescription(
                    Int32.Parse(commandNode.GetAttribute("number")),
                    (HartCommandType)Enum.Parse(typeof(HartCommandType), commandNode.GetAttribute("type"), true));

                foreach (XmlElement parameterNode in commandNode.SelectNodes("parameter"))
                {
                    command.AddHartParameter(new HartParameterDescription
                    {
                        MappedParameterId = parameterNode.GetAttribute("mapToVariable"),
                        OffsetInResponse = ReadInt(parameterNode, "offset", 0),
                        ByteIndexInResponse = ReadInt(parameterNode, "byteIndex", -1),
                        Bitmask = (byte)ReadInt(parameterNode, "bitmask", 0),
                        BitShiftRight = ReadInt(parameterNode, "shift", 0),
                        StringLengthInBytes = ReadInt(parameterNode, "stringLength", 0)
                    });
                }
                onlineManager.AddHartCommand(command);
            }
        }

        private static int ReadInt(XmlElement node, string attribute, int missing)
        {
            string value = node.GetAttribute(attribute);
            return value.Length == 0 ? missing : Int32.Parse(value);
        }
    }
}
