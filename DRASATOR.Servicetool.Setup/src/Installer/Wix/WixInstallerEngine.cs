/*
 * Adapts the WiX Burn bootstrapper's events into Rx observables and drives the detect, plan and
 * apply sequence. The constructor subscribes to the events and then starts detection. Detect
 * events build the package list, which is replayed to subscribers and rebuilt into a dictionary
 * once detection completes. Install, Modify, Repair and Uninstall reset the progress stream and
 * ask the engine to plan. PlanComplete starts Apply, execute events push progress, and
 * ApplyComplete closes the progress stream and ends the installation-state stream. Cancellation is
 * a flag that is answered back to the engine through the Result of each result-bearing event.
 */
using DRASATOR.Servicetool.Setup.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;

namespace DRASATOR.Servicetool.Setup.Installer.Wix
{
	public class WixInstallerEngine : IInstallerEngine
	{
		/// <summary>
		/// Loaded once, when the type is first used; a missing or malformed manifest makes that
		/// type initialization fail.
		/// </summary>
		private static readonly BootstrapperApplicationData _bootstrapperApplicationData = BootstrapperApplicationData.LoadFromManifest();

		private readonly BootstrapperApplication _bootstrapperApplication;
		/// <summary>
		/// BehaviorSubject replays the latest value, so subscribers that arrive after detection
		/// still receive its outcome.
		/// </summary>
		private readonly BehaviorSubject<DetectionState> _detectionStateSubject = new(DetectionState.Unknown);
		private readonly IDisposable _bootstrapperEventSubscription;
		private readonly BehaviorSubject<InstallationState> _installStateSubject = new(InstallationState.Initializing);
		/// <summary>
		/// ReplaySubject keeps every package, so late subscribers get the whole list and
		/// OnDetectComplete can read it back.
		/// </summary>
		private readonly ReplaySubject<IPackage> _packageSubject = new();
		private readonly IntPtr _windowHandle;

		private InstallProgress _installProgress;
		/// <summary>
		/// Exists only from a Plan call until ApplyComplete; OnError and UpdateProgress rely on it
		/// being set during that window.
		/// </summary>
		private BehaviorSubject<InstallProgress> _installProgressSubject;
		private bool _isCancelled;
		private bool _isRebootRequired;
		private LaunchAction _launchAction;
		/// <summary>
		/// Set to Present or Absent at DetectBegin, refined by related-bundle events, then handed
		/// to every package created afterwards.
		/// </summary>
		private DetectionState _bundleDetectionState;
		private Dictionary<string, IPackage> _packages = new();
		/// <summary>
		/// Related MSI operations keyed by package id; they are recorded before that package's
		/// detection completes and take precedence over its plain state.
		/// </summary>
		private Dictionary<string, RelatedOperation> _relatedPackageOperations = new();

		public WixInstallerEngine(IntPtr windowHandle, BootstrapperApplication bootstrapperApplication)
		{
			_windowHandle = windowHandle;
			_bootstrapperApplication = bootstrapperApplication ?? throw new ArgumentNullException(nameof(bootstrapperApplication));
			_bootstrapperEventSubscription = SubscribeBootstrapperEvents();

			// Detection starts here, so events may arrive before callers subscribe; the replaying
			// subjects keep what they would otherwise miss.
			bootstrapperApplication.Engine.Detect(_windowHandle);
		}

		public InstallAction DefaultAction => WixUtils.ToInstallAction(_bootstrapperApplication.Command.Action);

		public IObservable<IPackage> Packages => _packageSubject.AsObservable();

		public bool ShowUI
		{
			get
			{
				var display = _bootstrapperApplication.Command.Display;
				return display == Display.Full || display == Display.Passive;
			}
		}

		public IObservable<DetectionState> WhenDetectionStateChanged => _detectionStateSubject.AsObservable();

		public IObservable<InstallationState> WhenInstallationStateChanged => _installStateSubject.AsObservable();

        public IList<PackageError> PackageErrors { get; } = new List<PackageError>();

        public void Cancel()
		{
			// The state is published at once, but the engine learns of cancellation only at its
			// next result-bearing event, which is then answered with Cancel.
			_installStateSubject.OnNext(InstallationState.Cancelled);
			_isCancelled = true;
		}

		public void Dispose()
		{
			_bootstrapperEventSubscription.Dispose();
		}

		public IObservable<InstallProgress> Install() => Plan(LaunchAction.Install);

		public IObservable<InstallProgress> Modify() => Plan(LaunchAction.Modify);

		public IObservable<InstallProgress> Repair() => Plan(LaunchAction.Repair);

		public IObservable<InstallProgress> Uninstall() => Plan(LaunchAction.Uninstall);

		/// <summary>
		/// Attaches to a bootstrapper event by its name and yields only the event args; disposing
		/// the subscription detaches the handler.
		/// </summary>
		private IObservable<T> ObservableFromEvent<T>(string name) where T : EventArgs
		{
			return Observable.FromEventPattern<T>(_bootstrapperApplication, name)
				.Select(eventPattern => eventPattern.EventArgs);
		}

		/// <summary>
		/// The Do runs before any subscriber, so a subscriber such as OnShutDown can still
		/// overwrite the Ok or Cancel written here.
		/// </summary>
		private IObservable<T> ObservableFromResultEvent<T>(string name) where T : ResultEventArgs
		{
			return Observable.FromEventPattern<T>(_bootstrapperApplication, name)
				.Select(eventPattern => eventPattern.EventArgs)
				.Do(resultEventArgs => resultEventArgs.Result = _isCancelled ? Result.Cancel : Result.Ok);
		}

		private void OnApplyComplete(ApplyCompleteEventArgs applyCompleteEventArgs)
		{
			_bootstrapperApplication.Engine.Log(LogLevel.Standard, $"WixInstallerEngine.OnApplyComplete, Result = {applyCompleteEventArgs.Result}, Status = {applyCompleteEventArgs.Status}");

			// Idle is published before the status check, so it is seen even after a failed apply.
			// A negative HRESULT status throws and becomes OnError instead of OnCompleted, ending
			// the state stream either way.
			try
			{
				_installStateSubject.OnNext(InstallationState.Idle);
				Marshal.ThrowExceptionForHR(applyCompleteEventArgs.Status);
				_installStateSubject.OnCompleted();
			}
			catch (Exception e)
			{
				_installStateSubject.OnError(e);
			}
			finally
			{
				// The progress stream ends in every case and the subject is dropped; the next Plan
				// call creates a fresh one.
				_installProgressSubject.OnCompleted();
				_installProgressSubject.Dispose();
				_installProgressSubject = null!;

				// Remembered for OnShutDown, which decides whether to offer the reboot.
				_isRebootRequired = applyCompleteEventArgs.Restart == ApplyRestart.RestartRequired;
			}
		}

		private void OnDetectComplete()
		{
			_detectionStateSubject.OnNext(_bundleDetectionState);
			_installStateSubject.OnNext(InstallationState.Idle);
			_packageSubject.OnCompleted();
			// The stream has already completed, so ToEnumerable returns all replayed packages
			// without blocking. A duplicate package id would make ToDictionary throw.
			_packages = _packageSubject.ToEnumerable().ToDictionary(pkg => pkg.PackageId);
		}

		private void OnDetectedRelatedMsiPackage(DetectRelatedMsiPackageEventArgs e)
		{
			// A later report for the same id overwrites the earlier one.
			_relatedPackageOperations[e.PackageId] = e.Operation;
		}

		private void OnDetectPackageComplete(DetectPackageCompleteEventArgs eventArgs)
		{
			// Packages missing from the manifest data are skipped, so they never reach Packages
			// and planning leaves them alone.
			var packageInfo = _bootstrapperApplicationData.GetPackage(eventArgs.PackageId);
			if (packageInfo is null)
				return;

			DetectionState detectionState;

			if (_relatedPackageOperations.TryGetValue(eventArgs.PackageId, out var relatedOperation))
				detectionState = WixUtils.ToDetectedState(relatedOperation);
			else
				detectionState = WixUtils.ToDetectedState(eventArgs.State);

			// The bundle state is passed so that, on an upgrade, the package can seed its desired
			// state from what was detected.
			var package = new WixPackage(_bundleDetectionState, packageInfo, _bootstrapperApplication.Engine, detectionState);

			_packages[eventArgs.PackageId] = package;
			_packageSubject.OnNext(package);
		}

		private void OnDetectRelatedBundle(DetectRelatedBundleEventArgs e)
		{
			// Downgrade means the installed related bundle is newer, while a major upgrade or
			// minor update means it is older. Any other operation keeps the state set at
			// DetectBegin.
			switch (e.Operation)
			{
				case RelatedOperation.Downgrade:
					_bundleDetectionState = DetectionState.NewerVersionPresent;
					break;

				case RelatedOperation.MajorUpgrade:
				case RelatedOperation.MinorUpdate:
					_bundleDetectionState = DetectionState.OlderVersionPresent;
					break;
			}
		}

		private void OnError(ErrorEventArgs errorEventArgs)
		{
			_bootstrapperApplication.Engine.Log(LogLevel.Error, "OnError {Message: " + errorEventArgs.ErrorMessage + ", " + $"Code: {errorEventArgs.ErrorCode} }}");
			// Raising the error on the progress subject ends that stream for subscribers; later
			// OnNext calls on it have no effect.
			_installProgressSubject.OnError(new InstallerException(errorEventArgs.ErrorMessage, errorEventArgs.ErrorCode));
		}

		private void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs e)
		{
			// Only ActionStart messages reach here, and the next value is derived from the one
			// last held in _installProgress.
			var progress = _installProgress.WithMessage(e.Message);
			UpdateProgress(progress);
		}

		private void OnPlanComplete(PlanCompleteEventArgs eventArgs)
		{
			// Planning flows straight into Apply with the same window handle.
			_bootstrapperApplication.Engine.Apply(_windowHandle);
		}

		private void OnPlanPackageBegin(PlanPackageBeginEventArgs eventArgs)
		{
			// Packages without manifest data keep the engine's own request.
			if (!_packages.ContainsKey(eventArgs.PackageId))
			{
				_bootstrapperApplication.Engine.Log(LogLevel.Standard, "OnPlanPackageBegin Ignoring package: " + eventArgs.PackageId);
				return;
			}

			var package = _packages[eventArgs.PackageId];
			// The request is overridden only for Modify, and only when the user's choice differs
			// from the detected state and maps to a request other than None. For example, a
			// package detected Absent but desired Present is requested from that mapping.
			if (_launchAction == LaunchAction.Modify)
			{
				if (package.DetectionState != package.DesiredState)
				{
					var requestState = WixUtils.ToRequestState(package.DesiredState);
					if (requestState != RequestState.None)
						eventArgs.State = requestState;
				}
			}
		}

		private void OnProgressEvent(ExecuteProgressEventArgs e)
		{
			// Overall percentage, package percentage and package id are all refreshed from one
			// event.
			var progress = _installProgress.WithOverallProgress(e.OverallPercentage)
				.WithPackageProgress(e.ProgressPercentage)
				.WithPackageId(e.PackageId);
			UpdateProgress(progress);
		}

		private IObservable<InstallProgress> Plan(LaunchAction launchAction)
		{
			// Resetting first clears cancellation and gives this run its own progress subject,
			// starting at InstallProgress.Empty.
			ResetInstallerEngine();

			_installStateSubject.OnNext(InstallationState.Applying);

			// Stored before planning starts so that OnPlanPackageBegin sees the current action.
			_launchAction = launchAction;
			_bootstrapperApplication.Engine.Plan(launchAction);

			// DistinctUntilChanged drops consecutive equal progress values, and new subscribers
			// first receive the latest value.
			return _installProgressSubject.AsObservable()
				.DistinctUntilChanged();
		}

		private void ResetInstallerEngine()
		{
			_isCancelled = false;
			_installProgress = InstallProgress.Empty;
			_installProgressSubject = new BehaviorSubject<InstallProgress>(_installProgress);
		}

		private IDisposable SubscribeBootstrapperEvents()
		{
			var detectBeginEvent = ObservableFromEvent<DetectBeginEventArgs>(nameof(BootstrapperApplication.DetectBegin)).Subscribe(OnDetectBegin);
			var detectRelatedBundleEvent = ObservableFromEvent<DetectRelatedBundleEventArgs>(nameof(BootstrapperApplication.DetectRelatedBundle))
				.Subscribe(OnDetectRelatedBundle);
			var detectRelatedMsiEvent = ObservableFromEvent<DetectRelatedMsiPackageEventArgs>(nameof(BootstrapperApplication.DetectRelatedMsiPackage))
				.Subscribe(OnDetectedRelatedMsiPackage);
			var detectPackageComplete = ObservableFromEvent<DetectPackageCompleteEventArgs>(nameof(BootstrapperApplication.DetectPackageComplete))
				.Subscribe(OnDetectPackageComplete);
			var detectComplete = ObservableFromEvent<DetectCompleteEventArgs>(nameof(BootstrapperApplication.DetectComplete))
				.Subscribe(_ => OnDetectComplete());
			var planPackageBegin = ObservableFromEvent<PlanPackageBeginEventArgs>(nameof(BootstrapperApplication.PlanPackageBegin))
				.Subscribe(OnPlanPackageBegin);
			var planComplete = ObservableFromEvent<PlanCompleteEventArgs>(nameof(BootstrapperApplication.PlanComplete)).Subscribe(OnPlanComplete);
			var applyComplete = ObservableFromEvent<ApplyCompleteEventArgs>(nameof(BootstrapperApplication.ApplyComplete)).Subscribe(OnApplyComplete);
			var error = ObservableFromEvent<ErrorEventArgs>(nameof(BootstrapperApplication.Error)).Subscribe(OnError);
			// Execute, MSI message, package-complete and shutdown events use the result variant so
			// cancellation is reported back to the engine.
			var progress = ObservableFromResultEvent<ExecuteProgressEventArgs>(nameof(BootstrapperApplication.ExecuteProgress))
				.Subscribe(OnProgressEvent);
			// The Where comes after Result is set, so every MSI message is still answered with Ok
			// or Cancel, not only ActionStart ones.
			var msiProgress = ObservableFromResultEvent<ExecuteMsiMessageEventArgs>(nameof(BootstrapperApplication.ExecuteMsiMessage))
				.Where(e => e.MessageType == InstallMessage.ActionStart)
				.Subscribe(OnExecuteMsiMessage);
			var packageComplete = ObservableFromResultEvent<ExecutePackageCompleteEventArgs>(nameof(BootstrapperApplication.ExecutePackageComplete))
				.Subscribe(OnExecutePackageComplete);
			var shutdown = ObservableFromResultEvent<ShutdownEventArgs>(nameof(BootstrapperApplication.Shutdown)).Subscribe(OnShutDown);

			// Collecting every subscription in one CompositeDisposable lets Dispose detach them
			// all at once.
			return new CompositeDisposable(detectBeginEvent, detectRelatedBundleEvent, detectRelatedMsiEvent, detectPackageComplete, detectComplete,
				planPackageBegin, planComplete, applyComplete, error, progress, msiProgress, packageComplete, shutdown);
		}

        private void OnExecutePackageComplete(ExecutePackageCompleteEventArgs e)
        {
            try
            {
                // A negative status is recorded as a per-package error without stopping the run; a
                // non-negative status throws nothing.
                Marshal.ThrowExceptionForHR(e.Status);
            }
            catch (Exception ex)
            {
                PackageErrors.Add(new PackageError(ex, e.PackageId));
            }
        }

        private void OnShutDown(ShutdownEventArgs shutdownEventArgs)
		{
            // The prompt appears only when ApplyComplete reported a required restart, and the cast
            // throws unless the application implements IShell.
            if (_isRebootRequired && ((IShell)_bootstrapperApplication).AskUserToPerformReboot())
                shutdownEventArgs.Result = Result.Restart;
		}

		private void OnDetectBegin(DetectBeginEventArgs e)
		{
			_bundleDetectionState = e.Installed ? DetectionState.Present : DetectionState.Absent;
		}

		private void UpdateProgress(InstallProgress progress)
		{
			// Keeping the field in step with the stream lets the next event build on the latest
			// value.
			_installProgress = progress;
			_installProgressSubject.OnNext(_installProgress);
		}
	}
}
