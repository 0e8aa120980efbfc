/*
 * Parameter access contracts. IParameterHandler reads values by name and ParameterSource with a
 * default and needs no client. IParameterHandler2 handles writes, resets and rerouting, and each
 * of these calls is given the IParameterHandlerClient that Register returns. IParameterHandler3
 * joins both and adds object-typed access and parameter creation. The internal IParameterHandler4
 * works with IParameterObject instances that carry a unit, a type, regular expressions and
 * permission rights. Permissions appear in two forms: clients list the ParameterSource values they
 * may read and write, while each parameter object lists the client types allowed to read, write
 * and create it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRASATOR.DlStKit.IBaseLib.Parameter
{
    /// <summary>
    /// Summary of IDeviceParameter.
    /// </summary>
    public interface IDeviceParameter
    {
        int ID { get; set; }
        string Value { get; set; }
        string Description { get; set; }
        int DeviceID { get; set; }
        string Alias { get; set; }
        /// <summary>
        /// This is a non-generic SortedList, so keys and values come back as object and the caller
        /// must cast them.
        /// </summary>
        SortedList AdditionalAttributes { get; set; }
    }

    /// <summary>
    /// Summary of IParameterHandler.
    /// </summary>
    public interface IParameterHandler
    {
        string GetParam(string Name, string DefaultValue, ParameterSource ParamSource);
        int GetParamAsInt(string Name, int DefaultValue, ParameterSource ParamSource);
        bool GetParamAsBool(string Name, bool DefaultValue, ParameterSource ParamSource);
    }

    /// <summary>
    /// Summary of IParameterHandler2.
    /// </summary>
    public interface IParameterHandler2
    {
        /// <summary>
        /// The returned client object is the handle that every write, reset and reroute call below
        /// expects. Unregister takes it by ref so the implementation can change the caller's
        /// variable.
        /// </summary>
        IParameterHandlerClient Register(ParameterHandlerClientType ClientType, IObjectFactory iObjectFactory);
        int Unregister(ref IParameterHandlerClient Client);

        int SetParam(IParameterHandlerClient Client, string Name, string Value, ParameterSource ParamSource);
        int SetParamAsInt(IParameterHandlerClient Client, string Name, int Value, ParameterSource ParamSource);
        int SetParamAsBool(IParameterHandlerClient Client, string Name, bool Value, ParameterSource ParamSource);

        int ResetCurrentOrder(IParameterHandlerClient Client);
        int ResetParams(IParameterHandlerClient Client, ParameterSource ParamSource);

        /// <summary>
        /// A reroute is keyed by its source name and source: ClearReRouting takes only NameFrom and
        /// ParamSourceFrom to undo it.
        /// </summary>
        int ReRouteParameter(
            IParameterHandlerClient Client,
            string NameFrom,
            ParameterSource ParamSourceFrom,
            string NameTo,
            ParameterSource ParamSourceTo,
            bool bReadAndWrite);
        int ClearReRouting(IParameterHandlerClient Client, string NameFrom, ParameterSource ParamSourceFrom);
        /// <summary>
        /// Same shape as ReRouteParameter, but it takes trunk names instead of full parameter
        /// names.
        /// </summary>
        int ReRouteParameterTrunk(
            IParameterHandlerClient Client,
            string TrunkNameFrom,
            ParameterSource ParamSourceFrom,
            string TrunkNameTo,
            ParameterSource ParamSourceTo,
            bool bReadAndWrite);
    }

    /// <summary>
    /// Summary of IParameterHandler3.
    /// </summary>
    public interface IParameterHandler3 : IParameterHandler2, IParameterHandler
    {
        object GetParamAsObject(string Name, object DefaultValue, ParameterSource ParamSource);
        int SetParamAsObject(IParameterHandlerClient Client, string Name, object Value, ParameterSource ParamSource);
        int SetParamAttribute(IParameterHandlerClient Client, string Name, ParameterAttribute Attribute, ParameterSource ParamSource);
        /// <summary>
        /// Returns only an int status. IParameterHandler4 has an overload of the same name that
        /// returns the created IParameterObject and also takes a unit, a POT type, validation
        /// patterns and permissions.
        /// </summary>
        int CreateParameterObject(
            IParameterHandlerClient Client,
            string Name,
            string Description,
            Type DataType,
            ParameterAttribute Attribute,
            ParameterSource ParamSource);
    }

    /// <summary>
    /// This interface is internal, so only code inside this assembly can use it. It relists
    /// IParameterHandler2 and IParameterHandler, although IParameterHandler3 already inherits both.
    /// </summary>
    internal interface IParameterHandler4 : IParameterHandler3, IParameterHandler2, IParameterHandler
    {
        IParameterObject CreateParameterObject(
            IParameterHandlerClient Client,
            string Name,
            string Description,
            string Unit,
            POT DataType,
            bool ValueMayContainUnit,
            string[] RegExpressions,
            ParameterAttribute Attribute,
            ParameterSource ParamSource,
            ParameterHandlerClientType[] ReadPermission,
            ParameterHandlerClientType[] WritePermission,
            ParameterHandlerClientType[] CreatePermission);
        IParameterObject GetParameterObject(string Name, ParameterSource ParamSource);
        /// <summary>
        /// Fills a list supplied by the caller instead of returning a new one, and reports an int
        /// status.
        /// </summary>
        int AddParameterObjectToList(List<IParameterObject> List, string Name, ParameterSource ParamSource);
    }

    /// <summary>
    /// Summary of IParameterHandlerClient.
    /// </summary>
    public interface IParameterHandlerClient
    {
        ParameterHandlerClientType ClientType { get; }
        /// <summary>
        /// These permissions are given by ParameterSource, unlike IPermissionRights, which lists
        /// client types.
        /// </summary>
        ParameterSource[] ReadPermissions { get; }
        ParameterSource[] WritePermissions { get; }
        int ThreadID { get; }
    }

    /// <summary>
    /// Summary of IParameterObject.
    /// </summary>
    public interface IParameterObject
    {
        string Name { get; }
        string Description { get; }
        object Value { get; }
        string Unit { get; }
        POT DataType { get; }
        string[] RegExpressions { get; }
        bool ValueMayContainUnit { get; }
        ParameterSource ParamSource { get; }
        ParameterAttribute Attribute { get; }
        IPermissionRights PermissionRights { get; }

        /// <summary>
        /// This is the only mutator of a parameter object. It takes the writing client, and it
        /// takes the unit separately from the value.
        /// </summary>
        int SetValue(IParameterHandlerClient iPHC, object Value, string Unit);
    }

    /// <summary>
    /// Summary of IPermissionRights.
    /// </summary>
    public interface IPermissionRights
    {
        ParameterHandlerClientType[] ReadPermission { get; }
        ParameterHandlerClientType[] WritePermission { get; }
        ParameterHandlerClientType[] CreatePermission { get; }
    }
} // namespace DRASATOR.DlStKit.IBaseLib.Parameter
