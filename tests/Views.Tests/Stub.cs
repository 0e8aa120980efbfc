using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription.Parser;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;

namespace Views.Tests
{
    /// <summary>
    /// Answers an interface's calls from a table keyed by member name ("get_" dropped); other calls
    /// get defaults, or nested stand-ins for interfaces. The stand-in is equal only to itself.
    /// </summary>
    class Stub : RealProxy
    {
        /// <summary>
        /// Keys are member names with "get_" removed, so a property X and a method X share one
        /// answer; setters keep "set_", find no entry and fall through to the defaults.
        /// </summary>
        readonly Dictionary<string, Func<object[], object>> mAnswers;
        public Stub(Type type, Dictionary<string, Func<object[], object>> answers) : base(type) { mAnswers = answers; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            // The checks run in order, so the table cannot override GetHashCode or Equals. Nested
            // stubs start with an empty table, and each call makes a new one, so two reads of the
            // same interface property give unequal objects. Void methods return null.
            object result = call.MethodName == "GetHashCode" ? GetHashCode()
                : call.MethodName == "Equals" ? ReferenceEquals(call.Args[0], GetTransparentProxy())
                : mAnswers.TryGetValue(call.MethodName.Replace("get_", ""), out var answer) ? answer(call.Args)
                : returnType.IsInterface ? new Stub(returnType, new Dictionary<string, Func<object[], object>>()).GetTransparentProxy()
                : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            // No out arguments are passed back, so out and ref parameters of stubbed calls stay
            // unset.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static T Of<T>(Dictionary<string, Func<object[], object>> answers) => (T)new Stub(typeof(T), answers).GetTransparentProxy();

        /// <summary>An online kernel with factory rights: what the parameter model asks of its kernel.</summary>
        public static IKernel Kernel() => Of<IKernel>(new Dictionary<string, Func<object[], object>>
        {
            ["GetCurrentDongleUserRights"] = a => AccessRights.Factory, ["InitialUserAccessRights"] = a => AccessRights.Factory,
            ["Localization"] = a => NullLocalizationManager.Instance, ["State"] = a => Ixmetia.DTMKit.FDT.DTMState.Online,
            ["ParameterSettings"] = a => new ParameterSettings(0, 0, false, true, true),
        });
    }

    static class DeviceDocument
    {
        /// <summary>A parameter manager on a stand-in kernel with the description loaded for the one device.</summary>
        public static ParameterManager Manager(string xml, DeviceInstance device)
        {
            var kernel = Stub.Kernel();
            // Logging is not in the kernel's table, so the parser gets whatever the stub's default
            // rules give for that member.
            var parser = new DeviceDescriptionXmlParser(kernel, kernel.Logging);
            var manager = new ParameterManager(kernel, parser);
            // The device list holds only the given device, so the description is loaded for that
            // one instance.
            manager.LoadDeviceDescription(parser.LoadDeviceDescriptionFromXmlString(xml), new List<DeviceInstance> { device }, "1.0");
            return manager;
        }

        /// <summary>A device description with one Float32 register (0..100000) per internal id, each shown as a parameter of one menu section.</summary>
        public static string Float32Registers(IEnumerable<uint> ids)
        {
            // One language and one text with id T are declared, and every section and parameter
            // below refers to that text.
            var xml = new StringBuilder("<DeviceDescription xmlns=\"http://www.drasator.com/DDF2\"><Version Version=\"1.0.0\" /><Languages><Language ID=\"L_en\" NameShort=\"en\" /></Languages><Texts><Text TextId=\"T\"><LanguageText LanguageIDRef=\"L_en\" Text=\"P\" HelpText=\"\" /></Text></Texts><Definitions><DataObjects>");
            foreach (uint id in ids)
                xml.Append($"<Float32Data ID=\"DO_{id:X}\" internalId=\"0x{id:X}\" name=\"N{id:X}\" DefaultValue=\"0\" MinValue=\"0\" MaxValue=\"100000\" />");
            xml.Append("</DataObjects><Enumerations /><Dimensions /><Dependencies /><Alerts /></Definitions><Device><Module><Menu><Section ID=\"M\" MenuNumber=\"1\" InternalID=\"1\" TextIDRef=\"T\"><AccessRights WriteLevel=\"Everybody\" />");
            // ids is enumerated a second time here, so it must give the same sequence again.
            // Parameters use the decimal id in MenuNumber and InternalID (26 gives 1.26 and 26)
            // and link to the data object by its hex ID (DO_1A).
            foreach (uint id in ids)
                xml.Append($"<NumeralParameter ID=\"P_{id:X}\" MenuNumber=\"1.{id}\" InternalID=\"{id}\" TextIDRef=\"T\" ParameterIDRef=\"DO_{id:X}\"><AccessRights WriteLevel=\"Everybody\" /></NumeralParameter>");
            return xml.Append("</Section></Menu></Module></Device></DeviceDescription>").ToString();
        }
    }
}
