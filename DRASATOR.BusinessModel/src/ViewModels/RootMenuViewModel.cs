/*
 * Lets the user edit the device's root menu, an ordered list of parameters stored on the device as
 * one list of menu ids. Init uploads that list, resolves the ids into RootMenuParameters once the
 * upload callback runs on the GUI dispatcher, and builds SelectableParameters from the node
 * descriptor's assignments. The add, remove and move commands edit RootMenuParameters locally, and
 * any collection change sets a flag that lets the download command convert the list back to ids
 * and write it. Each command's CanExecute depends on the list count or a selected index, so edits
 * raise CanExecuteChanged on the affected commands.
 */
namespace DRASATOR.BusinessModel.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using DRASATOR.BusinessModel.Parameter;
    using DRASATOR.DeviceDescription;
    using DRASATOR.DeviceDescription.ParameterDescriptors;
    using Ixmetia.Common.Dispatching;
    using Ixmetia.DTMKit.Engine;
    using Ixmetia.ProtocolContract;


    public class RootMenuViewModel : IDisposable {
        readonly IParameterDataSet mParameterDataSet;
        readonly IKernel mKernel;
        readonly IParameterManager mParameterManager;
        readonly IOnlineManager mOnlineManager;
        readonly MultipleListViewNodeDescriptor mMultipleListViewNodeDescriptor;
        readonly IDispatcher mGuiDispatcher;

        readonly DelegateCommandWithResult<bool> mUploadDataCommand;
        readonly DelegateCommandWithResult<bool> mDownloadDataCommand;
        readonly DelegateCommandWithResult<bool> mAddCommand;
        readonly DelegateCommandWithResult<bool> mRemoveCommand;
        readonly DelegateCommandWithResult<bool> mMoveUpCommand;
        readonly DelegateCommandWithResult<bool> mMoveDownCommand;

        bool mMenuHasChanged;

        public RootMenuViewModel(IParameterDataSet parameterDataSet, IKernel kernel, IParameterManager parameterManager, IOnlineManager onlineManager, MultipleListViewNodeDescriptor multipleListViewNodeDescriptor, IDispatcher guiDispatcher) {
            mParameterDataSet = parameterDataSet;
            mKernel = kernel;
            mParameterManager = parameterManager;
            mOnlineManager = onlineManager;
            // The descriptor supplies the data object, the assignments and the view limit that the
            // commands use, so it is required up front.
            mMultipleListViewNodeDescriptor = multipleListViewNodeDescriptor ?? throw new ArgumentNullException("multipleListViewNodeDescriptor");
            mGuiDispatcher = guiDispatcher;

            mUploadDataCommand = new DelegateCommandWithResult<bool>(_ => { ReadRootMenuParametersFromDevice(); });
            mDownloadDataCommand = new DelegateCommandWithResult<bool>(_ => { WriteMenuParametersToDevice(); });
            mAddCommand = new DelegateCommandWithResult<bool>(ExecuteAdd, _ => CanExecuteAddCommand());
            mRemoveCommand = new DelegateCommandWithResult<bool>(ExecuteRemove, CanExecuteRemoveCommand);
            mMoveUpCommand = new DelegateCommandWithResult<bool>(ExecuteMoveUp, CanExecuteMoveUpCommand);
            mMoveDownCommand = new DelegateCommandWithResult<bool>(ExecuteMoveDown, CanExecuteMoveDownCommand);

            // Starts empty; the upload callback fills it, and afterwards only the commands edit
            // it.
            RootMenuParameters = new ObservableCollection<ParameterDescriptor>();
        }

        public void Init() {
            ReadRootMenuParametersFromDevice();
            AddParameterDescriptors();
            // The handler is attached last, so list changes made inside Init before this point do
            // not mark the menu as changed.
            RootMenuParameters.CollectionChanged += RootMenuParametersCollectionChangedEventHandler;
        }

        public ICommand DownloadDataCommand { get { return mDownloadDataCommand; } }
        public ICommand UploadDataCommand { get { return mUploadDataCommand; } }
        public ICommand AddCommand { get { return mAddCommand; } }
        public ICommand RemoveCommand { get { return mRemoveCommand; } }
        public ICommand MoveUpCommand { get { return mMoveUpCommand; } }
        public ICommand MoveDownCommand { get { return mMoveDownCommand; } }
        public Icon ManufacturerIcon { get { return mKernel.ManufacturerIcon; } }

        public Action<ParameterDescriptor> ShowMessageBoxAction { get; set; }
        public ObservableCollection<ParameterDescriptor> RootMenuParameters { get; private set; }
        public ReadOnlyCollection<ParameterDescriptor> SelectableParameters { get; private set; }


        private void RootMenuParametersCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e) {
            mMenuHasChanged = true;
        }

        private void AddParameterDescriptors() {
            var parameterDescriptors = new List<ParameterDescriptor>();

            foreach (var assignment in mMultipleListViewNodeDescriptor.Assignments) {
                var parameterDescriptor = mParameterManager.ParameterDescriptors.FirstOrDefault(x => x.Id == assignment.NodeIdRef);
                if (parameterDescriptor == null) {
                    var message = "No parameter with id '" + assignment.NodeIdRef + "' could be found!";
                    mKernel.Logging.LogError(message);
                }
                // A missing id is logged, but the null result is still added, so
                // SelectableParameters has exactly one entry per assignment.
                parameterDescriptors.Add(parameterDescriptor);
            }

            SelectableParameters = new ReadOnlyCollection<ParameterDescriptor>(parameterDescriptors);
        }

        private void ReadRootMenuParametersFromDevice() {
            // Uploads only the menu data object into the parent data set; the finished callback
            // does the rest.
            mOnlineManager.Upload(new[] { mMultipleListViewNodeDescriptor.DataObject }, mParameterDataSet.Parent, ProgressDisplay.NoProgress, default(UploadType),
                new List<Action<Command, IParameterDataSet>> { ReadRootMenuParametersFinishedCallback });
        }

        private void ReadRootMenuParametersFinishedCallback(Command command, IParameterDataSet parameterDataSet) {
            // When called off the GUI thread, InvokeIfRequired re-posts this same callback to it
            // and returns true. The body below therefore runs only on the GUI thread, where
            // RootMenuParameters is changed.
            if (mGuiDispatcher.InvokeIfRequired<Command, IParameterDataSet>(ReadRootMenuParametersFinishedCallback, new object[] { command, parameterDataSet })) {
                return;
            }

            if (command.Errors.Any()) {
                ShowErrorMessage(command, mKernel, mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_READ_ROOT_MENU_PARAMETERS_FAILED"));
                return;
            }

            // Only an upload command refreshes the list; other command types still reach the
            // CanExecute refresh below.
            if (command is UploadParameter) {
                RootMenuParameters.Clear();
                var menuIds = (List<ushort>)mParameterDataSet.GetValue(mMultipleListViewNodeDescriptor.DataObject);
                // Zero entries are skipped and every other id is resolved by internal menu id, so
                // a device list of 5, 0, 12 yields two menu entries in that order.
                foreach (var parameterDescriptor in menuIds.Where(id => id != 0).Select(id => mParameterManager.GetParameterByInternalMenuId(id))) {
                    RootMenuParameters.Add(parameterDescriptor);
                }
            }

            RaiseCanExecuteChanged(new[] { mAddCommand, mRemoveCommand, mMoveUpCommand, mMoveDownCommand });
        }

        private static void ShowErrorMessage(Command command, IKernel kernel, string textBeforeErrorMessage) {
            // Without errors no message is raised; otherwise the heading line is followed by one
            // line per error.
            if (command.Errors.Count > 0) {
                var messageBuilder = new StringBuilder();
                messageBuilder.AppendLine(textBeforeErrorMessage);
                foreach (Error error in command.Errors) {
                    messageBuilder.AppendLine(error.ErrorMessage);
                }
                kernel.OnError(messageBuilder.ToString());
            }
        }

        private static void RaiseCanExecuteChanged<T>(IEnumerable<DelegateCommandWithResult<T>> commands) {
            foreach (var command in commands) {
                command.RaiseCanExecuteChanged();
            }
        }

        private void WriteMenuParametersToDevice() {
            // Nothing is written unless the collection changed after Init attached its handler.
            if (mMenuHasChanged) {
                // Each InternalId is narrowed to ushort to match the list type read in the upload
                // callback.
                var menuIds = RootMenuParameters.Select(x => (ushort)x.InternalId).ToList();
                // The list is stored in the data set first, because Download is given that data
                // set together with the data object to write.
                mParameterDataSet.SetValue(mMultipleListViewNodeDescriptor.DataObject, menuIds);
                mOnlineManager.Download(new[] { mMultipleListViewNodeDescriptor.DataObject }, mParameterDataSet, ProgressDisplay.NoProgress,
                    new List<Action<Command, IParameterDataSet>> { WriteRootMenuParametersFinishedCallback });
            }
        }

        private void WriteRootMenuParametersFinishedCallback(Command command, IParameterDataSet parameterDataSet) {
            // Same GUI-thread hand-off as the read callback; a failed write only reports the
            // errors and leaves the edited list in place.
            if (mGuiDispatcher.InvokeIfRequired<Command, IParameterDataSet>(WriteRootMenuParametersFinishedCallback, new object[] { command, parameterDataSet })) {
                return;
            }

            if (command.Errors.Any()) {
                ShowErrorMessage(command, mKernel, mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_WRITE_ROOT_MENU_PARAMETERS_FAILED"));
            }
        }

        private bool CanExecuteAddCommand() {
            // Add stays enabled while the list holds fewer entries than MaxNumberOfAllowedViews;
            // with a maximum of 4, adding the fourth entry disables it.
            return RootMenuParameters.Count < mMultipleListViewNodeDescriptor.MaxNumberOfAllowedViews;
        }

        private void ExecuteAdd(object parameterDescriptor) {
            // Duplicates are refused: ShowMessageBoxAction receives the descriptor and the list
            // stays unchanged, so that action must be assigned before a duplicate can be added.
            if (RootMenuParameters.Contains((ParameterDescriptor)parameterDescriptor)) {
                ShowMessageBoxAction((ParameterDescriptor)parameterDescriptor);
                return;
            }

            RootMenuParameters.Add((ParameterDescriptor)parameterDescriptor);
            // Adding changes the count, which both the Add limit and the Remove check depend on.
            mAddCommand.RaiseCanExecuteChanged();
            mRemoveCommand.RaiseCanExecuteChanged();
        }

        private bool CanExecuteRemoveCommand(object selectedIndex) {
            // The command parameter is cast to int, so it must be a boxed index; an index of -1 or
            // an empty list disables Remove.
            return (int)selectedIndex > -1 && RootMenuParameters.Any();
        }

        private void ExecuteRemove(object selectedIndex) {
            RootMenuParameters.RemoveAt((int)selectedIndex);
            mAddCommand.RaiseCanExecuteChanged();
            mRemoveCommand.RaiseCanExecuteChanged();
        }

        private static bool CanExecuteMoveUpCommand(object selectedIndex) {
            // Index 0 cannot move up, and -1 fails this test as well.
            return (int)selectedIndex > 0;
        }

        private void ExecuteMoveUp(object selectedIndex) {
            var oldIndex = (int)selectedIndex;
            var newIndex = oldIndex - 1;
            RootMenuParameters.Move(oldIndex, newIndex);
            mMoveUpCommand.RaiseCanExecuteChanged();
        }

        private bool CanExecuteMoveDownCommand(object selectedIndex) {
            var index = (int)selectedIndex;
            // The last entry cannot move down: with three entries only indices 0 and 1 qualify.
            return index > -1 && index < RootMenuParameters.Count - 1;
        }

        private void ExecuteMoveDown(object selectedIndex) {
            var oldIndex = (int)selectedIndex;
            var newIndex = oldIndex + 1;
            RootMenuParameters.Move(oldIndex, newIndex);
            mMoveDownCommand.RaiseCanExecuteChanged();
        }

        public void Dispose() {
            // Detaches the handler attached in Init.
            RootMenuParameters.CollectionChanged -= RootMenuParametersCollectionChangedEventHandler;
        }
    }
}
