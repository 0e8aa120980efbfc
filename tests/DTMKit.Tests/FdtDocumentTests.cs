/*
 * Checks the XML documents the frame reads from a DTM: the function list and the DTM information
 * with its device type. Host builds its kernel in MakeKernel from one device type with one
 * language id and one bus category, plus vendor information, through HostKernel. HostKernel
 * supplies a user with default access rights, an empty icon path and no parameter settings.
 * DTMKitTests reuses Host for its channel child lookup.
 */
using System;
using System.Xml;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using Jigfdt.Fdt100;
using NUnit.Framework;

namespace DTMKit.Tests
{
    public class FdtDocumentTests
    {
        /// <summary>A DTM on Ixmetia.DTMKit's standard kernel with one device type and two functions.</summary>
        internal class Host : Ixmetia.DTMKit.DTMBO
        {
            protected override Kernel MakeKernel()
            {
                // The bus category's true flag is written as communicationType "required", as
                // asserted at the end of the test.
                var type = new DTMDeviceType { Info = "Pump", LanguageIDs = new[] { 1031 },
                    BusCategories = new[] { new BusCategory(new Guid("11111111-2222-3333-4444-555555555555"), true) } };
                type.VersionInformation.name = "LC";
                var info = new DTMInformation { DtmDeviceTypes = new[] { type } };
                info.VersionInformation.vendor = "V";
                return new HostKernel(this, new KernelConfiguration { DeviceType = type }, info);
            }

            /// <summary>
            /// The asserts below do not check this id.
            /// </summary>
            protected override Guid MyGuid() => Guid.Empty;
        }

        private class HostKernel : Ixmetia.DTMKit.StandardDTM.Kernel
        {
            public HostKernel(Host bo, KernelConfiguration config, DTMInformation info) : base(bo, config, info, new LocalizationManager()) { }
            public override UserInformation CreateFDTUserInformation() => new UserInformation(new AccessRights());
            protected override string GetFilepathManufacturerIcon() => "";
            protected override ParameterSettings GetParameterSettings() => null;
        }

        [Test]
        public void FrameReadsFunctionsAndDeviceTypeFromTheDtm()
        {
            var dtm = new Host();
            // offline has a GUI and the fdtObserve application id; online uses
            // fdtOnlineParameterize, so only offline is expected in the list.
            var offline = new Function(dtm.Kernel.Localization) { Name = "Setup", FunctionId = 7, HasGUI = true, ApplicationId = ApplicationID.fdtObserve };
            var online = new Function(dtm.Kernel.Localization) { Name = "Live", FunctionId = 8, ApplicationId = ApplicationID.fdtOnlineParameterize };
            dtm.Kernel.Functions.List.Add(offline);
            dtm.Kernel.Functions.List.Add(online);

            var doc = new XmlDocument();
            // GetFunctions(null) returns the function list as XML, parsed here to check attribute
            // names and values.
            doc.LoadXml(((IDtm)dtm).GetFunctions(null));
            XmlNodeList functions = doc.GetElementsByTagName("Function");
            Assert.That(functions.Count, Is.EqualTo(1), "an online function is left out while no communication is set");
            Assert.That(functions[0].Attributes["functionId"].Value, Is.EqualTo("7"));
            Assert.That(functions[0].Attributes["fdt:name"].Value, Is.EqualTo("Setup"));
            // hasGUI is written as 1, not as true.
            Assert.That(functions[0].Attributes["hasGUI"].Value, Is.EqualTo("1"));
            Assert.That(doc.GetElementsByTagName("appId:ApplicationId")[0].Attributes["applicationId"].Value, Is.EqualTo("fdtObserve"));

            doc.LoadXml(((IDtmInformation)dtm).GetInformation());
            XmlNode type = doc.GetElementsByTagName("fdt:DtmDeviceType")[0];
            Assert.That(type.Attributes["deviceTypeInformation"].Value, Is.EqualTo("Pump"));
            Assert.That(type["fdt:VersionInformation"].Attributes["name"].Value, Is.EqualTo("LC"));
            Assert.That(doc.GetElementsByTagName("fdt:LanguageId")[0].Attributes["languageId"].Value, Is.EqualTo("1031"));
            XmlNode bus = doc.GetElementsByTagName("fdt:BusCategory")[0];
            // The GUID is written in upper case, so the expected text is upper-cased.
            Assert.That(bus.Attributes["busCategory"].Value, Is.EqualTo("11111111-2222-3333-4444-555555555555".ToUpper()));
            Assert.That(bus["fdt:CommunicationTypeEntry"].Attributes["communicationType"].Value, Is.EqualTo("required"));
        }
    }
}
