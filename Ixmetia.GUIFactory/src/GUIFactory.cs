/*
 * Turns a command description into WinForms tool strips: a toolbar hosted in a ToolStripPanel and
 * a MenuStrip, both docked at the top and added to the control collection given at construction.
 * CreateMenuItem builds each bar only when its descriptor list is non-empty, then walks the
 * descriptors; menu entries with children recurse into submenus. Each created item takes its text,
 * tooltip and icon from its descriptor and the localization manager, is wrapped in a
 * MenuItem2ToolStripItem, and is passed with its command to the caller's callback.
 */
namespace Ixmetia.GUIFactory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using GUILib;
    using GUILib.GuiDescription.Command;
    using GUILib.GuiDescription.Menu;
    using GUILib.Menu;
    using Common.Localization;
    using Wrapper;

    public class GUIFactory : IGUIFactory
    {
        private readonly ILocalizationManager          mLocalization;
        /// <summary>
        /// Collection the bars are added to, so the owner of this collection becomes the host of
        /// the toolbar and menubar.
        /// </summary>
        private readonly Control.ControlCollection     mControlCollection;
        /// <summary>
        /// Assigned as the Name of the MenuStrip.
        /// </summary>
        private const    string                        MENUBAR_UNIQUE_ID = "Menubar";
        /// <summary>
        /// Assigned as the Name of the ToolStripPanel, not of the ToolStrip inside it.
        /// </summary>
        private const    string                        TOOLBAR_UNIQUE_ID = "Toolbar";

        public GUIFactory(
            ILocalizationManager localization,
            Control.ControlCollection controlCollection)
        {
            mControlCollection = controlCollection ?? throw new ArgumentNullException(nameof(controlCollection));
            mLocalization      = localization ?? throw new ArgumentNullException(nameof(localization));
        }

        /// <summary>
        /// The MenuStrip is added to the collection right away, before any items exist; the caller
        /// fills it afterwards.
        /// </summary>
        private ToolStrip InitMenuBar()
        {
            MenuStrip menubar = new MenuStrip
            {
                Dock           = DockStyle.Top,
                AllowItemReorder = false,
                Name           = MENUBAR_UNIQUE_ID,
                AutoSize = true,
                Stretch = true,
                ShowItemToolTips = true,
                GripStyle = ToolStripGripStyle.Hidden
            };
            mControlCollection.Add(menubar);
            return menubar;
        }

        /// <summary>
        /// The toolbar is placed in a ToolStripPanel through Join, and the panel, not the toolbar,
        /// is what gets added to the control collection.
        /// </summary>
        private ToolStrip InitToolBar()
        {
            ToolStripPanel       toolStripPanel       = new ToolStripPanel
            {
                Dock = DockStyle.Top,
                Name = TOOLBAR_UNIQUE_ID
            };
            ToolStrip toolBar = new ToolStrip
            {
                AllowItemReorder = false,
                AllowMerge       = false,
                AllowDrop        = false,
                GripStyle        = ToolStripGripStyle.Hidden
            };
            toolStripPanel.Join(toolBar);

            mControlCollection.Add(toolStripPanel);
            return toolBar;
        }

        private void BuildToolbarControls(
            ToolStrip toolStrip,
            List<ToolbarItemDescriptor> toolbarItems,
            Action<CommandDescriptor, IItemControl> OnNewItem
        )
        {
            // Entries without a command are skipped, so CreateBarButtonItem's exception is never
            // reached from here; children of toolbar entries are not read.
            foreach (ToolbarItemDescriptor toolbarItem in toolbarItems.Where(ti => ti.CommandDescription != null))
            {
                var item = CreateBarButtonItem<ToolStripButton>(toolbarItem, OnNewItem);

                toolStrip.Items.Add(item);
            }
        }

        private void BuildMenuControls(
            ToolStripItemCollection itemCollection,
            List<MenuItemDescriptor> menuItems,
            Action<CommandDescriptor, IItemControl> OnNewItem
        )
        {
            foreach (MenuItemDescriptor menuItem in menuItems)
            {
                // Having children decides the branch, so a parent entry that also carries a
                // command makes CreateMenuSubItem throw. A leaf without a command is dropped:
                // children Open and a command-less entry give a submenu holding only Open.
                if (menuItem.Childs.Count > 0)
                {
                    ToolStripMenuItem newItem = CreateMenuSubItem(menuItem, OnNewItem);

                    // The submenu is added before recursing, and its DropDownItems collection
                    // receives the children.
                    itemCollection.Add(newItem);

                    BuildMenuControls(newItem.DropDownItems, menuItem.Childs, OnNewItem);
                }
                else if (menuItem.CommandDescription != null)
                {
                    var item = CreateBarButtonItem<ToolStripMenuItem>(menuItem, OnNewItem);
                    itemCollection.Add(item);
                }
            }
        }

        /// <summary>
        /// The image margin is turned on for icons and the check margin turned off.
        /// </summary>
        private ToolStripMenuItem CreateMenuSubItem(ToolbarItemDescriptor menuItemDescriptor, Action<CommandDescriptor, IItemControl> OnMenuSubItemCreated)
        {
            ToolStripMenuItem menuSubItem = new ToolStripMenuItem();
            ((ToolStripDropDownMenu)menuSubItem.DropDown).ShowImageMargin = true;
            ((ToolStripDropDownMenu)menuSubItem.DropDown).ShowCheckMargin = false;

            InitializeItem(menuItemDescriptor, menuSubItem);

            // Only command-less entries are accepted here, so the wrapper and the callback both
            // receive null as the command and must cope with it.
            if (menuItemDescriptor.CommandDescription == null)
            {
                var menuItem2ToolStripMenuItem = new MenuItem2ToolStripItem(menuSubItem, menuItemDescriptor.CommandDescription);
                menuItem2ToolStripMenuItem.Init();
                OnMenuSubItemCreated(menuItemDescriptor.CommandDescription, menuItem2ToolStripMenuItem);
            }
            else
            {
                throw new ArgumentException("SubmenuItem doesn't support a CommandDescription!");
            }

            return menuSubItem;
        }

        /// <summary>
        /// T must have a parameterless constructor; the toolbar uses ToolStripButton and menu
        /// leaves use ToolStripMenuItem.
        /// </summary>
        private T CreateBarButtonItem<T>(ToolbarItemDescriptor menuItemDescriptor, Action<CommandDescriptor, IItemControl> OnMenuButtonItemCreated) where T : ToolStripItem, new()
        {
            var newItem = new T();

            InitializeItem(menuItemDescriptor, newItem);

            if (menuItemDescriptor.CommandDescription != null)
            {
                MenuItem2ToolStripItem menuItem2ToolStripItem = new MenuItem2ToolStripItem(newItem, menuItemDescriptor.CommandDescription);
                menuItem2ToolStripItem.Init();
                OnMenuButtonItemCreated(menuItemDescriptor.CommandDescription, menuItem2ToolStripItem);
            }
            else
            {
                throw new ArgumentException("No command for a buttonitem assigned!");
            }

            return newItem;
        }

        private void InitializeItem<TBarItem>(ToolbarItemDescriptor menuItemDescriptor, TBarItem item) where TBarItem : ToolStripItem
        {
            item.AutoSize  = true;
            item.Text      = menuItemDescriptor.LanguageDescription.Text.Value;
            item.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // The tooltip is set only when an icon id is present, so items without an icon show no
            // help text.
            if (!string.IsNullOrEmpty(menuItemDescriptor.IconResourceId))
            {
                item.ToolTipText         = menuItemDescriptor.LanguageDescription.Help.Value;
                System.Drawing.Image img = mLocalization.GetResImage(menuItemDescriptor.IconResourceId);

                // If no image is found, the item keeps its default display style and shows text
                // only.
                if (img != null)
                {
                    // Toolbar buttons show only the image, while menu items show the image beside
                    // their text.
                    item.DisplayStyle = item is ToolStripButton ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
                    item.ImageAlign   = System.Drawing.ContentAlignment.MiddleLeft;
                    item.Image        = img;
                }
            }
        }

        bool IGUIFactory.CreateMenuItem(
            IGUI gui,
            CommandsDescriptor menuDescriptor,
            Action<CommandDescriptor, IItemControl> OnNewItem)
        {
            // Reassigning the parameters only validates them; gui is not used afterwards.
            gui                     = gui ?? throw new ArgumentNullException(nameof(gui));
            menuDescriptor = menuDescriptor ?? throw new ArgumentNullException(nameof(menuDescriptor));
            OnNewItem      = OnNewItem ?? throw new ArgumentNullException(nameof(OnNewItem));

            if (menuDescriptor.Toolbar.Items.Count > 0)
            {
                ToolStrip toolBar   = InitToolBar();
                // Layout is suspended while items are added and resumed afterwards, so the bar is
                // laid out once instead of after every item.
                toolBar.SuspendLayout();
                BuildToolbarControls(toolBar, menuDescriptor.Toolbar.Items, OnNewItem);

                toolBar.ResumeLayout(true);
            }

            if (menuDescriptor.Menubar.Items.Count > 0)
            {
                ToolStrip menuBar = InitMenuBar();
                menuBar.SuspendLayout();

                BuildMenuControls(menuBar.Items, menuDescriptor.Menubar.Items, OnNewItem);

                menuBar.ResumeLayout(true);
            }
            
            // Returns true whenever no exception is thrown; no path returns false.
            return true;
        }
    }
}
