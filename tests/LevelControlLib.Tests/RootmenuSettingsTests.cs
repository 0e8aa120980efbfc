using System.Reflection;
using System.Windows.Forms;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.LevelControlLib.OCX;
using Ixmetia.Common.Localization;
using Label = Ixmetia.Common.Localization.Label;
using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace LevelControlLib.Tests
{
    public class RootmenuSettingsTests
    {
        class Panel : RootmenuSettingsControl
        {
            public bool PressEnter()
            {
                var msg = new Message();
                return ProcessCmdKey(ref msg, Keys.Enter);
            }

            public void Add(object parameter) => typeof(RootmenuSettingsControl)
                .GetMethod("AddListViewItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, new[] { parameter });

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
                var command = new RootMenu { Direction = IORequest.FromDevice };
                panel.Field("mRootMenuSettingsCommand").SetValue(panel, command);
                // As after a write, or with no root menu entries.
                ((Button)panel.Field("buttonDownload").GetValue(panel)).Enabled = false;

                Assert.IsTrue(panel.PressEnter());
                Assert.AreEqual(IORequest.FromDevice, command.Direction);
            }
        }

        [Test]
        public void ParameterWithALongId_IsListed()
        {
            using (var panel = new Panel())
            {
                var localization = new LocalizationManager();
                panel.Add(new FactorValueParameter(localization) { ID = "SixteenCharacter", Label = new Label(localization, "Text") });

                Assert.AreEqual(1, ((ListView)panel.Field("listView1").GetValue(panel)).Items.Count);
            }
        }
    }
}
