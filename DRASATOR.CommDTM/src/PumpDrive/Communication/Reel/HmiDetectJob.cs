/*
 * A device job built from a connection, invoke id and document handler, whose Done override takes
 * no action on the reply.
 */
using Ixmetia.DTMKit.Engine.Channel;
using Ixmetia.DTMKit.XML;

namespace DRASATOR.CommDTM.PumpDrive.Communication.Reel
{
    internal class HmiDetectJob : FDTDeviceJob
    {
        public HmiDetectJob(Connection _con, string _invokeId, DocumentHandler _doc)
            : base(_con, _invokeId, _doc)
        { }

        public override void Done(string reply)
        {
        }
    }
}
