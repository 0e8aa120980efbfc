/*
 * Parses the sample device description with DeviceDescriptionXmlParser over a mocked kernel and
 * checks the parsed model. It covers data objects, menus, enumerations, inherited read levels and
 * alerts, units with the selected unit, writability under the dongle rights, and a visibility
 * dependency. Two tests edit the sample XML text to drop a required attribute and expect
 * ValidationException. Each test builds its own parser, because the dongle rights are fixed when
 * the parser is created.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DeviceDescription.Parser;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using Moq;
using NUnit.Framework;

namespace DeviceDescription.Tests
{
    [TestFixture]
    public class DeviceDescriptionXmlParserTests
    {
        /// <summary>
        /// Resolved against the test directory, so the sample file must be copied next to the test
        /// assembly.
        /// </summary>
        private static readonly string SamplePath = Path.Combine(TestContext.CurrentContext.TestDirectory, "SampleDeviceDescription.xml");

        // The parser as DRASATOR.DTMLib registers it, with the kernel's dongle rights given by the test.
        private static DeviceDescriptionXmlParser CreateParser(AccessRights dongleRights)
        {
            var logging = new Mock<ILogging>();
            var kernel = new Mock<IKernel>();
            kernel.Setup(k => k.GetCurrentDongleUserRights()).Returns(dongleRights);
            kernel.Setup(k => k.Localization).Returns(NullLocalizationManager.Instance);
            kernel.Setup(k => k.Logging).Returns(logging.Object);
            return new DeviceDescriptionXmlParser(kernel.Object, logging.Object);
        }

        /// <summary>
        /// Throws if there is not exactly one root menu, or not exactly one item with the given id.
        /// </summary>
        private static T Menu<T>(DeviceDescriptor description, string id) where T : MenuDescriptor
        {
            return (T)description.RootMenus.Single().Items.Single(item => item.Id == id);
        }

        [Test]
        public void LoadsDataObjectsParametersAndMenus()
        {
            var description = CreateParser(AccessRights.Customer).LoadDeviceDescriptionFromXmlFile(SamplePath);

            // Keys are compared as a set, so order does not matter; exactly the five ids 0x100 to
            // 0x104 must be present.
            Assert.That(description.DataObjects.Keys, Is.EquivalentTo(new[] { 0x100, 0x101, 0x102, 0x103, 0x104 }));
            var flow = (FloatDataObjectDescriptor)description.DataObjects[0x100];
            Assert.That(flow.DataObjectType, Is.EqualTo(ParameterDataType.Float));
            Assert.That(flow.DefaultValue, Is.EqualTo(12.5));
            Assert.That(flow.MaxValue, Is.EqualTo(100.0));
            // An enum default is stored as the ordinal of the named item.
            Assert.That(description.DataObjects[0x102].DefaultValue, Is.EqualTo(1));

            var root = description.RootMenus.Single();
            Assert.That(root.Label.Text.Values["en"], Is.EqualTo("Settings"));
            // The item order must follow the XML, and each item must have the descriptor type of
            // its data type.
            Assert.That(root.Items.Select(item => item.GetType()), Is.EqualTo(new[] { typeof(FloatParameterDescriptor), typeof(UIntParameterDescriptor), typeof(EnumParameterDescriptor), typeof(StringParameterDescriptor) }));
            var mode = Menu<EnumParameterDescriptor>(description, "P_Mode");
            Assert.That(mode.EnumerationItemLabels["E_Mode_Auto"].Text.Values["en"], Is.EqualTo("Automatic"));
            Assert.That(((EnumDataObjectDescriptor)mode.DataObject).Enumeration.Items.Select(item => item.ItemId), Is.EqualTo(new[] { "E_Mode_Off", "E_Mode_Auto" }));
            // A child inherits the stricter read level of its group.
            Assert.That(Menu<StringParameterDescriptor>(description, "P_Name").ReadLevel, Is.EqualTo(AccessRights.Service));

            // Single fails if the sample yields zero alerts or more than one.
            var alert = description.Alerts.Single();
            Assert.That(alert.DataObject.Type, Is.EqualTo(FailureType.Error));
            Assert.That(alert.ErrorCode, Is.EqualTo("E01"));
        }

        [Test]
        public void LoadsDimensionUnitsAndTheUnitSelection()
        {
            // Loads from the XML text instead of the file path, so both entry points are covered.
            var description = CreateParser(AccessRights.Customer).LoadDeviceDescriptionFromXmlString(File.ReadAllText(SamplePath));

            var flow = Menu<FloatParameterDescriptor>(description, "P_Flow");
            var dimension = ((NumberDataObjectDescriptor)flow.DataObject).Dimension;
            Assert.That(dimension.Units.Select(unit => unit.Name), Is.EqualTo(new[] { "m3/h", "l/s" }));
            Assert.That(dimension.Units[0].Factor, Is.EqualTo(1f), "Factor defaults to 1");
            // The unit selector must resolve to the same object stored in DataObjects, not to a
            // copy.
            Assert.That(dimension.UnitDataObject, Is.SameAs(description.DataObjects[0x103]));
            // The parameter's selected unit is the second one, l/s, whose Decimals is 2.
            Assert.That(flow.Unit, Is.SameAs(dimension.Units[1]));
            Assert.That(flow.Unit.Decimals, Is.EqualTo(2));
        }

        [Test]
        public void WritabilityFollowsTheDongleRights()
        {
            var customer = CreateParser(AccessRights.Customer).LoadDeviceDescriptionFromXmlFile(SamplePath);
            // Writable is fixed at load time from the kernel's dongle rights against each data
            // object's write level.
            Assert.That(customer.DataObjects[0x101].Writable, Is.True, "write level Customer");
            Assert.That(customer.DataObjects[0x102].Writable, Is.False, "write level Service");
            Assert.That(customer.DataObjects[0x104].Writable, Is.False, "write level Nobody");

            var service = CreateParser(AccessRights.Service).LoadDeviceDescriptionFromXmlFile(SamplePath);
            // With Service rights, the Service-level object 0x102 becomes writable.
            Assert.That(service.DataObjects[0x102].Writable, Is.True);
        }

        [Test]
        public void VisibilityDependencyComparesTheDataObjectValue()
        {
            var description = CreateParser(AccessRights.Customer).LoadDeviceDescriptionFromXmlFile(SamplePath);

            var dependencies = Menu<FloatParameterDescriptor>(description, "P_Flow").ReadDependenciesDescriptor;
            var condition = dependencies.Dependencies.Single().Conditions.Single();
            // The condition refers to the same object held in DataObjects.
            Assert.That(condition.DependentOnDataObject, Is.SameAs(description.DataObjects[0x101]));
            Assert.That(condition.DependencyOperator, Is.EqualTo(DependencyOperator.More));
            Assert.That(condition.CompareValueIsDataObject, Is.False);

            var compareValue = double.Parse(condition.CompareValue);
            // More returning true for 1500 and false for 1000 means the compare value lies in the
            // range 1000 to just under 1500.
            Assert.That(condition.DependencyOperator.CompareValues(1500.0, compareValue), Is.True);
            Assert.That(condition.DependencyOperator.CompareValues(1000.0, compareValue), Is.False);
        }

        [Test]
        public void UnitWithoutDecimalsFailsValidation()
        {
            // If the search text were missing, Replace would return the XML unchanged and the test
            // would fail because nothing was thrown.
            var xml = File.ReadAllText(SamplePath).Replace("Name=\"m3/h\" Decimals=\"1\"", "Name=\"m3/h\"");

            var exception = Assert.Throws<ValidationException>(() => CreateParser(AccessRights.Customer).LoadDeviceDescriptionFromXmlString(xml));
            // The message names the property and the XML item class that failed.
            StringAssert.StartsWith("Validation fail for property 'Decimals' in object 'XmlUnitItem'", exception.Message);
            StringAssert.Contains("required but not initialized", exception.Message);
        }

        [Test]
        public void AlertWithoutItsDataObjectFailsValidation()
        {
            // Removing the reference leaves the alert with no data object, which validation must
            // reject.
            var xml = File.ReadAllText(SamplePath).Replace(" AlertObjectRef=\"DO_Overload\"", "");

            var exception = Assert.Throws<ValidationException>(() => CreateParser(AccessRights.Customer).LoadDeviceDescriptionFromXmlString(xml));
            StringAssert.StartsWith("Validation fail for property 'AlertObjectRef' in object 'XmlAlertItem'", exception.Message);
        }
    }
}
