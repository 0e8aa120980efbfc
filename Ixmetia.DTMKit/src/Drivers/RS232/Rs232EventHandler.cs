namespace Ixmetia.DTMKit.Drivers.RS232
{

    /**
    *  Exceptions-EventsHandler for Rs232-Driver
    */

    public delegate void Rs232ReceivedNothingEventHandler(CommBase serialDriver, Rs232ReceivedNothingEventArgs e);

}
