/*
 * Holds the view models for the message, licence-acceptance and finished pages, each built with
 * the commands its page's buttons run. MessageViewModel exposes a read-only list of errors per
 * package. EulaViewModel gates its next command on two acceptance flags kept in the
 * PropertyChangedBase store. FinishedViewModel turns the performed plan and its result into a
 * localized header.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DRASATOR.Servicetool.Setup.Commands;
using DRASATOR.Servicetool.Setup.Installer;
using Ixmetia.Localization;
using LogLevel = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel;

namespace DRASATOR.Servicetool.Setup.ViewModels
{
    /// <summary>
    /// Pairs a failure with the name of the package it came from, for listing on the message page.
    /// </summary>
    public class PackageError
    {
        public PackageError(Exception error, string packageName)
        {
            PackageName = packageName;
            Error = error;
        }

        public Exception Error { get; }
        public string PackageName { get; }
    }

    public class MessageViewModel : ViewModelBase
    {
        public MessageViewModel(
            MessageType messageType,
            string message,
            string headerText,
            System.Windows.Input.ICommand exitCommand,
            IList<PackageError> packageErrors)
        {
            MessageType = messageType;
            Message = message;
            HeaderText = headerText;
            ExitCommand = exitCommand;
            // The wrapper reads through to the passed list rather than copying it; a null list
            // throws ArgumentNullException here.
            PackageErrors = new ReadOnlyCollection<PackageError>(packageErrors);
            // Fixed at construction: the list box shows only when at least one error was passed.
            IsListBoxVisible = (packageErrors.Count > 0);
        }

        public ReadOnlyCollection<PackageError> PackageErrors { get; }
        public bool IsListBoxVisible { get; }
        public System.Windows.Input.ICommand ExitCommand { get; }
        public string HeaderText { get; }
        public string Message { get; }
        public MessageType MessageType { get; }
    }

    public class EulaViewModel : ViewModelBase
    {
        private readonly DelegateCommand _viewOverViewCommand;

        public EulaViewModel(System.Windows.Input.ICommand viewOverviewCommand, System.Windows.Input.ICommand exitCommand)
        {
            ExitCommand = exitCommand ?? throw new ArgumentNullException(nameof(exitCommand));
            if (viewOverviewCommand == null) throw new ArgumentNullException(nameof(viewOverviewCommand));
            // The wrapped command ignores its parameter and runs the given overview command with
            // null; NextButtonEnabled serves as its enabled condition.
            _viewOverViewCommand = new DelegateCommand(_ => viewOverviewCommand.Execute(null), _ => NextButtonEnabled);
        }

        public System.Windows.Input.ICommand ExitCommand { get; }

        public System.Windows.Input.ICommand ViewOverviewCommand => _viewOverViewCommand;

        public bool DataPrivacyStatementAccepted
        {
            get { return GetPropertyValue<bool>(nameof(DataPrivacyStatementAccepted)); }
            set
            {
                SetPropertyValue(value, nameof(DataPrivacyStatementAccepted));
                // Raised after every set, changed or not, so the bound button checks again whether
                // both boxes are ticked.
                _viewOverViewCommand.RaiseCanExecuteChanged();
            }
        }

        public bool EulaAccepted
        {
            get { return GetPropertyValue<bool>(nameof(EulaAccepted)); }
            set
            {
                SetPropertyValue(value, nameof(EulaAccepted));
                _viewOverViewCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Both flags start false because unset properties read as default, so the next command
        /// starts disabled.
        /// </summary>
        private bool NextButtonEnabled => EulaAccepted && DataPrivacyStatementAccepted;
    }

    public class FinishedViewModel : ViewModelBase
    {
        public FinishedViewModel(System.Windows.Input.ICommand exitCommand, InstallationResult result, InstallationPlan performedAction)
        {
            ExitCommand = exitCommand ?? throw new ArgumentNullException(nameof(exitCommand));
            // The key is the two enum names joined by a dot, so every pair of plan and result
            // needs its own entry in the localization data.
            HeaderText = Localizer.Instance.GetLocalizedText($"{performedAction}.{result}").Text;
        }

        public System.Windows.Input.ICommand ExitCommand { get; }
        public string HeaderText { get; }
    }
}
