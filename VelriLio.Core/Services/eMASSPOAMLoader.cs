using ClosedXML.Excel;
using VelriLio.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Documents.Spreadsheet.Model;
using static VelriLio.Core.DataStores.ReferenceDataStore;

namespace VelriLio.Core.Services
{
    /// <summary>
    /// Service for handling eMASS POA&M (Plan of Action & Milestones) file imports and data loading operations
    /// </summary>
    public class eMASSPOAMLoader
    {
        /// <summary>
        /// Shared across every instance and static call. Each load clears it and rebuilds its
        /// columns, so loads running at the same time would corrupt each other.
        /// </summary>
        private static System.Data.DataTable _dtpoamimport = new System.Data.DataTable();

        // Optional: set this to show a UI confirmation
        // No UI here; when no handler is set, the unblock is declined and other confirmations are treated as Yes
        public static Func<string, string, string, string, Task<bool>>? ConfirmHandler { get; set; }

        /// <summary>
        /// When no handler is registered, every confirmation is treated as accepted, so protected
        /// workbooks are opened without asking; a blocked file is never unblocked without one.
        /// </summary>
        private static Task<bool> ConfirmAsync(string title, string message, string accept, string cancel)
            => ConfirmHandler is null ? Task.FromResult(true) : ConfirmHandler(title, message, accept, cancel);
        /// <summary>
        /// Loads a POA&M Excel file from a specific file path (optimized, no file dialog)
        /// </summary>
        /// <param name="filePath">Full path to the Excel file</param>
        /// <param name="progressCallback">Optional callback for progress updates (0.0 to 1.0)</param>
        /// <returns>A POAMLoadResult containing success status and loaded data</returns>
        public async Task<POAMLoadResult> LoadPOAMFileFromPath(string filePath, Action<double>? progressCallback = null)
        {
            return await LoadPOAMFileFromPathInternal(filePath, progressCallback);
        }

        /// <summary>
        /// Loads a POA&M Excel file from a specific file path with IProgress support
        /// </summary>
        /// <param name="filePath">Full path to the Excel file</param>
        /// <param name="progress">IProgress callback for progress updates (0.0 to 1.0)</param>
        /// <returns>A POAMLoadResult containing success status and loaded data</returns>
        public async Task<POAMLoadResult> LoadPOAMFileFromPath(string filePath, IProgress<double>? progress)
        {
            // Adapts IProgress to the callback form so both overloads share one implementation.
            Action<double>? progressCallback = progress != null ? (value) => progress.Report(value) : null;
            return await LoadPOAMFileFromPathInternal(filePath, progressCallback);
        }

        /// <summary>
        /// Internal method for POA&M loading with progress support
        /// </summary>
        private async Task<POAMLoadResult> LoadPOAMFileFromPathInternal(string filePath, Action<double>? progressCallback = null)
        {
            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    return new POAMLoadResult
                    {
                        Success = false,
                        ErrorMessage = "File not found."
                    };
                }
                // The user is asked before the blocked marker is removed, and declining returns
                // failure without opening the file.
                if (ExcelFunctions.isFileBlocked(filePath))
                {
                    var fileName = System.IO.Path.GetFileName(filePath);
                    var msg =
                        $"\"{fileName}\" was downloaded from the internet or another computer and is currently marked as blocked by Windows (Mark-of-the-Web).\n\n" +
                        $"Full path:\n{filePath}\n\n" +
                        $"Unblocking removes this protection permanently. After unblocking, Excel, Word, and other applications will open this file without the usual SmartScreen warning.\n\n" +
                        $"Only proceed if you trust the source of this file.\n\n" +
                        $"Unblock and continue?";

                    if (ConfirmHandler is null || !await ConfirmAsync("Unblock File", msg, accept: "Yes, unblock", cancel: "Cancel"))
                    {
                        return new POAMLoadResult { Success = false, ErrorMessage = "File is blocked and user chose not to unblock." };
                    }

                    await ExcelFunctions.unblockFile(filePath);
                }

                // Early progress update
                progressCallback?.Invoke(0.02); // 2% - Starting POA&M file loading process

                // Add timeout protection (30 seconds max)
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(30));

                // The token stops the task only if it has not yet started. After that, it is
                // checked once after the sheet lookup, so a slow open or a slow read of rows is
                // not interrupted at 30 seconds.
                try
                {
                    // Capture progress callback for use in lambda
                    var capturedProgress = progressCallback;

                    // Wrap the entire Excel operation in a task with timeout
                    var loadTask = Task.Run(async () =>
                    {
                        try
                        {
                            // Progress update immediately at start of background thread
                            capturedProgress?.Invoke(0.05); // 5% - Background thread started

                            // Use ClosedXML to load the Excel file (much faster)
                            using var workbook = new XLWorkbook(filePath);

                            // Progress update immediately after workbook opens
                            capturedProgress?.Invoke(0.1); // 10% - Workbook opened

                            // Check if workbook is protected
                            if (workbook.IsProtected)
                            {
                                // This goes through ConfirmHandler from a background thread, so
                                // the handler must be able to show its prompt off the UI thread.
                                var unprotectApproved = await ConfirmAsync(
                                    "Unprotect Workbook",
                                    "This workbook has been marked as protected. In order to load it, the workbook must be unprotected. Would you like to unprotect and proceed?",
                                    accept: "Yes",
                                    cancel: "No");

                                if (!unprotectApproved)
                                {
                                    return new POAMLoadResult
                                    {
                                        Success = false,
                                        ErrorMessage = "The workbook is protected and cannot be read. Open the Excel spreadsheet in Excel, unprotect, save, and try again."
                                    };
                                }

                                try
                                {
                                    // Only an empty password is tried. A workbook protected with a
                                    // real password fails with the message below.
                                    workbook.Unprotect("");
                                }
                                catch
                                {
                                    return new POAMLoadResult
                                    {
                                        Success = false,
                                        ErrorMessage = "The workbook is protected and could not be unprotected. Open the Excel spreadsheet in Excel, unprotect, save, and try again."
                                    };
                                }
                            }

                            // Progress update after workbook loads
                            capturedProgress?.Invoke(0.15); // 15% - Workbook loaded
                        
                            // Find the "POA&M" worksheet
                            var worksheet = workbook.Worksheets
                                .FirstOrDefault(ws => ws.Name.Equals("POA&M", StringComparison.OrdinalIgnoreCase) ||
                                                    ws.Name.Contains("POA", StringComparison.OrdinalIgnoreCase));

                            // The exact name "POA&M" is not preferred over other names. The first
                            // sheet whose name contains "POA" is the one used.
                            if (worksheet == null)
                            {
                                var availableSheets = string.Join(", ", workbook.Worksheets.Select(ws => ws.Name));
                                return new POAMLoadResult
                                {
                                    Success = false,
                                    ErrorMessage = $"No 'POA&M' worksheet found. Available worksheets: {availableSheets}"
                                };
                            }

                            // Check if cancelled
                            cts.Token.ThrowIfCancellationRequested();

                            // Process the data using ClosedXML APIs
                            await LoadPOAMDataFromClosedXML(worksheet, capturedProgress);

                            // The returned table is the shared static _dteMASSPOAM, not a copy, so
                            // a later load replaces its contents.
                            return new POAMLoadResult
                            {
                                Success = true,
                                DataTable = _dteMASSPOAM,
                                RecordCount = _dteMASSPOAM?.Rows.Count ?? 0
                            };
                        }
                        catch (OperationCanceledException)
                        {
                            return new POAMLoadResult
                            {
                                Success = false,
                                ErrorMessage = "Loading operation timed out after 30 seconds."
                            };
                        }
                        catch (Exception ex)
                        {
                            return new POAMLoadResult
                            {
                                Success = false,
                                ErrorMessage = $"Error processing Excel file: {ex.Message}"
                            };
                        }
                    }, cts.Token);

                    // No delay tasks - just use the main task with timeout
                    try
                    {
                        // If the task completed normally, the exception is caught inside the
                        // lambda and this catch is only reached when cancellation stopped the task
                        // before it started.
                        return await loadTask;
                    }
                    catch (OperationCanceledException)
                    {
                        return new POAMLoadResult
                        {
                            Success = false,
                            ErrorMessage = "Loading operation timed out after 30 seconds."
                        };
                    }
                }
                finally
                {
                    // CancellationTokenSource will be disposed automatically by the using statement
                }
            }
            catch (Exception ex)
            {
                return new POAMLoadResult
                {
                    Success = false,
                    ErrorMessage = $"Error loading POA&M file: {ex.Message}"
                };
            }
        }


        /// <summary>
        /// Loads POA&M data from ClosedXML worksheet
        /// </summary>
        private async Task LoadPOAMDataFromClosedXML(IXLWorksheet worksheet, Action<double>? progressCallback = null)
        {
            try
            {
                // Clear the import table only: PopulateDteMASSPOAM replaces the loaded POA&M once
                // the sheet has been read, so a sheet that fails keeps the earlier one.
                _dtpoamimport.Clear();
                _dtpoamimport.Columns.Clear();
                
                // Find the header row - eMASS POAM sheets have basic headers in row 6, complex headers in rows 7-8
                int headerRowIndex = 0;

                // Use ClosedXML's row access instead of foreach loop
                var headerRow = worksheet.Row(1); // Default to row 1

                // Simple header detection - check rows 1-10 for non-empty cells
                for (int rowIndex = 1; rowIndex <= 10; rowIndex++)
                {
                    var currentRow = worksheet.Row(rowIndex);
                    int nonEmptyCount = 0;

                    // Check more columns since POAM sheets can be wide
                    for (int col = 1; col <= 10; col++)
                    {
                        var cellValue = currentRow.Cell(col).GetString()?.Trim();
                        if (!string.IsNullOrEmpty(cellValue))
                        {
                            nonEmptyCount++;
                        }
                    }

                    // If we find a row with 3+ non-empty cells, use it as header
                    if (nonEmptyCount >= 3)
                    {
                        headerRowIndex = rowIndex;
                        headerRow = currentRow;
                        break;
                    }
                }

                if (headerRowIndex == 0)
                {
                    throw new Exception("Could not find header row in Excel file");
                }

                // Progress update after header detection
                progressCallback?.Invoke(0.2); // 20% - Headers detected

                // Process headers and create columns
                var columnMappings = new Dictionary<int, int>(); // Excel column index -> DataTable column index
                // Tracks DataTable positions separately from Excel columns, because columns with a
                // blank header are skipped and the two indexes then diverge.
                int dtColumnIndex = 0;

                // Limit to 40 columns
                var lastColumn = worksheet.LastColumnUsed()?.ColumnNumber() ?? 40;
                var maxColumns = Math.Min(lastColumn, 40);

                for (int col = 1; col <= maxColumns; col++)
                {
                    var cellText = headerRow.Cell(col).GetString()?.Trim() ?? "";

                    // Clean the header text (remove carriage returns, turn line breaks into spaces)
                    cellText = cellText.Replace("\r", "").Replace("\n", " ").Trim();

                    // Handle empty headers for first column (ID) and track subsequent columns
                    if (string.IsNullOrEmpty(cellText))
                    {
                        // A blank first column is kept and named "ID" because it holds the row
                        // identifiers that ProcessPOAMIDs forward-fills.
                        if (col == 1)
                        {
                            cellText = "ID";
                        }
                        else
                        {
                            // Columns without a header are skipped
                            continue;
                        }
                    }

                    // Special handling: if this is the first column and header is "Control Vulnerability Description"
                    // then this contains the Vulnerability IDs, so rename to "ID"
                    if (col == 1 && cellText == "Control Vulnerability Description")
                    {
                        cellText = "ID";
                    }

                    // Handle duplicate headers by appending the column number
                    if (_dtpoamimport.Columns.Contains(cellText))
                    {
                        cellText = $"{cellText}_{col}";
                    }

                    _dtpoamimport.Columns.Add(cellText, typeof(string));
                    columnMappings[col] = dtColumnIndex;
                    dtColumnIndex++;
                }

                // Progress update after column processing
                progressCallback?.Invoke(0.3); // 30% - Column structure processed

                // Process data rows using ClosedXML row-based approach
                var firstDataRow = headerRowIndex + 1;
                var lastRow = worksheet.LastRowUsed()?.RowNumber() ?? firstDataRow;
                // Reads at most 2001 data rows after the header. For example, with the header on
                // row 6, data runs from row 7 to row 2007 at most.
                lastRow = Math.Min(lastRow, firstDataRow + 2000); // Limit to 2000 rows
                
                int totalRows = lastRow - firstDataRow + 1;
                int rowsProcessed = 0;
                int actualRowIndex = 0;

                // Use ClosedXML's direct row access instead of foreach loop
                for (int row = firstDataRow; row <= lastRow; row++)
                {
                    actualRowIndex++;

                    // Granular progress updates every 5 rows (smaller batches)
                    if (actualRowIndex % 5 == 0 || actualRowIndex == 1 || actualRowIndex == totalRows)
                    {
                        // Map row processing progress from 30% to 70% (40% range)
                        double rowProgress = 0.3 + (0.4 * ((double)actualRowIndex / Math.Max(totalRows, 1)));
                        progressCallback?.Invoke(rowProgress);

                        // Yield control to keep UI responsive
                        await Task.Yield();
                    }

                    var dataRow = worksheet.Row(row);
                    var values = new object[_dtpoamimport.Columns.Count];
                    bool hasData = false;
                    
                    // Initialize all values to DBNull
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = DBNull.Value;
                    }
                    
                    // Fill values for mapped columns
                    foreach (var mapping in columnMappings)
                    {
                        int excelColIndex = mapping.Key;
                        int dtColIndex = mapping.Value;

                        try
                        {
                            var cellText = dataRow.Cell(excelColIndex).GetString()?.Trim();
                            if (!string.IsNullOrEmpty(cellText))
                            {
                                hasData = true;
                                values[dtColIndex] = cellText;
                            }
                        }
                        catch
                        {
                            // Cell access error - leave as DBNull
                        }
                    }

                    // Add row if it has data

                    if (hasData)
                    {
                        _dtpoamimport.Rows.Add(values);
                        rowsProcessed++;
                    }
                }

                // Progress update after data rows processed
                progressCallback?.Invoke(0.7); // 70% - Data extraction complete

                // Process POA&M ID logic
                if (_dtpoamimport.Rows.Count > 0)
                {
                    // Must run before PopulateDteMASSPOAM so that the copied table already has its
                    // IDs filled in.
                    ProcessPOAMIDs();
                }

                // Progress update after ID processing
                progressCallback?.Invoke(0.8); // 80% - ID processing complete

                // Populate dteMASSPOAM from _dtpoamimport
                await PopulateDteMASSPOAM(_dtpoamimport);

                progressCallback?.Invoke(0.9); // 90% - Ready for application load
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Processes POA&M ID logic: forward fill for ID column, empty string vs previous ID logic for POA&M Item ID
        /// </summary>
        private void ProcessPOAMIDs()
        {
            // Get last used ID
            string lastUsedID = "";
            string lastUsedPOAMID = "";
            // Once any row has its own ID, blank IDs copy the last ID. Until then, they borrow the
            // last POA&M Item ID instead.
            bool lastUsedIDUsed = false;
            
            // Process each row - assume column names are already correct
            foreach (DataRow _dr in _dtpoamimport.Rows)
            {
                // Process POA&M Item ID column first (simpler logic)
                if (_dtpoamimport.Columns.Contains("POA&M Item ID"))
                {
                    string poamItemId = _dr["POA&M Item ID"]?.ToString() ?? "";
                    if (!string.IsNullOrEmpty(poamItemId))
                    {
                        lastUsedPOAMID = poamItemId;
                    }
                    else if (!string.IsNullOrEmpty(lastUsedPOAMID))
                    {
                        _dr["POA&M Item ID"] = lastUsedPOAMID;
                    }
                }
                
                // Process ID column (forward fill if empty)
                if (_dtpoamimport.Columns.Contains("ID"))
                {
                    string id = _dr["ID"]?.ToString() ?? "";
                    if (!string.IsNullOrEmpty(id))
                    {
                        lastUsedID = id;
                        lastUsedIDUsed = true;
                    }
                    else if (lastUsedIDUsed && !string.IsNullOrEmpty(lastUsedID))
                    {
                        _dr["ID"] = lastUsedID;
                    }
                    else if (!string.IsNullOrEmpty(lastUsedPOAMID))
                    {
                        _dr["ID"] = lastUsedPOAMID;
                    }
                }
            }
        }


        /// <summary>
        /// Loads POA&M data from Excel worksheet
        /// </summary>
        /// <param name="worksheet">The parsed Excel worksheet containing POA&M data</param>
        public static async Task LoadPOAMData(Worksheet worksheet)
        {
            
            // Clear existing data
            await ClearPOAMData();
            
            // Create columns using parsed worksheet
            await createPOAMcolumns(worksheet);
            
            // Add rows using parsed worksheet
            await addPOAMrows(worksheet);

            // Populate dteMASSPOAM from _dtpoamimport
            await PopulateDteMASSPOAM(_dtpoamimport);
        }
        
        /// <summary>
        /// Clears existing POA&M data
        /// </summary>
        public static async Task ClearPOAMData()
        {
            // Clear existing data
            _dtpoamimport.Clear();
            // Columns are cleared too, because each file rebuilds its schema from its own headers.
            _dtpoamimport.Columns.Clear();
            
            // Clear the reference data store
            _dteMASSPOAM.Clear();
            _dteMASSPOAM.Columns.Clear();
        }
        
        /// <summary>
        /// Creates DataTable columns from Excel worksheet headers
        /// </summary>
        /// <param name="worksheet">The Excel worksheet</param>
        public static async Task createPOAMcolumns(Worksheet worksheet)
        {
            // Indexes are zero-based, so 6 is the seventh row. Column reading stops at the first
            // blank header after the first column.
            int cellRow = 6;
            int POAMCol = 0;
            while (true)
            {
                string writtenCell = worksheet.Cells[cellRow, POAMCol].GetValue().Value.RawValue
                    ?.Replace("\r", "")
                    .Replace("\n", "") ?? string.Empty;
                if (string.IsNullOrEmpty(writtenCell))
                {
                    if (POAMCol == 0)
                    {
                        writtenCell = "ID";
                    } else
                    {
                        break;
                    }
                }
                // In eMASS, if the first column is blank and the first column name is
                // Control Vulnerability Description beginning in column 2.
                if (writtenCell == "Control Vulnerability Description")
                {
                    if (POAMCol == 0)
                    {
                        writtenCell = "ID";
                    }
                }
                // Duplicate headers get the column number appended, so each header keeps its own column.
                if (_dtpoamimport.Columns.Contains(writtenCell))
                {
                    writtenCell = $"{writtenCell}_{POAMCol}";
                }
                if (!_dtpoamimport.Columns.Contains(writtenCell))
                {
                    _dtpoamimport.Columns.Add(writtenCell, typeof(string));
                }
                POAMCol++;
            }
        }
        
        /// <summary>
        /// Adds data rows from Excel worksheet to DataTable
        /// </summary>
        /// <param name="worksheet">The Excel worksheet</param>
        public static async Task addPOAMrows(Worksheet worksheet)
        {
            int cellRow = 6;
            // Data starts on the row directly below the fixed header row.
            int lastUsedRow = cellRow+1;
            int POAMCol = 0;
            while (true)
            {
                string writtenCell = worksheet.Cells[cellRow, POAMCol].GetValue().Value.RawValue ?? string.Empty;
                if (string.IsNullOrEmpty(writtenCell))
                {
                    if (POAMCol == 0)
                    {
                        writtenCell = "ID";
                    }
                    else
                    {
                        break;
                    }
                }
                if (!_dtpoamimport.Columns.Contains(writtenCell))
                {
                    _dtpoamimport.Columns.Add(writtenCell, typeof(string));
                }
                POAMCol++;
            }

            // Add rows using parsed worksheet
            int totalrows = worksheet.UsedCellRange.RowCount;
            // The loop ends at the last row of the used range.
            for (int currRow = lastUsedRow; currRow < worksheet.UsedCellRange.FromIndex.RowIndex + totalrows; currRow++)
            {
                var _rowtake = new List<object>();
                for (int i = 0; i < POAMCol; i++)
                {
                    var cellValue = worksheet.Cells[currRow, i].GetValue().Value.RawValue;
                    _rowtake.Add(string.IsNullOrEmpty(cellValue) ? DBNull.Value : cellValue);
                }
                // Ensure row has correct number of columns
                while (_rowtake.Count < _dtpoamimport.Columns.Count)
                {
                    _rowtake.Add(DBNull.Value);
                }
                // Always true after the padding above, unless the row has more values than the
                // table has columns.
                if (_rowtake.Count == _dtpoamimport.Columns.Count)
                {
                    _dtpoamimport.Rows.Add(_rowtake.ToArray());
                }
            }

            // Handles updating rows to be appropriate for the Report
            string lastUsedID = "";
            string lastUsedPOAMID = "";
            var idCheck = false;
            foreach (DataRow _dr in _dtpoamimport.Rows)
            {
                if (_dr.Table.Columns.Contains("POA&M Item ID") && _dr["POA&M Item ID"].ToString()!= "")
                {
                    lastUsedPOAMID = _dr.Field<string>("POA&M Item ID");                
                }
                else if (_dr.Table.Columns.Contains("POA&M Item ID"))
                {
                    _dr["POA&M Item ID"] = lastUsedPOAMID;
                }
                if (_dr.Table.Columns.Contains("ID") && _dr["ID"].ToString() != "")
                {
                    lastUsedID = _dr.Field<string>("ID");
                    idCheck = true;
                }
                else if (_dr.Table.Columns.Contains("ID"))
                {
                    // A blank item ID is set to the last item ID, or to an empty string before any
                    // is seen. A blank ID follows the same rule as ProcessPOAMIDs.
                    _dr["ID"] = idCheck == true? lastUsedID : lastUsedPOAMID;
                }

            }
         }
        
        /// <summary>
        /// Populates _dteMASSPOAM from _dtpoamimport with proper schema
        /// </summary>
        /// <param name="_dtpoamimport">The imported POA&M data table</param>
        private static async Task PopulateDteMASSPOAM(DataTable _dtpoamimport)
        {
            if (_dtpoamimport == null)
                return;

            try
            {
                // Clear existing data
                VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Clear();
                VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Columns.Clear();

                // Add ID column first (required by dteMassUpdated)
                VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Columns.Add("ID", typeof(string));

                // Copy columns from _dtpoamimport
                foreach (DataColumn col in _dtpoamimport.Columns)
                {
                    // Skip the "ID" column since we already added it
                    if (col.Ordinal != 0 && !VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Columns.Contains(col.ColumnName))
                    {
                        VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Columns.Add(col.ColumnName, typeof(string));
                    }
                }

                // Copy rows
                foreach (DataRow sourceRow in _dtpoamimport.Rows)
                {
                    var newRow = VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.NewRow();

                    // Set ID from first column value
                    newRow["ID"] = sourceRow[0] ?? DBNull.Value;

                    // Copy values for the remaining columns
                    foreach (DataColumn sourceCol in _dtpoamimport.Columns)
                    {
                        if (sourceCol.Ordinal != 0 && VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Columns.Contains(sourceCol.ColumnName))
                        {
                            newRow[sourceCol.ColumnName] = sourceRow[sourceCol.ColumnName] ?? DBNull.Value;
                        }
                    }

                    VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM.Rows.Add(newRow);
                }

            }
            catch
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Result class for POA&M file loading operations
    /// </summary>
    public class POAMLoadResult
    {
        public bool Success { get; set; }
        public System.Data.DataTable? DataTable { get; set; }
        public int RecordCount { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
    }
}
