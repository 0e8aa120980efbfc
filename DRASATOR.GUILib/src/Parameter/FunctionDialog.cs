/*
 * Shows a WinForms dialog that mirrors a FunctionDialogViewModel. The grid lists the editable
 * parameters as rows tagged with their view models, the Next and Cancel buttons run the view
 * model's commands, and the status strip shows the stage number. The constructor subscribes to the
 * view model's close, property, collection and command events, and OnClosed removes those
 * subscriptions; each handler re-posts itself to the UI thread before it touches controls.
 * Collection changes add, remove or clear rows, each added parameter's PropertyChanged colours its
 * value cell, and cell edits flow back through DisplayValue.
 */
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using System.Collections.Specialized;

namespace DRASATOR.GUILib.Parameter
{
    public partial class FunctionDialog : Form
    {
        /// <summary>
        /// InitializeComponent reads mKernel.Localization to build its resource manager, so this
        /// field has to be assigned before Init runs, as the public constructor does.
        /// </summary>
        private readonly IKernel mKernel;

        /// <summary>
        /// These indices follow the order Parameter, Value, Unit in which InitializeComponent adds
        /// the grid columns; reordering the columns there requires changing them here.
        /// </summary>
        private const int IndexOfColumnName = 0;
        private const int IndexOfColumnValue = 1;
        private const int IndexOfColumnUnit = 2;

        private readonly FunctionDialogViewModel mFunctionDialogViewModel;
        private FunctionDialog()
        {
            Init();
        }

        /// <summary>
        /// A null kernel throws ArgumentNullException. The view model is not checked, and its icon
        /// and function name are read before anything else.
        /// </summary>
        public FunctionDialog(FunctionDialogViewModel functionDialogViewModel, IKernel kernel)
        {
            this.Icon = functionDialogViewModel.ManufacturerIcon;
            this.Text = functionDialogViewModel.FunctionName.Text.Value;

            mKernel = kernel ?? throw new ArgumentNullException(nameof(kernel));

            mFunctionDialogViewModel = functionDialogViewModel;
            // The view model calls back through this delegate when it needs an OK/Cancel answer
            // from the user.
            mFunctionDialogViewModel.ShowInfoNodeDelegate = ShowInfoNode;

            // Each subscription made here has a matching removal in OnClosed; adding one here
            // needs a removal there too, or the view model keeps a reference to the closed form.
            mFunctionDialogViewModel.CloseRequested += FunctionDialogViewModelCloseRequestedEventHandler;
            mFunctionDialogViewModel.PropertyChanged += FunctionDialogViewModelPropertyChangedEventHandler;
            mFunctionDialogViewModel.EditableParameterViewModels.CollectionChanged += EditableParameterViewModelsCollectionChangedEventHandler;
            mFunctionDialogViewModel.CancelCommand.CanExecuteChanged += CancelCommandCanExecuteChangedEventHandler;
            mFunctionDialogViewModel.NextCommand.CanExecuteChanged += NextCommandCanExcecuteChangedEventHandler;

            // Init comes last so that mKernel is already set when InitializeComponent uses it.
            Init();
        }

        private void Init()
        {
            InitializeComponent();
            AddHandler();
        }

        /// <summary>
        /// Uses the synchronous Invoke rather than BeginInvoke because the caller needs the answer.
        /// The dialog is hidden through Opacity while the message box is open and is shown again
        /// only if the view model still reports Visible; the result is true only for OK.
        /// </summary>
        private bool ShowInfoNode(string text, string title)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<string, string, bool>(ShowInfoNode), text, title);
            }

            Opacity = 0;
            var result = MessageBox.Show(text, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (mFunctionDialogViewModel.Visible)
            {
                Opacity = 1;
            }

            return result == DialogResult.OK;
        }

        /// <summary>
        /// Wires the form and button events; RemoveHandler undoes exactly these four subscriptions.
        /// </summary>
        private void AddHandler()
        {
            Load += LoadEventhandler;
            Closed += OnClosed;
            bNext.Click += OnButtonNextHandler;
            bCancel.Click += OnButtonCancelHandler;
        }

        private void RemoveHandler()
        {
            Load -= LoadEventhandler;
            Closed -= OnClosed;
            bNext.Click -= OnButtonNextHandler;
            bCancel.Click -= OnButtonCancelHandler;
        }

        /// <summary>
        /// Matches rows by reference equality on Tag, which AddRows sets to the view model. Returns
        /// -1 when no row holds the given view model.
        /// </summary>
        private int FindRow(ParameterViewModel parameterViewModel)
        {
            for (int i = 0; i < parameterGrid.Rows.Count; i++)
            {
                if (parameterGrid.Rows[i].Tag == parameterViewModel)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Invalid takes precedence over a failed regular expression: with IsInvalid true and
        /// RegExpressionIsValid false the result is Red, not Violet; White only when both checks
        /// pass.
        /// </summary>
        private static Color GetBackColor(EditableParameterViewModel editableParameterViewModel)
        {
            if (editableParameterViewModel.IsInvalid)
            {
                return Color.Red;
            }

            return !editableParameterViewModel.RegExpressionIsValid ? Color.Violet : Color.White;
        }

        /// <summary>
        /// Replaces the grid with an error icon and a localized message. The icon is shifted right
        /// by half its width and centred vertically: for a panel height of 101 and a 32-pixel icon,
        /// ceil(50.5) - floor(16) = 35. The label, docked right, takes the remaining width; a
        /// 400-pixel panel gives 400 - (32 + 16 + 8) = 344.
        /// </summary>
        private void ShowFunctionExecutionNotAllowedMessage()
        {
            var pictureOfError = SystemIcons.Error.ToBitmap();
            panelGrid.Controls.Remove(parameterGrid);
            panelGrid.BackColor = SystemColors.Window;

            var pictureBox = new PictureBox { Image = pictureOfError, Size = pictureOfError.Size };
            panelGrid.Controls.Add(pictureBox);
            var movingDistance = pictureBox.Width / 2;
            pictureBox.Location = new Point(pictureBox.Location.X + movingDistance, (int) Math.Ceiling(panelGrid.Height/2.0) - (int) Math.Floor(pictureBox.Height/2.0));

            Font fontOfLabel = new Font(Font.FontFamily, 10);
            var label = new Label
            {
                Text = mKernel.Localization.GetResString(Config.StringResource + "ERR_TEXT_FUNCTION_EXECUTION_NOT_ALLOWED_ANYMORE"),
                Width = panelGrid.Width - (pictureBox.Width + movingDistance + 8),
                Dock = DockStyle.Right,
                Font = fontOfLabel,
                TextAlign = ContentAlignment.MiddleLeft
            };

            panelGrid.Controls.Add(label);

            // A fixed border keeps the user from resizing the form, since the positions computed
            // above are not recalculated.
            FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        /// <summary>
        /// After this runs, later view model events no longer reach the closed form.
        /// </summary>
        private void OnClosed(object sender, EventArgs eventArgs)
        {
            RemoveHandler();
            mFunctionDialogViewModel.CloseRequested -= FunctionDialogViewModelCloseRequestedEventHandler;
            mFunctionDialogViewModel.PropertyChanged -= FunctionDialogViewModelPropertyChangedEventHandler;
            mFunctionDialogViewModel.EditableParameterViewModels.CollectionChanged -= EditableParameterViewModelsCollectionChangedEventHandler;
            mFunctionDialogViewModel.CancelCommand.CanExecuteChanged -= CancelCommandCanExecuteChangedEventHandler;
            mFunctionDialogViewModel.NextCommand.CanExecuteChanged -= NextCommandCanExcecuteChangedEventHandler;
        }

        /// <summary>
        /// Marshalled with BeginInvoke so the raising thread does not wait. Only
        /// ClosingReason.CancelFunctionDialog sets DialogResult to OK; any other reason closes
        /// without changing DialogResult.
        /// </summary>
        private void FunctionDialogViewModelCloseRequestedEventHandler(object sender, CloseEventArgs closeEventArgs)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, CloseEventArgs>(FunctionDialogViewModelCloseRequestedEventHandler), sender, closeEventArgs);
                return;
            }
            if (closeEventArgs.ClosingReason == ClosingReason.CancelFunctionDialog)
            {
                DialogResult = DialogResult.OK;
            }

            Close();
        }

        /// <summary>
        /// The view model is initialised on Load, when the controls and the constructor's
        /// subscriptions already exist, so the rows and states it raises are shown.
        /// </summary>
        private void LoadEventhandler(object sender, EventArgs e)
        {
            mFunctionDialogViewModel.Init();
        }

        private void NextCommandCanExcecuteChangedEventHandler(object sender, EventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, EventArgs>(NextCommandCanExcecuteChangedEventHandler), sender, eventArgs);
                return;
            }

            // The button's Enabled state simply follows CanExecute, which is always queried with a
            // null parameter.
            bNext.Enabled = mFunctionDialogViewModel.NextCommand.CanExecute(null);
        }

        private void OnButtonNextHandler(object sender, EventArgs e)
        {
            // CanExecute is checked again at click time because the Enabled update arrives
            // asynchronously and may lag behind the command's real state.
            if (mFunctionDialogViewModel.NextCommand.CanExecute(null))
            {
                mFunctionDialogViewModel.NextCommand.Execute(null);
            }
        }

        private void CancelCommandCanExecuteChangedEventHandler(object sender, EventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, EventArgs>(CancelCommandCanExecuteChangedEventHandler), sender, eventArgs);
                return;
            }

            bCancel.Enabled = mFunctionDialogViewModel.CancelCommand.CanExecute(null);
        }

        private void OnButtonCancelHandler(object sender, EventArgs e)
        {
            if (mFunctionDialogViewModel.CancelCommand.CanExecute(null))
            {
                mFunctionDialogViewModel.CancelCommand.Execute(null);
            }
        }

        /// <summary>
        /// Only three property names are handled; any other change is ignored. Visible maps to
        /// Opacity 1 or 0, so the form stays open while hidden.
        /// </summary>
        private void FunctionDialogViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, PropertyChangedEventArgs>(FunctionDialogViewModelPropertyChangedEventHandler), sender, e);
                return;
            }

            switch (e.PropertyName)
            {
                case ("Visible"):
                    Opacity = mFunctionDialogViewModel.Visible ? 1 : 0;
                    break;
                case ("StageNumber"):
                    // Produces text like "Stage: 2"; Refresh repaints the strip at once instead of
                    // waiting for the next paint cycle.
                    toolStripStatusLabel1.Text = "Stage: " + mFunctionDialogViewModel.StageNumber;
                    statusStrip.Refresh();
                    break;
                case ("IsFunctionExecutionAllowed"):
                    // Only the change to false has an effect; a later change back to true leaves
                    // the error message in place.
                    if (!mFunctionDialogViewModel.IsFunctionExecutionAllowed)
                    {
                        ShowFunctionExecutionNotAllowedMessage();
                    }

                    break;
            }
        }

        /// <summary>
        /// The sender is the parameter view model itself, and its row is found through the row Tag.
        /// Only the Value column cell is styled; the Name and Unit cells keep the default look.
        /// </summary>
        private void EditableParameterViewModelPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, PropertyChangedEventArgs>(EditableParameterViewModelPropertyChangedEventHandler), sender, e);
                return;
            }
            var parameterViewModel = (EditableParameterViewModel)sender;
            var rowIndex = FindRow(parameterViewModel);
            var cell = parameterGrid[IndexOfColumnValue, rowIndex];
            var cellStyle = cell.Style;
            switch (e.PropertyName)
            {
                case (nameof(parameterViewModel.IsInvalid)):
                    cellStyle.BackColor = GetBackColor(parameterViewModel);
                    // Setting IsInvalid clears the tooltip, so the invalid-value text stays
                    // visible only if the InvalidValueText change is raised after the IsInvalid
                    // change.
                    cell.ToolTipText = string.Empty;
                    break;
                case (nameof(parameterViewModel.InvalidValueText)):
                    cell.ToolTipText = parameterViewModel.InvalidValueText;
                    break;
                case (nameof(parameterViewModel.RegExpressionIsValid)):
                    cellStyle.BackColor = GetBackColor(parameterViewModel);
                    cell.ToolTipText = parameterViewModel.RegExpressionIsValid ? "" : mKernel.Localization.GetResString(Config.StringResource + "ERR_REGULAR_EXPRESSION_INVALID");
                    break;
            }
        }

        /// <summary>
        /// Keeps the grid rows and the per-parameter PropertyChanged subscriptions in step with the
        /// view model's collection. Any other action, such as Replace or Move, changes no rows and
        /// only updates the Unit column and the sizing below.
        /// </summary>
        private void EditableParameterViewModelsCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, NotifyCollectionChangedEventArgs>(EditableParameterViewModelsCollectionChangedEventHandler), sender, e);
                return;
            }
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Rows are added before the parameters are subscribed, so a property change
                    // for a new parameter always finds its row.
                    AddRows(e.NewItems.Cast<EditableParameterViewModel>(), true);
                    foreach(EditableParameterViewModel parameterViewModel in e.NewItems)
                    {
                        parameterViewModel.PropertyChanged += EditableParameterViewModelPropertyChangedEventHandler;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (EditableParameterViewModel parameterViewModel in e.OldItems)
                    {
                        parameterViewModel.PropertyChanged -= EditableParameterViewModelPropertyChangedEventHandler;
                    }
                    DeleteRows(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no OldItems, so the parameters to unsubscribe are taken from
                    // the row tags before the rows are cleared.
                    foreach (var parameterViewModel in parameterGrid.Rows.Cast<DataGridViewRow>().Select(row => row.Tag).OfType<EditableParameterViewModel>())
                    {
                        parameterViewModel.PropertyChanged -= EditableParameterViewModelPropertyChangedEventHandler;
                    }
                    ClearGrid();
                    break;
            }

            // The Unit column is shown only when at least one number parameter in the whole
            // collection has a non-empty unit.
            parameterGrid.Columns[IndexOfColumnUnit].Visible = IsAnyUnitExisting(mFunctionDialogViewModel.EditableParameterViewModels);
            ResizeValueAndUnitColumn();
        }

        /// <summary>
        /// With no rows the columns keep their Fill sizing from the designer; once rows exist,
        /// Value, and Unit when visible, size to their content.
        /// </summary>
        private void ResizeValueAndUnitColumn()
        {
            if (parameterGrid.Rows.Count > 0)
            {
                parameterGrid.Columns[IndexOfColumnValue].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                if (parameterGrid.Columns[IndexOfColumnUnit].Visible)
                {
                    parameterGrid.Columns[IndexOfColumnUnit].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }
        }

        /// <summary>
        /// Writes the edited cell's text back to the row's view model. The Parameter and Unit
        /// columns are read-only, so in practice this is the Value column.
        /// </summary>
        private void CellValueChangedHandler(object sender, DataGridViewCellEventArgs e)
        {
            var parameterViewModel = parameterGrid.Rows[e.RowIndex].Tag as EditableParameterViewModel;

            if (parameterViewModel != null)
            {
                parameterViewModel.DisplayValue = parameterGrid[e.ColumnIndex, e.RowIndex].Value.ToString();
            }

            if (parameterViewModel is EnumParameterViewModel && e.ColumnIndex == IndexOfColumnValue)
            {
                // A different enum item can be wider or narrower, so the Value column is resized
                // to its cells again.
                parameterGrid.Columns[IndexOfColumnValue].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
        }

        /// <summary>
        /// CellBeginEdit and CellValueChanged are detached while rows are filled so the values
        /// written here do not go back into DisplayValue. The finally block attaches them again;
        /// because each is removed first, they stay attached only once. If an exception occurs it
        /// goes to mKernel.OnError, and rows added before it remain.
        /// </summary>
        private void AddRows(IEnumerable<EditableParameterViewModel> parameterViewModels, bool isEditAllowed)
        {
            try
            {
                parameterGrid.CellBeginEdit -= CellBeforeEditEventhandler;
                parameterGrid.CellValueChanged -= CellValueChangedHandler;
                var valueColumn = parameterGrid.Columns[IndexOfColumnValue];
                valueColumn.ReadOnly = !isEditAllowed;

                foreach (var parameterViewModel in parameterViewModels)
                {
                    parameterGrid.Rows.Add();
                    // AllowUserToAddRows is false, so there is no trailing new-row placeholder and
                    // the added row is always the last one.
                    var row = parameterGrid.Rows.Count - 1;

                    parameterGrid.Rows[row].Tag = parameterViewModel;
                    parameterGrid[IndexOfColumnName, row].Value = parameterViewModel.ParameterName;

                    if (parameterViewModel is EnumParameterViewModel)
                    {
                        // Enum parameters get a combo box cell in place of the text cell, filled
                        // with the visible enumeration items before the display value is set.
                        parameterGrid[IndexOfColumnValue, row] = new DataGridViewComboBoxCell();
                        var comboBox = (DataGridViewComboBoxCell)parameterGrid[IndexOfColumnValue, row];
                        var title = (parameterViewModel as EnumParameterViewModel).GetVisibleEnumerationItems().Cast<object>();
                        comboBox.Items.AddRange(title.ToArray());
                    }

                    parameterGrid[IndexOfColumnValue, row].Value = parameterViewModel.DisplayValue;

                    // Only number parameters have a unit; the Unit cell of other rows stays empty.
                    if (parameterViewModel is NumberParameterViewModel)
                    {
                        var unit = ((NumberParameterViewModel)parameterViewModel).Unit;
                        parameterGrid[IndexOfColumnUnit, row].Value = unit;
                    }
                }
            }
            catch (Exception ex)
            {
                mKernel.OnError(ex.Message, ex);
            }
            finally
            {
                parameterGrid.CellValueChanged += CellValueChangedHandler;
                parameterGrid.CellBeginEdit += CellBeforeEditEventhandler;
            }
        }

        private static bool IsAnyUnitExisting(IEnumerable<EditableParameterViewModel> parameterViewModels) => parameterViewModels.OfType<NumberParameterViewModel>().Any(numberParameterViewModel => !string.IsNullOrEmpty(numberParameterViewModel.Unit));

        /// <summary>
        /// Cancels editing for every cell outside the Value column, for header cells (negative row
        /// index) and for rows without an editable view model. Otherwise editing is allowed only
        /// when the dialog allows parameter changes and the parameter is enabled.
        /// </summary>
        private void CellBeforeEditEventhandler(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.ColumnIndex == IndexOfColumnValue && e.RowIndex >= 0)
            {
                var editableParameterViewModel = parameterGrid.Rows[e.RowIndex].Tag as EditableParameterViewModel;
                if (editableParameterViewModel != null)
                {
                    e.Cancel = !mFunctionDialogViewModel.ParametersChangeable || !editableParameterViewModel.Enabled;
                    return;
                }
            }

            e.Cancel = true;
        }

        /// <summary>
        /// Removes the row of each given view model, with CellValueChanged detached during removal.
        /// Each item is cast to ParameterViewModel, and errors are passed to mKernel.OnError.
        /// </summary>
        private void DeleteRows(IList parameters)
        {
            try
            {
                parameterGrid.CellValueChanged -= CellValueChangedHandler;
                foreach (ParameterViewModel parameter in parameters)
                {
                    parameterGrid.Rows.Remove(parameterGrid.Rows[FindRow(parameter)]);
                }

                parameterGrid.CellValueChanged += CellValueChangedHandler;
            }
            catch (Exception exc)
            {
                mKernel.OnError(exc.Message, exc);
            }
        }

        /// <summary>
        /// Removes all rows with CellValueChanged detached, so the removal cannot write values back
        /// to the view models.
        /// </summary>
        private void ClearGrid()
        {
            try
            {
                parameterGrid.CellValueChanged -= CellValueChangedHandler;
                parameterGrid.Rows.Clear();
                parameterGrid.CellValueChanged += CellValueChangedHandler;
            }
            catch (Exception exc)
            {
                mKernel.OnError(exc.Message, exc);
            }
        }
    }
}
