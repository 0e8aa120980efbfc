/*
 * Tests RootmenuSettingsControl through a Panel subclass. Panel calls the protected ProcessCmdKey
 * and uses reflection to reach private fields and AddListViewItem. Enter is covered before any
 * root menu command exists, with download disabled, and with an online manager that throws while
 * queueing. A separate test lists a parameter with a 16-character ID.
 */
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using Jigfdt.Fdt100;
using NUnit.Framework;
using Label = Ixmetia.Common.Localization.Label;

namespace LevelControlLib.Tests
{
    public class RootmenuSettingsTests
    {
        class Panel : RootmenuSettingsControl
        {
            public Panel() { }

            public Panel(ParameterDataSet editDataSet) : base(editDataSet) { }

            /// <summary>
            /// Sends Enter through ProcessCmdKey with an empty Message and returns whether the
            /// control handled the key.
            /// </summary>
            public bool PressEnter()
            {
                var msg = new Message();
                return ProcessCmdKey(ref msg, Keys.Enter);
            }

            /// <summary>
            /// Invokes the private AddListViewItem by reflection, passing the parameter as its
            /// single argument.
            /// </summary>
            public void Add(object parameter) => typeof(RootmenuSettingsControl)
                .GetMethod("AddListViewItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, new[] { parameter });

            /// <summary>
            /// Fields are looked up on RootmenuSettingsControl itself, because its private fields
            /// are not found through the Panel type.
            /// </summary>
            public FieldInfo Field(string name) =>
                typeof(RootmenuSettingsControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        [Test]
        public void Enter_BeforeTheListIsBuilt_WritesNothing()
        {
            using (var panel = new Panel())
            {
                // No root menu command yet: the dependency upload has not finished.
                Assert.IsTrue(panel.PressEnter());
            }
        }

        [Test]
        public void Enter_WhileDownloadIsDisabled_WritesNothing()
        {
            using (var panel = new Panel())
            {
                // The command starts as FromDevice. The assertion after Enter checks that the
                // direction was left unchanged.
                var command = new RootMenu { Direction = IORequest.FromDevice };
                panel.Field("mRootMenuSettingsCommand").SetValue(panel, command);
                // As after a write, or with no root menu entries.
                ((Button)panel.Field("buttonDownload").GetValue(panel)).Enabled = false;

                Assert.IsTrue(panel.PressEnter());
                Assert.AreEqual(IORequest.FromDevice, command.Direction);
            }
        }

        [Test]
        public void Enter_WhenTheWriteCannotStart_DoesNotThrow()
        {
            var host = new LevelControlHost();
            ((IDtm)host).PrivateDialogEnabled(false);
            var localization = new LocalizationManager();
            // The edit data set is built over a parent data set, both sharing one localization
            // manager.
            using (var panel = new Panel(new ParameterDataSet(localization, new ParameterDataSet(localization, null, true), false)))
            {
                panel.Field("mKernel").SetValue(panel, host.Kernel);
                // An online manager that throws as it queues the write.
                panel.Field("mOnlineManager").SetValue(panel, FormatterServices.GetUninitializedObject(typeof(DRASATOR.LevelControlLib.Parameter.OnlineManager)));
                // A fresh RootMenu gets Enter past the missing-command case, so it reaches the
                // online manager.
                panel.Field("mRootMenuSettingsCommand").SetValue(panel, new RootMenu());

                Assert.DoesNotThrow(() => panel.PressEnter());
            }
        }

        [Test]
        public void ParameterWithALongId_IsListed()
        {
            using (var panel = new Panel())
            {
                var localization = new LocalizationManager();
                // The ID is exactly 16 characters long.
                panel.Add(new FactorValueParameter(localization) { ID = "SixteenCharacter", Label = new Label(localization, "Text") });

                // Exactly one row in listView1 shows the parameter was added despite its long ID.
                Assert.AreEqual(1, ((ListView)panel.Field("listView1").GetValue(panel)).Items.Count);
            }
        }
    }
}
