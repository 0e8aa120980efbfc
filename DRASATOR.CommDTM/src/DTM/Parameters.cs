/*
 * Extends the driver parameter set with two communication settings, the COM port and the transport
 * handler. Both are stored in the instance data set of the comm DTM Manager created in the
 * constructor. OnSetDevice then places both in the group of the main comm DTM view after the base
 * device setup.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Drivers.RS232;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.CommDTM.DTM
{
    public class Parameters : DRASATOR.DTMLib.Drivers.Parameters
    {
        readonly Parameter mComPort, mTransportHandler;

        public Parameters(DTMBObase bo, ILocalizationManager localization) : base(bo, new Manager(bo, localization), null)
        {
            // The COM port (id 1) and the transport handler selection (id 3: 0 searches all handlers; each
            // handler adds its unique name when it is made), read by the channels' IO job managers.
            mComPort = new DRASATOR.DTMLib.Parameter.ParameterString(localization, 50) { ID = ((int)CommDtmInternalIds.Comport).ToString(), SlotAddress = (uint)CommDtmInternalIds.Comport, DeviceDataType = Ixmetia.ProtocolContract.ParameterDataType.String, Label = new Label(localization, "", ""), Enum = new Enumeration() };
            mComPort.Label.Text.Add("en", "COM Port");
            // The COM port starts with ComPortUtils.NoDefaultComPort as its instance value; its
            // enumeration is created empty here.
            Manager.Add(mComPort, new ParameterValue(localization, mComPort, Manager.InstanceDataSet, ComPortUtils.NoDefaultComPort));
            mTransportHandler = new DRASATOR.DTMLib.Parameter.FactorValueParameter(localization, new Dependency(true, true))
                { ID = ((int)CommDtmInternalIds.TransportHandler).ToString(), SlotAddress = (uint)CommDtmInternalIds.TransportHandler, DeviceDataType = Ixmetia.ProtocolContract.ParameterDataType.UInt8, Label = new Label(localization, "", ""), Enum = new Enumeration() };
            mTransportHandler.Label.Text.Add("en", "Protocol");
            // Key 0, shown as Automatic, is the only entry added here and is also the initial
            // value set below.
            mTransportHandler.Enum.Add(0, new Label(localization, "Automatic", "Automatic"));
            Manager.Add(mTransportHandler, new ParameterValue(localization, mTransportHandler, Manager.InstanceDataSet, 0));
        }

        public override bool OnSetDevice(DTMDeviceType devicetype)
        {
            // The base setup runs first, and its result is returned after the two parameters are
            // added to the view.
            bool ok = base.OnSetDevice(devicetype);
            Manager.Views[MAIN_VIEW_COMM_DTM].Group.Parameters.Add(mComPort);
            Manager.Views[MAIN_VIEW_COMM_DTM].Group.Parameters.Add(mTransportHandler);
            return ok;
        }
    }
}
