/*
 * Handler signature for IDriverTransaction2's BeforeExecutingIOReqeust event, taking a sender and
 * event args.
 */
namespace DRASATOR.DTMLib.Communication
{
    public delegate void BeforeExecutingIORequestDelegate(object sender, BeforeExecutingIORequestEventArgs e);
}
