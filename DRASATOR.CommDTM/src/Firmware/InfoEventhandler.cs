/*
 * Signature of handlers receiving a sender and an InfoEventArgs.
 */
namespace DRASATOR.CommDTM.Firmware
{
    public delegate void InfoEventhandler(object sender, InfoEventArgs e);
}
