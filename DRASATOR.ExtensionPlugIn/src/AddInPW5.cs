/*
 * Connects the DRASATOR extension to a host through its add-in interfaces and answers every
 * Begin/End call pair at once: each Begin method does its work synchronously and wraps the result
 * in a CompletedAsyncResult, whose Data the matching End method casts back. The add-in offers menu
 * items (update check, automatic scan, device assistant), and BeginStartApplication runs the
 * chosen action by matching the item's typeInfo string. InitInternal stores the kernel and
 * project, which RegisterEventHandlers then reads to subscribe to project, UI and action events.
 * Those handlers pass node additions and removals to base-class async methods, allow cancelable
 * operations to proceed, and run the startup update check and assistant when no project nodes
 * exist.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRASATOR.ExtensionPlugIn.Assistant;
using DRASATOR.ExtensionPlugIn.UpdateCheck;
using Quanevel.PlugInHelper;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using Ixmetia.DTMKit.Controls;
using PluginLib = Quanevel.PlugInHelper.PlugInHelper;
using ExtensionLib = Quanevel.PlugInHelper.QuanevelExtensions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using static Quanevel.PlugInHelper.PlugInHelper;

namespace DRASATOR.ExtensionPlugIn
{
    /// <summary>
    /// Host-facing add-in: the descriptor, information and kernel interfaces are implemented here,
    /// while shared state such as QuaneVelKernel, Localization and the node methods come from
    /// AddInBase.
    /// </summary>
    public class AddInPW5 : AddInBase, PWID.Interfaces.IQuaneVelControlInformation, PWID.Interfaces.IQuaneVelAddinKernel, PWID.Interfaces.IQuaneVelDescriptor
    {
        #region Constants
        /// <summary>
        /// Returned as the descriptor id, and also used in the event registration methods to find
        /// this add-in's own window in the UI kernel's WindowCollection.
        /// </summary>
        private const string UUIDExtensionPlugIn = "{94181E19-3168-4B69-914A-F6CD9F20BA08}";
        #endregion

        /// <summary>
        /// Static, so it is loaded once at 16x16 and shared by every instance; it is used on the
        /// Tools and object menu items but not on the automatic-scan item.
        /// </summary>
        private static readonly Icon mDrasatorIcon = new Icon(Resources.DrasatorIcon, 16, 16);


        public AddInPW5()
        {
            // Each constructed instance adds its own handler to the process-wide AssemblyResolve
            // event.
            RegisterToAssemblyResolveEvent();
        }

        private void RegisterToAssemblyResolveEvent()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Static re-entry guard shared by all instances: if Assembly.Load below triggers another
        /// resolve request, the nested call returns null instead of recursing.
        /// </summary>
        private static bool IsLoadingAssembly = false;
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (IsLoadingAssembly)
            {
                return null;
            }

            // Only names that start with this prefix, compared in lower case, are loaded here,
            // e.g. "ExtensionPlugInComInterfaces.Interop, Version=..." matches. Any other name is
            // logged as a warning and gets null, so the runtime falls back to other resolvers or
            // fails the load.
            if (args.Name.ToLower().StartsWith("extensionplugincominterfaces.interop"))
            {
                // Set before the load so that any resolve request raised during Assembly.Load hits
                // the guard above.
                IsLoadingAssembly = true;
                Assembly assembly = null;
                Configurations.ExtensionPlugInLogger.Info("Loading assembly '" + args.Name + "' started at '" + DateTime.Now.ToLongTimeString() + "'");
                try
                {
                    assembly = Assembly.Load(args.Name);
                }
                catch (Exception e)
                {
                    Configurations.ExtensionPlugInLogger.Info(String.Format("Loading assembly '{0}' caused Exception at {1}: {2}", args.Name, DateTime.Now.ToLongTimeString(), e));
                    // The exception is rethrown unchanged after logging; the finally block still
                    // runs, logs "failed" and clears the guard.
                    throw;
                }
                finally
                {
                    // After an exception the assembly is still null here, so the outcome line
                    // reads "failed" with an empty location.
                    string successString = (assembly == null ? "failed" : "succeeded");
                    string assemblyLocation = (assembly != null ? assembly.Location : "");
                    Configurations.ExtensionPlugInLogger.Info("Loading Assembly '" + args.Name + "' (" + assemblyLocation + ") " + successString + " at '" + DateTime.Now.ToLongTimeString() + "': ");
                    // Reset in finally; without it, one failed load would make every later resolve
                    // request return null.
                    IsLoadingAssembly = false;
                }
                return assembly;
            }
            else
            {
                string warningMessage = "Assembly resolving: Couldn't load assembly '" + args.Name + "'";
                Configurations.ExtensionPlugInLogger.Warn(warningMessage);
                return null;
            }
        }

        protected override QuaneVelEnumObjectTyp IQuaneVelDescriptor_ObjectTyp => QuaneVelEnumObjectTyp.ADDIN5;

        protected override string IQuaneVelDescriptor_id => UUIDExtensionPlugIn;

        protected override string IQuaneVelInfomation_Description
        {
            get { return "DRASATOR Extension PlugIn"; }
        }

        protected override string IQuaneVelInfomation_Name
        {
            get { return "DRASATOR Extension PlugIn"; }
        }

        protected override string IQuaneVelInfomation_Company
        {
            get { return AddInBase.COMPANY_EXTENSION_PLUGIN; }
        }

        protected override string IQuaneVelDescriptor_version
        {
            get { return AddInBase.VERSION_EXTENSION_PLUGIN; }
        }

        /// <summary>
        /// Private backing event; the explicit interface accessors below forward host subscriptions
        /// to it.
        /// </summary>
        private event EventHandler<QuaneVelEventMenuChangedArgs> MenuChangedEvent;
        event EventHandler<QuaneVelEventMenuChangedArgs> IQuaneVelAddinKernel.MenuChangedEvent
        {
            add { MenuChangedEvent += value; }
            remove { MenuChangedEvent -= value; }
        }

        /// <summary>
        /// Builds the item list for the requested menu type synchronously. The callback and state
        /// arguments are not used, and the finished list comes back in the returned result for
        /// EndGetMenu.
        /// </summary>
        IAsyncResult IQuaneVelAddinKernel.BeginGetMenu(QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            var menuItems = new List<QuaneVelMenuItem>();

            switch (typ)
            {
                case QuaneVelEnumMenuTyp.TOOLS: // QuaneVel->Tools Menu 
                    menuItems.Add(CreateUIMenuItem(
                        label: Localization.GetResString("DRASATOR_SERVICETOOL_UPDATECHECK"),
                        uiType: QuaneVelEnumUserinterfaceType.Action,
                        icon: mDrasatorIcon,
                        typeInfo: AddInBase.MENU_ID_UPDATE_CHECK)
                    );
                    break;
                case QuaneVelEnumMenuTyp.NEWTAB:
                    // On the new-tab menu, an item is added only when no node is given; with a
                    // node the list stays empty.
                    if (node == null) // Project Window Background
                    {
                        var labelText = Localization.GetResString("AUTOMATIC_SCAN_CONTEXT_MENU");
                        var menuItem = CreateUIMenuItem(labelText, QuaneVelEnumUserinterfaceType.Action, null, AddInBase.MENU_ID_AUTOMATIC_SCAN);
                        menuItems.Add(menuItem);
                    }
                    break;
                case QuaneVelEnumMenuTyp.OBJECT:
                // OBJECT and ARRANGEICONS fall through to the same device assistant item.
                case QuaneVelEnumMenuTyp.ARRANGEICONS:
                    menuItems.Add(CreateUIMenuItem(
                        label: Localization.GetResString("DRASATOR_DEVICE_ASSISTANT"),
                        uiType: QuaneVelEnumUserinterfaceType.Action,
                        icon: mDrasatorIcon,
                        typeInfo: AddInBase.MENU_ID_DEVICE_ASSISTANT));
                    break;
                default:
                    break;
            }

            // Menu types not handled above produce an empty read-only collection, not null.
            return CompletedAsyncResult.Create(menuItems.AsReadOnly());
        }

        /// <summary>
        /// typeInfo is the id that BeginStartApplication later switches on to run the item's
        /// action.
        /// </summary>
        private QuaneVelMenuItem CreateUIMenuItem(string label, QuaneVelEnumUserinterfaceType uiType, Icon icon, string typeInfo)
        {
            return new QuaneVelMenuItem(true, label,
                                    false,
                                    true,
                                    icon,
                                    null,
                                    uiType,
                                    typeInfo);
        }

        /// <summary>
        /// The cast only succeeds for the object produced by BeginGetMenu; any other IAsyncResult
        /// throws InvalidCastException.
        /// </summary>
        ReadOnlyCollection<QuaneVelMenuItem> IQuaneVelAddinKernel.EndGetMenu(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<ReadOnlyCollection<QuaneVelMenuItem>>)asyncResult).Data;
        }

        IAsyncResult IQuaneVelAddinKernel.BeginInitialise(IQuaneVelUIKernel kernel, AsyncCallback callback, object state)
        {
            // Initialize runs to completion before this returns, so the result is already final
            // when EndInitialise reads it.
            return CompletedAsyncResult.Create(Initialize(kernel));
        }

        bool IQuaneVelAddinKernel.EndInitialise(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<bool>)asyncResult).Data;
        }

        int IQuaneVelAddinKernel.Language
        {
            get { return QuaneVelUICulture.LCID; }
        }

        /// <summary>
        /// Any failure is swallowed and True is still returned. An invalid LCID throws in the
        /// CultureInfo constructor and leaves the culture unchanged. A failure in SetCurrentCulture
        /// leaves the field and thread culture already switched.
        /// </summary>
        IAsyncResult IQuaneVelAddinKernel.BeginSetLanguage(int languageid, AsyncCallback callback, object state)
        {
            try
            {
                QuaneVelUICulture = new CultureInfo(languageid, true);
                Thread.CurrentThread.CurrentUICulture = QuaneVelUICulture;
                Localization.SetCurrentCulture(QuaneVelUICulture.Name);
            }
            catch (System.Exception)
            { }
            return CompletedAsyncResult.True;
        }

        bool IQuaneVelAddinKernel.EndSetLanguage(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<bool>)asyncResult).Data;
        }

        /// <summary>
        /// Returns the text "True" or "False" through bool.ToString. Only Action requests with a
        /// non-null, known typinfo return "True". For example, MENU_ID_UPDATE_CHECK starts the
        /// check and returns "True" right away, before the check finishes.
        /// </summary>
        IAsyncResult IQuaneVelAddinKernel.BeginStartApplication(
           QuaneVelEnumUserinterfaceType typ,
           string typinfo,
           AsyncCallback callback,
           object state)
        {
            if(typ == QuaneVelEnumUserinterfaceType.Action && typinfo != null)
            {
                switch (typinfo)
                {
                    case AddInBase.MENU_ID_AUTOMATIC_SCAN:
                        // The scan is started through AutomaticScanService, and "True" is returned
                        // as soon as that call returns.
                        AutomaticScanService.StartAutomaticScan();
                        return CompletedAsyncResult.Create<string>(true.ToString());
                    case AddInBase.MENU_ID_DEVICE_ASSISTANT:
                        // The assistant is shown as a modal dialog, so this call does not return
                        // until the window is closed.
                        ShowDeviceAssistant(fromStartup: false);
                        return CompletedAsyncResult.Create<string>(true.ToString());
                    case AddInBase.MENU_ID_UPDATE_CHECK:
                        // The task is not awaited; CheckForUpdatesAsync catches and logs its own
                        // exceptions.
                        CheckForUpdatesAsync(fromStartup: false);
                        return CompletedAsyncResult.Create<string>(true.ToString());
                }
            }
            // Reached for non-Action types, null typinfo, or an id that matches none of the cases.
            return CompletedAsyncResult.Create<string>(false.ToString());
        }

        string IQuaneVelAddinKernel.EndStartApplication(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<string>)asyncResult).Data;
        }

        IAsyncResult IQuaneVelAddinKernel.BeginTerminateApplication(string refid, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.True;
        }

        bool IQuaneVelAddinKernel.EndTerminateApplication(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<bool>)asyncResult).Data;
        }

        QuaneVelEnumAddinTyp IQuaneVelAddinKernel.AddinTyp
        {
            get { return QuaneVelEnumAddinTyp.NORMAL; }
        }

        IAsyncResult IQuaneVelAddinKernel.BeginUnload(AsyncCallback callback, object state)
        {
            // The result of the base Unload is wrapped as the shared True or False instance.
            return CompletedAsyncResult.Create(Unload());
        }

        bool IQuaneVelAddinKernel.EndUnload(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<bool>)asyncResult).Data;
        }

        IAsyncResult IQuaneVelControlInformation.BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType type,
                                                                           string typinfo,
                                                                           AsyncCallback callback,
                                                                           object state)
        {
            // No user interface information is supplied, so EndGetUserInterfaceInfo returns null.
            return new CompletedAsyncResult<QuaneVelUserInterfaceInformation>(null);
        }

        QuaneVelUserInterfaceInformation IQuaneVelControlInformation.EndGetUserInterfaceInfo(IAsyncResult asyncResult)
        {
            return ((CompletedAsyncResult<QuaneVelUserInterfaceInformation>)asyncResult).Data;
        }


        /// <summary>
        /// async void is needed to match the event signature, so every exception must be caught
        /// here: none can reach the host. Add events reporting failure are ignored.
        /// </summary>
        private async void AddProjectNodeEventHandlerAsync(object sender, QuaneVelEventActionProjectNodeArgs e)
        {
            if (!e.Success)
            {
                return;
            }
            try
            {
                await AddProjectNodeAsync(e.ProjectNode.Id);
            }
            catch (Exception exception)
            {
                Configurations.ExtensionPlugInLogger.Error(exception.ToString());
            }
        }

        private void RemoveProjectNodeEventHandler(object sender, QuaneVelEventActionProjectNodeArgs e)
        {

        }

        private void AddProjectNodeValidEventHandler(object sender, QuaneVelEventCancelBaseArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Cancel is cleared before the first await because the host gets control back once the
        /// await is pending. Removal of the node may therefore still be running after the host has
        /// continued.
        /// </summary>
        private async void RemoveProjectNodeValidEventHandlerAsync(object sender, QuaneVelEventCancelProjectNodeArgs e)
        {
            e.Cancel = false;
            try
            {
                await RemoveProjectNodeAsync(e.ProjectNode.Id);
            }
            catch (Exception exception)
            {
                Configurations.ExtensionPlugInLogger.Error(exception.ToString());
            }
        }

        private void DisconnectProjectNodeValidEventHandler(object sender, QuaneVelEventCancelProjectNodeArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// After the base initialisation finishes, an empty project (no nodes) triggers the startup
        /// update check and the device assistant. Both are called with fromStartup true, so each
        /// applies its own opt-out.
        /// </summary>
        private async void InitializeFinishedEventHandlerAsync(object sender, QuaneVelEventBaseArgs e)
        {
            try
            {
                await InitializeFinishedAsync();
                if (QuaneVelKernel.Project.Collection.Count == 0)
                {
                    // Not awaited: the check runs until its first pending await, and then the
                    // assistant dialog opens.
                    CheckForUpdatesAsync(true);
                    ShowDeviceAssistant(true);
                }
            }
            catch (Exception exception)
            {
                Configurations.ExtensionPlugInLogger.Error(exception.ToString());
            }
        }

        private void ShowDeviceAssistant(bool fromStartup)
        {
            // Settings are read from DeviceAssistant.xml in the plug-in data folder, or taken from
            // the defaults when the file is absent.
            var configurationFile = Path.Combine(Configurations.ExtensionPlugInDataPath, "DeviceAssistant.xml");
            var configuration = File.Exists(configurationFile) ? AssistantConfiguration.Load(configurationFile) 
                                : AssistantConfiguration.Default;
            var viewModel = new AssistantViewModel(QuaneVelUIKernel, AutomaticScanService, new DemoModeManager(configuration, QuaneVelKernel));
            // A startup call returns here when the view model reports ShowOnStartup as false; a
            // menu call always shows the window.
            if (fromStartup && !viewModel.ShowOnStartup)
            {
                return;
            }
            var window = new AssistantForm(Localization, viewModel);
            // Modal dialog owned by the main window handle of the current process.
            window.ShowDialog(new HwndWindow(Process.GetCurrentProcess().MainWindowHandle));
        }

        private async Task CheckForUpdatesAsync(bool fromStartup)
        {
            // The registry switch only affects startup checks; a check started from the menu
            // always runs.
            if (fromStartup && !DrasatorRegistry.UpdateCheckEnabled)
            {
                return;
            }

            try
            {
                // Declared outside the inner try so the finally block can close the progress
                // window whether the check succeeded or threw.
                IQuaneVelWindow window = null;
                SetupVersion newUpdate = null;
                try
                {
                    var checkingForUpdatesText = Localization.GetResString("MSG_TEXT_CHECKING_FOR_UPDATES");
                    if (!fromStartup)
                    {
                        // A progress window is shown only for a check started from the menu;
                        // startup checks run without visible progress.
                        window = await ExtensionLib.ShowProgressWindowAsync(QuaneVelUIKernel, this, checkingForUpdatesText);

                        await window.SetProgress(0f, checkingForUpdatesText);

                        await PluginLib.BeginEndInvokeAsync(
                            (asyncCallback, state) => window.BeginSetCaption(PWUtil5.clsGuid.GetGuid(false),
                                                                             checkingForUpdatesText,
                                                                             asyncCallback,
                                                                             state),
                            (asyncResult) => window.EndSetCaption(asyncResult));
                    }

                    var configurationFile = Path.Combine(Configurations.ExtensionPlugInDataPath, "UpdateCheck.xml");
                    var configuration = File.Exists(configurationFile) ? UpdateCheckConfiguration.Load(configurationFile)
                                        : UpdateCheckConfiguration.Default;
                    // The checker is built from the installed version and a setup explorer
                    // configured from UpdateCheck.xml, or from defaults when that file is missing.
                    var updateChecker = new UpdateChecker(new CurrentSetupVersion(), new BlobStorageSetupExplorer(configuration));
                    newUpdate = await updateChecker.CheckForUpdate();
                }
                finally
                {
                    if (window != null)
                    {
                        await window.UnloadAsync();
                    }
                }

                // The non-short-circuit & gives the same result as && for these bools. A startup
                // check with no update ends silently, but a menu check opens the dialog even when
                // newUpdate is null, and the view model receives null.
                if (newUpdate == null & fromStartup)
                {
                    return;
                }
                var viewModel = new UpdateCheckViewModel(Localization, newUpdate);
                var downloadUpdateForm = new DownloadUpdateForm(Localization, viewModel);
                downloadUpdateForm.ShowDialog(new HwndWindow(Process.GetCurrentProcess().MainWindowHandle));
            }
            catch (Exception exception)
            {
                // Errors are always logged but reported to the user only for menu-started checks.
                // The message box await uses ConfigureAwait(false).
                Configurations.ExtensionPlugInLogger.Error(exception.ToString());
                if (!fromStartup)
                {
                    await ExtensionLib.ShowMessageBoxAsync(QuaneVelUIKernel,
                                                           this,
                                                           message: exception.Message,
                                                           title: "DRASATOR Servicetool Update Check Error",
                                                           type: QuaneVelEnumMessageTypes.OK)
                                      .ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Runs only for successful opens. The handler blocks on OpenProjectAsync through
        /// GetAwaiter().GetResult(), which rethrows the original exception unwrapped so the catch
        /// below can log it.
        /// </summary>
        private void OpenProjectEventHandler(object sender, QuaneVelEventActionProjectArgs e)
        {
            if (e.Success == true)
            {
                try
                {
                    OpenProjectAsync().GetAwaiter().GetResult();
                }
                catch (Exception exception)
                {
                    Configurations.ExtensionPlugInLogger.Error(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Blocks the host's event until the async node processing has finished.
        /// </summary>
        private void NewProjectEventHandler(object sender, QuaneVelEventActionProjectArgs e)
        {
            NewProjectEventHandlerAsync(sender, e).GetAwaiter().GetResult();
        }

        private async Task NewProjectEventHandlerAsync(object sender, QuaneVelEventActionProjectArgs e)
        {
            // Nodes are added only when e.Success is not true. Each node is handled on its own, so
            // one failure is logged and the loop moves on to the next node.
            if (e.Success != true)
            {
                foreach (IQuaneVelProjectNode quanevelNode in QuaneVelProject.Collection)
                {
                    try
                    {
                        // ConfigureAwait(false) lets the continuation run without the captured
                        // context. The caller blocks on GetResult, so resuming on that context
                        // could wait forever.
                        await AddProjectNodeAsync(quanevelNode.Id).ConfigureAwait(false);
                    }
                    catch (Exception exception)
                    {
                        Configurations.ExtensionPlugInLogger.Error(exception.ToString());
                    }
                }
            }
        }

        private void ScanDeviceCatalogueValidEventHandler(object sender, QuaneVelEventCancelBaseArgs e)
        {
            e.Cancel = false;
        }

        private void BeforeOpenProjectEventHandler(object sender, QuaneVelEventBeforeActionProjectArgs e)
        {
            BeforeOpenProject();
        }

        private void BeforeNewProjectEventHandler(object sender, QuaneVelEventBeforeActionProjectArgs e)
        {
            BeforeNewProjectEventHandlerAsync(sender, e).GetAwaiter().GetResult();
        }

        /// <summary>
        /// BeforeNewProject runs first, then every existing node is removed one by one; failures
        /// are logged per node without stopping the loop.
        /// </summary>
        private async Task BeforeNewProjectEventHandlerAsync(object sender, QuaneVelEventBeforeActionProjectArgs e)
        {
            BeforeNewProject();
            foreach (IQuaneVelProjectNode quanevelNode in QuaneVelProject.Collection)
            {
                try
                {
                    await RemoveProjectNodeAsync(quanevelNode.Id).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Configurations.ExtensionPlugInLogger.Error(exception.ToString());
                }
            }
        }

        private void UnloadValidEventHandler(object sender, QuaneVelEventCancelBaseArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Subscriptions use the same method groups as UnregisterEventHandlers, so the matching -=
        /// removes exactly these delegates. QuaneVelProject and QuaneVelKernel must already be set
        /// by InitInternal.
        /// </summary>
        protected override void RegisterEventHandlers()
        {
            QuaneVelProject.AddProjectNodeEvent += AddProjectNodeEventHandlerAsync;
            QuaneVelProject.RemoveProjectNodeEvent += RemoveProjectNodeEventHandler;
            QuaneVelProject.AddProjectNodeValidEvent += AddProjectNodeValidEventHandler;
            QuaneVelProject.RemoveProjectNodeValidEvent += RemoveProjectNodeValidEventHandlerAsync;
            QuaneVelProject.DisconnectProjectNodeValidEvent += DisconnectProjectNodeValidEventHandler;
            QuaneVelUIKernel.InitialiseFinishedEvent += InitializeFinishedEventHandlerAsync;
            QuaneVelKernel.Action.OpenProjectEvent += OpenProjectEventHandler;
            QuaneVelKernel.Action.NewProjectEvent += NewProjectEventHandler;
            QuaneVelKernel.Action.ScanDeviceCatalogueValidEvent += ScanDeviceCatalogueValidEventHandler;
            QuaneVelKernel.Action.BeforeOpenProjectEvent += BeforeOpenProjectEventHandler;
            QuaneVelKernel.Action.BeforeNewProjectEvent += BeforeNewProjectEventHandler;
            // Finds the window whose Id equals this add-in's descriptor id; when none is found, no
            // unload check is attached.
            var uiProvider = QuaneVelUIKernel.WindowCollection.FirstOrDefault(x => x.Id == IQuaneVelDescriptor_id);
            if (uiProvider != null)
            {
                uiProvider.UnloadValidEvent += UnloadValidEventHandler;
            }
        }

        /// <summary>
        /// Mirrors RegisterEventHandlers one for one; the window is looked up again by id, so it is
        /// skipped if it is no longer in the collection.
        /// </summary>
        protected override void UnregisterEventHandlers()
        {
            QuaneVelProject.AddProjectNodeEvent -= AddProjectNodeEventHandlerAsync;
            QuaneVelProject.RemoveProjectNodeEvent -= RemoveProjectNodeEventHandler;
            QuaneVelProject.AddProjectNodeValidEvent -= AddProjectNodeValidEventHandler;
            QuaneVelProject.RemoveProjectNodeValidEvent -= RemoveProjectNodeValidEventHandlerAsync;
            QuaneVelProject.DisconnectProjectNodeValidEvent -= DisconnectProjectNodeValidEventHandler;
            QuaneVelUIKernel.InitialiseFinishedEvent -= InitializeFinishedEventHandlerAsync;
            QuaneVelKernel.Action.OpenProjectEvent -= OpenProjectEventHandler;
            QuaneVelKernel.Action.NewProjectEvent -= NewProjectEventHandler;
            QuaneVelKernel.Action.ScanDeviceCatalogueValidEvent -= ScanDeviceCatalogueValidEventHandler;
            QuaneVelKernel.Action.BeforeOpenProjectEvent -= BeforeOpenProjectEventHandler;
            QuaneVelKernel.Action.BeforeNewProjectEvent -= BeforeNewProjectEventHandler;
            var uiProvider = QuaneVelUIKernel.WindowCollection.FirstOrDefault(x => x.Id == IQuaneVelDescriptor_id);
            if (uiProvider != null)
            {
                uiProvider.UnloadValidEvent -= UnloadValidEventHandler;
            }
        }

        /// <summary>
        /// Routes the message through the UI kernel's Begin/End pair with this add-in as owner and
        /// only an OK button.
        /// </summary>
        public override void ShowMessageBox(string title, string text)
        {
            BeginEndInvoke(
                (asyncCallback, state) => QuaneVelUIKernel.BeginShowMessageBox(PWUtil5.clsGuid.GetGuid(false), this, text, title, QuaneVelEnumMessageTypes.OK, asyncCallback, state),
                (asyncResult) => QuaneVelUIKernel.EndShowMessageBox(asyncResult));
        }

        /// <summary>
        /// Stores the kernel and its project, which the registration methods and event handlers
        /// read.
        /// </summary>
        protected override void InitInternal(IQuaneVelUIKernel uiKernel)
        {
            QuaneVelKernel = uiKernel.QuaneVelKernel;
            QuaneVelProject = QuaneVelKernel.Project;
        }
    }

    /// <summary>
    /// Factory for already-finished results, so the Begin methods can return immediately.
    /// </summary>
    public static class CompletedAsyncResult
    {
        /// <summary>
        /// A bool argument selects this overload over the generic one, so bool results reuse the
        /// two shared instances instead of allocating a new one.
        /// </summary>
        public static CompletedAsyncResult<bool> Create(bool result)
        {
            if (result == false)
            {
                return False;
            }
            return True;
        }

        public static CompletedAsyncResult<T> Create<T>(T result)
        {
            return new CompletedAsyncResult<T>(result);
        }

        public static readonly CompletedAsyncResult<bool> True = new CompletedAsyncResult<bool>(true);
        public static readonly CompletedAsyncResult<bool> False = new CompletedAsyncResult<bool>(false);
    }

    /// <summary>
    /// An IAsyncResult that is complete from the moment it is constructed and carries its value in
    /// Data.
    /// </summary>
    public class CompletedAsyncResult<T> : IAsyncResult
    {
        public CompletedAsyncResult(T data)
        {
            Data = data;
        }

        public T Data { get; }

        public bool IsCompleted => true;

        /// <summary>
        /// Throws, so callers must not wait on the handle; IsCompleted is always true.
        /// </summary>
        public WaitHandle AsyncWaitHandle => throw new NotSupportedException();

        /// <summary>
        /// Returns the result value, not the state object given to the Begin method.
        /// </summary>
        public object AsyncState => Data;

        public bool CompletedSynchronously => true;
    }
}
