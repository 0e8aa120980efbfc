/*
 * Wires factory-made controls to command handlers. Build stores the manager and calls the factory
 * with OnNewMenuItem as its callback. That callback finds or creates the handler for a control's
 * descriptor, records it in the manager's Items, and routes the control's clicks through the
 * manager.
 */
using System;

namespace Ixmetia.GUILib.Menu
{
    public class MenuBuilder<TGui> where TGui : IGUI
    {
        private MenuManager<TGui> mMenuManager;

        private IGUI IGUI;

        private string DeserializationPath { get; set; }

        public MenuBuilder(IGUI iDtmGui, string deserializationPath)
        {
            IGUI = iDtmGui;
            DeserializationPath = deserializationPath;
        }

        public void Build(IGUIFactory factory, MenuManager<TGui> menuManager, GuiDescription.Menu.CommandsDescriptor cd)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (cd == null)
            {
                throw new ArgumentNullException("cd");
            }
            // The manager must be stored before the factory call, since OnNewMenuItem reads it for
            // every item.
            mMenuManager = menuManager ?? throw new ArgumentNullException("menuManager");

            // Create new item.
            factory.CreateMenuItem(IGUI, cd, OnNewMenuItem);
        }

        private void OnNewMenuItem(GuiDescription.Command.CommandDescriptor commandDescriptor, IItemControl iMenuItemControl)
        {
            if (commandDescriptor != null)
            {
                // Matching uses CommandDescriptor.Equals, so a menu item and a toolbar item with
                // equal descriptors share one handler and one Command2Control holding both
                // controls.
                var menItm = mMenuManager.Items.Find(i => i.CommandDescription.Equals(commandDescriptor));

                // Create command handler
                if (menItm == null)
                {
                    try
                    {
                        // Resolves the handler type from the Handler name and DeserializationPath.
                        Type t = Ixmetia.Common.ExtensionMethods.AssemblyExtension.GetTypeFromPath(commandDescriptor.Handler, DeserializationPath);

                        if (t == null)
                        {
                            throw new NullReferenceException(
                                string.Format("Command handler specified in gui description could not be found in source code! Command handler name = {0}",
                                    string.IsNullOrEmpty(commandDescriptor.Handler)
                                        ? "Command handler name not specified in gui description!"
                                        : commandDescriptor.Handler));
                        }

                        // The type needs a constructor taking the GUI and the descriptor, as
                        // CommandHandler's does, and the cast throws if it does not implement
                        // ICommand.
                        var iCmd = (Command.ICommand)Activator.CreateInstance(t, IGUI, commandDescriptor);

                        // Create command2control
                        menItm = new Command.Command2Control(commandDescriptor, iCmd);
                        mMenuManager.Items.Add(menItm);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                // register command
                menItm.Controls.Add(iMenuItemControl);
                // Subscribed per control even when the handler is shared. The click's descriptor
                // is forwarded, and the result is not used.
                iMenuItemControl.OnClickEvent += c =>
                {
                    mMenuManager.Execute(menItm.Command, c);
                };
            }
            else
            {
                // Controls without a descriptor get no handler, so a click only refreshes the
                // state of all controls.
                iMenuItemControl.OnClickEvent += c => mMenuManager.StateChanged();
            }
        }
    }
}
