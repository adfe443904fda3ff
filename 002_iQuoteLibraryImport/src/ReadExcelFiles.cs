/*
 * Reads an .xlsx workbook with the Open XML SDK into a DataSet with one DataTable per worksheet.
 * ReadXLSFile opens the file read-only and matches each worksheet part to its Sheet entry by
 * relationship id to get the table name. It then passes the part to ReadWorksheet, which takes
 * column names from the first row. Data rows are filled by cell reference: GetColumnName and
 * GetColumnIndexFromName place each value in its column, and ReadCell resolves shared strings.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace iQuoteLibraryImport
{
    public class ReadExcelFiles
    {
        public DataSet ReadXLSFile(string NameFile)
        {
            DataSet ds = new DataSet(Path.GetFileNameWithoutExtension(NameFile));

            using (SpreadsheetDocument document = SpreadsheetDocument.Open(NameFile, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                IEnumerable<WorksheetPart> worksheetParts = workbookPart.WorksheetParts;
                List<Sheet> sheets = workbookPart.Workbook.Sheets.Cast<Sheet>().ToList();

                // Writes each sheet's id, name and sheet id to the console; this has no effect on
                // the result.
                sheets.ForEach(c => Console.WriteLine(String.Format("Id:{0}, Name:{1}, SheetId:{2}", c.Id.Value, c.Name.Value, c.SheetId.Value)));
                             
                foreach (var worksheetPart in worksheetParts)
                {
                    string relationshipId = workbookPart.GetIdOfPart(worksheetPart);
                    Sheet sh = sheets.FirstOrDefault(c => c.Id.HasValue && c.Id.Value == relationshipId);

                    // Tables are added in the order WorksheetParts yields the parts.
                    ds.Tables.Add(ReadWorksheet(worksheetPart, sh.Name, document));

                }
            }
            return ds;

        }
        private DataTable ReadWorksheet(WorksheetPart sheetPart, string sheetName, SpreadsheetDocument document)
        {
            SheetData sheetData = sheetPart.Worksheet.Elements<SheetData>().First();
            String header = "";
            // The last row's 1-based RowIndex sets the bound of the data loop below.
            uint totalSheetRows = ((Row)sheetData.LastChild).RowIndex.Value;

            var firstRow = (Row)sheetData.ElementAt(0);
            int totalHeaderColumns = 0;

            DataTable dt = new DataTable(sheetName);

            //iterate Headers
            foreach (Cell cell in firstRow.Elements<Cell>())
            {
                header = ReadCell(document, cell);

                // Header columns stop at the first empty header text or the first header cell with
                // no value; later cells in that row are ignored.
                if (string.IsNullOrEmpty(header))
                    break;

                DataColumn dc = dt.Columns.Add(header);
                totalHeaderColumns++;

            }

            List<string> row = new List<string>();

            // Walks row element positions from 1 up to the last RowIndex minus one, skipping the
            // header at position 0. With contiguous rows 1 to 5 there are five elements, and
            // positions 1 to 4 are read.
            for (uint i = 1; i < totalSheetRows; i++)
            {
                row.Clear();
                Row dsrow = null;
                try
                {
                    dsrow = (Row)sheetData.ElementAt((int)i);
                }
                catch
                {
                    // Positions past the number of row elements make ElementAt throw, and those
                    // positions are skipped.
                    continue;
                }

                int j = 0;
                foreach (Cell cell in dsrow.Elements<Cell>())
                {

                    var colCellName = GetColumnName(cell.CellReference);

                    var colIndex = GetColumnIndexFromName(colCellName);


                    colIndex = colIndex - 1;

                    // Cells whose column lies beyond the header columns are dropped.
                    if (dt.Columns.Count > colIndex)
                    {
                        // Gaps are padded with empty strings. For example, a first cell at C5
                        // gives colIndex 2, so two empty values are added before it and j becomes
                        // 3.
                        if (j < colIndex)
                        {
                            if (j < dt.Columns.Count)
                            {
                                do
                                {
                                    row.Add("");
                                    j++;
                                } while (j < colIndex && j < dt.Columns.Count);
                            }
                        }

                        row.Add(ReadCell(document, cell));
                        j++;
                    }

                }
                // Rows with no cells in range are not added, and shorter rows leave their trailing
                // columns to the DataTable defaults.
                if (row.Count > 0)
                    dt.Rows.Add(row.ToArray());
            }
            return dt;
        }
        private string ReadCell(SpreadsheetDocument document, Cell cell)
        {
            string cellValue = cell.CellValue?.InnerText;

            if (cell.DataType != null)
            {
                if (cell.DataType.Value == CellValues.SharedString)
                {
                    var stringTablePart = document.WorkbookPart.SharedStringTablePart;
                    var values = stringTablePart.SharedStringTable.ChildElements;

                    // A shared-string cell stores an index into the workbook's shared string
                    // table. Other types return the raw CellValue text, or null when the cell has
                    // no value.
                    return values[Int32.Parse(cellValue)].InnerText;
                }
            }
            return cellValue;
        }

        public static string GetColumnName(string cellReference)
        {
            Regex nameRegex = new Regex("[A-Za-z]+");
            return nameRegex.Match(cellReference).Value;
        }

        public static int? GetColumnIndexFromName(string columnName)
        {
            int number = 0;
            int pow = 1;
            for (int i = columnName.Length - 1; i >= 0; i--)
            {
                // Uses base 26 with A=1: for AB, B gives 2 and A gives 1*26, so the result is 28.
                number += (columnName[i] - 'A' + 1) * pow;
                pow *= 26;
            }
            return number;
        }
    }
}
