/*
 * Builds just enough of a device DTM for KSBDTM2StatusBar.InitDtm2 to run, then checks that the
 * data logger panel starts with the off icon. The Dtm object is created without running any
 * constructor, and a DtmKernel is written into DTMBObase's private mKernel field by reflection.
 * The Texts localization answers every text request with its id and returns an icon only for the
 * data logger off resource. The test can therefore recognise that icon by reference on the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using DRASATOR.DTMLib.Controls.BasicControls;
using DRASATOR.DTMLib.OCX;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;
using DRASATOR.BusinessModel.Parameter;
using NUnit.Framework;

namespace DTMLib.Tests
{
    public class StatusBarTests
    {
        /// <summary>A device DTM left unconstructed: the status bar reads only its kernel.</summary>
        internal class Dtm : DRASATOR.DTMLib.DTMBO
        {
            /// <summary>
            /// These overrides exist only to make the class concrete; if the status bar reached any
            /// of them, the test would fail with NotSupportedException.
            /// </summary>
            protected override HighLevelCommandFactoryNew CreateHighLevelCommandFactory(IParameterManager parameterManager, Assembly secondFactoryAssembly) => throw new NotSupportedException();
            protected override DirectoryInfo GetDataPath() => throw new NotSupportedException();
            protected override Kernel MakeKernel() => throw new NotSupportedException();
            protected override Guid MyGuid() => Guid.Empty;
        }

        internal class DtmKernel : Ixmetia.DTMKit.StandardDTM.Kernel
        {
            /// <summary>
            /// The base kernel gets a configuration and DTM information that each carry a default
            /// DTMDeviceType.
            /// </summary>
            public DtmKernel(DTMBObase bo, ILocalizationManager localization)
                : base(bo, new KernelConfiguration { DeviceType = new DTMDeviceType() }, new DTMInformation { DtmDeviceTypes = new[] { new DTMDeviceType() } }, localization) { }
            public override UserInformation CreateFDTUserInformation() => new UserInformation(new AccessRights());
            protected override string GetFilepathManufacturerIcon() => "";
            protected override ParameterSettings GetParameterSettings() => null;
        }

        /// <summary>Texts are their ids; the data logger's off icon is the one icon there is.</summary>
        internal class Texts : ILocalizationManager
        {
            /// <summary>
            /// A single readonly instance, so the test can compare the panel's icon by reference.
            /// </summary>
            public readonly Icon Off = SystemIcons.Information;
            public CultureInfo CurrentCulture => CultureInfo.InvariantCulture;
            public IReadOnlyDictionary<string, string> AvailableLanguages => new Dictionary<string, string>();
            public string GetResString(string resourceId, params object[] args) => resourceId;
            public Bitmap GetResImage(string resourceId) => null;
            /// <summary>
            /// Every other icon request gets null, so a SameAs match on Off proves the bar asked
            /// for the data logger off resource.
            /// </summary>
            public Icon GetResIcon(string resourceId) => resourceId.EndsWith("Datalogger_off.ico") ? Off : null;
            public Icon GetIconFromFilePath(string filePath) => null;
            public void UseCurrentCulture() { }
            public void SetCurrentCulture(string cultureName) { }
        }

        [Test]
        public void TheDataLoggerPanelShowsTheOffIconAfterInit()
        {
            var texts = new Texts();
            // GetUninitializedObject skips every constructor, so none of the DTM's own setup runs;
            // only the kernel field is filled in next.
            var dtm = (Dtm)FormatterServices.GetUninitializedObject(typeof(Dtm));
            // The field is looked up on DTMBObase, not Dtm, because reflection on a private
            // instance field finds it only on the declaring type.
            typeof(DTMBObase).GetField("mKernel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dtm, new DtmKernel(dtm, texts));

            // The using block disposes the status bar and its panels after the assertions.
            using (var bar = new KSBDTM2StatusBar(texts))
            {
                ((IDtm2Component)bar).InitDtm2(null, dtm);

                // The bar inserts the data logger panel at 6 and the progress panel at 7.
                Assert.That(bar.Panels.Count, Is.EqualTo(9));
                // Panel 6 is the data logger panel inserted by the bar.
                Assert.That(bar.Panels[6].Icon, Is.SameAs(texts.Off));
                // The bar's own state must agree with the icon it shows.
                Assert.That(bar.DataLoggerState, Is.EqualTo(DataLoggerState.Off));
            }
        }
    }
}
