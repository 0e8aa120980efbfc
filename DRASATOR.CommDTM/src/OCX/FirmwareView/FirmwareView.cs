/*
 * Shows a grid of device files, a firmware-version combo box and start and cancel buttons, and
 * keeps them in step with a FirmwareViewModel that the view creates in OnInit. OnInit builds the
 * controls, creates the view model and subscribes to its collection, command and property events
 * and to grid editing events. It then queues the view model's Initialize call through BeginInvoke
 * and closes the view if that call fails. Each grid row holds its DeviceFileViewModel in Row.Tag:
 * rows follow the view model's collection, and property changes of a row's model are pushed into
 * that row's cells. Edits flow back as IsUpdateSelected from the check box column and Filename
 * from the file combo column, and OnPrepareToRelease detaches the grid handlers and disposes the
 * view model.
 */
#pragma warning disable 1591

namespace DRASATOR.CommDTM.OCX.FirmwareView {
    #region Using Directives

    using System;
	using System.Windows.Forms;
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;

    using Ixmetia.DTMKit;
    using Ixmetia.DTMKit.Trace;
    using Ixmetia.Common;
	using Ixmetia.Common.Dispatching;
	using Ixmetia.Common.ExtensionMethods;
    using Ixmetia.Common.Localization;


    using DRASATOR.DTMLib;
    using DRASATOR.DTMLib.Firmware;
    using DRASATOR.DTMLib.Firmware.ServiceM;
    using DRASATOR.CommDTM.ViewModels;


	#endregion

	#region FirmwareView

	/// <summary>
	/// This <see cref="DTMPO"/> is the GUI representation of DRASATOR Master Service firmware update.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[Guid("9D452831-DC75-469C-8D93-5BA30CBD3A4A")]
	[ProgId("DRASATOR.CommDTM-FirmwareUpdateServiceMOCX")]
	public partial class FirmwareView : DTMPO, IDispatcher 
	{
        #region Constants

        /// <summary>
        /// Column names equal DeviceFileViewModel property names, so grid lookups by column name
        /// and the reflection in GetPropertyValue address the same member; the designer gives the
        /// columns matching Name values.
        /// </summary>
        private static readonly string FileSelectionColumnName = nameof(DeviceFileViewModel.FilesSelection);
        private static readonly string IsUpdateSelectedColumnName = nameof(DeviceFileViewModel.IsUpdateSelected);

        #endregion

        #region Fields

        /// <summary>
        /// Assigned in OnInit; it stays null if creating it throws ArgumentNullException, which is
        /// why OnPrepareToRelease checks it before use.
        /// </summary>
        private FirmwareViewModel mFirmwareViewModel;

        #endregion
        
        #region Public

        #region Constructors
        /// <summary>
        /// Initializes a firmware view.
        /// </summary>
        public FirmwareView()
		{
			// In the designer the controls are built here; at run time they are built in OnInit
			// instead.
			if (DesignMode)
			{
				InitializeUI();
			}
		}

		#endregion

		#region Init
		protected override void OnInit(int functionId)
		{
			base.OnInit(functionId);

            try
            {
                // Controls must exist before the handlers below are attached to them and before
                // the combo box is filled.
                InitializeUI();

                // The view passes itself to the factory together with DTM; a missing argument
                // surfaces as ArgumentNullException.
                mFirmwareViewModel = FirmwareViewModel.CreateFirmwareViewModel(DTM, this);
            }
            catch (ArgumentNullException ArgNullE)
            {
                // The error is reported and the view asks to close; no handlers are attached on
                // this path.
                DTM.Kernel.OnError(ArgNullE.Message);
                CloseRequest();
                return;
            }

            // The collection handler is attached before the queued Initialize call runs, so any
            // items added from then on appear as grid rows.
            mFirmwareViewModel.DeviceFileViewModels.CollectionChanged += DeviceFileViewModelCollectionChangedEventHandler;
            mFirmwareViewModel.CancelUpdateCommand.CanExecuteChanged += CancelUpdateCommandCanExecuteChangedEventHandler;
            mFirmwareViewModel.StartUpdateCommand.CanExecuteChanged += StartUpdateCommandCanExecuteChangedEventHandler;
            mFirmwareViewModel.PropertyChanged += FirmwareViewModelPropertyChangedEventHandler;
            // The view model can request a cleared grid selection; ClearSelectionRequired marshals
            // that request to the UI thread.
            mFirmwareViewModel.ClearSelectionRequired += ClearSelectionRequired;

            FirmwareSelectionGrid.CellBeginEdit += GridCellBeginEditEventHandler;
            FirmwareSelectionGrid.CellEndEdit += GridCellEndEditEventHandler;
            // Both current-cell and selection changes clear the highlight whenever the cell
            // reached cannot be edited.
            FirmwareSelectionGrid.CurrentCellChanged += ClearSelectionIfReadonly;
            FirmwareSelectionGrid.SelectionChanged += ClearSelectionIfReadonly;
            FirmwareSelectionGrid.CellValueChanged += GridCellValueChangedEventHandler;
            FirmwareSelectionGrid.CurrentCellDirtyStateChanged += GridCurrentCellDirtyStateChangedEventHandler;

            // The buttons start in the state the commands report now; later changes arrive through
            // the CanExecuteChanged handlers.
            AddAvailableFirmwareVersionsToComboBox();
            EnableOrDisableButtonCancelUpdate();
            EnableOrDisableButtonStartUpdate();

            // Initialize runs later on the UI thread, after the current message has been handled.
            // On success the combo box shows the view model's version without raising its change
            // handler; on failure the view asks to close.
            BeginInvoke(new Action(() =>
            {
                if(mFirmwareViewModel.Initialize())
                {
                    InitComboBox(mFirmwareViewModel.SelectedFirmwareVersion);
                }
                else
                {
                    CloseRequest();
                }
            }));
        }

        /// <summary>
        /// Check box and combo box cells normally commit only when the cell loses focus. Committing
        /// on each dirty change makes CellValueChanged fire at once, so a new file choice reaches
        /// the model immediately.
        /// </summary>
        private void GridCurrentCellDirtyStateChangedEventHandler(object sender, EventArgs e)
        {
            if(FirmwareSelectionGrid.IsCurrentCellDirty)
            {
                FirmwareSelectionGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Copies a chosen file name from the FilesSelection column into the row's model. Null
        /// values are skipped, and so are rows without a Tag and rows whose file selection is
        /// disabled.
        /// </summary>
        private void GridCellValueChangedEventHandler(object sender, DataGridViewCellEventArgs e)
        {
            if(e.ColumnIndex == FirmwareSelectionGrid.Columns[FileSelectionColumnName].Index)
            {
                var changedCell = FirmwareSelectionGrid[e.ColumnIndex, e.RowIndex];
                if(changedCell.Value != null)
                {
                    // While a row is being filled, its Tag is still null, so writes caused by that
                    // initial fill do not reach a model.
                    var deviceFileViewModel = (DeviceFileViewModel)FirmwareSelectionGrid.Rows[e.RowIndex].Tag;
                    if(deviceFileViewModel != null && deviceFileViewModel.IsFileSelectionEnabled)
                    {
                        deviceFileViewModel.Filename = changedCell.Value.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Runs the request on the UI thread and, when called from another thread, blocks that
        /// thread until the selection is cleared.
        /// </summary>
        private void ClearSelectionRequired(object sender, EventArgs e)
        {
            if(InvokeRequired)
            {
                this.Invoke(new Action(() => ClearSelectionRequired(sender, e)));
                return;
            }
            FirmwareSelectionGrid.ClearSelection();
        }

        /// <summary>
        /// The change handler is detached while the item is set, so showing the view model's
        /// version is not written back into SelectedFirmwareVersion. This is also the only place
        /// the handler is attached, so combo box changes reach the view model only after Initialize
        /// has succeeded.
        /// </summary>
        private void InitComboBox(string firmwareZipfileVersion)
        {
            mComboBoxFirmwareVersion.SelectedIndexChanged -= ComboBoxFirmwareVersion_SelectedIndexChangedEventHandler;

            mComboBoxFirmwareVersion.SelectedItem = firmwareZipfileVersion;

            mComboBoxFirmwareVersion.SelectedIndexChanged += ComboBoxFirmwareVersion_SelectedIndexChangedEventHandler;
        }

        /// <summary>
        /// Detaches all grid handlers wired in OnInit and the combo box handler, then each row
        /// model's PropertyChanged handler, and then disposes the view model.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            FirmwareSelectionGrid.CellBeginEdit -= GridCellBeginEditEventHandler;
            FirmwareSelectionGrid.CellEndEdit -= GridCellEndEditEventHandler;
            FirmwareSelectionGrid.CurrentCellChanged -= ClearSelectionIfReadonly;
            FirmwareSelectionGrid.SelectionChanged -= ClearSelectionIfReadonly;
            FirmwareSelectionGrid.CellValueChanged -= GridCellValueChangedEventHandler;
            FirmwareSelectionGrid.CurrentCellDirtyStateChanged -= GridCurrentCellDirtyStateChangedEventHandler;
            mComboBoxFirmwareVersion.SelectedIndexChanged -= ComboBoxFirmwareVersion_SelectedIndexChangedEventHandler;

            if(mFirmwareViewModel != null)
            {
                // ToList takes a snapshot of the models before their handlers are removed.
                UnregisterPropertyChangedEventsOfDeviceFileViewModels(mFirmwareViewModel.DeviceFileViewModels.ToList());

                mFirmwareViewModel.PropertyChanged -= FirmwareViewModelPropertyChangedEventHandler;

                mFirmwareViewModel.Dispose();
            }

            base.OnPrepareToRelease();
        }

        /// <summary>
        /// DoubleBuffered is protected on Control, so it is set through reflection to reduce
        /// flicker when the grid redraws.
        /// </summary>
        private void ActivateDoubleBuffering(DataGridView dgv)
        {
            typeof(DataGridView)?.InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, dgv, new object[] { true });
        }

        private void AddAvailableFirmwareVersionsToComboBox()
        {
            // This only fills the list; the selected item is set later in InitComboBox.
            mComboBoxFirmwareVersion.SetItems(mFirmwareViewModel.AvailableFirmwareVersions());
        }

        /// <summary>
        /// Fills one new row from a model, column by column. The IconUpdateState column gets a
        /// 16x16 bitmap and the FilesSelection cell becomes a combo box; every other column is read
        /// by reflection from the property named like the column.
        /// </summary>
        private void AssignDeviceFileViewModelPropertiesToFlexGridRow(DeviceFileViewModel deviceFileViewModel, int rowIndex)
        {
            foreach(DataGridViewColumn column in FirmwareSelectionGrid.Columns)
            {
                if(column.Name == nameof(DeviceFileViewModel.IconUpdateState))
                {
                    FirmwareSelectionGrid[column.Index, rowIndex].Value = GetIconFromIconUpdateState(deviceFileViewModel.IconUpdateState, new Size(16, 16)).ToBitmap();
                }
                else if (column.Name == FileSelectionColumnName)
                {
                    var gridItem = (DataGridViewComboBoxCell)FirmwareSelectionGrid[column.Name, rowIndex];
                    // With file mapping supported, the cell lists every FilesSelection name,
                    // preselects the first and copies it into Filename. An empty FilesSelection
                    // makes the [0] index throw.
                    if (deviceFileViewModel.DeviceFileInfo.IsFileMappingSupported)
                    {
                        gridItem.Items.AddRange(GetComboBoxItems(deviceFileViewModel).ToArray());

                        gridItem.Value = deviceFileViewModel.FilesSelection.ToList()[0].FileName;
                        deviceFileViewModel.Filename = gridItem.Value.ToString();
                    }
                    else
                    {
                        // Without file mapping, the model's current Filename is the only item.
                        gridItem.Items.Add(deviceFileViewModel.Filename);
                        gridItem.Value = deviceFileViewModel.Filename;
                    }

                    // With selection disabled, the drop-down arrow is hidden and the cell is
                    // read-only; GridCellBeginEditEventHandler also cancels any edit of it.
                    if (!deviceFileViewModel.IsFileSelectionEnabled)
                    {
                        gridItem.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                        gridItem.ReadOnly = true;
                    }
                }
                else
                {
                    // GetPropertyValue throws when no property matches the column name, so any new
                    // column must be named after a DeviceFileViewModel property.
                    FirmwareSelectionGrid[column.Name, rowIndex].Value = GetPropertyValue(deviceFileViewModel, column.Name);
                }
            }            
        }

        private object GetPropertyValue(object sourceObject, string propertyName)
        {
            // Looks up the public property by name at run time and returns its current value.
            return sourceObject.GetType().GetProperty(propertyName).GetValue(sourceObject, null);
        }

        private IEnumerable<object> GetComboBoxItems(DeviceFileViewModel deviceFileViewModel)
        {
            // Deferred projection; the caller's ToArray materializes it.
            return deviceFileViewModel.FilesSelection.Select(file => file.FileName);
        }

        /// <summary>
        /// Recovers the models from row Tags in row order, because a Reset event carries no
        /// OldItems. Rows reporting a negative index are skipped.
        /// </summary>
        private IList GetCorrespondingDeviceFileViewModelsOfFirmwarSelectionGrid()
        {
            var retVal = new List<DeviceFileViewModel>();
            foreach(DataGridViewRow item in FirmwareSelectionGrid.Rows)
            {
                if(item.Index >= 0)
                {
                    retVal.Add((DeviceFileViewModel)item.Tag);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Linear search comparing row Tags by reference. Returns null when no row holds the model,
        /// for example after its row was removed.
        /// </summary>
        private int? GetCorrespondingRowIndexOfDeviceFileViewModel(DeviceFileViewModel deviceFileViewModel)
        {
            foreach(DataGridViewRow row in FirmwareSelectionGrid.Rows)
            {
                if(ReferenceEquals(deviceFileViewModel, row.Tag))
                {
                    return row.Index;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches for an icon resource with the corresponding iconUpdateState, copies it 
        /// and resizes it to the desired size. Returns ><see cref="Icon"/> with the specified size.
        /// </summary>
        private Icon GetIconFromIconUpdateState(IconUpdateState iconUpdateState, Size size)
        {
            // The resource name is built from the enum member name: a member named X gives
            // "UpdateStateX.ico" after the default icon resource prefix.
            var iconFilename = $"UpdateState{Enum.GetName(typeof(IconUpdateState), iconUpdateState)}.ico";
            var resourceFullName = $"{DTMLib.Config.DefaultIconResource}{iconFilename}";

            System.Drawing.Icon iconResource;
            try
            {
                iconResource = DTM.Kernel.Localization.GetResIcon(resourceFullName);
            }
            catch (Exception unhandledException)
            {
                // A load failure is logged with the resource name and rethrown, so a missing icon
                // aborts the cell update in the caller.
                KitLogger.GetErrorLogger().Error($"Couldn't load resource icon for the update state icon '{resourceFullName}'. Exception: {unhandledException}", unhandledException);
                throw;
            }

            // The Icon(Icon, Size) constructor creates a new Icon from the image in the source
            // icon that best matches the requested size.
            return new Icon(iconResource, size);
        }

        private void EnableOrDisableButtonCancelUpdate()
        {
            // Mirrors CancelUpdateCommand.CanExecute onto the cancel button.
            if (mFirmwareViewModel.CancelUpdateCommand.CanExecute(null))
            {
                mButtonCancelUpdate.Enabled = true;
            }
            else
            {
                mButtonCancelUpdate.Enabled = false;
            }
        }

        private void EnableOrDisableButtonStartUpdate()
        {
            // The grid is enabled and disabled together with the start button, so selections can
            // be edited only while an update can be started.
            if(mFirmwareViewModel.StartUpdateCommand.CanExecute(null))
            {
                mButtonStartUpdate.Enabled = true;
                FirmwareSelectionGrid.Enabled = true;
            }
            else
            {
                mButtonStartUpdate.Enabled = false;
                FirmwareSelectionGrid.Enabled = false;
            }
        }

        /// <summary>
        /// Takes a non-generic IList so that it accepts both the OldItems of a collection event and
        /// the list rebuilt from row Tags.
        /// </summary>
        private void UnregisterPropertyChangedEventsOfDeviceFileViewModels(IList deviceFileViewModels)
        {
            foreach(var deviceFileViewModel in deviceFileViewModels)
            {
                ((DeviceFileViewModel)deviceFileViewModel).PropertyChanged -= DeviceFileViewModelPropertyChangedEventHandler;
            }
        }

        private void ButtonCancelUpdate_ClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                // A failing command is reported as an error instead of escaping the click handler.
                mFirmwareViewModel.CancelUpdateCommand.Execute(null);
            }
            catch(Exception unhandledException)
            {
                DTM.Kernel.OnError("Error while cancelling of firmware update.", unhandledException);
            }
        }

        private void ButtonStartUpdate_ClickEventHandler(object sender, EventArgs e)
        {
            try
            {
                mFirmwareViewModel.StartUpdateCommand.Execute(null);
            }
            catch(Exception unhandledException)
            {
                DTM.Kernel.OnError("Error during start of firmware update.", unhandledException);
            }
        }

        /// <summary>
        /// Removes the highlight when the current cell cannot be edited, so read-only columns never
        /// look selected. A null current cell, as in an empty grid, is ignored.
        /// </summary>
        private void ClearSelectionIfReadonly(object sender, EventArgs e)
        {
            var grid = (DataGridView)sender;
            if(grid.CurrentCell == null)
            {
                return;
            }

            if(IsCurrentCellReadonly(grid))
            {
                grid.ClearSelection();
            }
        }

        /// <summary>
        /// Two cases count as editable: a FilesSelection cell whose row model enables file
        /// selection, and any IsUpdateSelected cell. Every other cell, including FilesSelection
        /// with selection disabled, is read-only.
        /// </summary>
        private bool IsCurrentCellReadonly(DataGridView grid)
        {
            if(grid.CurrentCell.ColumnIndex == grid.Columns[FileSelectionColumnName].Index)
            {
                var deviceFileViewModel = (DeviceFileViewModel)grid.Rows[grid.CurrentCell.RowIndex].Tag;
                if(deviceFileViewModel.IsFileSelectionEnabled)
                {
                    return false;
                }
            }
            else if(grid.CurrentCell.ColumnIndex == grid.Columns[IsUpdateSelectedColumnName].Index)
            {
                return false;
            }
            return true;
        }

        private void GridCellBeginEditEventHandler(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Cancels editing of the file combo cell when the row's model disables file selection;
            // this backs up the cell's ReadOnly flag.
            if(e.ColumnIndex == FirmwareSelectionGrid.Columns[FileSelectionColumnName].Index)
            {
                var deviceFileViewModel = (DeviceFileViewModel)FirmwareSelectionGrid.Rows[e.RowIndex].Tag;
                if(deviceFileViewModel.IsFileSelectionEnabled == false)
                {
                    e.Cancel = true;
                }
            }
        }

        private void GridCellEndEditEventHandler(object sender, DataGridViewCellEventArgs e)
        {
            // Only the check box column is written back here; file names go back through
            // GridCellValueChangedEventHandler.
            var deviceFileViewModel = (DeviceFileViewModel)FirmwareSelectionGrid.Rows[e.RowIndex].Tag;
            if(e.ColumnIndex == FirmwareSelectionGrid.Columns[IsUpdateSelectedColumnName].Index)
            {
                var gridItem = (DataGridViewCheckBoxCell)FirmwareSelectionGrid[IsUpdateSelectedColumnName, e.RowIndex];
                if(gridItem.Value != null)
                {
                    // A null cell value leaves IsUpdateSelected unchanged.
                    deviceFileViewModel.IsUpdateSelected = (bool)gridItem.Value;
                }
            }
        }

        private void ComboBoxFirmwareVersion_SelectedIndexChangedEventHandler(object sender, EventArgs e)
        {
            // Runs only for selections made after InitComboBox has attached this handler.
            mFirmwareViewModel.SelectedFirmwareVersion = mComboBoxFirmwareVersion.SelectedItem.ToString();
        }

        private void CancelUpdateCommandCanExecuteChangedEventHandler(object sender, EventArgs e)
        {
            // CanExecuteChanged may be raised off the UI thread. In that case the handler queues
            // itself through BeginInvoke and returns, then runs again on the UI thread to update
            // the button.
            if(this.BeginInvokeIfRequired<object, EventArgs>(CancelUpdateCommandCanExecuteChangedEventHandler, sender, e))
                return;

            EnableOrDisableButtonCancelUpdate();
        }

        private void StartUpdateCommandCanExecuteChangedEventHandler(object sender, EventArgs e)
        {
            if(this.BeginInvokeIfRequired<object, EventArgs>(StartUpdateCommandCanExecuteChangedEventHandler, sender, e))
                return;

            EnableOrDisableButtonStartUpdate();
        }

        /// <summary>
        /// Keeps the rows in step with the collection. Add appends a row per model; Remove detaches
        /// each old model's handler and deletes its row, found by reference; Reset recovers the
        /// models from row Tags before clearing, because OldItems is not supplied. Replace and Move
        /// are not handled.
        /// </summary>
        private void DeviceFileViewModelCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (DeviceFileViewModel deviceFileViewModel in e.NewItems)
                    {
                        FirmwareSelectionGrid.Rows.Add();
                        // Users cannot add rows, so no placeholder row exists and the row just
                        // added is the last one.
                        var rowIndex = FirmwareSelectionGrid.Rows.Count - 1;

                        deviceFileViewModel.PropertyChanged += DeviceFileViewModelPropertyChangedEventHandler;
                        AssignDeviceFileViewModelPropertiesToFlexGridRow(deviceFileViewModel, rowIndex);
                        // Tag is set last, so the CellValueChanged events raised while cells are
                        // filled find a null Tag and write nothing back.
                        FirmwareSelectionGrid.Rows[rowIndex].Tag = deviceFileViewModel;
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                        // Handlers are removed before rows are removed, so a removed model no
                        // longer updates the grid.
                        UnregisterPropertyChangedEventsOfDeviceFileViewModels(e.OldItems);

                        foreach (DeviceFileViewModel deviceFileViewModel in e.OldItems)
                        {
                            var rowIndex = GetCorrespondingRowIndexOfDeviceFileViewModel(deviceFileViewModel);
                            if(rowIndex != null)
                            {
                                FirmwareSelectionGrid.Rows.Remove(FirmwareSelectionGrid.Rows[rowIndex.Value]);
                            }
                        }
                        break;
                }
                case NotifyCollectionChangedAction.Reset:
                {
                        // Rows are cleared only after their models' handlers have been removed.
                        UnregisterPropertyChangedEventsOfDeviceFileViewModels(GetCorrespondingDeviceFileViewModelsOfFirmwarSelectionGrid());
                        FirmwareSelectionGrid.Rows.Clear();
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a model property to a cell: IconUpdateState redraws the icon, and Filename goes to
        /// the FilesSelection column because the names differ there. Any other property updates the
        /// column with the same name, if one exists. For example, a change to IsUpdateSelected
        /// falls through to the default branch and sets the check box.
        /// </summary>
        private void DeviceFileViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            var deviceFileViewModel = (DeviceFileViewModel)sender;
            var rowIndex = GetCorrespondingRowIndexOfDeviceFileViewModel(deviceFileViewModel);

            if(rowIndex != null)
            {
                switch(e.PropertyName)
                {
                    case nameof(DeviceFileViewModel.IconUpdateState):
                        ((DataGridViewImageCell)FirmwareSelectionGrid[e.PropertyName, rowIndex.Value])
                            .Value = GetIconFromIconUpdateState(deviceFileViewModel.IconUpdateState, new Size(16, 16)).ToBitmap();
                        break;
                    case nameof(DeviceFileViewModel.Filename):
                        FirmwareSelectionGrid[FileSelectionColumnName, rowIndex.Value].Value = GetPropertyValue(deviceFileViewModel, e.PropertyName);
                        break;
                    default:
                        if(FirmwareSelectionGrid.Columns.Contains(e.PropertyName))
                        {
                            FirmwareSelectionGrid[e.PropertyName, rowIndex.Value].Value = GetPropertyValue(deviceFileViewModel, e.PropertyName);
                        }
                        break;
                }
            }

            // Columns are resized after every property change, even when the sender has no row.
            FirmwareSelectionGrid.AutoResizeColumns();
        }

        private void FirmwareViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // Three view model properties are mirrored onto controls; all other property names are
            // ignored.
            switch(e.PropertyName)
            {
                case nameof(FirmwareViewModel.IsErrorTextInstallDtmVisible):
                    mLabelErrorTextInstallDtm.Visible = mFirmwareViewModel.IsErrorTextInstallDtmVisible;
                    break;
                case nameof(FirmwareViewModel.IsFirmwareSelectionEnabled):
                    mComboBoxFirmwareVersion.Enabled = mFirmwareViewModel.IsFirmwareSelectionEnabled;
                    break;
                case nameof(FirmwareViewModel.SelectedFirmwareVersion):
                    mComboBoxFirmwareVersion.SelectedItem = mFirmwareViewModel.SelectedFirmwareVersion;
                    break;
            }
        }

        /// <summary>
        /// Invokes the given delegate handler via Invoke if required.
        /// </summary>
        /// <param name="delegateHandler">Delegate handler to invoke.</param>
        /// <returns>True if invoke has been performed; otherwise false.</returns>
        public bool InvokeIfRequired(Action delegateHandler)
        {
            // Invoke blocks until the UI thread has run the delegate. A true result tells the
            // caller to return instead of running the same code on the wrong thread.
            if (InvokeRequired)
            {
                Invoke(delegateHandler);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes the given delegate handler via Invoke if required.
        /// </summary>
        /// <typeparam name="T">Type of action's parameters to request.</typeparam>
        /// <param name="delegateHandler">Delegate handler to invoke.</param>
        /// <param name="parameters">Paramters of action method.</param>
        /// <returns>True if invoke has been performed; otherwise false.</returns>
        public bool InvokeIfRequired<T>(Action<T> delegateHandler, params object[] parameters)
        {
            if (InvokeRequired)
            {
                // The array is passed as the delegate's arguments, so its length and element types
                // must match the Action's parameters.
                Invoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes the given delegate handler via Invoke if required.
        /// </summary>
        /// <typeparam name="T1">Type of first parameter.</typeparam>
        /// <typeparam name="T2">Type of second parameter.</typeparam>
        /// <param name="delegateHandler">Delegate handler to invoke.</param>
        /// <param name="parameters">Paramters of action method.</param>
        /// <returns>True if invoke has been performed; otherwise false.</returns>
        public bool InvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, params object[] parameters)
        {
            if (InvokeRequired)
            {
                Invoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }
        #endregion
        #endregion


        #region Private
        /// <summary>
        /// Invokes the given delegate handler via BeginInvoke if required.
        /// </summary>
        /// <typeparam name="T">Type of action's parameters to request.</typeparam>
        /// <param name="delegateHandler">Delegate handler to invoke.</param>
        /// <param name="parameters">Paramters of action method.</param>
        /// <returns>True if invoke has been performed; otherwise false.</returns>
        public bool BeginInvokeIfRequired<T>(Action<T> delegateHandler, params object[] parameters)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the delegate without waiting, so the caller returns at once
                // and the delegate runs later on the UI thread.
                BeginInvoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Invokes the given delegate handler via BeginInvoke if required.
        /// </summary>
        /// <typeparam name="T1">Type of first parameter.</typeparam>
        /// <typeparam name="T2">Type of second parameter.</typeparam>
        /// <param name="delegateHandler">Delegate handler to invoke.</param>
        /// <param name="parameters">Paramters of action method.</param>
        /// <returns>True if invoke has been performed; otherwise false.</returns>
        public bool BeginInvokeIfRequired<T1, T2>(Action<T1, T2> delegateHandler, params object[] parameters)
        {
            if (InvokeRequired)
            {
                BeginInvoke(delegateHandler, parameters);
                return true;
            }
            return false;
        }

        public bool BeginInvokeIfRequired(Action delegateHandler)
        {
            if (InvokeRequired)
            {
                BeginInvoke(delegateHandler);
                return true;
            }
            return false;
        }

        #region Helpers
        /// <summary>
        /// Initializes all UI related elements.
        /// </summary>
        private void InitializeUI()
        {
            // InitializeComponent must run first, because it creates the grid that double
            // buffering is then enabled on.
            InitializeComponent();
            ActivateDoubleBuffering(FirmwareSelectionGrid);
        }
        #endregion

        #region Clean Up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // The designer container is disposed only on explicit disposal, before the base class
            // releases its own resources.
            if( disposing && components != null )
            {  
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion
        private enum OnlineMode
        {
            Failed = 0,
            Succeeded = 1
        }

		#endregion

    }

	#endregion

}

#pragma warning restore 1591
