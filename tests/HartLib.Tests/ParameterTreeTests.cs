/*
 * Loads the HART positioner description into a HartHost's parameter manager and shows its
 * PumpControlToolView inside a small form. It then scrolls the tree so a group node sits at the
 * top and runs the main window's rebuild through reflection. HartMainGUI is created without
 * running its constructor and only its tool view field is set, so ReplaceGui2ToolView works on the
 * shown tree alone. After the rebuild the tree must have a single root, with the selection
 * restored to a node of the same name directly under that root.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.HartLib.Loader;
using DRASATOR.HartPositioner.OCX.HartDTM2GUI;
using DRASATOR.PumpControlDeviceControlsLib;
using DRASATOR.PumpControlDeviceControlsLib.ToolView;
using NUnit.Framework;

namespace HartLib.Tests
{
    /// <summary>
    /// The parameter tree of the HART positioner's main window (DRASATOR.PumpControlDeviceControlsLib), built from
    /// its description (DRASATOR.HartPositioner/src/Firmware/Default.xml).
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class ParameterTreeTests
    {
        [Test]
        public void RebuildOfAScrolledTreeReplacesTheRootAndReselectsTheNode()
        {
            var host = new HartHost();
            var manager = (DRASATOR.HartLib.Parameter.Manager)((DRASATOR.HartLib.Parameter.Parameters)host.Kernel.Parameters).DRASATORManager;
            // Views are built before parsing, because Views[0] is the device view the loader
            // fills.
            manager.BuildViews();
            string xml = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", "HartPositioner.xml"));
            Assert.That(new XmlParameterLoader(host, false, false).Parse(manager, (DeviceView)manager.Views[0], xml), Is.True);
            var toolView = new PumpControlToolView(new DRASATOR.DeviceControlsLib.ViewManager(), host, null);
            using (var form = new Form())
            {
                toolView.Dock = DockStyle.Fill;
                form.Controls.Add(toolView);
                // The form is shown so the tree's window handle exists; scrolling and TopNode act
                // on a created control.
                form.Show();
                TreeView tree = toolView.mTreeView;
                // Expanding everything makes the group node visible, so it can become the selected
                // node and the top node.
                tree.ExpandAll();
                TreeNode group = tree.Nodes[0].Nodes[0];
                tree.SelectedNode = group;
                // Scrolled so the group node, not the root, is the first visible node.
                form.ClientSize = new System.Drawing.Size(200, 60);
                // With the client area only 60 pixels high, putting the group at the top scrolls
                // the root out of view.
                tree.TopNode = group;
                // Assume rather than Assert: if the tree would not scroll, the test ends as
                // inconclusive instead of failing.
                Assume.That(tree.TopNode, Is.SameAs(group));

                // The window's rebuild after an online edit (the parameter view's RedrawTreeViewEvent).
                var gui = (HartMainGUI)FormatterServices.GetUninitializedObject(typeof(HartMainGUI));
                // No constructor ran on this object, so its finalizer is suppressed to keep the
                // garbage collector from finalizing it.
                System.GC.SuppressFinalize(gui);
                BindingFlags all = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
                // mToolView is declared on AbstractMainGUI, so the field is looked up on that type
                // rather than on HartMainGUI.
                typeof(DRASATOR.DeviceControlsLib.AbstractMainGUI).GetField("mToolView", all).SetValue(gui, toolView);
                // The rebuild is given the id of the tool view's device container.
                typeof(PumpControlMainGUI).GetMethod("ReplaceGui2ToolView", all).Invoke(gui, new object[] { toolView.mDeviceContainer.Id });

                Assert.That(tree.Nodes.Count, Is.EqualTo(1));
                // The selected node is compared by parent and name, not by reference, because the
                // rebuild creates new nodes.
                Assert.That(tree.SelectedNode.Parent, Is.SameAs(tree.Nodes[0]));
                Assert.That(tree.SelectedNode.Name, Is.EqualTo(group.Name));
            }
        }
    }
}
