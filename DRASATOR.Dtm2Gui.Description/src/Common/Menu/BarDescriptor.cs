using DRASATOR.DeviceControlsLib.GuiDescription.Command;
using DRASATOR.Dtm2Gui.Description.Helper;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.IDTMKitRemote;

using System.Collections.Generic;

namespace DRASATOR.Dtm2Gui.Description.Common.Menu
{
    /// <summary>
    /// Base class for Menu/toolbar descriptions
    /// </summary>
    public abstract class BarDescriptor
    {
        #region Fields
        /// <summary>
        /// 	Object to describe Menu and toolbar
        /// </summary>
        protected readonly CommandsDescriptor mMenuDescription;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="menuDescription">	OBject to describe Menu and toolbar</param>
        protected BarDescriptor(CommandsDescriptor menuDescription)
        {
            // The descriptor is shared, not copied, so every entry the derived constructors add
            // lands in the caller's CommandsDescriptor.
            mMenuDescription = menuDescription;
        }
        #endregion Constructor

        #region Help-Methods

        #region Entries
        #region Menu or Toolbar items

        /// <summary>
        /// Builds an item whose command carries the handler, parameters, access level and texts.
        /// The online flag is set on both the item and its command.
        /// </summary>
        protected static MenuItemDescriptor CreateMenuItemDescription(string uniqueId, string iconResourceId,
            bool requiresOnline, bool beginGroup,
            System.Type handlertype, List<object> parameter, bool isDefaultCommand,
            string textResourceID, string helpResourceID, bool doCheckIfExecutionIsAllowed,
            AccessRights readAccessLevel)
        {
            return new MenuItemDescriptor
                {
                    UniqueName = uniqueId,
                    IconResourceId = iconResourceId,
                    RequiresOnline = requiresOnline,
                    BeginGroup = beginGroup,
                    CommandDescription = new CommandDescriptor
                                            {
                                                RequiresOnline = requiresOnline,
                                                Handler = Config.GetCommandHandlerValidName(handlertype.AssemblyQualifiedName),
                                                Parameters = parameter,
                                                RequiredReadLevel =
                                                    new AccessRightsDescriptor
                                                    {
                                                        AccessLevel = readAccessLevel
                                                    },
                                                IsDefaultCommand = isDefaultCommand,
                                                LanguageDescription = Config.CreateLanguageDescription(textResourceID, helpResourceID),
                                                DoCheckIfExecutionIsAllowed = doCheckIfExecutionIsAllowed
                                            }
                };
        }
        /// <summary>
        /// Create a menu ribbon entry
        /// </summary>
        /// <param name="root">Root element</param>
        /// <param name="uniqueName">Unique identification key</param>
        /// <param name="requiresOnline">Does this command get disabled when device has no connection?</param>
        /// <param name="beginGroup">Create group of buttons</param>
        /// <param name="textResourceID">Resource-ID/Text for this entry in the gui</param>
        /// <param name="helpResourceID">Help text for this entry</param>
        /// <returns>menu entry</returns>
        protected static MenuItemDescriptor CreateMenuEntry(BarDescriptor<MenuItemDescriptor> root, string uniqueName,
                                                                   bool requiresOnline, bool beginGroup,
                                                                   string textResourceID, string helpResourceID)
        {
            // The new item is appended to the root's Items, so menu order follows call order.
            MenuItemDescriptor child = CreateMenuItem(uniqueName, requiresOnline, beginGroup, textResourceID, helpResourceID);
            root.Items.Add(child);
            return child;
        }

        /// <summary>
        /// Create a menu button menu entry
        /// </summary>
        /// <param name="parent">Parent element</param>
        /// <param name="uniqueName">Unique identification key</param>
        /// <param name="requiresOnline">Does this command get disabled when device has no connection?</param>
        /// <param name="beginGroup">Create group of buttons</param>
        /// <param name="textResourceID">Resource-ID/Text for this entry in the gui</param>
        /// <param name="helpResourceID">Help text for this entry</param>
        /// <returns>menu entry</returns>
        protected static MenuItemDescriptor CreateMenuSubEntry(MenuItemDescriptor parent, string uniqueName,
                                                                   bool requiresOnline, bool beginGroup,
                                                                   string textResourceID, string helpResourceID)
        {
            MenuItemDescriptor child = CreateMenuItem(uniqueName, requiresOnline, beginGroup, textResourceID, helpResourceID);
            parent.Childs.Add(child);
            return child;
        }
        /// <summary>
        /// Builds an item with texts but no CommandDescription; it serves only as a container or
        /// heading for sub entries.
        /// </summary>
        protected static MenuItemDescriptor CreateMenuItem(string uniqueName,
                                                                   bool requiresOnline, bool beginGroup,
                                                                   string textResourceID, string helpResourceID)
        {
            return new MenuItemDescriptor
                      {
                          UniqueName = uniqueName,
                          RequiresOnline = requiresOnline,
                          BeginGroup = beginGroup,
                          LanguageDescription = Config.CreateLanguageDescription(textResourceID, helpResourceID)
                      };
        }


        /// <summary>
        /// Create a submenu entry
        /// </summary>
        /// <param name="parent">Parent element</param>
        /// <param name="uniqueId">Unique identification key</param>
        /// <param name="iconResourceID">Resource-ID/Icon for this entry in the gui</param>
        /// <param name="requiresOnline">Does this command get disabled when device has no connection?</param>
        /// <param name="beginGroup">Create group of buttons</param>
        /// <param name="command">Command for this entry</param>
        /// <param name="parameter">Parameter for this command</param>
        /// <param name="isDefaultCommand">Is this command the default command</param>
        /// <param name="textResourceID">Resource-ID/Text for this entry in the gui</param>
        /// <param name="helpResourceID">Help text for this entry</param>
        /// <param name="doCheckIfExecutionIsAllowed">do check if current group is allowed for command execution</param>
        /// <param name="accessRights">required access rights</param>
        /// <returns>childs</returns>
        protected static MenuItemDescriptor CreateChild(MenuItemDescriptor parent, string uniqueId, string iconResourceID,
                                                                   bool requiresOnline, bool beginGroup,
                                                                   System.Type command, List<object> parameter,
                                                                   bool isDefaultCommand,
                                                                   string textResourceID, string helpResourceID = "",
                                                                   bool doCheckIfExecutionIsAllowed =  false,
                                                                   AccessRights accessRights = AccessRights.DRASATOR_AccessRightView_Beginner)
        {
            // CreateMenuItemDescription always returns a new object, so the null check below never
            // skips the add.
            MenuItemDescriptor child = CreateMenuItemDescription(uniqueId, iconResourceID, requiresOnline, beginGroup, command, parameter, isDefaultCommand, textResourceID, helpResourceID, doCheckIfExecutionIsAllowed, accessRights);

            if (child != null)
            {
                // This rebuilds the same language description that the command already holds, as a
                // separate object for the item itself.
                child.LanguageDescription = Config.CreateLanguageDescription(textResourceID, helpResourceID);

                parent.Childs.Add(child);
            }

            return child;
        }

        /// <summary>
        /// Same as CreateChild, but the command is replaced by a DtmFunctionCommandDescriptor that
        /// carries the function id and control name. Nothing is returned.
        /// </summary>
        protected static void CreateChildCommDtmFunction(MenuItemDescriptor parent, string uniqueId, string iconResourceID,
                                                   bool requiresOnline, bool beginGroup,
                                                   System.Type command, List<object> parameter,
                                                   bool isDefaultCommand,
                                                   string textResourceID, string helpResourceID,
                                                   int functionId, string dtmFunctionFullQualifiedName, bool doCheckIfExecutionIsAllowed = false,
                                                   AccessRights readAccessLevel = AccessRights.DRASATOR_AccessRightView_Beginner)
        {

            MenuItemDescriptor child = CreateMenuItemDescription(uniqueId, iconResourceID, requiresOnline, beginGroup, command, parameter, isDefaultCommand, textResourceID, helpResourceID, doCheckIfExecutionIsAllowed, readAccessLevel);

            // RequiredReadLevel is copied into the replacement command, so the readAccessLevel
            // passed in is kept on the command that is used.
            DtmFunctionCommandDescriptor commandDesc = new DtmFunctionCommandDescriptor
            {
                Handler = child.CommandDescription.Handler,
                RequiredReadLevel = child.CommandDescription.RequiredReadLevel,
                ControlFullQualifiedName = dtmFunctionFullQualifiedName,
                FunctionId = functionId,
                IsDefaultCommand = child.CommandDescription.IsDefaultCommand,
                LanguageDescription = child.CommandDescription.LanguageDescription,
                Parameters = child.CommandDescription.Parameters,
                RequiresOnline = child.CommandDescription.RequiresOnline,
                DoCheckIfExecutionIsAllowed = child.CommandDescription.DoCheckIfExecutionIsAllowed
            };

            // This dereferences child before the null check below, so that check cannot prevent a
            // failure here.
            child.CommandDescription = commandDesc;

            if (child != null)
            {
                child.LanguageDescription = Config.CreateLanguageDescription(textResourceID, helpResourceID);

                parent.Childs.Add(child);
            }
        }
        #endregion Menu or Toolbar-Items

        /// <summary>
        /// Add an existing menu bar entry to the toolbar
        /// </summary>
        /// <param name="itemId">Unique identification key</param>
        protected void AddItemFromMenubarDescription(string itemId)
        {
            // Only the Menubar is searched. An id that is not found is ignored without error, so a
            // typo or a removed menu entry just leaves the toolbar shorter.
            MenuItemDescriptor item = FindItem(mMenuDescription.Menubar.Items, itemId);
            if (item != null)
            {
                // The same instance is placed in both the menubar and the toolbar, so changes to
                // one show in the other.
                mMenuDescription.Toolbar.Items.Add(item);
            }
        }

        /// <summary>
        /// Finds the i tem.
        /// </summary>
        /// <param name="itemList">The item list.</param>
        /// <param name="itemToFind">The item to find.</param>
        /// <returns></returns>
        private static MenuItemDescriptor FindItem(List<MenuItemDescriptor> itemList, string itemToFind)
        {
            // Depth-first search that returns the first match or null.
            MenuItemDescriptor child = null;
            foreach (MenuItemDescriptor item in itemList)
            {
                // For an item with children, only the children are searched and the list level is
                // not. For an item without children, the whole current list is searched, including
                // siblings that were already visited. A matching item that has children is
                // therefore never returned itself. UniqueName must not be null.
                child = item.Childs.Count > 0 ? FindItem(item.Childs, itemToFind) : itemList.Find(i => i.UniqueName.Equals(itemToFind));

                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Create a toolbar entry
        /// </summary>
        /// <param name="uniqueId">Unique identification key</param>
        /// <param name="iconResourceID">Resource-ID/Icon for this entry in the gui</param>
        /// <param name="requiresOnline">Does this command get disabled when device has no connection?</param>
        /// <param name="beginGroup">Create group of buttons</param>
        /// <param name="command">Command for this entry</param>
        /// <param name="parameter">Parameter for this command</param>
        /// <param name="textResourceID">Resource-ID/Text for this entry in the gui</param>
        /// <param name="helpResourceID">Help text for this entry</param>
        /// <param name="doCheckIfExecutionIsAllowed"></param>
        /// <param name="readAccessLevel"></param>
        private void CreateToolbarEntry(string uniqueId, string iconResourceID,
                                                                   bool requiresOnline, bool beginGroup,
                                                                   System.Type command, List<object> parameter,
                                                                   string textResourceID, string helpResourceID,
                                                                   bool doCheckIfExecutionIsAllowed = false,
                                                                   AccessRights readAccessLevel = AccessRights.DRASATOR_AccessRightView_Beginner)
        {
            // Toolbar entries are never the default command.
            MenuItemDescriptor child = CreateMenuItemDescription(uniqueId, iconResourceID, requiresOnline, beginGroup, command, parameter, false, textResourceID, helpResourceID, doCheckIfExecutionIsAllowed, readAccessLevel);

            if (child != null)
            {
                child.LanguageDescription = Config.CreateLanguageDescription(textResourceID, helpResourceID);

                mMenuDescription.Toolbar.Items.Add(child);
            }
        }
        #endregion Entries
        #endregion Help-Methods
    }
}
