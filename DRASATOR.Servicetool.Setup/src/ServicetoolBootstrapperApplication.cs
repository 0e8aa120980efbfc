/*
 * Hosts the setup as a WiX managed bootstrapper application. Run loads the localized texts, merges
 * the WPF styles and creates the main window without showing it, then hands a WixInstallerEngine
 * either to a modal UI or to a silent run. The class is also the IShell through which the engine
 * and view models shut down, log errors and ask yes/no questions. Run's order matters: the
 * localizer must exist before views read Localizer.Instance, and the window handle must exist
 * before the installer engine is built with it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Interop;
using System.Linq;
using System.Globalization;
using System.Reflection;
using DRASATOR.Servicetool.Setup.Commands;
using DRASATOR.Servicetool.Setup.Installer;
using DRASATOR.Servicetool.Setup.Installer.Wix;
using DRASATOR.Servicetool.Setup.ViewModels;
using DRASATOR.Servicetool.Setup.Views;
using Localization;
using Ixmetia.Localization;
using Ixmetia.Localization.Reader;
using LogLevel = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel;
using ResolveSourceEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ResolveSourceEventArgs;

namespace DRASATOR.Servicetool.Setup
{
    public class ServicetoolBootstrapperApplication : BootstrapperApplication, IShell
    {
        private ILocalizer _localizer;
        private MainWindow _window;
        private IntPtr _windowHandle;

        public ServicetoolBootstrapperApplication()
        {
            // Unhandled exceptions from any thread are written to the bootstrapper log.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                Engine.Log(LogLevel.Error, "***** UHANDLED EXCEPTION: " + e.ExceptionObject.ToString());
            };
            // When a package's source cannot be found, asks the engine to download it if a
            // download source is known; otherwise it answers Ok.
            ResolveSource += (sender, eventArgs) =>
            {
                if (!string.IsNullOrEmpty(eventArgs.DownloadSource))
                {
                    eventArgs.Result = Result.Download;
                }
                else
                {
                    eventArgs.Result = Result.Ok;
                }
            };
        }

        //-------------------------------------------------------------
        // Native Host functions
        //-------------------------------------------------------------

        #region Host Functions

        public void InvokeShutdown()
        {
            _window?.Dispatcher.InvokeShutdown();
        }

        /// <summary>
        /// Only logs the message; the returned task completes once the log call has run on the
        /// window's dispatcher, so _window must already exist.
        /// </summary>
        public Task ShowErrorMessageAsync(string message)
        {
            var tcs = new TaskCompletionSource<object>();

            _window.Dispatcher.InvokeAsync(() =>
            {
                Engine.Log(LogLevel.Error, "****** ERROR: " + message);
                tcs.SetResult(null);
            });

            return tcs.Task;
        }

        public bool AskUserToCancelSetup()
        {
            // Returns true only for Yes; answering No gives false.
            var message = Localizer.Instance.GetLocalizedText("CancelSetupText").Text;
            var caption = Localizer.Instance.GetLocalizedText("CancelSetupTitle").Text;
            var confirm = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);

            return confirm == MessageBoxResult.Yes;
        }

        public bool AskUserToPerformReboot()
        {
            var message = Localizer.Instance.GetLocalizedText("RebootRequiredText").Text;
            var caption = Localizer.Instance.GetLocalizedText("RebootRequiredTitle").Text;
            var confirm = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            return confirm == MessageBoxResult.Yes;
        }


        #endregion

        protected override void Run()
        {
            InitLocalization();
            AddResourceDictionary();
            CreateMainWindow();

            // Built after CreateMainWindow because it takes the window handle; its ShowUI value
            // picks the interactive or the silent path.
            IInstallerEngine installerEngine = new WixInstallerEngine(_windowHandle, this);
            if (installerEngine.ShowUI)
            {
                RunWithUI(installerEngine);
            }
            else
            {
                // RunSilentAsync can return to Run at its first await, so Run may finish while the
                // silent install carries on in its callbacks.
                RunSilentAsync(installerEngine);
            }
        }

        private void AddResourceDictionary()
        {
            // Application.Current is static and is set by the Application constructor, so creating
            // one here is enough to host resources when none exists.
            if (Application.Current == null)
            {
                new Application();
            }

            // Gives the relative pack URI below an assembly to resolve against.
            if (Application.ResourceAssembly == null)
            {
                Application.ResourceAssembly = typeof(ServicetoolBootstrapperApplication).Assembly;
            }

            var resourceDictionary = (ResourceDictionary)Application.LoadComponent(new Uri("/Styles/DrasatorStyles.xaml", UriKind.Relative));
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }

        private void CreateMainWindow()
        {
            _window = new MainWindow();
            // EnsureHandle creates the native window without showing it.
            _windowHandle = new WindowInteropHelper(_window).EnsureHandle();
        }

        private Stream GetStreamToResourceFile(string fileName)
        {
            // Resource names carry the namespace path as prefix; GetManifestResourceStream returns
            // null when no resource has that name.
            return GetType().Assembly.GetManifestResourceStream("DRASATOR.Servicetool.Setup.Resources." + fileName);
        }

        private void InitLocalization()
        {
            var textStore = new TextStore(new XmlReader().ReadStream(GetStreamToResourceFile("LocData.xml")));

            // Only the two-letter language is compared, so a UI culture such as de-AT matches a
            // store culture whose language is de and is then passed on whole; any other language
            // falls back to English.
            var localizationAvailable = textStore.GetAvailableCultures().Any(culture =>
                  culture.TwoLetterISOLanguageName.Equals(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            );

            if (localizationAvailable)
            {
                _localizer = new Localizer(textStore, CultureInfo.CurrentUICulture);
            }
            else
            {
                _localizer = new Localizer(textStore, new CultureInfo("en"));
            }

            Localizer.Init(_localizer, false);
        }

        private async void RunSilentAsync(IInstallerEngine engine)
        {
            // Waits only for the first detection result; a newer installed version ends the run
            // with exit code -1 before any action is started.
            var detectionState = await engine.WhenDetectionStateChanged.FirstAsync();
            if (detectionState == DetectionState.NewerVersionPresent)
            {
                Engine.Log(LogLevel.Error, "A newer version of ServiceToolSetup is already installed.");
                Engine.Quit(-1);
                return;
            }

            Engine.Log(LogLevel.Standard, $"Run Silent: Action = {engine.DefaultAction}");

            // Progress is ignored; an error quits with the exception's HResult and completion
            // quits with 0.
            Action<InstallProgress> onProgress = (InstallProgress ip) => { };
            Action<Exception> onError = (Exception ex) =>
            {
                Engine.Quit(ex.HResult);
            };

            Action onCompleted = () =>
            {
                Engine.Quit(0);
            };

            engine.PerformDefaultAction().Subscribe(onProgress, onError, onCompleted);
        }

        private void RunWithUI(IInstallerEngine engine)
        {
            _window.DataContext = new MainWindowViewModel(this, engine, new DispatcherScheduler(_window.Dispatcher));
            // ShowDialog blocks until the window closes, after which the setup quits with 0
            // whatever the outcome.
            _window.ShowDialog();

            Engine.Quit(0);
        }
    }
}
