using System;

using NUnit.Framework;

using DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD;

namespace DRASATOR.DlStKit.PumpWare.Lib.Tests
{
    /// <summary>
    /// Test des Parsers für den TypeCode.
    /// </summary>
    [TestFixture]
    public class PDTypeCodeTest
    {
        /// <summary>
        /// Test für TypeCode
        /// </summary>
        [SetUp]
        public void Setup()
        {
        }

        /// <summary>
        /// Test for TypeCodes
        /// </summary>
        [Test, Description("TypeCodes")]
        public void TestTypeCodes()
        {
            try
            {
                // The type code is expected to yield motor power 22 from
                // PDTypeCode.GetMotorPower (written with two decimals, "22.00").
                string test = "5022K00AH0SE4";
                System.Diagnostics.Trace.WriteLine(test);
                string Power = PDTypeCode.GetMotorPower(test);

                Assert.AreEqual(22.0, DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(Power));
                System.Diagnostics.Trace.WriteLine(Power);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Test for WMI Classes
        /// </summary>
        [Test, Description("WMI Classes")]
        public void TestWMIClasses()
        {
            // Lists the serial port configurations through WMI and traces every property. It
            // asserts nothing, and errors are only traced. It needs Windows with WMI.
            try
            {
                System.Management.ManagementObjectSearcher oQuerySearcher = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SerialPortConfiguration");
                System.Management.ManagementObjectCollection oInstCollection = oQuerySearcher.Get();

                System.Diagnostics.Trace.WriteLine("count = " + oInstCollection.Count.ToString());

                foreach (System.Management.ManagementObject oQueryObj in oInstCollection)
                {

                    // iterate thru the object properties
                    foreach (System.Management.PropertyData prop in oQueryObj.Properties)
                    {
                        System.Diagnostics.Trace.WriteLine(prop.Name + ":" + prop.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

    }
}
