/*
 * Lets the user load parameter values from an Excel file, shows them in a grid beside their
 * corrected values, and writes them to the directly connected device's data set. InitDTM2 creates
 * one ParameterViewModel per spec entry that resolves to a number parameter, stores it under its
 * grid row index and binds all of them to the grid. Loading reads the file through VdmaProvider,
 * maps the values with ParameterValuesProvider and pushes them into the view models. Editing a
 * value cell clears its approval and re-parses the typed text. Apply runs the curve correction,
 * writes the values into the edit data set, then downloads them when online or saves them when
 * offline. InitDTM2 must run first, because the grid and button handlers use the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge;
using DRASATOR.DTMLib;
using DRASATOR.DeviceControlsLib.Dtm3Gui;
using DRASATOR.VdmaImport.Infrastucture.Entries;
using DRASATOR.VdmaImport.Infrastucture.Workers;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using Ixmetia.DTMKit.XML;
using Resource = DRASATOR.VdmaImport.Resources.Resource;

namespace DRASATOR.VdmaImport
{
  public partial class VdmaImportControl : UserControl, IDtm2Component
  {
    /// <summary>
    /// The open dialog shows only .xls files.
    /// </summary>
    private const string EXCEL_FILTER = "Excel | *.xls";
    /// <summary>
    /// Passed to SpecProvider.GetSpecItems as the source of the spec entries.
    /// </summary>
    private const string SPEC_XML_FILE_NAME = "DRASATOR.VdmaImport.Resources.Spec.xml";
    /// <summary>
    /// Keyed by grid row index. The grid's BindingList is built from Values, so looking up rows by
    /// index depends on Values keeping insertion order; no entries are ever removed.
    /// </summary>
    private readonly Dictionary<int, ParameterViewModel> mParameterViewModels = new Dictionary<int, ParameterViewModel>();
    private readonly ISerializationHelper mSerializationHelper = new SerializationHelper();
    /// <summary>
    /// Starts in the user's documents folder and is replaced by the folder of each file the user
    /// picks, so the next dialog opens there.
    /// </summary>
    private string mInitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    private List<SpecEntry> mSpecItems;
    private SpecProvider mSpecProvider;
    private VdmaProvider mVdmaProvider;
    private DTMBObase mBo;
    private CurveCorrectionCalculator mCurveCorrectionCalculator;
    private IParameterDataSet mDtm2EditDataSet;
    private IOnlineManager mOnlineManager;
    private IParameterManager mParameterManager;
    /// <summary>
    /// Id of the latest download started by SaveOrDownload; cleared when that download finishes.
    /// </summary>
    private string mDownloadGuid;
    public IDtmGuiManagerNew DtmGuiManager { get; set; }

    public VdmaImportControl()
    {
      // The designer binds the grid to a BindingSource typed on ParameterViewModel; InitDTM2 later
      // replaces that binding with the real list.
      this.InitializeComponent();

      this.dgvParameters.CellBeginEdit += this.DgvParametersOnCellBeginEdit;
      this.dgvParameters.CellValidating += this.DgvParametersOnCellValidating;
    }

    /// <summary>
    /// Because of the "as" cast, a data set of another type arrives as null; the exception this
    /// causes is reported by InitDTM2's outer catch.
    /// </summary>
    void IDtm2Component.InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo) => InitDTM2(dataSet as IGlobalParameterDataSet, bo);
    private void InitDTM2(IGlobalParameterDataSet dataSet, DTMBObase bo)
    {
      try
      {
        this.mBo = bo;
        ParametersNew parameters = this.mBo.Kernel.Configuration.Parameters as ParametersNew;
        this.mParameterManager = parameters.ParameterManager;
        // The import edits the values of the directly connected device.
        this.mDtm2EditDataSet = dataSet.GetDeviceDataSet(this.mParameterManager.DeviceInstances.First(x => x.IsDirectlyConnected));
        this.mOnlineManager = parameters.OnlineManager;

        // Only the Apply caption depends on the online state.
        this.UpdateButtonState(this.mBo.Kernel.State == DTMState.Online);

        this.mSpecProvider = new SpecProvider(this.mSerializationHelper);
        this.mVdmaProvider = new VdmaProvider();
        this.mCurveCorrectionCalculator = new CurveCorrectionCalculator(new DRASATORHeadCurveCorrector());

        // Materialised once, because cmd_LoadClick reuses the same list for every file.
        this.mSpecItems = this.mSpecProvider.GetSpecItems(VdmaImportControl.SPEC_XML_FILE_NAME).ToList();

        // Increments only for accepted entries, so keys stay contiguous. Example: spec entries A
        // (number), B (not a number), C (number) give keys 0 and 1.
        int displayInsertPosition = 0;
        foreach (SpecEntry specEntry in this.mSpecItems)
        {
          try
          {
            NumberParameterDescriptor parameter = this.mParameterManager.GetParameter(specEntry.ParameterId) as NumberParameterDescriptor;
            if (parameter != null)
            {
              ParameterViewModel viewModel = new ParameterViewModel(parameter, this.mDtm2EditDataSet, this.mParameterManager.ParameterLogicFactory.GetParameterLogic<INumberLogic>(parameter), specEntry.ParameterUnitId, specEntry.DecimalValueFormat);
              this.mParameterViewModels.Add(displayInsertPosition, viewModel);
              ++displayInsertPosition;

              //subscribe to change event of adapter
              viewModel.ValidityChanged += this.ValidityChangedEventhandler;
            }
            else
            {
              // Unknown ids and non-number parameters are reported per entry, and the loop
              // continues with the next entry.
              Exception exception = new Exception(string.Format(Resource.Error_GetSpecificationParametersError, specEntry.ParameterId));
              this.mBo.Kernel.OnError(exception.Message, exception);
            }
          }
          catch (Exception exception)
          {
            // The per-entry catch keeps one failing entry from stopping the others.
            this.mBo.Kernel.OnError(string.Format(Resource.Error_ParameterInitialization, specEntry.ParameterId, exception.Message), exception);
          }
        }
        // Row order equals the order of Values, which matches the dictionary keys.
        this.dgvParameters.DataSource = new BindingList<ParameterViewModel>(new List<ParameterViewModel>(this.mParameterViewModels.Values));
      }
      catch (Exception exception)
      {
        this.mBo.Kernel.OnError(string.Format(Resource.Error_GetSpecificationError, exception.Message), exception);
      }
    }

    private void DgvParametersOnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
      // Column 1 is the value column (Name, Value, CorrectedValue, Unit in the designer) and the
      // only one that is not read-only.
      const int DGV_PARAMETER_VALUE_COLUMN_INDEX = 1;
      if (e.ColumnIndex != DGV_PARAMETER_VALUE_COLUMN_INDEX)
      {
        return;
      }

      int rowIndex = e.RowIndex;
      ParameterViewModel parameterViewModel = this.mParameterViewModels[rowIndex];
      if (parameterViewModel != null)
      {
        // Clearing approval makes CellValidating re-parse the typed text. Apply is enabled because
        // the data now differ from what was applied.
        parameterViewModel.DisplayParameterValueIsApproved = false;
        this.cmdApply.Enabled = true;
      }
    }

    private void DgvParametersOnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
    {
      const int DGV_PARAMETER_VALUE_COLUMN_INDEX = 1;
      if (e.ColumnIndex != DGV_PARAMETER_VALUE_COLUMN_INDEX)
      {
        return;
      }

      int rowIndex = e.RowIndex;
      int columnIndex = e.ColumnIndex;
      object formattedValue = e.FormattedValue;
      ParameterViewModel parameterViewModel = this.mParameterViewModels[rowIndex];
      // Cells whose approval was not cleared by CellBeginEdit are not re-parsed.
      if (parameterViewModel != null && !parameterViewModel.DisplayParameterValueIsApproved)
      {
        this.ValidateCell(parameterViewModel, rowIndex, columnIndex, formattedValue);
      }
    }

    /// <summary>
    /// May run on a non-UI thread. BeginInvoke re-enters on the UI thread, and the id check runs
    /// again there; callbacks carrying an older id are ignored.
    /// </summary>
    private void OnlineManagerOnDownloadFinishedEvent(string uuid)
    {
      // Only the latest download started by SaveOrDownload is handled.
      if (string.CompareOrdinal(this.mDownloadGuid, uuid) == 0)
      {
        if (this.InvokeRequired)
        {
          this.BeginInvoke(new Action<string>(this.OnlineManagerOnDownloadFinishedEvent), uuid);
          return;
        }

        // Clearing the id turns a repeated callback for the same download into a no-op.
        this.mDownloadGuid = string.Empty;
        this.mBo.Kernel.OnQuanevelInfoDialog(Resource.MSG_TEXT_DOWNLOAD_SUCCESSFUL, Resource.Title_ApplyData);
        this.cmdApply.Enabled = false;
      }
    }

    private void ValidityChangedEventhandler(object sender, ValidityChangedEventArgs e)
    {
      // The row is found by reference search, and the view model's error text is shown on its
      // value cell.
      ParameterViewModel viewModel = sender as ParameterViewModel;
      if (viewModel != null)
      {
        int? affectedRowIndex = this.GetRowIndex(viewModel);
        if (affectedRowIndex != null)
        {
          const int DGV_PARAMETER_VALUE_COLUMN_INDEX = 1;
          this.dgvParameters.Rows[affectedRowIndex.Value].Cells[DGV_PARAMETER_VALUE_COLUMN_INDEX].ErrorText = viewModel.ErrorText;
        }
      }
    }

    private void cmd_ApplyClick(object sender, EventArgs e)
    {
      // Answering Yes stops the apply. No, the default button, continues with the empty or invalid
      // values.
      if (this.AreEmptyImportValuesAvailable() || this.AreInvalidImportValuesAvailable())
      {
        if (this.mBo.Kernel.OnQuanevelDialog(Resource.MSG_TEXT_CANCEL_IMPORT_DUE_SOURCE_INCOMPLETE, Resource.MSG_TITLE_CANCEL_IMPORT, MessageTypesEnum.messageQuestion, MessageButtonsEnum.buttonsYesNo, MessageDefaultEnum.buttonNo) == ResultMessageEnum.buttonYes)
        {
          return;
        }
      }

      // Values reach the data set only after the correction succeeds; on failure the data set is
      // left untouched.
      if (this.TryToExecuteValuesCorrection())
      {
        this.ApplyValuesToDataSet();
        this.SaveOrDownload();  
      }
      else
      {
        // Each message gets a leading newline, e.g. ["a","b"] becomes "\na\nb". The list is
        // cleared so the messages are not reported again on the next apply.
        string errorMessage = this.mCurveCorrectionCalculator.ErrorMessages.Aggregate("", (current, error) => current + "\n" + error);
        this.mBo.Kernel.OnError(string.Format(Resource.ERR_TEXT_VALUE_CORRECTION_FAILED, errorMessage, "\n"));
        this.mCurveCorrectionCalculator.ErrorMessages.Clear();
      }
    }

    private void cmd_LoadClick(object sender, EventArgs e)
    {
      //ask for file name
      OpenFileDialog fileDialog = new OpenFileDialog
      {
        Multiselect = false,
        Filter = VdmaImportControl.EXCEL_FILTER,
        InitialDirectory = this.mInitialDirectory,
        CheckFileExists = true
      };

      if (fileDialog.ShowDialog() == DialogResult.OK)
      {
        // Remembered before reading, so the folder is kept even if the import fails.
        this.mInitialDirectory = new FileInfo(fileDialog.FileName).Directory.FullName;
        try
        {
          //read values from vdma data file
          Dictionary<int, string> dicValues = this.mVdmaProvider.GetVdmaParametersDictionary(fileDialog.FileName);
          ParameterValuesProvider valuesProvider = new ParameterValuesProvider(this.mSpecItems, dicValues);
          foreach (ParameterViewModel viewModel in this.mParameterViewModels.Values)
          {
            double? specParameterValue = valuesProvider.CalculateParameterValue(viewModel.ParameterId);
            // The value can be null when the provider yields nothing for this id.
            viewModel.SetDisplayValueInput(specParameterValue);
          }
          // EndEdit commits any open cell edit, and Refresh repaints the grid with the new
          // view-model values.
          this.dgvParameters.EndEdit();
          this.dgvParameters.Refresh();
          List<Exception> exceptions = new List<Exception>();
          exceptions.AddRange(this.mVdmaProvider.Errors);
          exceptions.AddRange(valuesProvider.Errors);

          // Invalid values are reported together in one message; file and mapping errors follow,
          // grouped by message.
          this.HandleInvalidInputValues();
          this.HandleExceptions(exceptions);

          // Apply is enabled even after errors, because cmd_ApplyClick asks again before using
          // incomplete values.
          this.cmdApply.Enabled = true;
        }
        catch (Exception exception)
        {
          this.mBo.Kernel.OnError(exception.Message, exception);
        }
      }
    }

    private void ValidateCell(ParameterViewModel parameterViewModel, int rowIndex, int columnIndex, object objectformattedValue)
    {
      try
      {
        // Empty text is accepted without an error; AreEmptyImportValuesAvailable picks it up at
        // Apply time.
        if (!string.IsNullOrEmpty(objectformattedValue.ToString()))
        {
          decimal value;
          // Parses with the current culture, e.g. "1,5" gives 1.5 under a comma-decimal culture;
          // the result is converted to double.
          if (decimal.TryParse(objectformattedValue.ToString(), out value))
          {
            parameterViewModel.SetDisplayValueInput((double)value);
          }
          else
          {
            this.dgvParameters.Rows[rowIndex].Cells[columnIndex].ErrorText = string.Format(Resource.Err_NoValidNumber, objectformattedValue);
          }
        }
      }
      catch (Exception exception)
      {
        this.dgvParameters.Rows[rowIndex].Cells[columnIndex].ErrorText = exception.Message;
      }
    }

    private int? GetRowIndex(ParameterViewModel parameterViewModel)
    {
      // Linear search by reference; returns null when the view model is not in the dictionary.
      foreach (int rowIndex in this.mParameterViewModels.Keys)
      {
        if (this.mParameterViewModels[rowIndex] == parameterViewModel)
        {
          return rowIndex;
        }
      }

      return null;
    }

    private bool AreEmptyImportValuesAvailable()
    {
      // True when any value is null or empty, e.g. one missing from the file or cleared by the
      // user.
      return this.mParameterViewModels.Values.Any(paramViewModel => string.IsNullOrEmpty(paramViewModel.DisplayParameterValue));
    }

    private bool AreInvalidImportValuesAvailable()
    {
      return this.mParameterViewModels.Values.Any(paramViewModel => !paramViewModel.IsValueValid);
    }

    private void ApplyValuesToDataSet()
    {
      foreach (ParameterViewModel paramViewModel in this.mParameterViewModels.Values)
      {
        paramViewModel.SetParameterValueFromUI();
      }
    }

    /// <summary>
    /// The first pass collects every value by parameter id before InitCorrector, since a corrected
    /// value may depend on several inputs. The indexer makes a duplicate id overwrite instead of
    /// throw. Returns false on an exception or when the calculator reported messages.
    /// </summary>
    private bool TryToExecuteValuesCorrection()
    {
      try
      {
        Dictionary<string, double?> corrector = new Dictionary<string, double?>();
        foreach (ParameterViewModel parameterViewModel in this.mParameterViewModels.Values)
        {
          double? value = parameterViewModel.GetValueFromDisplayValue();
          corrector[parameterViewModel.ParameterId] = value;
        }

        this.mCurveCorrectionCalculator.InitCorrector(corrector);
        foreach (ParameterViewModel parameterViewModel in this.mParameterViewModels.Values)
        {
          double? valueCorrected = this.mCurveCorrectionCalculator.GetCorrectedValue(parameterViewModel.ParameterId);
          if (valueCorrected != null)
          {
            // A null result leaves the previous corrected display unchanged.
            parameterViewModel.SetDisplayCorrectedValue(valueCorrected.Value);
          }
        }

        this.dgvParameters.EndEdit();
        this.dgvParameters.Refresh();
        this.cmdApply.Enabled = true;
      }
      catch (Exception exception)
      {
        this.mBo.Kernel.OnError(exception.Message, exception);
        return false;
      }

      return this.mCurveCorrectionCalculator.ErrorMessages.Count == 0;
    }

    private void SaveOrDownload()
    {
      if (this.mBo.Kernel.State == DTMState.Online)
      {
        // The id is kept in the field and captured by the callback, so a later Apply replaces the
        // field and the earlier callback is ignored.
        string downloadGuid = this.mDownloadGuid = Guid.NewGuid().ToString();
        // Only the parameters shown in the grid are downloaded, from the edit data set.
        this.mOnlineManager.Download(this.mParameterManager.GetDataObjects(this.mParameterViewModels.Values.Select(viewModel => this.mParameterManager.GetParameter(viewModel.ParameterId))), this.mDtm2EditDataSet, ProgressDisplay.WithProgress,
          new Action<Ixmetia.ProtocolContract.Command, IParameterDataSet>[] { (command, set) => this.OnlineManagerOnDownloadFinishedEvent(downloadGuid) });
      }
      else
      {
        // Offline, modified values are saved to the parent data set and the success message is
        // shown right away.
        this.mDtm2EditDataSet.SaveAllModifiedTo(this.mDtm2EditDataSet.Parent);
        this.mBo.Kernel.OnQuanevelInfoDialog(Resource.MSG_TEXT_SAVE_SUCCESSFUL, Resource.Title_ApplyData);
        this.cmdApply.Enabled = false;
      }
    }

    private void HandleInvalidInputValues()
    {
      List<ParameterViewModel> invalidViewModels = this.mParameterViewModels.Values.Where(viewModel => !viewModel.IsValueValid).ToList();
      if (invalidViewModels.Count > 0)
      {
        // Joins the error texts, each preceded by a newline.
        string errorMessage = invalidViewModels.Aggregate("", (current, viewModel) => current + "\n" + viewModel.ErrorText);
        this.mBo.Kernel.OnError(string.Format(Resource.ERR_TEXT_INVALID_VALUE_DETECTED, errorMessage, "\n"));
      }
    }

    private void HandleExceptions(List<Exception> exceptions)
    {
      if (exceptions.Any())
      {
        // Exceptions with the same message are reported once, using the first of them.
        var groups = exceptions.GroupBy(ex => ex.Message);
        foreach (var group in groups)
        {
          this.mBo.Kernel.OnError(group.Key, group.First());
        }
      }
      // Only the provider's list is cleared; ParameterValuesProvider is created anew for each
      // load.
      this.mVdmaProvider.Errors.Clear();
    }

    private void UpdateButtonState(bool isOnline)
    {
      // The Apply button's caption depends on whether values will be downloaded (online) or saved
      // (offline).
      this.cmdApply.Text = isOnline ? Resource.VdmaImport_StoreButton : Resource.VdmaImport_SaveButton;
    }

    void IDtm2Component.OnlineStateChanged(bool isOnline)
    {
      this.UpdateButtonState(isOnline);
    }

    /// <summary>
    /// Unsubscribing stops the view models from calling into a released
    /// control.
    /// </summary>
    void IDtm2Component.PrepareToReleaseDTM2()
    {
      if (this.mParameterViewModels != null)
      {
        foreach (ParameterViewModel viewModel in this.mParameterViewModels.Values)
        {
          viewModel.ValidityChanged -= this.ValidityChangedEventhandler;
        }
      }

    }

    /// <summary>
    /// Returns a new empty list on each call.
    /// </summary>
    List<IDtm2Component> IDtm2Component.Childs => new List<IDtm2Component>();
  }
}
