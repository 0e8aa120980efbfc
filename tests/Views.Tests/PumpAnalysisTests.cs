/*
 * Runs the pump analysis control's CSV export against a parameter manager that has 32 float
 * registers starting at 0x30100, with a scripted online manager supplying the device answers. The
 * DTM, its kernel and its settings are built without running their constructors, and their private
 * fields are set by reflection. SetUp creates a temporary data directory holding a histogram
 * export configuration, and TearDown deletes it. The test injects the DTM and the handed data set
 * into the control, prepares the uploader and starts the export, and a timer fills in the save
 * dialog. It then checks the order of device calls and the contents of the CSV rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.PumpAnalyis;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace Views.Tests
{
    /// <summary>
    /// DRASATOR.PumpAnalyis's wizard on the data set the DTM GUI hands it (the directly connected device's part of
    /// the global edit data set); the device's answers come from a stand-in online manager.
    /// </summary>
    public class PumpAnalysisTests
    {
        /// <summary>A device DTM with the PD20E's kind of parts: level control BO and the new parameter stack.</summary>
        class Dtm : DRASATOR.LevelControlLib.DTMBO
        {
            /// <summary>
            /// The first factory assembly is the DTMLib DTMBO assembly, and the kernel is cast to
            /// the DTMLib engine kernel type the factory constructor takes.
            /// </summary>
            protected override HighLevelCommandFactoryNew CreateHighLevelCommandFactory(IParameterManager parameterManager, Assembly secondFactoryAssembly) =>
                new HighLevelCommandFactoryNew(typeof(DRASATOR.DTMLib.DTMBO).Assembly, secondFactoryAssembly, parameterManager, (DRASATOR.DTMLib.Engine.Kernel)Kernel);
            /// <summary>
            /// The test supplies the data path through the settings' mDataPath field, so reaching
            /// this override throws NotSupportedException.
            /// </summary>
            protected override DirectoryInfo GetDataPath() => throw new NotSupportedException();
            protected override Kernel MakeKernel() => throw new NotSupportedException();
            /// <summary>
            /// An empty GUID is the DTM's identity here.
            /// </summary>
            protected override Guid MyGuid() => Guid.Empty;
        }

        /// <summary>
        /// Creates T without running any constructor, then gives each (field, value) pair to every
        /// type from T up through its bases that declares a private instance field of that name. A
        /// name found on no level is skipped silently, because GetField returns null. Auto-property
        /// fields are reached by their backing-field names, for example
        /// "&lt;ParameterManager&gt;k__BackingField".
        /// </summary>
        static T New<T>(params (string field, object value)[] fields)
        {
            var obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
            foreach (var (field, value) in fields)
                for (var t = typeof(T); t != null; t = t.BaseType)
                    t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(obj, value);
            return obj;
        }

        const uint PumpInfoBase = 0x30100;
        string mDir;
        ParameterManager mManager;
        IParameterDataSet mHandedDataSet;
        Dtm mDtm;
        /// <summary>
        /// Records each device call in the order it happens, so the test can assert the exact call
        /// sequence.
        /// </summary>
        readonly List<string> mDeviceCalls = new List<string>();

        [SetUp]
        public void MakeDevice()
        {
            // A fresh GUID-named folder keeps each run's files apart, and TearDown removes the
            // folder with its contents.
            mDir = Path.Combine(Path.GetTempPath(), "PumpAnalysisTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(mDir, "DtmFunctions"));
            NullLocalizationManager.Instance.SetCurrentCulture("en-US");
            // The en-US thread culture fixes the decimal formatting of the exported values and the
            // way double.Parse reads them in the assertions.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // A device description with one float per register of the pump system analysis (0x30100 + n).
            mManager = DeviceDocument.Manager(DeviceDocument.Float32Registers(Enumerable.Range(0, 32).Select(n => PumpInfoBase + (uint)n)),
                new DeviceInstance(true, true) { DeviceAddress = 1, SerialNumber = "42" });
            // What ShowView hands the view, narrowed as the view narrows it.
            mHandedDataSet = mManager.GlobalEditDataSet.GetDeviceDataSet(mManager.DeviceInstances.First(x => x.IsDirectlyConnected));

            // The device: an upload gives each register 10 + its number; a histogram read gives
            // 5 value rows of 3 classes (row * 100 + class).
            var onlineManager = Stub.Of<IOnlineManager>(new Dictionary<string, Func<object[], object>>
            {
                ["Upload"] = a =>
                {
                    // Materialising the descriptors once lets the logged count and the loop that
                    // sets values use the same items.
                    var uploaded = ((IEnumerable<DataObjectDescriptor>)a[0]).ToList();
                    mDeviceCalls.Add("Upload " + uploaded.Count);
                    foreach (var dataObject in uploaded)
                        ((IParameterDataSet)a[1]).SetValue(dataObject, 10f + (dataObject.InternalId - PumpInfoBase));
                    // After the values are set, the callbacks in argument 4 get an UploadParameter
                    // command and the filled data set.
                    foreach (var callback in (IEnumerable<Action<Command, IParameterDataSet>>)a[4]) callback(new UploadParameter(), (IParameterDataSet)a[1]);
                    return true;
                },
                ["ExecuteHighLevelCommand"] = a =>
                {
                    var histogram = (Histogramm)a[0];
                    mDeviceCalls.Add("Histogram " + histogram.DeviceAddress);
                    // Row r holds r*100 + class, so row 0 is [0,1,2] and row 4 is [400,401,402].
                    histogram.Data = Enumerable.Range(0, 5).Select(row => Enumerable.Range(0, 3).Select(c => (long)(row * 100 + c)).ToArray()).ToArray();
                    // The callbacks in argument 3 get the histogram itself after its Data is
                    // filled.
                    foreach (var callback in (IEnumerable<Action<Command, IParameterDataSet>>)a[3]) callback(histogram, (IParameterDataSet)a[1]);
                    return true;
                },
            });
            // The parameter stack is wired through the backing fields of its ParameterManager and
            // OnlineManager properties.
            var parameters = New<DRASATOR.LevelControlLib.Parameter.ParametersNew>(("<ParameterManager>k__BackingField", mManager), ("<OnlineManager>k__BackingField", onlineManager));
            var dtmKernel = New<DRASATOR.LevelControlLib.Engine.Kernel>(("mConfiguration", new KernelConfiguration { Parameters = parameters }),
                ("mDongleUserRights", New<DRASATOR.DTMLib.Login.UserRights>()), ("mErrorLogger", Ixmetia.DTMKit.Trace.KitLogger.GetErrorLogger()));
            // The test reads the export back as plain text lines, so zipping of the pump status
            // CSV is switched off.
            var parameterSettings = new ParameterSettings(0, 0, false, true, true) { ZipCsvFileForPumpStatusAnalysis = false };
            var settings = New<DtmSettings>(("mDtmFileSettings", New<DtmFileSettings>(("mDataPath", mDir))), ("mParameterSettings", parameterSettings));
            mDtm = New<Dtm>(("mKernel", dtmKernel), ("mDtmSettings", settings));
            // The configuration goes into the DtmFunctions folder under the DTM data path, which
            // is why MakeDevice created that folder.
            DRASATOR.LevelControlLib.Configuration.Serializer.SerializeToFile(new HistogramConfiguration { IsSelectHistogramTypeRequired = false }, Path.Combine(mDir, "DtmFunctions", "ExportHistograms.xml"));
        }

        [TearDown]
        public void Clean() => Directory.Delete(mDir, true);

        [Test]
        public void CsvExportOfAKnownUpload()
        {
            var ctrl = new PumpAnalysisCtrl(null);
            var ctrlType = typeof(PumpAnalysisCtrl);
            // The control gets the DTM and the narrowed data set through its private fields, as
            // the view would hold them.
            ctrlType.GetField("mBO", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ctrl, mDtm);
            ctrlType.GetField("mEditDataSet", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ctrl, mHandedDataSet);
            // No firmware package here: the registers resolve by their own numbers.
            ctrlType.GetMethod("InitCsvDataUploader", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ctrl, new object[] { new DeviceConfigLoader() });
            var tAppliDescipt = (TextBox)ctrlType.GetField("tAppliDescipt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ctrl);
            tAppliDescipt.Text = "Booster";

            // The save dialog is answered as a user would: file name typed, Save pressed.
            string csv = Path.Combine(mDir, "analysis.csv");
            var dialog = (SaveFileDialog)ctrlType.GetField("saveFileDialog1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ctrl);
            // StartExport blocks in the modal save dialog, and this WinForms timer ticks inside
            // that dialog's message loop, polling every 200 ms.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = (Form)typeof(FileDialog).GetField("form", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // Until the dialog's form exists and is visible, the tick does nothing and the
                // timer polls again.
                if (form == null || !form.Visible) return;
                // Stopping first keeps a later tick from typing and clicking a second time.
                timer.Stop();
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = csv;
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
            };
            timer.Start();
            ctrlType.GetMethod("StartExport", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ctrl, null);
            timer.Dispose();

            // Exactly one upload of 30 data objects, then two histogram reads at device address 1,
            // in that order.
            Assert.That(mDeviceCalls, Is.EqualTo(new[] { "Upload 30", "Histogram 1", "Histogram 1" }));
            // Each line splits on tabs into a key and a value; a repeated key makes ToDictionary
            // throw and fail the test.
            var rows = File.ReadAllLines(csv).Select(line => line.Split('\t')).ToDictionary(r => r[0], r => r[1]);
            // Class 0 over the five rows gives 0,100,200,300,400.
            Assert.That(rows["TimeFlowHistoClass_0"], Is.EqualTo("0,100,200,300,400"));
            Assert.That(rows["TimeHeadHistoClass_2"], Is.EqualTo("2,102,202,302,402"));
            // q_opt must equal the data set's own display text for register 0x30100.
            Assert.That(rows["q_opt"], Is.EqualTo(mHandedDataSet.GetDisplayValue(mManager.GetParameter((int)PumpInfoBase))));
            Assert.That(double.Parse(rows["q_opt"]), Is.EqualTo(10));
            Assert.That(double.Parse(rows["ratedMotorCosPhi"]), Is.EqualTo(39));
            Assert.That(rows["AppliDescipt"], Is.EqualTo("Booster"));
            // Every line must have exactly two tab-separated columns.
            Assert.That(File.ReadAllLines(csv).All(line => line.Split('\t').Length == 2));
        }
    }
}
