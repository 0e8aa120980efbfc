// Stand-in for the frame application's plug-in API (PWID.EventArgs): the arguments of the frame's events.
using PWID.Classes;
using PWID.Interfaces;

namespace PWID.EventArgs
{
    public class QuaneVelEventBaseArgs : System.EventArgs
    {
    }

    public class QuaneVelEventCancelBaseArgs : QuaneVelEventBaseArgs
    {
        public bool Cancel { get; set; }
    }

    public class QuaneVelEventCancelProjectNodeArgs : QuaneVelEventCancelBaseArgs
    {
        public IQuaneVelProjectNode ProjectNode { get; set; }
    }

    public class QuaneVelEventActionBaseArgs : QuaneVelEventBaseArgs
    {
        public bool Success { get; set; }
    }

    public class QuaneVelEventActionProjectNodeArgs : QuaneVelEventActionBaseArgs
    {
        public IQuaneVelProjectNode ProjectNode { get; set; }
    }

    public class QuaneVelEventActionProjectArgs : QuaneVelEventActionBaseArgs
    {
    }

    public class QuaneVelEventBeforeActionProjectArgs : QuaneVelEventBaseArgs
    {
    }

    public class QuaneVelEventActionErrorDescriptorArgs : QuaneVelEventActionBaseArgs
    {
        public QuaneVelErrorDescriptor Error { get; set; }
    }

    public class QuaneVelEventWindowArgs : QuaneVelEventBaseArgs
    {
        public IQuaneVelWindow Window { get; set; }
    }

    public class QuaneVelEventMenuChangedArgs : QuaneVelEventBaseArgs
    {
    }
}
