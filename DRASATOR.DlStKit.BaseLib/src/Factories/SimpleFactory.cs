using System;


using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.BaseLib.Factories
{
    /// <summary>
    /// Base class for generic objects.
    /// </summary>
    public class SimpleBaseObject : IBaseObject
    {
        protected object mContext = null;
        protected object mParent = null;

        public object Context
        {
            get
            {
                return mContext;
            }
            set
            {
                mContext = value;
            }
        }

        public object Parent
        {
            get
            {
                return mParent;
            }
            set
            {
                mParent = value;
            }
        }
        /// <summary>
        /// If Parent is assigned as IObjectFactory, release this using the iObjectFactory
        /// Object must beg created with IObjectFactoryCreate!
        /// </summary>
        public void Release()
        {
            // Only objects whose Parent is an IObjectFactory hand themselves back. In all other
            // cases Release does nothing.
            if ((mParent != null) && (mParent is IObjectFactory))
            {
                // releaseObject takes a ref object, so this must be passed through a local
                // variable.
                object tmpObj = this;
                (mParent as IObjectFactory).releaseObject(ref tmpObj);
            }
        }

    }

    /// <summary>
    /// This is an abstract class which can disaggregated an object creation routine into
    /// multiple objects. IObjectFactory3 is implemented by default.
    /// </summary>
    public abstract class SimpleFactoryAbstractObject : SimpleBaseObject, IObjectFactory3
    {
        /// <summary>
        /// Wraps the abstract create, and a null result is returned as is. Context and Parent are
        /// filled in only where create left them null, so values set by the subclass win.
        /// </summary>
        public IBaseObject createBaseObject(IBaseObject Me, IBaseObject Context, string IBaseObjectName)
        {
            IBaseObject CreatedObject = create(IBaseObjectName);
            if (CreatedObject != null)
            {
                if (CreatedObject.Context == null)
                {
                    CreatedObject.Context = Context;
                }
                if (CreatedObject.Parent == null)
                {
                    // With this factory as Parent, Release on the created object calls back into
                    // this factory's releaseObject.
                    CreatedObject.Parent = this;
                }
            }
            return CreatedObject;
        }

        public abstract IBaseObject create(string IBaseObjectName);

        public object getObject(string ObjectName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void releaseObject(ref object obj)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string PermissionKey
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }

}
