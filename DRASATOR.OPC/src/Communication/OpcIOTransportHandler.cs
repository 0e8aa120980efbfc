/*
 * Plugs OPC into the level-control transport layer. The constructor builds the communication
 * manager and the OPC driver, then registers the get, put and NAck commands against that driver.
 * The device table manager it creates answers identification from fixed values. CreateParameters
 * offers one string parameter whose choices are the ProgIDs of installed OPC servers, preceded by
 * a localized placeholder entry at key 0 that is also the default value.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.OPC.Command;
using DRASATOR.LevelControlLib.Communication;
using DRASATOR.LevelControlLib.Communication.Commands;
using DRASATOR.OPC.Communication;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Trace;
using Ixmetia.Common.Localization;
using Ixmetia.IDTMKitRemote;
using System;
using System.Collections;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.OPC.Communication
{
    public class OpcIOTransportHandler : DRASATOR.LevelControlLib.Communication.IOTransportHandler
    {
        public OpcDriver mOpcDriver;
        public OpcCommunicationManager mOpcCommunicationManager;
        public OpcCommand mOpcCommand;

        public OpcIOTransportHandler(IIOJobManager ioJobManager, KitLogger ioResultLogger, Kernel kernel, DeviceDriverType driverType, string namedPipeName, string uniqueName) :
            base(ioJobManager, ioResultLogger, kernel, driverType, namedPipeName, uniqueName)
        {
            // No serial port is used, and a ping does not open and close the driver.
            IsComportNeeded = false;
            DoOpenCloseDriverDuringPing = false;

            mOpcCommunicationManager = new OpcCommunicationManager(ioResultLogger, kernel);
            // mParameterManager comes from the base class; the driver keeps that reference to look
            // up the selected server when it opens.
            mDriver = new OpcDriver(mOpcCommunicationManager, mParameterManager);

            // Runs last because each command captures mDriver, which is assigned just above.
            CreateCommandMapping();
        }

        protected override bool IsHighLevelProtocolRequiredForDtm
        {
            get
            {
                return false;
            }
        }

        public override string ProtocolName
        {
            get { return "OPC Protocol"; }
        }

        public override DeviceProtocolType ProtocolType
        {
            get { return DeviceProtocolType.Opc; }
        }

        /// <summary>
        /// Codes 74, 73 and 80 map to the get, put and NAck command classes; both parameter
        /// commands share the one driver.
        /// </summary>
        private void CreateCommandMapping()
        {
            ProtocolCommand command = new GetParameterUsingIdOpcCommand(Localization, mDriver);
            mCommandManager.AddCommand(74, command);

            command = new PutParameterUsingIdOpcCommand(Localization, mDriver);
            mCommandManager.AddCommand(73, command);

            mCommandManager.AddCommand(80, new NAckCommand());
        }

        protected override DeviceTableManager OnCreateDeviceTableManager()
        {
            return new DeviceTableManagerOpc(ProtocolType, IOResultLogger, mKernel);
        }

        /// <summary>
        /// A server counts as selected when the project value differs from default value 0, which
        /// CreateParameters sets to the placeholder text.
        /// </summary>
        private bool IsOpcServerSelected(Ixmetia.IDTMKitRemote.Kernel.IParameter opcServerParameter)
        {
            if (opcServerParameter.ProjectValue == opcServerParameter.GetDefaultValue(0))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The default is the text of the lowest key, and both branches of GetInstalledOpcServers
        /// put the placeholder at key 0. With two servers installed the keys are 0, 1 and 2, and
        /// the default is still the placeholder text.
        /// </summary>
        public override ArrayList CreateParameters()
        {
            ArrayList allOpcParameters = new ArrayList();

            Parameter allInstalledOpcServers = CreateOpcServerProgIdParameter();
            allInstalledOpcServers.Enum = GetInstalledOpcServers();
            allInstalledOpcServers.SetDefaultValue(0, allInstalledOpcServers.Enum[allInstalledOpcServers.Enum.GetLowestKey()].Text.Value);

            allOpcParameters.Add(allInstalledOpcServers);

            return allOpcParameters;
        }

        /// <summary>
        /// Builds an editable string parameter; its ID and slot address use 2, the same number
        /// OpcDriver passes to GetParameter.
        /// </summary>
        private Parameter CreateOpcServerProgIdParameter()
        {
            DRASATOR.DTMLib.Parameter.ParameterString opcServerSelection =
                new DRASATOR.DTMLib.Parameter.ParameterString(Localization, 50);

            opcServerSelection.ID = Convert.ToString(2);
            opcServerSelection.Label = new Label(Localization, "", "");
            opcServerSelection.Label.Text.Add("en", "OPC Server");
            opcServerSelection.SlotAddress = 2;
            // A text value: kept in the project as text (see ParameterValue.DeSerialize).
            opcServerSelection.DeviceDataType = Ixmetia.ProtocolContract.ParameterDataType.String;
            opcServerSelection.ReadOnly = false;
            opcServerSelection.CheckCanBeChanged = false;
            // Casting -1 with unchecked gives an AccessRights value with every bit set.
            opcServerSelection.ReadRights = new DRASATOR.DTMLib.Parameter.DRASATORAccessRights(unchecked((AccessRights)(-1)));

            return opcServerSelection;
        }

        /// <summary>
        /// Lists the servers installed at call time. ProgIDs get keys from 1 upward after the
        /// placeholder at 0; a null or empty list yields an enumeration holding only the
        /// placeholder.
        /// </summary>
        private Enumeration GetInstalledOpcServers()
        {
            DRASATOR.OPC.Wrapper.OpcServerListWrapper opcServerListWrapper = new DRASATOR.OPC.Wrapper.OpcServerListWrapper();
            ArrayList opcServers = opcServerListWrapper.GetInstalledOpcServers();

            if (opcServers != null && opcServers.Count > 0)
            {
                Enumeration enumeration = new Enumeration();
                NoServerSelectedByDefault(enumeration);

                // Equals 1 here, because only the placeholder has been added so far.
                long index = enumeration.Keys.Count;
                foreach (DRASATOR.OPC.Wrapper.InstalledOpcServerWrapper opcServerWrapper in opcServers)
                {
                    Label key = new Label(Localization, opcServerWrapper.ProgId, opcServerWrapper.ProgId);
                    enumeration.Add(index, key);
                    index++;
                }

                return enumeration;
            }

            return NoServerInstalledEnumeration();
        }

        private void NoServerSelectedByDefault(Enumeration enumeration)
        {
            string noServerInstalled = Localization.GetResString(LevelControlLib.Config.DefaultResource + "LBL_TEXT_NO_OPC_SERVER");
            Label noServerInstalledLabel = new Label(Localization, noServerInstalled, noServerInstalled);
            enumeration.Add(0L, noServerInstalledLabel);
        }

        /// <summary>
        /// Builds the same placeholder as NoServerSelectedByDefault, used on its own when no server
        /// is found.
        /// </summary>
        private Enumeration NoServerInstalledEnumeration()
        {
            Enumeration enumeration = new Enumeration();

            string noServerInstalled = Localization.GetResString(LevelControlLib.Config.DefaultResource + "LBL_TEXT_NO_OPC_SERVER");
            Label noServerInstalledLabel = new Label(Localization, noServerInstalled, noServerInstalled);
            enumeration.Add(0L, noServerInstalledLabel);

            return enumeration;
        }

        public override string GetParameterGroupName()
        {
            return "OPC";
        }
    }
}
