/*
 * Base class that pulls shared service interfaces out of an object factory by name and keeps them
 * in protected fields for subclasses. setIObjectFactory fills the fields in one pass. When the
 * second parameter handler is available, it also registers this object with that handler as an
 * application client. Until setIObjectFactory runs, all fields are null. Subclasses such as the
 * database and unit converter helpers use these fields for logging.
 */
using System;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.IBaseLib.StepsAndStates;

namespace DRASATOR.DlStKit.BaseLib.Misc
{
    /// <summary>
    /// SimpleObjectFactoryUser implements IObjectFactoryUser so that only the functionality needed by all
    /// classes can be offered: registration of the interfaces needed: IErrorHandler, ILogMonitor, IParameterHandler
    /// </summary>
    public class SimpleObjectFactoryUser : IObjectFactoryUser
    {
        public virtual void setIObjectFactory(IObjectFactory iObjFactory)
        {
            try
            {
                // A null factory leaves all fields as they were; the call neither clears nor sets
                // anything.
                if (iObjFactory != null)
                {
                    _IObjectFactory = iObjFactory;
                    // Each lookup result is cast to the expected interface, and a null result
                    // casts to null without error. A wrong type throws InvalidCastException and
                    // stops the sequence, so fields after the failing one keep their former
                    // values.
                    _IStatusMonitor = (IStatusMonitor)iObjFactory.getObject("IStatusMonitor");
                    _IStatusMonitor2 = (IStatusMonitor2)iObjFactory.getObject("IStatusMonitor2");
                    _ILogMonitor = (ILogMonitor)iObjFactory.getObject("ILogMonitor");
                    _ILogMonitor2 = (ILogMonitor2)iObjFactory.getObject("ILogMonitor2");
                    _IErrorHandler = (IErrorHandler)iObjFactory.getObject("IErrorHandler");
                    _IParameterHandler = (IParameterHandler)iObjFactory.getObject("IParameterHandler");
                    _IParameterHandler2 = (IParameterHandler2)iObjFactory.getObject("IParameterHandler2");
                    // Registration needs IParameterHandler2, so it happens only after that lookup
                    // and only when the lookup yielded an object.
                    if (_IParameterHandler2 != null)
                    {
                        _IParameterHandlerClient = _IParameterHandler2.Register(ParameterHandlerClientType.PHC_Application, iObjFactory);
                    }
                    _IParameterHandler3 = (IParameterHandler3)iObjFactory.getObject("IParameterHandler3");
                    _IContextHandler = (IContextHandler)iObjFactory.getObject("IContextHandler");
                }
            }
            catch (System.Exception ex)
            {
                // _ILogMonitor2 may already be set by this call or an earlier one. Without it the
                // failure only reaches the console.
                if (_ILogMonitor2 != null)
                {
                    _ILogMonitor2.LogException("SimpleObjectFactoryUser: setIObjectFactory", ex);
                }
                else
                {
                    Console.WriteLine("SimpleObjectFactoryUser: setIObjectFactory failed with exception \"" + ex.Message + "\"");
                }
            }
        }
        protected IObjectFactory _IObjectFactory = null;
        protected IStatusMonitor _IStatusMonitor = null;
        protected IStatusMonitor2 _IStatusMonitor2 = null;
        protected ILogMonitor _ILogMonitor = null;
        protected ILogMonitor2 _ILogMonitor2 = null;
        protected IErrorHandler _IErrorHandler = null;
        protected IParameterHandler _IParameterHandler = null;
        protected IParameterHandler2 _IParameterHandler2 = null;
        /// <summary>
        /// _IParameterHandler3: IParameterHandler3 gives access to hierarchical parameter files
        /// </summary>
        protected IParameterHandler3 _IParameterHandler3 = null;
        /// <summary>
        /// Handle returned by the registration step; it is not set when no IParameterHandler2 was
        /// found.
        /// </summary>
        protected IParameterHandlerClient _IParameterHandlerClient = null;
        protected IContextHandler _IContextHandler = null;
    }
}
