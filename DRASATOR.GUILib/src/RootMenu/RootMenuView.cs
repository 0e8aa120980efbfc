/*
 * Shows the root menu parameters of a view model in a two-column grid (menu number, label) and
 * sends button clicks to the view model's commands. Commands that act on a row get the selected
 * row index as the collection index. That only holds because the CollectionChanged handler mirrors
 * Add, Move, Remove and Reset into the grid, and the grid can't be sorted or multi-selected.
 * Button enabled states come from each command's CanExecute, checked again on selection changes
 * and CanExecuteChanged. The constructor subscribes the handlers, InitDtm2 fills the grid, and
 * PrepareToReleaseDTM2 unsubscribes them and disposes the view model.
 */
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription;
using DRASATOR.GUILib.Parameter;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Input;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.GUILib.RootMenu
{
    public class RootMenuView: UserControl, IDtm2Component
    {
        #region Fields

        private readonly ILocalizationManager mLocalization;
        private readonly RootMenuViewModel mRootMenuViewModel;

        private IContainer components;
        private ResourceManagerSetter resourceManagerSetter1;
        private DataGridView mDataGridView;
        private DataGridViewTextBoxColumn MenuNumber;
        private DataGridViewTextBoxColumn MenuText;
        private Button mAddButton;
        private Button mRemoveButton;
        private Button mMoveUpButton;
        private Button mMoveDownButton;
        private Button mUploadDataButton;
        private Button mDownloadDataButton;

        #endregion

        public RootMenuView(ILocalizationManager localization, RootMenuViewModel rootMenuViewModel)
        {
            // Set before InitializeComponent because the designer code builds its resource manager
            // from this field.
            mLocalization = localization ?? throw new ArgumentNullException("localization");
            
            InitializeComponent();
            Font = KSBUIStyles.BodyFont;

            mRootMenuViewModel = rootMenuViewModel ?? throw new ArgumentNullException("rootMenuViewModel");
            // The view model gets this method as a callback and decides itself when to show the
            // already-added message.
            mRootMenuViewModel.ShowMessageBoxAction = ShowMessageBoxParameterAlreadyAdded;
            
            RegisterEventHandlers();
        }


        #region public Interface

        public List<IDtm2Component> Childs { get; private set; }

        /// <summary>
        /// Both arguments are ignored; only the grid is filled from the collection's current
        /// contents.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, Ixmetia.DTMKit.DTMBObase bo)
        {
            AddRootMenuParametersToGrid();
        }

        public void OnlineStateChanged(bool isOnline)
        {
        }
        
        /// <summary>
        /// Detaches every handler so the view model's collection and commands stop calling into
        /// this control, then disposes the view model.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            UnregisterEventHandlers();
            mRootMenuViewModel.Dispose();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Private Methods

        private void AddRootMenuParametersToGrid()
        {
            if (InvokeRequired)
            {
                // no BeginInvoke as we need to wait with further runtime until items are added to collection (e.g. listeners could be for initial communication)
                Invoke(new Action(AddRootMenuParametersToGrid)); 
                return;
            }

            // Rows follow collection order so row index equals collection index; a menu number "
            // 12 " shows as "12".
            foreach (var parameterDescriptor in mRootMenuViewModel.RootMenuParameters)
            {
                mDataGridView.Rows.Add(parameterDescriptor.MenuNumber.Trim(), parameterDescriptor.Label.Text.Value);
            }
        }

        /// <summary>
        /// Uses the same row format as the bulk fill, for items reported by a CollectionChanged
        /// Add.
        /// </summary>
        private void AddRootMenuParameterToGrid(ParameterDescriptor parameterDescriptor)
        {
            mDataGridView.Rows.Add(parameterDescriptor.MenuNumber.Trim(), parameterDescriptor.Label.Text.Value);
        }

        /// <summary>
        /// The control is enabled only when CanExecute returns true for the given parameter, which
        /// for row commands is the selected index or -1.
        /// </summary>
        private static void SetEnabledState(Control control, ICommand command, object parameter)
        {
            control.Enabled = command.CanExecute(parameter);
        }

        /// <summary>
        /// MultiSelect is off, so at most one row is selected; its index doubles as the collection
        /// index, and -1 means no selection, for example on an empty grid.
        /// </summary>
        private int GetCollectionIndexFromSelectedRowIndex()
        {
            var selectedRows = mDataGridView.SelectedRows;

            if (selectedRows.Count == 1)
            {
                return selectedRows[0].Index;
            }

            return -1;
        }

        /// <summary>
        /// The trimmed label and menu number are the first and second arguments of the localized
        /// format string.
        /// </summary>
        private void ShowMessageBoxParameterAlreadyAdded(ParameterDescriptor parameterDescriptor)
        {
            var caption = mLocalization.GetResString(DRASATOR.BusinessModel.Config.StringResource + "MSG_TITLE_PARAMETER_DESCRIPTOR_ALREADY_ADDED");
            MessageBox.Show(string.Format(mLocalization.GetResString(DRASATOR.BusinessModel.Config.StringResource + "MSG_TEXT_PARAMETER_DESCRIPTOR_ALREADY_ADDED"),
                                              parameterDescriptor.Label.Text.Value.Trim(),
                                              parameterDescriptor.MenuNumber.Trim()),
                            caption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
        }
        
        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEventHandlers; keep the two
        /// lists in step.
        /// </summary>
        private void RegisterEventHandlers()
        {
            mDataGridView.SelectionChanged += C1FlexGridSelectionChangeEventHandler;
            mRootMenuViewModel.RootMenuParameters.CollectionChanged += RootMenuParametersCollectionChangedEventHandler;
            mRootMenuViewModel.AddCommand.CanExecuteChanged += AddCommandCanExecuteChangedEventHandler;
            mRootMenuViewModel.RemoveCommand.CanExecuteChanged += RemoveCommandCanExecuteChangedEventHandler;
            mRootMenuViewModel.MoveUpCommand.CanExecuteChanged += MoveUpCommandCanExecuteChangedEventHandler;
            mRootMenuViewModel.MoveDownCommand.CanExecuteChanged += MoveDownCommandCanExecuteChangedEventHandler;
            
        }
        private void UnregisterEventHandlers()
        {
            mDataGridView.SelectionChanged -= C1FlexGridSelectionChangeEventHandler;
            mRootMenuViewModel.RootMenuParameters.CollectionChanged -= RootMenuParametersCollectionChangedEventHandler;
            mRootMenuViewModel.AddCommand.CanExecuteChanged -= AddCommandCanExecuteChangedEventHandler;
            mRootMenuViewModel.RemoveCommand.CanExecuteChanged -= RemoveCommandCanExecuteChangedEventHandler;
            mRootMenuViewModel.MoveUpCommand.CanExecuteChanged -= MoveUpCommandCanExecuteChangedEventHandler;
            mRootMenuViewModel.MoveDownCommand.CanExecuteChanged -= MoveDownCommandCanExecuteChangedEventHandler;
            
        }

        #region [GUI]

        #region Button Eventhandling

        private void DownloadDataButtonClickEventHandler(object sender, EventArgs e)
        {
            mRootMenuViewModel.DownloadDataCommand.Execute(null);
        }

        private void UploadDataButtonClickEventHandler(object sender, EventArgs e)
        {
            mRootMenuViewModel.UploadDataCommand.Execute(null);
        }

        private void AddButtonClickEventHandler(object sender, EventArgs e)
        {
            // The dialog gets the view model. AddCommand runs only when the dialog closes with OK,
            // and the new row appears through CollectionChanged, not here.
            var dialog = new AddParameterDescriptorDialog(mLocalization, mRootMenuViewModel);
            
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                mRootMenuViewModel.AddCommand.Execute(dialog.SelectedParameterDescriptor);
            }
        }

        private void RemoveButtonClickEventHandler(object sender, EventArgs e)
        {
            // The selected index is passed as-is, so -1 reaches the command when no row is
            // selected.
            mRootMenuViewModel.RemoveCommand.Execute(GetCollectionIndexFromSelectedRowIndex());
        }

        private void MoveUpButtonClickEventHandler(object sender, EventArgs e)
        {
            mRootMenuViewModel.MoveUpCommand.Execute(GetCollectionIndexFromSelectedRowIndex());
        }

        private void MoveDownButtonClickEventHandler(object sender, EventArgs e)
        {
            mRootMenuViewModel.MoveDownCommand.Execute(GetCollectionIndexFromSelectedRowIndex());
        }

        #endregion

        #region CanExecuteChanged and CollectionChanged Eventhandling

        private void AddCommandCanExecuteChangedEventHandler(object sender, EventArgs e)
        {
            // AddCommand doesn't depend on the selection, so it is checked with a null parameter.
            SetEnabledState(mAddButton, mRootMenuViewModel.AddCommand, null);
        }

        private void RemoveCommandCanExecuteChangedEventHandler(object sender, EventArgs e)
        {
            SetEnabledState(mRemoveButton, mRootMenuViewModel.RemoveCommand, GetCollectionIndexFromSelectedRowIndex());
        }

        private void MoveUpCommandCanExecuteChangedEventHandler(object sender, EventArgs e)
        {
            SetEnabledState(mMoveUpButton, mRootMenuViewModel.MoveUpCommand, GetCollectionIndexFromSelectedRowIndex());
        }

        private void MoveDownCommandCanExecuteChangedEventHandler(object sender, EventArgs e)
        {
            SetEnabledState(mMoveDownButton, mRootMenuViewModel.MoveDownCommand, GetCollectionIndexFromSelectedRowIndex());
        }

        private void RootMenuParametersCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                // no BeginInvoke as we need to wait with further runtime until items are added to collection (e.g. listeners could be for initial communication)
                Invoke(new Action<object, NotifyCollectionChangedEventArgs>(RootMenuParametersCollectionChangedEventHandler), sender, e); 
                return;
            }
            // Add appends rows at the bottom. Move handles a single row, for example moving up
            // from 2 gives OldStartingIndex 2 and NewStartingIndex 1. Remove drops one row. Reset
            // clears them all.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach(var newItem in e.NewItems)
                    {
                        AddRootMenuParameterToGrid(newItem as ParameterDescriptor);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    var temp = mDataGridView.Rows[e.OldStartingIndex];
                    mDataGridView.Rows.Remove(temp);
                    mDataGridView.Rows.Insert(e.NewStartingIndex, temp);
                    // Reselecting the moved row keeps the selection on the same item and raises
                    // SelectionChanged, which re-evaluates the row command buttons for the new
                    // index.
                    mDataGridView.Rows[e.NewStartingIndex].Selected = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    mDataGridView.Rows.RemoveAt(e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    mDataGridView.Rows.Clear();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Only the three selection-dependent commands are re-evaluated, all with the same selected
        /// index.
        /// </summary>
        private void C1FlexGridSelectionChangeEventHandler(object sender, EventArgs e)
        {
            var colIndex = GetCollectionIndexFromSelectedRowIndex();

            SetEnabledState(mRemoveButton, mRootMenuViewModel.RemoveCommand, colIndex);
            SetEnabledState(mMoveUpButton, mRootMenuViewModel.MoveUpCommand, colIndex);
            SetEnabledState(mMoveDownButton, mRootMenuViewModel.MoveDownCommand, colIndex);
        }
        
        #endregion

        #region Designer

        /// <summary>
        /// Columns are read-only and not sortable, and MultiSelect is off, which keeps grid rows in
        /// collection order with a single selection; resources are swapped for a
        /// localization-backed manager before any ApplyResources call.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RootMenuView));
            resourceManagerSetter1 = new ResourceManagerSetter();
            mDataGridView = new DataGridView();
            MenuNumber = new DataGridViewTextBoxColumn();
            MenuText = new DataGridViewTextBoxColumn();
            mAddButton = new Button();
            mRemoveButton = new Button();
            mMoveUpButton = new Button();
            mMoveDownButton = new Button();
            mUploadDataButton = new Button();
            mDownloadDataButton = new Button();
            resources = new LocalizationManagerResourceManager(mLocalization, typeof(RootMenuView));
            ((ISupportInitialize)mDataGridView).BeginInit();
            SuspendLayout();
            // 
            // mDataGridView
            // 
            mDataGridView.AllowUserToAddRows = false;
            mDataGridView.AllowUserToResizeRows = false;
            mDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            mDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            mDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            mDataGridView.Columns.AddRange(new DataGridViewColumn[] { MenuNumber, MenuText });
            resources.ApplyResources(mDataGridView, "mDataGridView");
            mDataGridView.MultiSelect = false;
            mDataGridView.Name = "mDataGridView";
            mDataGridView.RowHeadersVisible = false;
            mDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // MenuNumber
            // 
            resources.ApplyResources(MenuNumber, "MenuNumber");
            MenuNumber.Name = "MenuNumber";
            MenuNumber.ReadOnly = true;
            MenuNumber.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // MenuText
            // 
            resources.ApplyResources(MenuText, "MenuText");
            MenuText.Name = "MenuText";
            MenuText.ReadOnly = true;
            MenuText.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // mAddButton
            // 
            resources.ApplyResources(mAddButton, "mAddButton");
            mAddButton.Name = "mAddButton";
            mAddButton.UseVisualStyleBackColor = true;
            mAddButton.Click += AddButtonClickEventHandler;
            // 
            // mRemoveButton
            // 
            resources.ApplyResources(mRemoveButton, "mRemoveButton");
            mRemoveButton.Name = "mRemoveButton";
            mRemoveButton.UseVisualStyleBackColor = true;
            mRemoveButton.Click += RemoveButtonClickEventHandler;
            // 
            // mMoveUpButton
            // 
            resources.ApplyResources(mMoveUpButton, "mMoveUpButton");
            mMoveUpButton.Name = "mMoveUpButton";
            mMoveUpButton.UseVisualStyleBackColor = true;
            mMoveUpButton.Click += MoveUpButtonClickEventHandler;
            // 
            // mMoveDownButton
            // 
            resources.ApplyResources(mMoveDownButton, "mMoveDownButton");
            mMoveDownButton.Name = "mMoveDownButton";
            mMoveDownButton.UseVisualStyleBackColor = true;
            mMoveDownButton.Click += MoveDownButtonClickEventHandler;
            // 
            // mUploadDataButton
            // 
            resources.ApplyResources(mUploadDataButton, "mUploadDataButton");
            mUploadDataButton.Name = "mUploadDataButton";
            mUploadDataButton.UseVisualStyleBackColor = true;
            mUploadDataButton.Click += UploadDataButtonClickEventHandler;
            // 
            // mDownloadDataButton
            // 
            resources.ApplyResources(mDownloadDataButton, "mDownloadDataButton");
            mDownloadDataButton.Name = "mDownloadDataButton";
            mDownloadDataButton.UseVisualStyleBackColor = true;
            mDownloadDataButton.Click += DownloadDataButtonClickEventHandler;
            // 
            // RootMenuView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mDownloadDataButton);
            Controls.Add(mUploadDataButton);
            Controls.Add(mMoveDownButton);
            Controls.Add(mMoveUpButton);
            Controls.Add(mRemoveButton);
            Controls.Add(mAddButton);
            Controls.Add(mDataGridView);
            Name = "RootMenuView";
            ((ISupportInitialize)mDataGridView).EndInit();
            ResumeLayout(false);
        }

        #endregion
        
        #endregion
    }
}
