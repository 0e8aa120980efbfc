/*
 * Object factory contracts: objects are fetched by name and handed back through releaseObject by
 * ref. Later versions add a user level and the creation of base objects with a permission key.
 * IObjectFactorySubJoin registers a factory under a set of interface names, or a single object
 * under one name, and IObjectFactoryUser is how a component receives its factory.
 */
namespace DRASATOR.DlStKit.IBaseLib
{
    public enum ObjectFactoryUserLevel
    {
        Framework = 0,
        Application = 1,
        FrameworkPlugIn = 2,
        Database = 3,
    }

    public interface IObjectFactory
    {
        object getObject(string ObjectName);
        void releaseObject(ref object obj);
    }

    public interface IObjectFactory2 : IObjectFactory
    {
        object getObject(string ObjectName, ObjectFactoryUserLevel Level);
        ObjectFactoryUserLevel Level { get; }
    }

    public interface IObjectFactory3 : IObjectFactory, IBaseObject
    {
        string PermissionKey { get; }
        IBaseObject createBaseObject(
            IBaseObject Me,
            IBaseObject Context,
            string IBaseObjectName);
    }

    public interface IObjectFactorySubJoin
    {
        int addIObjectFactory(
            IObjectFactory3 iObjFactory,
            string[] strInterfaceNames,
            bool bOverwriteExisting);


        int addInterface(string strInterfaceName, IBaseObject iObject);
    }

    public interface IObjectFactoryUser
    {
        void setIObjectFactory(IObjectFactory iObjFactory);
    }
}
