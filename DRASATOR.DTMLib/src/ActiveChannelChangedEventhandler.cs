/*
 * Handler signature taking a sender and ActiveChannelChangedEventArgs.
 */
namespace DRASATOR.DTMLib
{
    public delegate void ActiveChannelChangedEventhandler(object sender, ActiveChannelChangedEventArgs e);
}
