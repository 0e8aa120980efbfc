/*
 * Walks the setup wizard's MainWindowViewModel through its pages by pushing detection,
 * installation and package values into FakeEngine's subjects, then reading CurrentViewModel after
 * each push. Each test builds a new engine, shell and view model through Start. The view model
 * gets Scheduler.Immediate, which runs scheduled work at once on the calling thread, so an
 * assertion can follow a push directly. The English texts load once before all tests, and the
 * header assertions compare against them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DRASATOR.Servicetool.Setup;
using DRASATOR.Servicetool.Setup.Installer;
using DRASATOR.Servicetool.Setup.ViewModels;
using Ixmetia.Localization;
using Ixmetia.Localization.Reader;
using NUnit.Framework;

namespace ServicetoolSetup.Tests
{
    /// <summary>Test double of the installer engine: the test drives detection and installation.</summary>
    class FakeEngine : IInstallerEngine
    {
        /// <summary>
        /// A BehaviorSubject hands its current value to each new subscriber, so the view model sees
        /// Unknown first and stays on the splash page until a test pushes a real state.
        /// </summary>
        public readonly BehaviorSubject<DetectionState> Detection = new BehaviorSubject<DetectionState>(DetectionState.Unknown);
        /// <summary>
        /// A plain Subject passes values only to the subscribers present at the time; Applying,
        /// OnCompleted and OnError on it lead to the progress, finished and error pages.
        /// </summary>
        public readonly Subject<InstallationState> Installation = new Subject<InstallationState>();
        /// <summary>
        /// Replays every pushed package to any later subscriber, so packages reach the view model
        /// whenever it subscribes.
        /// </summary>
        public readonly ReplaySubject<IPackage> PackageSubject = new ReplaySubject<IPackage>();
        public readonly Subject<InstallProgress> Progress = new Subject<InstallProgress>();
        public string Started;
        public bool Cancelled;

        public InstallAction DefaultAction => InstallAction.Install;
        public IObservable<IPackage> Packages => PackageSubject;
        public bool ShowUI => true;
        public IObservable<DetectionState> WhenDetectionStateChanged => Detection;
        public IObservable<InstallationState> WhenInstallationStateChanged => Installation;
        public IList<PackageError> PackageErrors { get; } = new List<PackageError>();
        /// <summary>
        /// Only records the request, so tests can check whether the cancel question was answered
        /// yes.
        /// </summary>
        public void Cancel() => Cancelled = true;
        public void Dispose() { }
        public IObservable<InstallProgress> Install() => Start("Install");
        public IObservable<InstallProgress> Modify() => Start("Modify");
        public IObservable<InstallProgress> Repair() => Start("Repair");
        public IObservable<InstallProgress> Uninstall() => Start("Uninstall");

        /// <summary>
        /// Every action records its name, announces Applying and returns the Progress subject,
        /// which no test here pushes to.
        /// </summary>
        private IObservable<InstallProgress> Start(string action)
        {
            Started = action;
            Installation.OnNext(InstallationState.Applying);
            return Progress;
        }
    }

    class FakeShell : IShell
    {
        public bool AnswerCancel;
        public bool ShutdownInvoked;
        public void InvokeShutdown() => ShutdownInvoked = true;
        public Task ShowErrorMessageAsync(string message) => Task.FromResult(0);
        public bool AskUserToCancelSetup() => AnswerCancel;
        public bool AskUserToPerformReboot() => false;
    }

    class FakePackage : IPackage
    {
        public DetectionState DesiredState { get; set; }
        public DetectionState DetectionState { get; set; }
        public string DisplayName { get; set; }
        public bool HideFromSelection { get; set; }
        public bool IndeterminateProgress { get; set; }
        public bool IsRequired { get; set; }
        public string PackageId { get; set; }
        public bool Permanent { get; set; }
    }

    [TestFixture]
    public class MainWindowViewModelTests
    {
        private FakeEngine _engine;
        private FakeShell _shell;

        [OneTimeSetUp]
        public void LoadSetupTexts()
        {
            // The texts the bootstrapper application reads at start (Resources/LocData.xml).
            var stream = typeof(MainWindowViewModel).Assembly.GetManifestResourceStream("DRASATOR.Servicetool.Setup.Resources.LocData.xml");
            // GetManifestResourceStream returns null when no embedded resource has exactly that
            // name, so the name must match the setup assembly's resource for the text store to be
            // read.
            var textStore = new TextStore(new XmlReader().ReadStream(stream));
            Localizer.Init(new Localizer(textStore, new CultureInfo("en")), true);
        }

        /// <summary>
        /// Every test gets a new engine and shell here; the splash page must be showing before the
        /// detection state is pushed, and that state picks the next page.
        /// </summary>
        private MainWindowViewModel Start(DetectionState detected)
        {
            _engine = new FakeEngine();
            _shell = new FakeShell();
            var viewModel = new MainWindowViewModel(_shell, _engine, Scheduler.Immediate);
            Assert.That(viewModel.CurrentViewModel, Is.InstanceOf<SplashScreenViewModel>());
            _engine.Detection.OnNext(detected);
            return viewModel;
        }

        /// <summary>
        /// The cast fails unless detection led to the EULA page; both boxes are set because Next
        /// needs both, as Eula_NextEnabledOnlyWhenBothAccepted shows.
        /// </summary>
        private static ViewModelBase AcceptEulaAndGoNext(MainWindowViewModel viewModel)
        {
            var eula = (EulaViewModel)viewModel.CurrentViewModel;
            eula.EulaAccepted = true;
            eula.DataPrivacyStatementAccepted = true;
            eula.ViewOverviewCommand.Execute(null);
            return viewModel.CurrentViewModel;
        }

        /// <summary>
        /// Absent offers a fresh install and OlderVersionPresent an upgrade; both land on the same
        /// InstallUpgradeViewModel and are told apart by IsUpgrade.
        /// </summary>
        [TestCase(DetectionState.Absent, false, TestName = "AbsentBundle_AfterEula_OffersInstall")]
        [TestCase(DetectionState.OlderVersionPresent, true, TestName = "OlderBundle_AfterEula_OffersUpgrade")]
        public void AfterEula_OffersInstallOrUpgrade(DetectionState detected, bool upgrade)
        {
            var page = AcceptEulaAndGoNext(Start(detected));
            Assert.That(((InstallUpgradeViewModel)page).IsUpgrade, Is.EqualTo(upgrade));
        }

        [Test]
        public void SameBundle_AfterEula_OffersUninstallAndRepair()
        {
            Assert.That(AcceptEulaAndGoNext(Start(DetectionState.Present)), Is.InstanceOf<UninstallRepairViewModel>());
        }

        [Test]
        public void NewerBundle_ShowsDowngradeWarning()
        {
            // A newer installed bundle skips the EULA, so the page right after detection is
            // already the warning.
            var message = (MessageViewModel)Start(DetectionState.NewerVersionPresent).CurrentViewModel;
            Assert.That(message.MessageType, Is.EqualTo(MessageType.Warning));
            Assert.That(message.HeaderText, Is.EqualTo("Newer version installed"));
        }

        [Test]
        public void Eula_NextEnabledOnlyWhenBothAccepted()
        {
            var eula = (EulaViewModel)Start(DetectionState.Absent).CurrentViewModel;
            eula.EulaAccepted = true;
            Assert.That(eula.ViewOverviewCommand.CanExecute(null), Is.False);
            eula.DataPrivacyStatementAccepted = true;
            Assert.That(eula.ViewOverviewCommand.CanExecute(null), Is.True);
        }

        [Test]
        public void Install_ShowsProgressThenFinished()
        {
            var viewModel = Start(DetectionState.Absent);
            var page = (InstallUpgradeViewModel)AcceptEulaAndGoNext(viewModel);
            // Installing records "Install" and pushes Applying, which switches the page to the
            // shared Progress view model.
            page.InstallCommand.Execute(null);
            Assert.That(_engine.Started, Is.EqualTo("Install"));
            Assert.That(viewModel.CurrentViewModel, Is.SameAs(viewModel.Progress));
            Assert.That(viewModel.Progress.PerformedActionText, Is.EqualTo("Installing the DRASATOR Servicetool"));

            // Completing the installation stream, not a progress value, is what brings up the
            // finished page.
            _engine.Installation.OnCompleted();
            var finished = (FinishedViewModel)viewModel.CurrentViewModel;
            Assert.That(finished.HeaderText, Is.EqualTo("Installation completed successfully"));
        }

        [Test]
        public void Install_Failure_ShowsError()
        {
            var viewModel = Start(DetectionState.Present);
            // Repair is started straight from the main view model without passing the EULA; an
            // error on the installation stream then shows an error page whose header names the
            // action.
            viewModel.RepairCommand.Execute(null);
            _engine.Installation.OnError(new Exception("disk full"));
            var message = (MessageViewModel)viewModel.CurrentViewModel;
            Assert.That(message.MessageType, Is.EqualTo(MessageType.Error));
            Assert.That(message.HeaderText, Is.EqualTo("Repair failed"));
        }

        [Test]
        public void ExitWhileApplying_CancelsOnlyWhenConfirmed()
        {
            var viewModel = Start(DetectionState.Present);
            viewModel.UninstallCommand.Execute(null);

            // The first exit is answered no, so nothing is cancelled; after a yes the engine is
            // cancelled, yet no shutdown is requested while applying.
            viewModel.ExitCommand.Execute(null);
            Assert.That(_engine.Cancelled, Is.False);
            _shell.AnswerCancel = true;
            viewModel.ExitCommand.Execute(null);
            Assert.That(_engine.Cancelled, Is.True);
            Assert.That(_shell.ShutdownInvoked, Is.False);
        }

        [Test]
        public void Modify_ApplyEnabledOnlyWhenAPackageChanges()
        {
            var viewModel = Start(DetectionState.Present);
            // The package is absent and meant to stay absent, so nothing would change and Modify
            // stays disabled until InstallPackage asks for a change.
            _engine.PackageSubject.OnNext(new FakePackage { PackageId = "Docs", DisplayName = "Docs", DetectionState = DetectionState.Absent, DesiredState = DetectionState.Absent });
            var modify = viewModel.ModifyViewModel;
            Assert.That(modify.ModifyCommand.CanExecute(null), Is.False);

            modify.Packages[0].InstallPackage = true;
            Assert.That(modify.ModifyCommand.CanExecute(null), Is.True);
            modify.ModifyCommand.Execute(null);
            Assert.That(_engine.Started, Is.EqualTo("Modify"));
        }

        [Test]
        public void SetupTexts_CoverEveryPlanAndResultInGerman()
        {
            var german = new Localizer(new TextStore(new XmlReader().ReadStream(
                typeof(MainWindowViewModel).Assembly.GetManifestResourceStream("DRASATOR.Servicetool.Setup.Resources.LocData.xml"))), new CultureInfo("de"));
            // Each InstallationPlan value is looked up in German with each of the four suffixes,
            // so n plans make 4n lookups; the assertion treats a result that still contains its
            // key as missing text.
            foreach (InstallationPlan plan in Enum.GetValues(typeof(InstallationPlan)))
            foreach (var suffix in new[] { "Progress", "Failed", "Normal", "Cancelled" })
                Assert.That(german[$"{plan}.{suffix}"], Does.Not.Contain($"{plan}.{suffix}"));
        }
    }
}
