/*
 * Builds a menu bar and toolbar from a CommandsDescriptor through MenuBuilder and MenuManager, and
 * checks how command handlers are created and shared. Description gives one File menu holding an
 * Open entry, plus one Open toolbar button, both naming the same handler type. CountingCommand
 * counts constructions and runs in static fields, so the test that reads them resets them first.
 * Each test builds into the controls of a fresh Form through GUIFactory.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmetia.Common.Localization;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.GUILib.Menu;
using NUnit.Framework;
using String = Ixmetia.Common.Localization.String;

namespace GUILib.Tests
{
    public class CountingCommand : CommandHandler
    {
        /// <summary>
        /// Static counters shared by every handler instance and every test; they must be reset
        /// before counting.
        /// </summary>
        public static int Created, Executed;

        public CountingCommand(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription) { Created++; }

        protected override bool OnExecute(CommandInfo commandInfo = null) { Executed++; return true; }

        /// <summary>
        /// This visibility is applied after a successful run; the first test expects both controls
        /// to be disabled afterwards.
        /// </summary>
        public override Visibility CheckVisibility() => new Visibility(false, true);

        protected override void OnPrepareToRelease() { }
    }

    /// <summary>
    /// Minimal IGUI. MenuManager is assigned after construction because the manager itself takes
    /// the gui.
    /// </summary>
    public class Gui : IGUI
    {
        public bool Close() => true;
        public Bitmap GetBitmapFromResource(string resourceId) => null;
        public IMenuManager MenuManager { get; set; }
    }

    [TestFixture]
    public class MenuBuilderTests
    {
        /// <summary>
        /// A null parameter array becomes an empty list, so two descriptors built without
        /// parameters carry equal, empty lists.
        /// </summary>
        private static CommandDescriptor Command(string handler, object[] parameters = null) =>
            new CommandDescriptor { Handler = handler, Parameters = new System.Collections.Generic.List<object>(parameters ?? new object[0]) };

        /// <summary>
        /// The File entry gets no command descriptor. Only its Open child and the toolbar button
        /// carry one, each with its own parameter list.
        /// </summary>
        private static CommandsDescriptor Description(string handler, object[] menuParameters = null, object[] buttonParameters = null)
        {
            var cd = new CommandsDescriptor { Menubar = new BarDescriptor<MenuItemDescriptor>(), Toolbar = new BarDescriptor<ToolbarItemDescriptor>() };
            var file = new MenuItemDescriptor();
            file.LanguageDescription.Text = new String("File");
            var open = new MenuItemDescriptor { CommandDescription = Command(handler, menuParameters) };
            open.LanguageDescription.Text = new String("Open");
            file.Childs.Add(open);
            cd.Menubar.Items.Add(file);
            var button = new ToolbarItemDescriptor { CommandDescription = Command(handler, buttonParameters) };
            button.LanguageDescription.Text = new String("Open");
            cd.Toolbar.Items.Add(button);
            return cd;
        }

        [Test]
        public void EqualDescriptorsShareOneHandlerAndAClickRefreshesEveryControl()
        {
            CountingCommand.Created = CountingCommand.Executed = 0;
            var gui = new Gui();
            var manager = new MenuManager<IGUI>(gui);
            gui.MenuManager = manager;
            using (var form = new Form())
            {
                var factory = new Ixmetia.GUIFactory.GUIFactory(NullLocalizationManager.Instance, form.Controls);
                new MenuBuilder<IGUI>(gui, null).Build(factory, manager, Description(typeof(CountingCommand).AssemblyQualifiedName));

                // The menu entry and its toolbar twin share one handler; the submenu gets none.
                Assert.AreEqual(1, CountingCommand.Created);
                Assert.AreEqual(1, manager.Items.Count);
                Assert.AreEqual(2, manager.Items[0].Controls.Count);

                // The toolbar sits in the form as a ToolStripPanel holding one ToolStrip, and its
                // first item is the Open button.
                var button = form.Controls.OfType<ToolStripPanel>().Single().Controls.OfType<ToolStrip>().Single().Items[0];
                button.PerformClick();

                Assert.AreEqual(1, CountingCommand.Executed);
                // The successful run applied the command's visibility to both controls.
                Assert.IsTrue(manager.Items[0].Controls.All(c => !c.Enabled));
                // Execution by name matches the handler type name and runs the same shared
                // handler, raising Executed to 2. An unknown name runs nothing and returns false.
                Assert.IsTrue(manager.ExecuteCommandByName(typeof(CountingCommand).AssemblyQualifiedName));
                Assert.IsFalse(manager.ExecuteCommandByName("Unknown"));
                Assert.AreEqual(2, CountingCommand.Executed);
            }
        }

        /// <summary>
        /// The first row uses lists of different length, the second lists of equal length with one
        /// different element. Both give two handlers, so the parameters are compared element by
        /// element.
        /// </summary>
        [TestCase(new object[] { 1 }, new object[] { 1, 2 })]
        [TestCase(new object[] { 1, 2 }, new object[] { 1, 1 })]
        public void DescriptorsWithOtherParametersGetTheirOwnHandlers(object[] menuParameters, object[] buttonParameters)
        {
            var gui = new Gui();
            var manager = new MenuManager<IGUI>(gui);
            using (var form = new Form())
            {
                var factory = new Ixmetia.GUIFactory.GUIFactory(NullLocalizationManager.Instance, form.Controls);
                new MenuBuilder<IGUI>(gui, null).Build(factory, manager, Description(typeof(CountingCommand).AssemblyQualifiedName, menuParameters, buttonParameters));

                Assert.AreEqual(2, manager.Items.Count);
            }
        }

        [Test]
        public void UnknownHandlerNameIsRefused()
        {
            var gui = new Gui();
            var manager = new MenuManager<IGUI>(gui);
            using (var form = new Form())
            {
                var factory = new Ixmetia.GUIFactory.GUIFactory(NullLocalizationManager.Instance, form.Controls);
                // Build throws a NullReferenceException whose message names the unresolved type,
                // and it registers no item.
                var ex = Assert.Throws<NullReferenceException>(() =>
                    new MenuBuilder<IGUI>(gui, null).Build(factory, manager, Description("No.Such.Handler, NoSuchAssembly")));
                StringAssert.Contains("No.Such.Handler", ex.Message);
                Assert.AreEqual(0, manager.Items.Count);
            }
        }
    }
}
