/*
 * Builds DevExpress menu and tool bars from command descriptors and hands each created control,
 * wrapped as an IItemControl, to the caller's callback. CreateMenuItem creates the menu bar and
 * the tool bar only when their descriptor lists have items. It then walks the descriptors: entries
 * with children become BarSubItem menus that are filled recursively, and entries with a command
 * become BarButtonItem buttons. Each item is registered with the shared BarManager, linked into
 * its parent bar or submenu, and given an icon from one ImageCollection whose indices come from a
 * running counter.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.XtraBars;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.GUILib.Menu;
using Ixmetia.GUIFactoryDevExpress.Wrapper;

namespace Ixmetia.GUIFactoryDevExpress
{
    public class GUIFactory : IGUIFactory
    {
        #region atributes and consts
        private readonly BarManager mBarManager;
        private readonly ImageCollection mImageCollection;

	    private const string MENUBAR_UNIQUE_ID = "Menubar";
        private const string TOOLBAR_UNIQUE_ID = "Toolbar";

        /// <summary>
        /// Index the next added image will get; it moves in step with mImageCollection because it
        /// advances only after AddImage, so the first icon gets 0 and the second gets 1.
        /// </summary>
        private int mImageIndex;
		#endregion
		
        public GUIFactory(BarManager barManager)
        {
            mBarManager = barManager;

            mImageCollection = new ImageCollection();
            // Items resolve their ImageIndex against this collection, so it must be the manager's
            // Images.
            mBarManager.Images = mImageCollection;
        }

        #region bars
        private void InitMenuBar()
	    {
		    InitBar(MENUBAR_UNIQUE_ID, true);
	    }

	    private void InitToolBar()
	    {
		    InitBar(TOOLBAR_UNIQUE_ID, false);
	    }

	    private void InitBar(string uniqueId, bool isMenuBar)
	    {
		    mBarManager.ForceInitialize();

		    // The BarName lets BuildToolbarControls find the tool bar again by name later.
		    Bar bar = new Bar(mBarManager) {BarName = uniqueId, DockStyle = BarDockStyle.Top};

		    // The bar cannot be customized, dragged or closed, and it fills its whole docking row.
		    bar.OptionsBar.AllowQuickCustomization = false;
		    bar.OptionsBar.DrawDragBorder = false;
		    bar.OptionsBar.UseWholeRow = true;
		    bar.OptionsBar.DisableClose = true;

		    mBarManager.Bars.Add(bar);

		    // Only the menu bar becomes MainMenu; CreateMenuItem reads its ItemLinks right after
		    // this call.
		    if (isMenuBar)
		    {
			    mBarManager.MainMenu = bar;
		    }
	    }
        #endregion

        #region create controls
        /// <summary>
        /// Toolbar descriptors are flat; entries without a command are skipped, and child lists are
        /// ignored here.
        /// </summary>
        private void BuildToolbarControls(List<ToolbarItemDescriptor> toolbarItems, Action<CommandDescriptor, IItemControl> OnNewItem)
	    {
		    foreach (ToolbarItemDescriptor desc in toolbarItems)
		    {
			    if (desc.CommandDescription != null)
			    {
				    var button = CreateBarButtonItem(desc, OnNewItem);
				    mBarManager.Items.Add(button);

				    // The button is linked into the first bar named Toolbar; if CreateMenuItem ran
				    // twice, later tool bars with the same name would stay empty.
				    foreach (Bar bar in mBarManager.Bars)
				    {
					    if (string.Compare(bar.BarName, TOOLBAR_UNIQUE_ID) == 0)
					    {
						    // BeginGroup makes the link start a new group, drawn with a separator
						    // before it.
						    bar.ItemLinks.Add(button, desc.BeginGroup);
						    break;
					    }
				    }
			    }
		    }
	    }

	    private void BuildMenuControls(List<MenuItemDescriptor> menuItems, Action<CommandDescriptor, IItemControl> OnNewItem, BarItemLinkCollection itemLinks)
	    {
		    foreach (MenuItemDescriptor desc in menuItems)
		    {
                // Children take precedence over a command: any entry with children becomes a
                // submenu, and CreateMenuSubItem throws if it also carries a command. An entry
                // with neither is dropped.
                if (desc.Childs.Count > 0)
			    {
				    var subItem = CreateMenuSubItem(desc, OnNewItem);
				    mBarManager.Items.Add(subItem);

                    itemLinks.Add(subItem, desc.BeginGroup);

				    // The recursion fills the submenu's own link collection, so nesting depth
				    // follows the descriptor tree.
				    BuildMenuControls(desc.Childs, OnNewItem, subItem.ItemLinks);
			    }
			    else if (desc.CommandDescription != null)
			    {
				    var button = CreateBarButtonItem(desc, OnNewItem);
				    mBarManager.Items.Add(button);

                    itemLinks.Add(button, desc.BeginGroup);
			    }
		    }
	    }
        #endregion

        #region create items
        private BarSubItem CreateMenuSubItem(ToolbarItemDescriptor menuItemDescriptor, Action<CommandDescriptor, IItemControl> OnMenuSubItemCreated)
	    {
		    var barSubItem = new BarSubItem();

		    InitializeItem(menuItemDescriptor, barSubItem);

		    // A submenu must have no command, so both the wrapper and the callback receive a null
		    // CommandDescriptor.
		    if (menuItemDescriptor.CommandDescription == null)
		    {
			    var menuItemWrapper = new MenuItem2BarSubItem(barSubItem, menuItemDescriptor.CommandDescription);
			    menuItemWrapper.Init();

			    OnMenuSubItemCreated(menuItemDescriptor.CommandDescription, menuItemWrapper);
		    }
		    else
		    {
			    throw new ArgumentException("SubmenuItem don't support a CommandDiscription!");
		    }

		    return barSubItem;
	    }

	    private BarButtonItem CreateBarButtonItem(ToolbarItemDescriptor menuItemDescriptor, Action<CommandDescriptor, IItemControl> OnMenuButtonItemCreated)
	    {
		    var barButtonItem = new BarButtonItem();

		    InitializeItem(menuItemDescriptor, barButtonItem);

		    if (menuItemDescriptor.CommandDescription != null)
		    {
			    var menuItemWrapper = new MenuItem2BarButtonItem(barButtonItem, menuItemDescriptor.CommandDescription);
			    menuItemWrapper.Init();

			    OnMenuButtonItemCreated(menuItemDescriptor.CommandDescription, menuItemWrapper);
		    }
		    else
		    {
			    throw new ArgumentException("No command for a buttonitem assigned!");
		    }

		    return barButtonItem;
	    }

	    private void InitializeItem<TBarItem>(ToolbarItemDescriptor menuItemDescriptor, TBarItem item) where TBarItem : BarItem
	    {
		    item.Caption = menuItemDescriptor.LanguageDescription.Text.Value;
            // The hint and the image are set only when an icon id is given, so an item without an
            // icon also gets no hint text.
            if (!string.IsNullOrEmpty(menuItemDescriptor.IconResourceId))
            {
                item.Hint = menuItemDescriptor.LanguageDescription.Help.Value;
                var img = Ixmetia.Common.Localization.Manager.GetResImage(menuItemDescriptor.IconResourceId, false);
                // A missing image leaves ImageIndex unset and does not advance the counter.
                if (img != null)
                {
                	mImageCollection.AddImage(img);
                    item.ImageIndex = mImageIndex;
                    mImageIndex++;
                }
            }
	    }
		#endregion
		
		#region IGUIFactory

		/// <summary>
		/// Always returns true. The menu bar is built before the tool bar; both use the same
		/// callback and image counter.
		/// </summary>
		bool IGUIFactory.CreateMenuItem(IGUI gui, CommandsDescriptor menuDescriptor, Action<CommandDescriptor, IItemControl> OnNewItem)
		{
			if (menuDescriptor.Menubar.Items.Count > 0)
			{
				InitMenuBar();
				BuildMenuControls(menuDescriptor.Menubar.Items, OnNewItem, mBarManager.MainMenu.ItemLinks);
			}

			if (menuDescriptor.Toolbar.Items.Count > 0)
			{
				InitToolBar();
				BuildToolbarControls(menuDescriptor.Toolbar.Items, OnNewItem);
			}

		    return true;
		}

		#endregion
    }
}
