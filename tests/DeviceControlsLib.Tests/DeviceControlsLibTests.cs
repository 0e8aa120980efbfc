/*
 * Covers the DTM3 GUI layer of the device controls. A menu and toolbar description goes through
 * XML serialization and MenuBuilder into a MenuManager. A cyclic upload command must refresh the
 * menu when registrations change. A visibility descriptor deserialized without a dependency list
 * must still be visible, and a settings control must write its value back only after user edits.
 * Exported app data must load into a second manager. Temporary files use random names under the
 * temp path and are deleted in finally blocks even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Services.Online;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl;
using DRASATOR.DeviceControlsLib.GuiDescription;
using DRASATOR.DeviceControlsLib.GuiDescription.Common;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.ExtensionMethods;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Serialization;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.GUILib.Menu;
using BusinessModel.Tests;
using Moq;
using NUnit.Framework;
using String = Ixmetia.Common.Localization.String;

namespace DeviceControlsLib.Tests
{
    [TestFixture]
    public class DeviceControlsLibTests
    {
        /// <summary>
        /// A null handler leaves CommandDescription null, giving an entry with no command, such as
        /// the File group that only holds children.
        /// </summary>
        private static T Item<T>(string text, string handler) where T : ToolbarItemDescriptor, new()
        {
            var item = new T { CommandDescription = handler == null ? null : new CommandDescriptor { Handler = handler } };
            item.LanguageDescription.Text = new String(text);
            return item;
        }

        [Test]
        public void TheDtm2GuiFileGivesTheDeviceTheCommandsOfItsMenu()
        {
            var cd = new CommandsDescriptor { Menubar = new BarDescriptor<MenuItemDescriptor>(), Toolbar = new BarDescriptor<ToolbarItemDescriptor>() };
            var file = Item<MenuItemDescriptor>("File", null);
            file.Childs.Add(Item<MenuItemDescriptor>("Parameters", typeof(ShowParameterView).AssemblyQualifiedName));
            file.Childs.Add(Item<MenuItemDescriptor>("Exit", typeof(CloseGui).AssemblyQualifiedName));
            cd.Menubar.Items.Add(file);
            // The toolbar button uses the same handler type as the Parameters menu entry, which
            // the control count check below depends on.
            cd.Toolbar.Items.Add(Item<ToolbarItemDescriptor>("Parameters", typeof(ShowParameterView).AssemblyQualifiedName));
            // A random file name keeps parallel or repeated runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // Written as UTF-16 (Encoding.Unicode), so the reader below must detect that
                // encoding.
                File.WriteAllText(path, Serializer.Serialize(new Dtm2GuiDescriptor { MenuDescription = cd }), System.Text.Encoding.Unicode);
                // Read as GuiManagerNew reads the firmware zip's dtm2gui.xml, built as Dtm3Gui builds it.
                var description = (Dtm2GuiDescriptor)Serializer.SeralizeFromfile(NullLocalizationManager.Instance, path, null);
                var gui = new GuiManagerNew();
                // The menu manager and GUI manager refer to each other, so both are wired up
                // before the build.
                var manager = new MenuManager<IGUI>(gui);
                gui.SetMenuManager(manager);
                using (var form = new Form())
                {
                    // Controls are created into a throwaway form's collection; the form is
                    // disposed once the build finishes, and only the manager's items are checked.
                    new MenuBuilder<IGUI>(gui, null).Build(new Ixmetia.GUIFactory.GUIFactory(NullLocalizationManager.Instance, form.Controls), manager, description.MenuDescription);
                }

                // Only entries with a handler become items: File is absent, and the toolbar button
                // adds no third item. The expected order is ShowParameterView, then CloseGui.
                Assert.That(manager.Items.Select(i => i.Command.GetType()), Is.EqualTo(new[] { typeof(ShowParameterView), typeof(CloseGui) }));
                // The menu entry and its toolbar button share the one parameter-view command.
                Assert.That(manager.Items[0].Controls.Count, Is.EqualTo(2));
            }
            finally { File.Delete(path); }
        }

        [Test]
        public void TheMenuIsRefreshedWhenAViewRegistersForCyclicUpload()
        {
            // The updater is reached only through gui.OnlineServices.CyclicUpdater, so both mocks
            // are chained.
            var updater = new Mock<ICyclicUpdater>();
            var services = new Mock<IOnlineServices>();
            services.Setup(s => s.CyclicUpdater).Returns(updater.Object);
            var menu = new Mock<IMenuManager>();
            var gui = new Mock<IDtmGuiManagerNew>();
            gui.Setup(g => g.OnlineServices).Returns(services.Object);
            gui.Setup(g => g.MenuManager).Returns(menu.Object);
            // Already on the UI thread: the dispatcher has nothing to post.
            gui.Setup(g => g.Dispatcher).Returns(new Mock<IDispatcher>().Object);
            // The command is not kept; the test relies on its constructor subscribing to the
            // updater's RegistrationChanged event.
            new ExecuteStartCyclicUpload(gui.Object, new CommandDescriptor());

            // Raising the event on the mock invokes every handler subscribed to it.
            updater.Raise(u => u.RegistrationChanged += null, System.EventArgs.Empty);

            // Exactly one StateChanged call per registration change; none or two would fail.
            menu.Verify(m => m.StateChanged(), Times.Once);
        }

        [Test]
        public void AVisibilityDescriptionWithoutDependenciesInItsXmlIsVisible()
        {
            // Deserialization runs no constructor, so the dependency list the XML leaves out is null.
            using (var reader = System.Xml.XmlReader.Create(new StringReader("<VisibilityDescriptor/>")))
            {
                // The XML element is empty, so every member of the object keeps its uninitialized
                // default.
                var visibility = (VisibilityDescriptor)new System.Runtime.Serialization.DataContractSerializer(typeof(VisibilityDescriptor)).ReadObject(reader);
                // A null dependency list must count as no conditions, so CheckAll returns true.
                Assert.That(visibility.CheckAll(false, null), Is.True);
            }
        }

        [Test]
        public void ASettingsParameterWritesItsValueOnlyWhenChanged()
        {
            // 1.5 is the value the control must show right after construction.
            var descriptor = new NumericUpDownGuiParameterDescriptor { Value = 1.5m };
            descriptor.LanguageDescription.Text = new String("Update interval");
            descriptor.LanguageDescription.Help = new String("Seconds between uploads");
            // SettingsForm makes the control named by the descriptor's ControlType.
            var type = ((ControlType)typeof(NumericUpDownGuiParameterDescriptor).GetCustomAttributes(typeof(ControlType), true)[0]).FullQualifiedName.GetTypeFromPath(null);
            // The control is built from the localization manager and the descriptor, the two
            // arguments passed here.
            var control = (GuiParameterBase)System.Activator.CreateInstance(type, NullLocalizationManager.Instance, descriptor);
            var field = control.Controls.OfType<NumericUpDown>().Single();
            Assert.That(field.Value, Is.EqualTo(1.5m));

            // The descriptor is changed behind the control's back; the field still shows 1.5.
            descriptor.Value = 9;
            control.WriteCurrentValue();
            // With the field untouched, WriteCurrentValue must leave Value at 9 rather than
            // writing 1.5 back.
            Assert.That(descriptor.Value, Is.EqualTo(9m), "an untouched field writes nothing");

            bool changed = false;
            control.ValueChangedEvent += () => changed = true;
            // Setting the NumericUpDown's value counts as a change, unlike the descriptor edit
            // above.
            field.Value = 2.5m;
            control.WriteCurrentValue();
            Assert.That(changed, Is.True);
            // The stored value is the decimal's ToString in the current culture, so the test
            // builds its expectation the same way.
            Assert.That(descriptor.CurrentSelectedValue, Is.EqualTo(2.5m.ToString()));
        }

        [Test]
        public void ExportedAppDataImportsIntoAnotherDevice()
        {
            // Source and target managers share one kernel but hold separate data sets and device
            // instances.
            var kernel = SampleModel.Kernel();
            var source = SampleModel.Manager(kernel.Object, out DeviceInstance sourceDevice);
            source.GlobalInstanceDataSet.GetDeviceDataSet(sourceDevice).SetDisplayValue(source.GetParameter("P_Name"), "Booster");
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // Wait blocks until the asynchronous save has finished writing the file, before it
                // is read.
                new AppDataManager(kernel.Object, source).SaveXMLDataSetAsync(file).Wait();

                var target = SampleModel.Manager(kernel.Object, out DeviceInstance targetDevice);
                // The stream stays open until the load completes and is disposed afterwards.
                using (var stream = File.OpenRead(file))
                    new AppDataManager(kernel.Object, target).LoadXMLDataSetAsync(stream, null).Wait();

                // The name set on the source device must show up on the target device, which is a
                // different instance.
                Assert.That(target.GlobalInstanceDataSet.GetDeviceDataSet(targetDevice).GetDisplayValue(target.GetParameter("P_Name")), Is.EqualTo("Booster"));
            }
            finally { File.Delete(file); }
        }
    }
}
