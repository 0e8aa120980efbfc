/*
 * Builds the standard menu bar (File, Device Data with a Compare submenu, View, Extras and Help)
 * into the shared commands descriptor during construction. Each entry carries an ItemsConfig key
 * and a caption resource key. Leaf items also carry an icon key, the command type to run and, for
 * some items, a hint resource key. Derived classes can add entries to the View menu through
 * AddChildToViewMenuEntry, which is called before the process view item is created.
 */
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.GuiActions;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.OnlineServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.QuanevelServices;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views.Compare;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.Dtm2Gui.Description.Common.Menu
{
    public abstract class MenubarDescriptor : BarDescriptor
    {
        protected MenubarDescriptor(CommandsDescriptor menuDesc)
            : base(menuDesc)
        {
            // Replaces any existing menubar with a new empty bar. This must happen before
            // BuildMenubar, whose entry calls pass mMenuDescription.Menubar as the parent.
            mMenuDescription.Menubar = new BarDescriptor<MenuItemDescriptor>();
            // Because this runs in the base constructor, an override of AddChildToViewMenuEntry
            // runs before the derived constructor body, so it must not depend on fields that
            // constructor sets.
            BuildMenubar();
        }


        private void BuildMenubar()
        {
            // Build "File"
            MenuItemDescriptor menuItemFile = CreateMenuEntry(mMenuDescription.Menubar, ItemsConfig.File, false, false, "DRASATOR.DTMLib|Resource|menuItemFile.Caption", string.Empty);

            // Build File children
            CreateChild(
                menuItemFile,
                ItemsConfig.Save,
                "Ixmetia.DTMKit|Controls.Icons|Save.ico",
                false,
                false,
                typeof(ExecuteSaveProject),
                null,
                false,
                "DRASATOR.DTMLib|Resource|fileButtonSave.Caption",
                string.Empty,
                true);

            // Exit passes no final argument, unlike Save, so it gets CreateChild's default for
            // that parameter.
            CreateChild(
                menuItemFile,
                ItemsConfig.Exit,
                "Ixmetia.DTMKit|Controls.Icons|Exit.ico",
                false,
                true,
                typeof(CloseGui),
                null,
                false,
                "DRASATOR.DTMLib|Resource|deviceDataButtonExit.Caption",
                string.Empty);

            // Build "Device Data"
            MenuItemDescriptor menuItemDeviceData = CreateMenuEntry(mMenuDescription.Menubar, ItemsConfig.DeviceData, false, false, "DRASATOR.DTMLib|Resource|menuItemDeviceData.Caption", string.Empty);

            // Build Device Data children
            CreateChild(
                menuItemDeviceData,
                ItemsConfig.Connect,
                "Ixmetia.DTMKit|Controls.Icons|Connect.ico",
                false,
                false,
                typeof(ExecuteConnect),
                null,
                false,
                "DRASATOR.DTMLib|Resource|deviceDataButtonConnect.Caption",
                "DRASATOR.DTMLib|Resource|toolbarIconConnect.Hint",
                true);

            CreateChild(
                menuItemDeviceData,
                ItemsConfig.Disconnect,
                "Ixmetia.DTMKit|Controls.Icons|NoConnection.ico",
                true,
                false,
                typeof(ExecuteDisconnect),
                null,
                false,
                "DRASATOR.DTMLib|Resource|deviceDataButtonDisconnect.Caption",
                "DRASATOR.DTMLib|Resource|toolbarIconDisconnect.Hint",
                true);

            CreateChild(
               menuItemDeviceData,
               ItemsConfig.Upload,
               "Ixmetia.DTMKit|Controls.Icons|LoadValuesFromDevice.ico",
               true,
               true,
               typeof(ExecuteUpload),
               null,
               false,
               "DRASATOR.DTMLib|Resource|deviceDataButtonUpload.Caption",
               "DRASATOR.DTMLib|Resource|toolbarIconUpload.Hint",
               true);

            CreateChild(
                menuItemDeviceData,
                ItemsConfig.Download,
                "Ixmetia.DTMKit|Controls.Icons|StoreValuesToDevice.ico",
                true,
                false,
                typeof(ExecuteDownload),
                null,
                false,
                "DRASATOR.DTMLib|Resource|deviceDataButtonDownload.Caption",
                "DRASATOR.DTMLib|Resource|toolbarIconDownload.Hint",
                true);

            CreateChild(
                menuItemDeviceData,
                ItemsConfig.Print,
                "Ixmetia.DTMKit|Controls.Icons|Print.ico",
                false,
                true,
                typeof(ShowPrintView),
                null,
                false,
                "DRASATOR.DTMLib|Resource|deviceDataButtonPrint.Caption",
                "DRASATOR.DTMLib|Resource|toolbarIconPrint.Hint",
                true);


            // Build menu items "Compare" with corresponding children
            MenuItemDescriptor menuItemCompare = CreateMenuSubEntry(menuItemDeviceData, ItemsConfig.Compare, false, false, "DRASATOR.DTMLib|Resource|deviceDataSubMenuCompare.Caption", string.Empty);

            // Build "Compare" children
            CreateChild(
                menuItemCompare,
                ItemsConfig.CompareDtmVsDefault,
                string.Empty,
                false,
                false,
                typeof(ShowCompareDtm2DefaultView),
                null,
                false,
                "DRASATOR.DTMLib|Resource|subMenuCompareButtonDtmVsDefault.Caption",
                string.Empty,
                true
                );
            // This item passes no hint and no final argument, unlike its two Compare siblings, so
            // both take CreateChild's defaults.
            CreateChild(
                menuItemCompare,
                ItemsConfig.CompareDtmVsDevice,
                string.Empty,
                false,
                false,
                typeof(ShowCompareDtm2DeviceView),
                null,
                false,
                "DRASATOR.DTMLib|Resource|subMenuCompareButtonDtmVsDevice.Caption"
                );
            CreateChild(
                menuItemCompare,
                ItemsConfig.CompareDeviceVsDefault,
                string.Empty,
                true,
                false,
                typeof(ShowCompareDefault2DeviceView),
                null,
                false,
                "DRASATOR.DTMLib|Resource|subMenuCompareButtonDeviceVsDefault.Caption",
                string.Empty,
                true
                );


            // Build "View"
            MenuItemDescriptor menuItemView = CreateMenuEntry(mMenuDescription.Menubar, ItemsConfig.View, false, false, "DRASATOR.DTMLib|Resource|menuItemView.Caption", string.Empty);

            // The hook is called before ProcessView is created, so any items it adds are created
            // ahead of the process view item.
            AddChildToViewMenuEntry(menuItemView);

            CreateChild(
                menuItemView,
                ItemsConfig.ProcessView,
                string.Empty,
                true,
                false,
                typeof(ShowProcessValuesView),
                null,
                false,
                "DRASATOR.DTMLib|Resource|viewCheckItemTrend.Caption"
                );

            // Build "Extras"
            CreateChild(
                CreateMenuEntry(mMenuDescription.Menubar, ItemsConfig.Extras, false, false, "DRASATOR.DTMLib|Resource|menuItemExtras.Caption", string.Empty),
                ItemsConfig.Settings,
                "Ixmetia.DTMKit|Controls.Icons|Settings.ico", false,
                false,
                typeof(ShowSettingsForm),
                null,
                false,
                "DRASATOR.DTMLib|Resource|extrasButtonSettings.Caption"
                );

            // Build "Help"
            CreateChild(
                CreateMenuEntry(mMenuDescription.Menubar, ItemsConfig.Help, false, false, "DRASATOR.DTMLib|Resource|menuItemHelp.Caption", string.Empty),
                ItemsConfig.Manual,
                "Ixmetia.DTMKit|Controls.Icons|Help.ico",
                false,
                false,
                typeof(OpenManual),
                null,
                false,
                "DRASATOR.DTMLib|Resource|helpButtonManual.Caption"
                );
        }

        /// <summary>
        /// Adds nothing by default, which leaves ProcessView as the only child of View. The
        /// argument is the View entry created in BuildMenubar.
        /// </summary>
        protected virtual void AddChildToViewMenuEntry(MenuItemDescriptor viewMeuItem)
        {
        }

    }
}
