/*
 * Values and attributes live in dictionaries under keys built from the source's enum name and the
 * parameter name. Every read and write first passes its key through Route, which applies a direct
 * re-route if one exists, else the first matching trunk re-route, and never routes the result
 * again. The typed getters and setters all funnel into GetParamAsObject and SetParamAsObject, with
 * ints and bools stored as strings. Re-routes and attributes outlive ResetParams, which drops only
 * values.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.Resources.Constants;

namespace DRASATOR.DlStKit.BaseLib.Parameter
{
    /// <summary>
    /// Keeps parameters in memory, one value per name and source. Reads with All or Any take the
    /// name from whichever source holds it; re-routes send a name (or a name trunk) to another one.
    /// </summary>
    public class SimpleParameterHandler : IParameterHandler3
    {
        private IObjectFactory mObjectFactory;
        /// <summary>
        /// Keys have the form "Source|Name" after routing, e.g. "PS_Database|SPEED". A key may be
        /// present with a null value.
        /// </summary>
        private Dictionary<string, object> mValues = new Dictionary<string, object>();
        private Dictionary<string, ParameterAttribute> mAttributes = new Dictionary<string, ParameterAttribute>();
        private Dictionary<string, string> mReRoutes = new Dictionary<string, string>();
        /// <summary>
        /// Maps a key prefix, source included, to a replacement prefix, so a trunk only catches
        /// names of its own source.
        /// </summary>
        private Dictionary<string, string> mTrunkReRoutes = new Dictionary<string, string>();

        public SimpleParameterHandler(IObjectFactory iObjectFactory)
        {
            mObjectFactory = iObjectFactory;
        }

        private static string Key(string Name, ParameterSource Source)
        {
            return Source + "|" + Name;
        }

        private string Route(string Name, ParameterSource Source)
        {
            // A direct re-route wins over any trunk, and its target is returned as is, so
            // re-routes do not chain.
            string key = Key(Name, Source), to;
            if (mReRoutes.TryGetValue(key, out to))
            {
                return to;
            }
            foreach (KeyValuePair<string, string> trunk in mTrunkReRoutes)
            {
                // The first trunk in dictionary enumeration order whose key prefixes the full key
                // is used. Example: a trunk from "PS_Database|MOTOR_" to "PS_Database|PUMP_" turns
                // "PS_Database|MOTOR_SPD" into "PS_Database|PUMP_SPD".
                if (key.StartsWith(trunk.Key))
                {
                    return trunk.Value + key.Substring(trunk.Key.Length);
                }
            }
            return key;
        }

        public object GetParamAsObject(string Name, object DefaultValue, ParameterSource ParamSource)
        {
            object value;
            if (ParamSource == ParameterSource.All || ParamSource == ParameterSource.Any)
            {
                // Sources are tried in the order Enum.GetValues gives, by underlying value,
                // including All and Any themselves. The first routed key with an entry wins, even
                // if its value is null.
                foreach (ParameterSource source in Enum.GetValues(typeof(ParameterSource)))
                {
                    if (mValues.TryGetValue(Route(Name, source), out value))
                    {
                        return value;
                    }
                }
                return DefaultValue;
            }
            return mValues.TryGetValue(Route(Name, ParamSource), out value) ? value : DefaultValue;
        }

        public string GetParam(string Name, string DefaultValue, ParameterSource ParamSource)
        {
            object value = GetParamAsObject(Name, DefaultValue, ParamSource);
            // A missing entry yields DefaultValue, but a stored null yields null, because the
            // entry exists.
            return value == null ? null : value.ToString();
        }

        public int GetParamAsInt(string Name, int DefaultValue, ParameterSource ParamSource)
        {
            int value;
            // Passing null as the default makes a missing value fail TryParse, so DefaultValue is
            // returned. Stored ints come back from their strings, e.g. "42" gives 42.
            return int.TryParse(GetParam(Name, null, ParamSource), out value) ? value : DefaultValue;
        }

        public bool GetParamAsBool(string Name, bool DefaultValue, ParameterSource ParamSource)
        {
            bool value;
            // bool.TryParse ignores case, so the "True" written by SetParamAsBool reads back as
            // true.
            return bool.TryParse(GetParam(Name, null, ParamSource), out value) ? value : DefaultValue;
        }

        public IParameterHandlerClient Register(ParameterHandlerClientType ClientType, IObjectFactory iObjectFactory)
        {
            return ParameterHandlerClient.CreateClient(ClientType);
        }

        public int Unregister(ref IParameterHandlerClient Client)
        {
            return ParameterHandlerClient.DeleteClient(ref Client);
        }

        public int SetParamAsObject(IParameterHandlerClient Client, string Name, object Value, ParameterSource ParamSource)
        {
            // Writes need a client and a name, but the value itself may be null.
            if (Client == null || Name == null)
            {
                return CommonErrorCodes.E_AccessDenied;
            }
            mValues[Route(Name, ParamSource)] = Value;
            return CommonErrorCodes.OK;
        }

        public int SetParam(IParameterHandlerClient Client, string Name, string Value, ParameterSource ParamSource)
        {
            return SetParamAsObject(Client, Name, Value, ParamSource);
        }

        public int SetParamAsInt(IParameterHandlerClient Client, string Name, int Value, ParameterSource ParamSource)
        {
            // Ints and bools are stored as strings, so GetParamAsObject returns text for them.
            return SetParamAsObject(Client, Name, Value.ToString(), ParamSource);
        }

        public int SetParamAsBool(IParameterHandlerClient Client, string Name, bool Value, ParameterSource ParamSource)
        {
            return SetParamAsObject(Client, Name, Value.ToString(), ParamSource);
        }

        public int SetParamAttribute(IParameterHandlerClient Client, string Name, ParameterAttribute Attribute, ParameterSource ParamSource)
        {
            mAttributes[Route(Name, ParamSource)] = Attribute;
            return CommonErrorCodes.OK;
        }

        public int CreateParameterObject(IParameterHandlerClient Client, string Name, string Description, Type DataType, ParameterAttribute Attribute, ParameterSource ParamSource)
        {
            string key = Route(Name, ParamSource);
            // An existing value is kept, and only a new key gets null. The attribute is always
            // replaced, and Description and DataType are not stored.
            if (!mValues.ContainsKey(key))
            {
                mValues[key] = null;
            }
            mAttributes[key] = Attribute;
            return CommonErrorCodes.OK;
        }

        /// <summary>
        /// The current order's values are the database ones.
        /// </summary>
        public int ResetCurrentOrder(IParameterHandlerClient Client)
        {
            return ResetParams(Client, ParameterSource.PS_Database);
        }

        public int ResetParams(IParameterHandlerClient Client, ParameterSource ParamSource)
        {
            string prefix = ParamSource + "|";
            // The keys are copied first because removing from a Dictionary while enumerating it
            // throws. Only values go; attributes and re-routes stay.
            foreach (string key in new List<string>(mValues.Keys))
            {
                if (key.StartsWith(prefix))
                {
                    mValues.Remove(key);
                }
            }
            return CommonErrorCodes.OK;
        }

        /// <summary>
        /// Reads (and with bReadAndWrite also writes) go to NameTo; here both pass through Route,
        /// so bReadAndWrite is always taken as true.
        /// </summary>
        public int ReRouteParameter(IParameterHandlerClient Client, string NameFrom, ParameterSource ParamSourceFrom, string NameTo, ParameterSource ParamSourceTo, bool bReadAndWrite)
        {
            // Replaces any earlier re-route of the same source key. It affects later reads and
            // writes only; values already stored are not moved.
            mReRoutes[Key(NameFrom, ParamSourceFrom)] = Key(NameTo, ParamSourceTo);
            return CommonErrorCodes.OK;
        }

        public int ClearReRouting(IParameterHandlerClient Client, string NameFrom, ParameterSource ParamSourceFrom)
        {
            // Removes only a direct re-route; trunk re-routes stay.
            return mReRoutes.Remove(Key(NameFrom, ParamSourceFrom)) ? CommonErrorCodes.OK : CommonErrorCodes.E_ObjectNotFound;
        }

        public int ReRouteParameterTrunk(IParameterHandlerClient Client, string TrunkNameFrom, ParameterSource ParamSourceFrom, string TrunkNameTo, ParameterSource ParamSourceTo, bool bReadAndWrite)
        {
            mTrunkReRoutes[Key(TrunkNameFrom, ParamSourceFrom)] = Key(TrunkNameTo, ParamSourceTo);
            return CommonErrorCodes.OK;
        }
    }
}
