/*
 * Automatically detects devices on serial ports and builds a matching project tree in the QuaneVel
 * host. ScanDevicesAsync walks the candidate COM ports in order; for each reachable one it pings
 * the device, picks and adds a communication DTM node, switches that node into automatic scan
 * mode, connects it, builds the device topology below it, connects the first device DTM and opens
 * its standard window. Each step reports progress through the Logging event as an action/state
 * pair, and a ScanContext carries error, connection and stop flags across the per-port calls.
 * After the loop, root nodes that ended up with no device are removed. ClearProject is a separate
 * entry point that starts a new empty project.
 */
using DRASATOR.IDTMLib.DeviceInformation;
using log4net;
using Microsoft.Win32;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using Quanevel.PlugInHelper;
using PWUtil5;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DRASATOR.IDTMLib.AutomaticScan;
using Ixmetia.Common.Serialization;
using Ixmetia.DTMKit.Drivers.RS232;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using System.Collections.ObjectModel;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
    using IAutomaticScan = ComInterfaces.IAutomaticScan;

    public class ScanManager
    {
        /// <summary>
        /// Per-scan state shared by ScanDevicesAsync and the per-port methods; a fresh instance is
        /// created for every scan, so flags never carry over between scans.
        /// </summary>
        private class ScanContext
        {
            /// <summary>
            /// Set by any failed step on any port; it is what ScanDevicesAsync returns, so true
            /// means the scan had at least one failure.
            /// </summary>
            public bool ErrorOccurred { get; set; }
            public bool IsAnyDeviceConnected { get; set; }
            /// <summary>
            /// Set only when a topology was built and the configuration asks to stop after the
            /// first detected device; it ends the port loop.
            /// </summary>
            public bool StopScan { get; internal set; }
            public CancellationToken CancellationToken { get; internal set; }
        }

        public event LoggingEventhandler Logging;

        private readonly IQuaneVelKernel mQuanevelKernel;

        private readonly IQuaneVelUIKernel mQuanevelUIKernel;

        private readonly IQuaneVelErrorHandler mQuanevelErrorHandler;

        private readonly IQuaneVelProject mQuanevelProject;

        private readonly AddInBase mAddInBase;

        /// <summary>
        /// Reset by ClearProject; when true at the start of a scan, a ClearProject DoneOK event is
        /// reported before any port is scanned.
        /// </summary>
        private bool mCloseOldProjectExecuted;

        /// <summary>
        /// ProgId used when a high-level protocol is required, which includes every port where no
        /// PumpDrive REEL device answered the ping.
        /// </summary>
        private const string COMM_DTM_PROG_ID = "DRASATOR.PumpControlCOMM";

        /// <summary>
        /// ProgId used only when a PumpDrive REEL device answered and no PumpDrive 2 install path
        /// is found in the registry.
        /// </summary>
        private const string PUMPDRIVE_COMM_DTM_PROG_ID = "DRASATOR.ModbusCOMM";

        private const string REGISTRY_SECTION_INSTALLPATH = @"Software\DRASATOR\FDT";

        public ScanManager(IQuaneVelKernel quanevelKernel, IQuaneVelUIKernel quanevelUIKernel, AddInBase addInBase)
        {
            mQuanevelKernel = quanevelKernel;
            mQuanevelUIKernel = quanevelUIKernel;
            mQuanevelProject = mQuanevelKernel.Project;
            mQuanevelErrorHandler = mQuanevelKernel.ErrorHandler;
            mAddInBase = addInBase;
        }

        /// <summary>
        /// The default port goes first, followed by either the detected ports or the configured
        /// ones. The NoDefaultComPort marker is then filtered out and duplicates are removed. For
        /// example, default "COM3" with detected ports COM1 and COM3 gives COM3, COM1. With
        /// auto-detection on, the default is the marker itself, so only the detected ports remain.
        /// </summary>
        private static IList<string> GetAllCOMPorts(string defaultComPort)
        {
            var defaultPort = new[] { defaultComPort };
            var comPorts = DeviceAndComPortDetector.AutoDetectCOMPort
                ? ComPortUtils.GetAvailableComPorts()
                : GetConfiguredCOMPorts();
            return Enumerable.ToList(Enumerable.Distinct(Enumerable.Where(Enumerable.Concat(defaultPort, comPorts), port => port != ComPortUtils.NoDefaultComPort)));
        }

        private static IEnumerable<string> GetConfiguredCOMPorts() => Enumerable.Select(Configurations.COMPorts, x => x.Value);

        /// <summary>
        /// Returns true when any error occurred, not when a device was found. Cancellation is
        /// checked before each port and again before scanning it. A cancel is caught here and does
        /// not by itself set the error flag. Any other exception that escapes a port ends the whole
        /// loop and marks an error. In every case the empty root nodes are removed before the
        /// method returns.
        /// </summary>
        public async Task<bool> ScanDevicesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The registration only reports the cancel through the Logging event; the actual stop
            // happens at the next ThrowIfCancellationRequested.
            cancellationToken.Register(() => { RaiseLoggingEvent(ScanAction.Cancel, ScanActionState.InProgress, "Scan cancelled."); });

            if (mCloseOldProjectExecuted)
            {
                RaiseLoggingEvent(ScanAction.ClearProject, ScanActionState.DoneOK, "");
            }

            var context = new ScanContext { CancellationToken = cancellationToken };

            try
            {
                // With auto-detection on there is no registry default, so the marker is used and
                // GetAllCOMPorts drops it.
                string defaultComPort = DeviceAndComPortDetector.AutoDetectCOMPort ? ComPortUtils.NoDefaultComPort : DeviceAndComPortDetector.ReadDefaultComPortFromRegistry();
                IList<string> allCOMPorts = GetAllCOMPorts(defaultComPort);
                for (int i = 0; i < allCOMPorts.Count; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    string comPort = allCOMPorts[i];
                    LogCurrentComPort(i, comPort);

                    if (DeviceAndComPortDetector.IsComPortAvailable(comPort, Configurations.ScanLogger))
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        await ScanComPort(context, comPort);

                        if (context.StopScan)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // An unavailable port counts as an error, but the loop continues with the
                        // next port.
                        RaiseLoggingEvent(ScanAction.GetCOMPort, ScanActionState.DoneFailed, string.Empty);
                        context.ErrorOccurred = true;
                        Configurations.ScanLogger.Info($"COM port \"{comPort}\" is not available.");
                    }
                }

                // Skipped when an exception left the try block. The message is formatted with
                // defaultComPort, which is the marker value when auto-detection is on.
                if (!context.IsAnyDeviceConnected)
                {
                    string msg = string.Format(mAddInBase.Localization.GetResString("MSG_TEXT_NO_DEVICE_CONNECTED"), defaultComPort);
                    string title = mAddInBase.Localization.GetResString("MSG_TITLE_NO_DEVICE_CONNECTED");
                    await mQuanevelUIKernel.ShowMessageBoxAsync(mAddInBase, msg, title, QuaneVelEnumMessageTypes.QuanevelTypeStandard);
                }
            }
            catch (OperationCanceledException)
            {
                Configurations.ScanLogger.Info("Automatic device scanning was canceled by user.");
            }
            catch (Exception exception)
            {
                Configurations.ScanLogger.Info($"Error while scanning connected devices on com port.\n{exception.Message}");
                context.ErrorOccurred = true;
            }

            // This also runs after a cancel or an error, so that comm DTM nodes added for ports
            // without devices do not remain in the project.
            await RemoveEmptyRootNodesAsync();
            return context.ErrorOccurred;
        }

        /// <summary>
        /// A ping timeout only ends work on this port and reports it. It does not set
        /// ErrorOccurred. Any other exception goes up to ScanDevicesAsync and stops the scan.
        /// </summary>
        private async Task ScanComPort(ScanContext context, string comPort)
        {
            try
            {
                RaiseLoggingEvent(ScanAction.GetCOMPort, ScanActionState.DoneOK, string.Empty);

                RaiseLoggingEvent(ScanAction.DetectingDeviceOnComports, ScanActionState.InProgress, string.Empty);
                PingInformation pingInformation = PingComPortDevices(comPort);

                // The protocol flag from the ping decides which comm DTM ProgId is added.
                IQuaneVelProjectNode nodeCommDtm = await AddCommDtmAsync(pingInformation.IsHighLevelProtocolRequiredForDtm);
                context.CancellationToken.ThrowIfCancellationRequested();

                if (nodeCommDtm == null)
                {
                    context.ErrorOccurred = true;
                    return;
                }

                await ScanCommDtm(context, nodeCommDtm, comPort, pingInformation);
            }
            catch (CommPortException ex) when (ex.InnerException is TimeoutException)
            {
                RaiseLoggingEvent(ScanAction.DetectingDeviceOnComports, ScanActionState.DoneFailed, $"Timeout while detecting device at '{comPort}'.");
            }
        }

        /// <summary>
        /// Also opens the AddingCommDTM step. That step is closed with DoneFailed in
        /// AddCommDtmAsync or with DoneOK in ScanCommDtm.
        /// </summary>
        private PingInformation PingComPortDevices(string comPort)
        {
            bool isPumpDriveReelDeviceConnected = DeviceAndComPortDetector.CheckIsPumpDriveREELDeviceConnected(comPort, Configurations.IOLogger, out PingInformation pingInformation);
            LogPingInformation(isPumpDriveReelDeviceConnected, pingInformation);
            RaiseLoggingEvent(ScanAction.DetectingDeviceOnComports, ScanActionState.DoneOK, string.Empty);

            RaiseLoggingEvent(ScanAction.AddingCommDTM, ScanActionState.InProgress, string.Empty);
            // No REEL device means high-level is true. A REEL device means high-level only if
            // PumpDrive 2 is installed. For example, a REEL device with an empty install path
            // gives false, so the Modbus comm DTM is chosen.
            pingInformation.IsHighLevelProtocolRequiredForDtm = isPumpDriveReelDeviceConnected ? IsPumpDrive2xInstalled() : true;
            return pingInformation;
        }

        private async Task<IQuaneVelProjectNode> AddCommDtmAsync(bool useHighLevelProtocol)
        {
            string commDtmProgId = GetProgIdCommDtm(useHighLevelProtocol);
            Configurations.ScanLogger.Info($"ProgId Comm-DTM: {commDtmProgId}");

            // A null parent node is passed. The returned tuple carries the node or null, plus the
            // error text that is reported on failure.
            var addResult = await mQuanevelKernel.AddDTMNodeByProgIdAsync(null, commDtmProgId);
            IQuaneVelProjectNode node = addResult.Item1;
            string addError = addResult.Item2;
            if (node == null)
            {
                RaiseLoggingEvent(ScanAction.AddingCommDTM, ScanActionState.DoneFailed, addError);
            }

            return node;
        }

        /// <summary>
        /// A missing IAutomaticScan interface is only logged. The DTM is still connected, but
        /// BuildTopologyAsync then returns false, so the port counts as an error. The finally block
        /// takes the DTM out of scan mode before releasing the object pointer the interface came
        /// from, even on cancellation or exceptions.
        /// </summary>
        private async Task ScanCommDtm(ScanContext context, IQuaneVelProjectNode nodeCommDtm, string comPort, PingInformation pingInformation)
        {
            object objectPointer = await nodeCommDtm.GetObjectPointerAsync();
            IAutomaticScan automaticScan = objectPointer as IAutomaticScan;
            if (automaticScan == null)
            {
                Configurations.ScanLogger.Info("Couldn't get \"IAutomaticScan\"-interface.");
            }

            try
            {
                InitializeAutomaticScan(automaticScan, pingInformation, comPort);
                RaiseLoggingEvent(ScanAction.AddingCommDTM, ScanActionState.DoneOK, string.Empty);
                context.CancellationToken.ThrowIfCancellationRequested();

                if (ConnectCommDTM(nodeCommDtm))
                {
                    if (automaticScan != null && automaticScan.DeviceConnected)
                    {
                        context.IsAnyDeviceConnected = true;
                    }

                    // A built topology stops the scan when so configured, whether or not the first
                    // child connects or its window opens.
                    if (await BuildTopologyAsync(nodeCommDtm, automaticScan))
                    {
                        if (await ConnectFirstChildDTMAsync(nodeCommDtm))
                        {
                            await OpenDeviceDtmStandardFunctionWindowAsync(nodeCommDtm);
                        }

                        if (Configurations.StopAutomaticScanAfterFirstDetectedDevice)
                        {
                            context.StopScan = true;
                            return;
                        }
                    }
                    else
                    {
                        context.ErrorOccurred = true;
                        return;
                    }
                }
                else
                {
                    RaiseLoggingEvent(ScanAction.CheckingDeviceConnected, ScanActionState.DoneFailed, string.Empty);
                    context.ErrorOccurred = true;
                }
            }
            finally
            {
                ReleaseAutomaticScan(automaticScan);
                await nodeCommDtm.ReleaseObjectPointerAsync();
            }
        }

        /// <summary>
        /// NextCOMPort is reported only from the second port onward, so the first port gets just
        /// its GetCOMPort InProgress event.
        /// </summary>
        private void LogCurrentComPort(int index, string comPort)
        {
            if (index > 0)
            {
                RaiseLoggingEvent(ScanAction.NextCOMPort, ScanActionState.DoneOK, string.Empty);
            }

            RaiseLoggingEvent(ScanAction.GetCOMPort, ScanActionState.InProgress, comPort);
        }

        /// <summary>
        /// Nodes are removed one after another, each removal awaited before the next. A root node
        /// with no channels at all also matches the filter and is removed.
        /// </summary>
        private async Task RemoveEmptyRootNodesAsync()
        {
            IQuaneVelProjectNode[] projectRootChildren = PlugInHelper.GetRootNodes(mQuanevelProject);
            // A DTM node's children are its channels: only root nodes none of whose channels holds
            // a device are removed. Deeper nodes are not checked.
            foreach (IQuaneVelProjectNode rootChild in projectRootChildren.Where(child => !child.Children.Any(channel => channel.Children.Any())))
            {
                await PlugInHelper.BeginEndInvokeAsync(
                    (asyncCallback, state) => mQuanevelProject.BeginRemoveProjectNode(clsGuid.GetGuid(false), rootChild.Id, asyncCallback, state),
                    asyncResult => mQuanevelProject.EndRemoveProjectNode(asyncResult));
            }
        }

        private async Task OpenDeviceDtmStandardFunctionWindowAsync(IQuaneVelProjectNode rootNode)
        {
            IQuaneVelProjectNode projectNodeDtm = await rootNode.GetChildDTMNodeAsync();

            if (projectNodeDtm == null)
            {
                Configurations.ScanLogger.Error("Couldn't get node of device DTM.");
                return;
            }

            await OpenDtmStandardFunctionWindowAsync(projectNodeDtm);
        }

        /// <summary>
        /// Details are logged only for a REEL device. An HMI logs its ServerIds in hex, so 255
        /// appears as "FF". A drive logs its device type code.
        /// </summary>
        private void LogPingInformation(bool isPumpDriveReelDeviceConnected, PingInformation pingInformation)
        {
            Configurations.ScanLogger.Info($"PumpDrive REEL device detected? {isPumpDriveReelDeviceConnected}");
            if (isPumpDriveReelDeviceConnected)
            {
                Configurations.ScanLogger.Info($"Is Hmi: {pingInformation.IsHmi}");
                Configurations.ScanLogger.Info($"Device in bootmode: {pingInformation.IsDeviceInBootmode}");
                if (pingInformation.IsHmi)
                {
                    if (pingInformation.ServerIdsValue.HasValue)
                    {
                        Configurations.ScanLogger.Info($"ServerIds: {pingInformation.ServerIdsValue.Value.ToString("X")}");
                    }
                    else
                    {
                        Configurations.ScanLogger.Info("ServerIds: Not available. Could not be read successfully from device.");
                    }
                }
                else
                {
                    Configurations.ScanLogger.Info($"DeviceTypeCode of drive: {pingInformation.DeviceTypeCodeDrive}");
                }
            }
        }

        /// <summary>
        /// The flag is cleared through both interfaces when the object implements IAutomaticScan2
        /// as well, which logs the release twice. A null argument does nothing.
        /// </summary>
        private void ReleaseAutomaticScan(IAutomaticScan automaticScan)
        {
            if (automaticScan != null)
            {
                automaticScan.IsAutomaticScanActive = false;
                Configurations.ScanLogger.Info("Comm-DTM released from automatic scan mode.");
            }

            if (automaticScan is IAutomaticScan2 automaticScan2)
            {
                automaticScan2.IsAutomaticScanActive = false;
                Configurations.ScanLogger.Info("Comm-DTM released from automatic scan mode.");
            }
        }

        /// <summary>
        /// Scan mode is switched on before the serialized ping data and the COM port are handed
        /// over. Nothing happens when the interface is missing.
        /// </summary>
        private void InitializeAutomaticScan(IAutomaticScan automaticScan, PingInformation pingInformation, string comPort)
        {
            if (automaticScan != null)
            {
                //For compatibility reason old interface is used.
                automaticScan.IsAutomaticScanActive = true;
                var serialized = Serializer.Serialize(pingInformation);
                automaticScan.SetPingInformation(serialized);
                Configurations.ScanLogger.Info("Comm-DTM is now in automatic scan mode and is using ping information.");
                automaticScan.COMPort = comPort;
            }
        }

        private string GetProgIdCommDtm(bool highLevel)
        {
            if (highLevel == true)
            {
                return COMM_DTM_PROG_ID;
            }
            else
            {
                return PUMPDRIVE_COMM_DTM_PROG_ID;
            }
        }

        /// <summary>
        /// The key is opened read-only under HKLM. The result is true only if the
        /// InstallPathPumpDrive2 value exists and is a non-empty string. A missing key or value
        /// gives false.
        /// </summary>
        private bool IsPumpDrive2xInstalled()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_SECTION_INSTALLPATH, false);
            if (key != null)
            {
                Object pumpDrive2Value = key.GetValue("InstallPathPumpDrive2");
                if (pumpDrive2Value != null)
                {
                    return ((string)pumpDrive2Value).Length > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Up to 75 attempts are made, separated by 200 ms Thread.Sleep calls that block the
        /// current thread, so about 15 s of waiting in total before giving up. An attempt counts as
        /// successful only when ShowWindow returns a non-empty result. Any exception is logged and
        /// rethrown, which ends the scan through ScanDevicesAsync's general handler.
        /// </summary>
        private async Task OpenDtmStandardFunctionWindowAsync(IQuaneVelProjectNode projectNodeDtm)
        {
            string showWindowResult = string.Empty;
            QuaneVelEnumUserinterfaceType userInterfaceType = QuaneVelEnumUserinterfaceType.QuanevelUiOnlineParameter;
            const int maxRetries = 75;
            const int waitTime = 200;
            try
            {
                int retryCount = 0;

                while (retryCount < maxRetries)
                {
                    Configurations.ScanLogger.Info($"Trying to open standard online function. Attempt {retryCount + 1}/{maxRetries}.");

                    string typeInfo = await GetDtmStandardFunctionTypeInfoAsync(projectNodeDtm, userInterfaceType);
                    // An empty type info skips ShowWindow, so the result stays empty and the loop
                    // retries.
                    if (typeInfo.Length == 0)
                    {
                        Configurations.ScanLogger.Error("Couldn't get type info of standard online function.");
                    }
                    else
                    {
                        showWindowResult = await PlugInHelper.BeginEndInvokeAsync(
                            (asyncCallback, state) => mQuanevelUIKernel.BeginShowWindow(clsGuid.GetGuid(false), projectNodeDtm, QuaneVelEnumUserinterfaceType.QuanevelUiStandard, string.Empty, asyncCallback, state),
                            asyncResult => mQuanevelUIKernel.EndShowWindow(asyncResult),
                            null);

                        Configurations.ScanLogger.Info($"Standard-DTM-Function opened with type info: '{typeInfo}'.");
                    }

                    if (!string.IsNullOrEmpty(showWindowResult))
                        break;

                    Configurations.ScanLogger.Info($"Couldn't open standard online function. Waiting {waitTime} ms before next attempt ...");
                    Thread.Sleep(waitTime);

                    retryCount++;
                }

                // After all attempts fail, the error goes to the QuaneVel error list instead of
                // being thrown.
                if (string.IsNullOrEmpty(showWindowResult))
                {
                    var error = mAddInBase.Localization.GetResString("ERR_TEXT_OPEN_ONLINE_DIALOG_FAILED");
                    Configurations.ScanLogger.Error(error);
                    await PlugInHelper.BeginEndInvokeAsync(
                        (asyncCallback, state) => mQuanevelErrorHandler.BeginAdd(clsGuid.GetGuid(false), mAddInBase, error, asyncCallback, state),
                        asyncResult => mQuanevelErrorHandler.EndAdd(asyncResult),
                        null);
                    return;
                }

                Configurations.ScanLogger.Info("Standard online function successfully opened.");
            }
            catch (Exception e)
            {
                Configurations.ScanLogger.Error(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// The menu is fetched once for every member of QuaneVelEnumMenuTyp. Non-empty results are
        /// merged, and the type info for the requested user interface type is searched in the
        /// combined list.
        /// </summary>
        private async Task<string> GetDtmStandardFunctionTypeInfoAsync(IQuaneVelProjectNode projectNodeDtm, QuaneVelEnumUserinterfaceType userInterfaceType)
        {
            var quanevelMenuItems = new List<QuaneVelMenuItem>();
            foreach (var name in Enum.GetNames(typeof(QuaneVelEnumMenuTyp)))
            {
                var menuType = (QuaneVelEnumMenuTyp)Enum.Parse(typeof(QuaneVelEnumMenuTyp), name);
                ReadOnlyCollection<QuaneVelMenuItem> menuItems = await GetMenuAsync(projectNodeDtm, menuType);
                if (menuItems != null && menuItems.Any())
                {
                    quanevelMenuItems.AddRange(menuItems);
                }
            }

            return quanevelMenuItems.GetMenuItemUITypInfo(userInterfaceType);
        }

        private static async Task<ReadOnlyCollection<QuaneVelMenuItem>> GetMenuAsync(IQuaneVelProjectNode projectNodeDtm, QuaneVelEnumMenuTyp menuType)
        {
            return await PlugInHelper.BeginEndInvokeAsync(
                (asyncCallback, state) => projectNodeDtm.BeginGetMenu(menuType, asyncCallback, state),
                asyncResult => projectNodeDtm.EndGetMenu(asyncResult),
                null);
        }

        /// <summary>
        /// Starts a new project with an empty name in quiet save mode and waits synchronously.
        /// Returns false when the call throws; the exception is only logged.
        /// </summary>
        public bool ClearProject()
        {
            bool result = false;
            mCloseOldProjectExecuted = false;
            try
            {
                var projectName = string.Empty;
                result = PlugInHelper.BeginEndInvoke(
                    (asyncCallback, state) => mQuanevelKernel.Action.BeginNewProject(clsGuid.GetGuid(false), projectName, QuaneVelEnumSaveMode.QuaneVelENumSMQuiet, asyncCallback, state),
                    asyncResult => mQuanevelKernel.Action.EndNewProject(asyncResult),
                    null);
            }
            catch (Exception)
            {
                Configurations.ScanLogger.Info("Clearing project failed.");
            }
            return result;
        }

        /// <summary>
        /// Opens the CheckingDeviceConnected step. BuildTopologyAsync closes it when the connect
        /// succeeds, and ScanCommDtm closes it with DoneFailed when the connect fails.
        /// </summary>
        private bool ConnectCommDTM(IQuaneVelProjectNode nodeCommDTM)
        {
            RaiseLoggingEvent(ScanAction.CheckingDeviceConnected, ScanActionState.InProgress, string.Empty);
            return mQuanevelKernel.ConnectSynchronously(nodeCommDTM);
        }

        /// <summary>
        /// Has two paths. If the scan object implements IConnectedChildDtmDetector and returns XML,
        /// a device node is created from it. Otherwise the comm DTM builds the topology itself.
        /// When XML is returned but node creation fails, there is no fallback to BuildTopology. A
        /// null interface or no connected device returns false.
        /// </summary>
        private async Task<bool> BuildTopologyAsync(IQuaneVelProjectNode commDtmNode, IAutomaticScan automaticScan)
        {
            if (automaticScan != null)
            {
                if (automaticScan.DeviceConnected)
                {
                    RaiseLoggingEvent(ScanAction.CheckingDeviceConnected, ScanActionState.DoneOK, string.Empty);

                    RaiseLoggingEvent(ScanAction.BuildingTopology, ScanActionState.InProgress, string.Empty);

                    IConnectedChildDtmDetector childDtmDetector = automaticScan as IConnectedChildDtmDetector;
                    string deviceTypeXml = childDtmDetector?.DetectConnectedChildDtmType();
                    if (deviceTypeXml != null)
                    {
                        if (await CreateDeviceNodeAsync(commDtmNode, deviceTypeXml))
                        {
                            RaiseLoggingEvent(ScanAction.BuildingTopology, ScanActionState.DoneOK, string.Empty);
                            return true;
                        }
                    }
                    else if (automaticScan.BuildTopology())
                    {
                        RaiseLoggingEvent(ScanAction.BuildingTopology, ScanActionState.DoneOK, string.Empty);
                        return true;
                    }

                    RaiseLoggingEvent(ScanAction.BuildingTopology, ScanActionState.DoneFailed, string.Empty);
                }
                else
                {
                    RaiseLoggingEvent(ScanAction.CheckingDeviceConnected, ScanActionState.DoneFailed, string.Empty);
                }
            }

            return false;
        }

        /// <summary>
        /// Reads name, vendor and version from the single VersionInformation element in the FDT
        /// data types namespace. Single throws when that element is missing or repeated, and Parse
        /// throws on malformed XML. A missing attribute becomes null.
        /// </summary>
        private async Task<bool> CreateDeviceNodeAsync(IQuaneVelProjectNode rootNode, string deviceTypeXml)
        {
            XNamespace ns = XNamespace.Get("x-schema:FDTDataTypesSchema.xml");
            XElement versionInfo = XDocument.Parse(deviceTypeXml).Descendants(ns + "VersionInformation").Single();
            var name = (string)versionInfo.Attribute("name");
            var vendor = (string)versionInfo.Attribute("vendor");
            var version = (string)versionInfo.Attribute("version");

            var addResult =
                await mQuanevelKernel.AddDTMNodeAsync(rootNode, name, vendor, version);

            return addResult.Item1 != null;
        }

        /// <summary>
        /// Uses the first child DTM node of the comm DTM. A missing node and a failed connect both
        /// report DoneFailed and return false.
        /// </summary>
        private async Task<bool> ConnectFirstChildDTMAsync(IQuaneVelProjectNode nodeCommDTM)
        {
            RaiseLoggingEvent(ScanAction.ConnectingFirstChildDTM, ScanActionState.InProgress, string.Empty);
            IQuaneVelProjectNode nodeDeviceDTM = await nodeCommDTM.GetChildDTMNodeAsync();
            if (nodeDeviceDTM != null)
            {
                if (mQuanevelKernel.ConnectSynchronously(nodeDeviceDTM))
                {
                    RaiseLoggingEvent(ScanAction.ConnectingFirstChildDTM, ScanActionState.DoneOK, string.Empty);
                    return true;
                }
                else
                {
                    RaiseLoggingEvent(ScanAction.ConnectingFirstChildDTM, ScanActionState.DoneFailed, string.Empty);
                }
            }
            else
            {
                RaiseLoggingEvent(ScanAction.ConnectingFirstChildDTM, ScanActionState.DoneFailed, string.Empty);
            }

            return false;
        }

        /// <summary>
        /// The null-conditional call makes raising safe when nothing is subscribed. Handlers run
        /// synchronously on the calling thread.
        /// </summary>
        private void RaiseLoggingEvent(ScanAction scanAction, ScanActionState scanActionState, string logMessage) => Logging?.Invoke(this, new LoggingEventArgs(scanAction, scanActionState, logMessage));
    }
}
