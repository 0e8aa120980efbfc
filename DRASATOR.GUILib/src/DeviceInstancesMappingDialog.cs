/*
 * Shows a fixed-border, top-most dialog with one grid row per detected device instance from the
 * view model, where the user picks in a combo cell what that instance maps to: a projected device
 * instance, the default data set or ignoring the device. The combo list is built from display
 * texts of the parameter manager's device instances, followed by two localized fixed choices.
 * After each cell edit, the chosen text is mapped back into the row's item view model, which is
 * reached through the row Tag. The buttons only forward to the view model's commands, their
 * Enabled state follows CanExecute, and the view model closes the form through CloseRequested. All
 * handlers are detached again when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib
{
    public partial class DeviceInstancesMappingDialog : Form
    {
        private readonly DeviceInstancesMappingViewModel mDeviceInstancesMappingViewModel;
        private readonly IParameterManager mParameterManager;
        /// <summary>
        /// Must match the designer's column order (DetectedDevice, then AssignDataSet); the cast in
        /// AddRows and every cell lookup depend on it.
        /// </summary>
        private const int IndexOfColumnAssignDataSet = 1;
        /// <summary>
        /// Suffix of the display form "serial (S/N)"; GetProjectedDeviceInstance finds this suffix
        /// to parse the serial number back out of the chosen text.
        /// </summary>
        private const string SerialNumberEndTag = "(S/N)";
        /// <summary>
        /// Appended to the text of directly connected instances; GetProjectedDeviceInstance strips
        /// it again with TrimEnd when matching by detection text.
        /// </summary>
        private const string DirectlyConnectedDeviceTag = "*";
        private readonly ILocalizationManager mLocalization;


        public DeviceInstancesMappingDialog(DeviceInstancesMappingViewModel deviceInstancesMappingViewModel, IKernel kernel, IParameterManager parameterManager)
        {
            // Must be set before InitializeComponent, because the designer code builds its
            // LocalizationManagerResourceManager from mLocalization.
            mLocalization = kernel.Localization;
            InitializeComponent();

            mDeviceInstancesMappingViewModel = deviceInstancesMappingViewModel;
            mParameterManager = parameterManager;

            Icon = kernel.ManufacturerIcon;
            // Initial button states; later changes arrive through the CanExecuteChanged handlers,
            // which are only attached in RegisterEventHandlers.
            mConfirmButton.Enabled = mDeviceInstancesMappingViewModel.ConfirmCommand.CanExecute(null);
            mCancelButton.Enabled = mDeviceInstancesMappingViewModel.CancelCommand.CanExecute(null);

            // Rows are filled before RegisterEventHandlers runs, so filling them goes through none
            // of the handlers below.
            AddRows(mParameterManager.DeviceInstances);

            RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            mDeviceInstancesMappingViewModel.CancelCommand.CanExecuteChanged += CancelCommandCanExecuteChangedEventHandler;
            mDeviceInstancesMappingViewModel.ConfirmCommand.CanExecuteChanged += ConfirmCommandCanExecuteChangedEventHandler;
            mDeviceInstancesMappingViewModel.CloseRequested += DeviceInstancesMappingViewModelCloseRequestedEventHandler;

            mCancelButton.Click += CancelButtonClickEventHandler;
            mConfirmButton.Click += ConfirmButtonClickEventHandler;
            mDeviceInstancesGrid.CellEndEdit += DeviceInstancesGridAfterEditEventHandler;
            // The Closed handler detaches every handler in this list, itself included.
            Closed += ClosedEventHandler;
        }

        private void UnregisterEventHandlers()
        {
            mDeviceInstancesMappingViewModel.CancelCommand.CanExecuteChanged -= CancelCommandCanExecuteChangedEventHandler;
            mDeviceInstancesMappingViewModel.ConfirmCommand.CanExecuteChanged -= ConfirmCommandCanExecuteChangedEventHandler;
            mDeviceInstancesMappingViewModel.CloseRequested -= DeviceInstancesMappingViewModelCloseRequestedEventHandler;

            mCancelButton.Click -= CancelButtonClickEventHandler;
            mConfirmButton.Click -= ConfirmButtonClickEventHandler;
            mDeviceInstancesGrid.CellEndEdit -= DeviceInstancesGridAfterEditEventHandler;
            Closed -= ClosedEventHandler;
        }

        /// <summary>
        /// All rows share one item list on the column. For example, instance A with detection "Dev"
        /// that is directly connected, and instance B with no detection and serial "4711", give
        /// "Dev*", "4711 (S/N)", then the default data set text and the ignore device text.
        /// </summary>
        private void AddRows(IEnumerable<DeviceInstance> projectedDeviceInstances)
        {
            var assignedDataSetComboBox = (DataGridViewComboBoxColumn)mDeviceInstancesGrid.Columns[IndexOfColumnAssignDataSet];
            var comboListItems = BuildDeviceDetectionTexts(projectedDeviceInstances).ToArray().Concat(GetAdditionalComboListItems()).ToArray();
            assignedDataSetComboBox.Items.AddRange(comboListItems);

            foreach (DeviceInstanceMappingItemViewModel deviceInstanceMappingItemViewModel in mDeviceInstancesMappingViewModel.DeviceInstanceMappingItemViewModels)
            {
                AddRow(deviceInstanceMappingItemViewModel);
            }

            mDeviceInstancesGrid.AutoResizeColumns();
        }

        /// <summary>
        /// The row Tag holds the item view model for the edit handler. The combo value is chosen in
        /// priority order: projected instance, then default data set, then ignore device; if none
        /// applies, the cell stays empty. The projected text comes from BuildDeviceDetectionText,
        /// the same builder used for the combo items, so it matches an item.
        /// </summary>
        private void AddRow(DeviceInstanceMappingItemViewModel deviceInstanceMappingItemViewModel)
        {
            mDeviceInstancesGrid.Rows.Add(new object[]
            {
                deviceInstanceMappingItemViewModel.DetectedDeviceInstance.DeviceDetection + (deviceInstanceMappingItemViewModel.DetectedDeviceInstance.IsDirectlyConnected ? DirectlyConnectedDeviceTag : string.Empty)
            });

            // AllowUserToAddRows is false, so there is no trailing new-row placeholder and Count -
            // 1 is the row just added.
            int indexOfLastAddedGridRow = mDeviceInstancesGrid.Rows.Count - 1;

            mDeviceInstancesGrid.Rows[indexOfLastAddedGridRow].Tag = deviceInstanceMappingItemViewModel;

            if (deviceInstanceMappingItemViewModel.ProjectedDeviceInstance != null)
            {
                mDeviceInstancesGrid[IndexOfColumnAssignDataSet, indexOfLastAddedGridRow].Value = BuildDeviceDetectionText(deviceInstanceMappingItemViewModel.ProjectedDeviceInstance);
                return;
            }

            if (deviceInstanceMappingItemViewModel.IsDefaultDataSetSelected)
            {
                mDeviceInstancesGrid[IndexOfColumnAssignDataSet, indexOfLastAddedGridRow].Value = mLocalization.GetResString(TextId.DefaultDataSet.ToString());
                return;
            }

            if (deviceInstanceMappingItemViewModel.IsIgnoreDeviceSelected)
            {
                mDeviceInstancesGrid[IndexOfColumnAssignDataSet, indexOfLastAddedGridRow].Value = mLocalization.GetResString(TextId.IgnoreDevice.ToString());
            }
        }

        /// <summary>
        /// Null entries are skipped, so they get no combo item.
        /// </summary>
        private IEnumerable<object> BuildDeviceDetectionTexts(IEnumerable<DeviceInstance> deviceInstances)
        {
            return from deviceInstance in deviceInstances
                   where deviceInstance != null
                   select BuildDeviceDetectionText(deviceInstance);
        }

        /// <summary>
        /// The text is DeviceDetection if it is non-empty; otherwise the fixed serial literal below
        /// gives the localized project data set text, and any other serial gives "serial (S/N)". A
        /// "*" follows for a directly connected instance; for example, serial "4711" with a direct
        /// connection gives "4711 (S/N)*".
        /// </summary>
        private object BuildDeviceDetectionText(DeviceInstance deviceInstance)
        {
            string deviceInstanceText = string.Empty;
            if (!string.IsNullOrEmpty(deviceInstance.DeviceDetection))
            {
                deviceInstanceText += deviceInstance.DeviceDetection;
            }
            else
            {
                if (deviceInstance.SerialNumber == "0000000000000000")
                {
                    deviceInstanceText += mLocalization.GetResString(TextId.ProjectDataSet.ToString());
                }
                else
                {
                    deviceInstanceText += deviceInstance.SerialNumber + " " + SerialNumberEndTag;
                }
            }
            deviceInstanceText += deviceInstance.IsDirectlyConnected ? DirectlyConnectedDeviceTag : string.Empty;
            return deviceInstanceText;
        }

        private object[] GetAdditionalComboListItems()
        {
            return new object[] { mLocalization.GetResString(TextId.DefaultDataSet.ToString()), mLocalization.GetResString(TextId.IgnoreDevice.ToString()) };
        }

        /// <summary>
        /// Maps a chosen combo text back to an instance and returns null when nothing matches. With
        /// "(S/N)", the part before its first occurrence is trimmed and matched by serial: "4711
        /// (S/N)*" gives "4711". Otherwise an exact DeviceDetection match is tried first, so a
        /// detection that ends in "*" still matches as it is; only then is the tag stripped and the
        /// text checked against the project data set text or matched by detection again.
        /// </summary>
        private DeviceInstance GetProjectedDeviceInstance(string assignDataSetText)
        {
            if (assignDataSetText.Contains(SerialNumberEndTag))
            {
                var serialNumber = assignDataSetText.Substring(0, assignDataSetText.IndexOf(SerialNumberEndTag, StringComparison.Ordinal)).Trim();
                return mParameterManager.DeviceInstances.FirstOrDefault(x => x.SerialNumber == serialNumber);
            }
            else
            {
                var deviceDetectionOrProjectDataSet = assignDataSetText;
                var projectedDeviceInstance = mParameterManager.DeviceInstances.FirstOrDefault(x => x.DeviceDetection == deviceDetectionOrProjectDataSet);

                if (projectedDeviceInstance == null)
                {
                    // TrimEnd removes every trailing "*", so "Dev**" becomes "Dev".
                    deviceDetectionOrProjectDataSet = deviceDetectionOrProjectDataSet.TrimEnd(DirectlyConnectedDeviceTag.ToCharArray());
                    if (IsProjectDataSetSelected(deviceDetectionOrProjectDataSet))
                    {
                        return mParameterManager.DeviceInstances.FirstOrDefault(x => x.SerialNumber == "0000000000000000");
                    }
                    return mParameterManager.DeviceInstances.FirstOrDefault(x => x.DeviceDetection == deviceDetectionOrProjectDataSet);
                }

                return projectedDeviceInstance;
            }
        }

        /// <summary>
        /// These three checks compare against the current localized texts, which must be the same
        /// resource ids used to build the combo list and the initial cell values.
        /// </summary>
        private bool IsDefaultDataSetSelected(string assignDataSetText)
        {
            return assignDataSetText == mLocalization.GetResString(TextId.DefaultDataSet.ToString());
        }

        private bool IsIgnoreDeviceSelected(string assignDataSetText)
        {
            return assignDataSetText == mLocalization.GetResString(TextId.IgnoreDevice.ToString());
        }

        private bool IsProjectDataSetSelected(string assignDataSetText)
        {
            return assignDataSetText == mLocalization.GetResString(TextId.ProjectDataSet.ToString());
        }

        private void ConfirmButtonClickEventHandler(object sender, EventArgs eventArgs)
        {
            mDeviceInstancesMappingViewModel.ConfirmCommand.Execute(null);
        }

        private void CancelButtonClickEventHandler(object sender, EventArgs eventArgs)
        {
            mDeviceInstancesMappingViewModel.CancelCommand.Execute(null);
        }

        private void ConfirmCommandCanExecuteChangedEventHandler(object sender, EventArgs eventArgs)
        {
            mConfirmButton.Enabled = mDeviceInstancesMappingViewModel.ConfirmCommand.CanExecute(null);
        }

        private void CancelCommandCanExecuteChangedEventHandler(object sender, EventArgs eventArgs)
        {
            mCancelButton.Enabled = mDeviceInstancesMappingViewModel.CancelCommand.CanExecute(null);
        }

        /// <summary>
        /// Runs after any cell edit on a row whose Tag is an item view model. Only the assign
        /// column updates the model, and an empty or null value leaves it unchanged. The
        /// ConfirmCommand re-check is raised for every such edit, which updates mConfirmButton
        /// through ConfirmCommandCanExecuteChangedEventHandler.
        /// </summary>
        private void DeviceInstancesGridAfterEditEventHandler(object sender, DataGridViewCellEventArgs e)
        {
            var deviceInstanceMappingItemViewModel = mDeviceInstancesGrid.Rows[e.RowIndex].Tag as DeviceInstanceMappingItemViewModel;

            if (deviceInstanceMappingItemViewModel != null)
            {
                if (e.ColumnIndex == IndexOfColumnAssignDataSet)
                {
                    // The cell value can be null before any selection, hence the null-conditional
                    // call.
                    var assignDataSetText = mDeviceInstancesGrid[IndexOfColumnAssignDataSet, e.RowIndex].Value?.ToString();

                    if (!string.IsNullOrEmpty(assignDataSetText))
                    {
                        if (IsDefaultDataSetSelected(assignDataSetText))
                        {
                            deviceInstanceMappingItemViewModel.IsDefaultDataSetSelected = true;
                        }
                        else if (IsIgnoreDeviceSelected(assignDataSetText))
                        {
                            deviceInstanceMappingItemViewModel.IsIgnoreDeviceSelected = true;
                        }
                        else
                        {
                            deviceInstanceMappingItemViewModel.ProjectedDeviceInstance = GetProjectedDeviceInstance(assignDataSetText);
                        }

                    }
                }

                mDeviceInstancesMappingViewModel.ConfirmCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Only a Normal (confirm) reason sets OK. Otherwise DialogResult is left as is, which a modal
        /// caller sees as Cancel after Close.
        /// </summary>
        private void DeviceInstancesMappingViewModelCloseRequestedEventHandler(object sender, CloseEventArgs closeEventArgs)
        {
            if (closeEventArgs.ClosingReason == ClosingReason.Normal)
            {
                DialogResult = DialogResult.OK;
            }

            // Closing raises Closed, which runs ClosedEventHandler and detaches all handlers.
            Close();
        }

        private void ClosedEventHandler(object sender, EventArgs eventArgs)
        {
            UnregisterEventHandlers();
        }
    }
}
