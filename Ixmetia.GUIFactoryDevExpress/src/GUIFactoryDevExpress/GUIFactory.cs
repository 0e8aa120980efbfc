/*
 * Builds a DevExpress menu bar and toolbar from a commands descriptor and docks both at the top of
 * the given BarManager. CreateMenuItem first sets up the menu bar and walks the menu item tree
 * recursively, then sets up the toolbar and adds a button for each toolbar item that has a
 * command. Each bar item takes its caption, hint and icon from its descriptor and is registered
 * with the BarManager. It is then wrapped in an IItemControl, which is passed with its command to
 * the caller's callback. All icons go into one image collection shared with the BarManager.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils;
using DevExpress.XtraBars;
using GUIFactoryDevExpress.Wrapper;
using Ixmetia.Common.Localization;
using Ixmetia.GUILib;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Common;
using Ixmetia.GUILib.GuiDescription.Menu;
using Ixmetia.GUILib.Menu;

namespace GUIFactoryDevExpress
{
	public class GUIFactory : IGUIFactory
	{
		private const string	MENUBAR_UNIQUE_ID = "Menubar";

		private const string	TOOLBAR_UNIQUE_ID = "Toolbar";

		private readonly BarManager	mBarManager;

		private readonly ImageCollection	mImageCollection;

		/// <summary>
		/// Next free position in mImageCollection. It grows only when an image is actually added,
		/// so each item's ImageIndex points at its own image: first icon 0, second 1, and so on.
		/// </summary>
		private int	mImageIndex;

		public GUIFactory(BarManager barManager)
		{
			mBarManager		= barManager;
			mImageCollection	= new ImageCollection();

			// Setting the collection as the manager's Images lets the ImageIndex values set on
			// items later resolve to the images added to it.
			mBarManager.Images = mImageCollection;
		}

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

			var bar = new Bar(mBarManager)
			{
				BarName = uniqueId,
				DockStyle = BarDockStyle.Top,
				OptionsBar = { AllowQuickCustomization = false, DrawDragBorder = false, UseWholeRow = true, DisableClose = true }
			};

			mBarManager.Bars.Add(bar);

			if (isMenuBar)
			{
				// Only the menu bar becomes MainMenu. Menu building reads MainMenu.ItemLinks, so
				// InitMenuBar must run before BuildMenuControls.
				mBarManager.MainMenu = bar;
			}
		}

		/// <summary>
		/// Items without a command are skipped. Each button is linked to the first bar named
		/// TOOLBAR_UNIQUE_ID, so InitToolBar must run first; without that bar, the button is
		/// registered with the manager but linked to no bar.
		/// </summary>
		private void BuildToolbarControls(List<ToolbarItemDescriptor> toolbarItems, Action<CommandDescriptor, IItemControl> OnNewItem)
		{
			foreach (var menuItem in toolbarItems)
			{
				if (menuItem.CommandDescription != null)
				{
					var buttonItem = CreateBarButtonItem(menuItem, OnNewItem);

					mBarManager.Items.Add(buttonItem);

					foreach (Bar bar in mBarManager.Bars)
					{
						if ( string.Compare(bar.BarName, TOOLBAR_UNIQUE_ID) == 0 )
						{
							bar.ItemLinks.Add(buttonItem, menuItem.BeginGroup);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursive: an item with children becomes a submenu, and its children are added to the
		/// submenu's own ItemLinks. A leaf with a command becomes a button, and a leaf without one
		/// is dropped. BeginGroup is passed on every link to start a new group.
		/// </summary>
		private void BuildMenuControls(List<MenuItemDescriptor> menuItems, Action<CommandDescriptor, IItemControl> OnNewItem, BarItemLinkCollection itemLinks )
		{
			foreach (var menuItem in menuItems)
			{
				if (menuItem.Childs.Count > 0)
				{
					var bSubItem = CreateMenuSubItem(menuItem, OnNewItem);
					mBarManager.Items.Add(bSubItem);

					itemLinks.Add(bSubItem, menuItem.BeginGroup);
					BuildMenuControls(menuItem.Childs, OnNewItem, bSubItem.ItemLinks);
				}
				else if (menuItem.CommandDescription != null)
				{
					var buttonItem = CreateBarButtonItem(menuItem, OnNewItem);
					mBarManager.Items.Add(buttonItem);

					itemLinks.Add(buttonItem, menuItem.BeginGroup);
				}
			}
		}

		/// <summary>
		/// A submenu item must carry no command, and one that has a command throws
		/// ArgumentException. So the wrapper and the callback always receive a null
		/// CommandDescriptor here.
		/// </summary>
		private BarSubItem CreateMenuSubItem(ToolbarItemDescriptor menuItemDescriptor, Action<CommandDescriptor, IItemControl> OnMenuSubItemCreated)
		{
			var barSubItem = new BarSubItem();

			InitializeItem(menuItemDescriptor, barSubItem);

			if (menuItemDescriptor.CommandDescription == null)
			{
				var menuItem2SubMenu = new MenuItem2BarSubItem(barSubItem, menuItemDescriptor.CommandDescription);
				menuItem2SubMenu.Init();

				OnMenuSubItemCreated(menuItemDescriptor.CommandDescription, menuItem2SubMenu);
			}
			else
			{
				throw new ArgumentException("SubmenuItem don't support a CommandDiscription!");
			}
			return barSubItem;
		}

		/// <summary>
		/// A button requires a command and throws ArgumentException without one; both callers here
		/// filter such items out beforehand.
		/// </summary>
		private BarButtonItem CreateBarButtonItem(ToolbarItemDescriptor menuItemDescriptor, Action<CommandDescriptor, IItemControl> OnMenuButtonItemCreated)
		{
			var barButtonItem = new BarButtonItem();

			InitializeItem(menuItemDescriptor, barButtonItem);

			if (menuItemDescriptor.CommandDescription != null)
			{
				var menuItem2Wrapper = new MenuItem2BarButtonItem(barButtonItem, menuItemDescriptor.CommandDescription);
				menuItem2Wrapper.Init();

				OnMenuButtonItemCreated(menuItemDescriptor.CommandDescription, menuItem2Wrapper);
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

			// The hint is set only when an icon resource id is present. A null image leaves the
			// item without an icon and mImageIndex unchanged.
			if (!string.IsNullOrEmpty(menuItemDescriptor.IconResourceId))
			{
				item.Hint = menuItemDescriptor.LanguageDescription.Help.Value;

				var image = Manager.GetResImage(menuItemDescriptor.IconResourceId);

				if ( image != null )
				{
					mImageCollection.AddImage(image);

					item.ImageIndex = mImageIndex;

					mImageIndex++;
				}
			}
		}

		bool IGUIFactory.CreateMenuItem(IGUI gui, CommandsDescriptor menuDescriptor, Action<CommandDescriptor, IItemControl> OnNewItem)
		{
			// A section with zero items creates no bar at all. The method returns true whenever no
			// exception is thrown.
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
	}
}
