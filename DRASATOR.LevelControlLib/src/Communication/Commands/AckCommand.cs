/*
 * Answers a request locally with a fixed acknowledge frame (address 1, data "1") that carries the
 * command's own function code, and logs that reply.
 */
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware;

namespace DRASATOR.LevelControlLib.Communication.Commands
{
  public class AckCommand : ProtocolCommand
  {
    /// <summary>
    /// Passes null as the driver, so Driver stays null; Execute never uses it.
    /// </summary>
    public AckCommand()
      : base(null) {
    }

    public override ProtocolResponseFrame Execute(ProtocolRequestFrame protocolRequestFrame, RequestSettings requestSettings, ProtocolSettings protocolSettings) {
      var response = new ProtocolResponseFrame() {
        Address = 1,
        FunctionCode = (int)mFunctionCodeServiceProtocol,
        Data = "1",
        IsAcknowledge = true
      };
      Log(string.Format("ACK request: address={0} fc={1}", response.Address, mFunctionCodeServiceProtocol.ToString()));
      return response;
    }
  }
}
