/*
 * Reads VDMA number/value pairs from the first worksheet of an Excel workbook through Excel
 * interop into a dictionary keyed by number. Column 1 holds the number and column 8 the value.
 * Per-row problems and duplicates go to Errors, which grows across calls. Failures opening the
 * workbook propagate after cleanup.
 */
using DRASATOR.VdmaImport.Resources;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
	public class VdmaProvider
	{
		private const int ParametersSheetIndex = 1;
		private const int VdmaParamColumnNumberVdmaNum = 1;
		private const int VdmaParamColumnNumberVdmaValue = 8;

		public VdmaProvider()
		{
			Errors = new List<Exception>();
		}

		public IList<Exception> Errors { get; private set; }


		public Dictionary<int, string> GetVdmaParametersDictionary(string excelFileName)
		{
			Dictionary<int, string> result = null;

			//Create COM Objects. Create a COM object for everything that is referenced
			var excel = new Application
			{
				Visible = false,
				DisplayAlerts = false,
				AlertBeforeOverwriting = false
			};

			Workbook workbook = null;
			try
			{
				workbook = excel.Workbooks.Open(excelFileName);
				var worksheet = (Worksheet)workbook.Sheets[ParametersSheetIndex];
				if (worksheet != null)
				{
					result = GetVdmaParameters(worksheet);
				}
				else
				{
					Errors.Add(new Exception(Resource.Error_SpecWorksheetNotFound));
				}
			}
			finally
			{
				// Runs even when Open throws: it closes without saving and quits the hidden Excel
				// instance.
				if (workbook != null)
				{
					workbook.Close(XlSaveAction.xlDoNotSaveChanges);
				}
				excel.Quit();
			}

			return result;
		}

		protected Dictionary<int, string> GetVdmaParameters(Worksheet paramWorkSheet)
		{
			var result = new Dictionary<int, string>();

			var range = paramWorkSheet.UsedRange;
			if (range == null)
			{
				Errors.Add(new Exception(Resource.Error_EmptyWorksheet));
				return result;
			}
			// For a multi-cell range, Value2 is a 1-based two-dimensional array, so rows and
			// columns start at 1.
			var rangeAsObjects = (Array)range.Cells.Value2;
			var rows = rangeAsObjects.GetLongLength(0);
			for (int row = 1; row <= rows; row++)
			{
				try
				{
					var valueVdmaNumber = rangeAsObjects.GetValue(row, VdmaParamColumnNumberVdmaNum) as double?;
					// Text or blank cells in column 1 are not doubles, so the row is skipped
					// silently.
					if (valueVdmaNumber == null) continue;

					var vdmaParameterValue = rangeAsObjects.GetValue(row, VdmaParamColumnNumberVdmaValue);

					//Check for duplicated vdma numbers
					if (result.Any(x => x.Key == Convert.ToInt32(valueVdmaNumber)))
					{
						Errors.Add(new DuplicateNameException(string.Format(Resource.Error_DuplicateVdmaParamsInExcel, valueVdmaNumber)));
					}
					else
					{
						// Convert.ToInt32 rounds to the nearest even number, so 12.5 becomes key
						// 12. An empty value cell is stored as an empty string, and of duplicate
						// numbers the first row wins.
						result[Convert.ToInt32(valueVdmaNumber)] = vdmaParameterValue == null ? "" : vdmaParameterValue.ToString();
					}
				}
				catch (Exception exception)
				{
					Errors.Add(exception);
				}
			}

			return result;
		}
	}
}
