/*
 * The first test opens the SQLite database copied next to the built assembly and checks the lists
 * its queries return, each choice feeding the next. The second test packs a firmware zip into a
 * temp folder and connects a PumpCtrl view to a parameter manager over reflection. It then fills
 * the manual input grid, triggers Next and compares the written parameters with
 * PowerPolygon.FromArrays run on the same input. It also checks that exactly one download took
 * place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.PowerPolygon;
using DRASATOR.PowerPolygon.Controls;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;
using NUnit.Framework;

namespace Views.Tests
{
    [TestFixture]
    public class PowerPolygonTests
    {
        [Test]
        public void ChoicesCascadeThroughTheBuiltDatabase()
        {
            // The path is relative to the assembly, so the database must be copied into the
            // output's PowerPolygon folder.
            string db = Path.Combine(Path.GetDirectoryName(typeof(DbDataProviderSQLLite).Assembly.Location), "PowerPolygon", "EnerCo.sqlite");
            var data = new DbDataProviderSQLLite(db);

            Assert.AreEqual(new[] { "France", "Germany", "United Kingdom" }, data.GetCountries().Select(c => c.Name).ToArray());
            Assert.AreEqual(2, data.GetProductFamiliesPerCountry(1).Count);
            // A matching filter yields a long, here 1; a non-matching one yields null rather than
            // 0.
            Assert.AreEqual(1L, data.GetProductFamiliesPerCountryByVersionFilter(1, "mode_vp"));
            Assert.IsNull(data.GetProductFamiliesPerCountryByVersionFilter(2, "CECSP"));
            Assert.AreEqual(new[] { "VP", "FP" }, data.GetVersionOfProductfamily(1).Select(v => v.Designation).ToArray());
            Assert.AreEqual(new long[] { 5, 10 }, data.GetPumpsizes(1, 1).Select(s => s.Pumpsize).ToArray());
            Assert.AreEqual(new[] { "3", "4" }, data.GetNumberStages(1, 5).Select(s => s.NumberStages).ToArray());
        }

        [Test]
        public void ManualInputDownloadsThePowerPolygonValues()
        {
            // Grid cells get their text from double.ToString, which uses the current culture;
            // en-US keeps "." as the decimal separator in values like 1.2.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // A random folder name keeps runs apart; the finally block deletes the folder with all
            // its contents.
            string dir = Path.Combine(Path.GetTempPath(), "PowerPolygon-" + Path.GetRandomFileName());
            string built = Path.Combine(Path.GetDirectoryName(typeof(PumpCtrl).Assembly.Location), "PowerPolygon");
            Directory.CreateDirectory(Path.Combine(dir, "fw"));
            try
            {
                // The firmware zipfile as the view finds it: its DeviceConfig.xml and the two databases.
                using (var zip = ZipFile.Open(Path.Combine(dir, "fw", "BCA-1.0.0.zip"), ZipArchiveMode.Create))
                    foreach (string file in new[] { "DeviceConfig.xml", "EnerCo.sqlite", "pumps.sqlite" })
                        zip.CreateEntryFromFile(Path.Combine(built, file), file);
                // Every Parameter element's internalId is read as a hex string into a uint, and
                // the manager below gets one float32 register for each.
                var ids = System.Xml.Linq.XDocument.Load(Path.Combine(built, "DeviceConfig.xml")).Descendants("Parameter").Select(p => Convert.ToUInt32((string)p.Attribute("internalId"), 16)).ToList();

                var device = new DeviceInstance(true, true) { DeviceAddress = 0, SerialNumber = "0000000000000000" };
                var manager = DeviceDocument.Manager(DeviceDocument.Float32Registers(ids), device);
                var downloaded = new List<object>();
                // Records the first argument of each DownloadModified call and reports success.
                var online = Stub.Of<IOnlineManager>(new Dictionary<string, Func<object[], object>> { ["DownloadModified"] = a => { downloaded.Add(a[0]); return true; } });
                // The prefix BCA matches the name BCA-1.0.0.zip of the zip created above.
                var config = new GuiConfig { FirmwareDirectory = Path.Combine(dir, "fw"), UnpackedFirmwareDirectory = Path.Combine(dir, "unzip"), FirmwareZipfilePrefix = "BCA" };
                var zipfiles = new FirmwareZipfileManager(config.FirmwareDirectory, config.UnpackedFirmwareDirectory, config.FirmwareZipfilePrefix);
                // The GUI manager hands the views the parameter manager's global edit data set.
                var gui = Stub.Of<IDtmGuiManagerNew>(new Dictionary<string, Func<object[], object>>
                {
                    ["Dtm2DataSet"] = a => manager.GlobalEditDataSet, ["GuiConfigurations"] = a => config, ["FirmwareZipFileManager"] = a => zipfiles,
                });
                // This is the device's data set inside the global edit data set, the same set the
                // view gets through Dtm2DataSet; the test writes inputs into it and reads results
                // back from it.
                var edit = manager.GlobalEditDataSet.GetDeviceDataSet(device);
                // The values 4 and 2900 are the MotorPower and RatedSpeedPump used below to
                // compute the expected result, so both places must change together.
                edit.SetDisplayValue(manager.GetParameter(0x135A), "4");
                edit.SetDisplayValue(manager.GetParameter(0x400D), "2900");

                var view = new PumpCtrl();
                BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
                var viewModel = new DRASATOR.PowerPolygon.ParameterManager(manager, online, gui);
                typeof(PumpCtrl).GetProperty("ParameterManager", all).SetValue(view, viewModel);
                ((IDtm2Component)view).InitDtm2(gui.Dtm2DataSet, null);
                var panel = (ManualParamPanel)typeof(PumpCtrl).GetField("manualParametersPanel", all).GetValue(view);
                // The two parameters the panel's controls edit (the controls themselves need a DTM kernel).
                typeof(ManualParamPanel).GetProperty("RatedMotorPower").SetValue(panel, viewModel.GetParameter(DRASATOR.DTMLib.StandardRegisters.RatedMotorPowerParam));
                typeof(ManualParamPanel).GetProperty("RatedPumpSpeed").SetValue(panel, viewModel.GetParameter(DRASATOR.DTMLib.StandardRegisters.RatedPumpSpeed));
                var tabs = (TabControl)typeof(PumpCtrl).GetField("tabControl1", all).GetValue(view);
                tabs.SelectedTab = (TabPage)typeof(PumpCtrl).GetField("tabPageManualInput", all).GetValue(view);
                var grid = (DataGridView)typeof(PumpCtrl).GetField("manualParametersArray", all).GetValue(view);
                // Row r of the grid gets q[r], h[r] and p[r] in columns 0 to 2; row 3, for
                // instance, gets "30", "44" and "2.6".
                double[] q = { 0, 10, 20, 30, 40, 50, 60 }, h = { 50, 49, 47, 44, 40, 35, 29 }, p = { 1.2, 1.7, 2.2, 2.6, 3.0, 3.3, 3.6 };
                for (int r = 0; r < 7; r++)
                    for (int c = 0; c < 3; c++)
                        grid.Rows[r].Cells[c].Value = new[] { q, h, p }[c][r].ToString();

                typeof(PumpCtrl).GetMethod("bNext_Click", all).Invoke(view, new object[] { null, EventArgs.Empty });

                double[] expected = new PowerPolygon().FromArrays(new Control2Results2 { Q = q, H = h, P = p, MotorPower = 4, RatedSpeedPump = 2900 }).PowerPolygonValues;
                // Element i of the result is read from parameter 0x5083 + i, so expected[0] comes
                // from 0x5083 and expected[10] from 0x508D.
                double[] written = Enumerable.Range(0, expected.Length).Select(i => Convert.ToDouble(edit.GetValue(manager.GetParameter(0x5083 + i).DataObject))).ToArray();
                // Skip(7) leaving four values means the result holds 11; pinning them to fixed
                // numbers also catches changes inside PowerPolygon itself, which the comparison
                // below would not.
                Assert.AreEqual(new[] { 3.6, 2.0, 0.6, 0.2 }, expected.Skip(7).ToArray());
                // The tolerance absorbs the rounding from storing values in float32 registers.
                Assert.That(written, Is.EqualTo(expected).Within(1e-4));
                // Exactly one download must happen, and it must be of the whole global edit data
                // set.
                Assert.That(downloaded, Is.EqualTo(new object[] { manager.GlobalEditDataSet }));
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
