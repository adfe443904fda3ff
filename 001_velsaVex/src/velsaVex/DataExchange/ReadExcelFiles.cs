using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Reads an .xlsx workbook (every worksheet a DataTable, first row as headers) or a .csv file
    /// (one table, ';'-separated, first line as headers) into a DataSet, and writes tables back
    /// into a copy of a workbook template.
    /// </summary>
    public class ReadExcelFiles
    {
        /// <summary>
        /// The DataSet is named after the file without extension; each table after its sheet, or
        /// after the file for a .csv.
        /// </summary>
        public DataSet ReadSpreadsheet(string NameFile, bool readOnly = false)
        {
            if (string.Equals(Path.GetExtension(NameFile), ".csv", StringComparison.OrdinalIgnoreCase))
                return ColumnReadInCSV(NameFile);

            DataSet ds = new DataSet(Path.GetFileNameWithoutExtension(NameFile));

            using (SpreadsheetDocument document = SpreadsheetDocument.Open(NameFile, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                foreach (Sheet sh in workbookPart.Workbook.Sheets.Elements<Sheet>())
                {
                    var worksheetPart = (WorksheetPart)workbookPart.GetPartById(sh.Id.Value);
                    ds.Tables.Add(ReadWorksheet(worksheetPart, sh.Name, document));
                }
            }
            return ds;
        }

        public DataSet ReadExcel(string NameFile, bool readOnly) => ReadSpreadsheet(NameFile, readOnly);
        public DataSet ReadExcelFile(string NameFile, bool readOnly) => ReadSpreadsheet(NameFile, readOnly);
        public DataSet ReadExcelAndConvertToDataSet(string NameFile, bool readOnly) => ReadSpreadsheet(NameFile, readOnly);
        public DataSet GetDatiArticolo(string NameFile, bool readOnly) => ReadSpreadsheet(NameFile, readOnly);
        public DataSet readAllFIleExcel(string NameFile, bool readOnly) => ReadSpreadsheet(NameFile, readOnly);
        public DataSet TransformFromExcel(string NameFile, bool readOnly) => ReadSpreadsheet(NameFile, readOnly);
        public DataSet ReadCSV(string NameFile, bool readOnly) => ColumnReadInCSV(NameFile);

        /// <summary>
        /// One table named after the file. Values are split on ';'; a line with fewer values than
        /// headers leaves the remaining columns empty, extra values are dropped.
        /// </summary>
        public DataSet ColumnReadInCSV(string NameFile)
        {
            DataSet ds = new DataSet(Path.GetFileNameWithoutExtension(NameFile));
            DataTable dt = ds.Tables.Add(Path.GetFileNameWithoutExtension(NameFile));
            string[] lines = File.ReadAllLines(NameFile);
            if (lines.Length == 0)
                return ds;

            foreach (string header in lines[0].Split(';'))
                dt.Columns.Add(header.Trim());

            foreach (string line in lines.Skip(1))
            {
                if (string.IsNullOrWhiteSpace(line))
                    continue;
                dt.Rows.Add(line.Split(';').Take(dt.Columns.Count).Cast<object>().ToArray());
            }
            return ds;
        }

        /// <summary>
        /// Copies the template to ExportFile and, for each table of the DataSet, writes its rows
        /// under the header row of the sheet with the same name, as text cells in column order.
        /// </summary>
        public void WriteSpreadsheet(DataSet data, string ExportFile, string TemplateFile)
        {
            File.Copy(TemplateFile, ExportFile, true);

            using (SpreadsheetDocument document = SpreadsheetDocument.Open(ExportFile, true))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                foreach (Sheet sh in workbookPart.Workbook.Sheets.Elements<Sheet>())
                {
                    DataTable dt = data.Tables[sh.Name];
                    if (dt == null)
                        continue;

                    SheetData sheetData = ((WorksheetPart)workbookPart.GetPartById(sh.Id.Value)).Worksheet.GetFirstChild<SheetData>();
                    foreach (Row old in sheetData.Elements<Row>().Skip(1).ToList())
                        old.Remove();

                    uint rowIndex = 2;
                    foreach (DataRow dr in dt.Rows)
                    {
                        Row row = new Row() { RowIndex = rowIndex };
                        for (int c = 0; c < dt.Columns.Count; c++)
                        {
                            row.Append(new Cell()
                            {
                                CellReference = GetColumnLetters(c + 1) + rowIndex,
                                DataType = CellValues.InlineString,
                                InlineString = new InlineString(new Text(Convert.ToString(dr[c]) ?? ""))
                            });
                        }
                        sheetData.Append(row);
                        rowIndex++;
                    }
                }
                workbookPart.Workbook.Save();
            }
        }

        /// <summary>
        /// Columns stop at the first empty header cell. Cells are placed by their reference, so
        /// cells left out of the XML leave their column empty.
        /// </summary>
        private DataTable ReadWorksheet(WorksheetPart sheetPart, string sheetName, SpreadsheetDocument document)
        {
            DataTable dt = new DataTable(sheetName);
            SheetData sheetData = sheetPart.Worksheet.Elements<SheetData>().First();
            List<Row> rows = sheetData.Elements<Row>().ToList();
            if (rows.Count == 0)
                return dt;

            foreach (Cell cell in rows[0].Elements<Cell>())
            {
                string header = ReadCell(document, cell);
                if (string.IsNullOrEmpty(header))
                    break;
                dt.Columns.Add(header);
            }

            foreach (Row dsrow in rows.Skip(1))
            {
                object[] values = new object[dt.Columns.Count];
                bool any = false;
                int position = 0;
                foreach (Cell cell in dsrow.Elements<Cell>())
                {
                    int colIndex = cell.CellReference != null ? GetColumnIndexFromName(GetColumnName(cell.CellReference)) - 1 : position;
                    position = colIndex + 1;
                    if (colIndex < dt.Columns.Count)
                    {
                        values[colIndex] = ReadCell(document, cell);
                        any = true;
                    }
                }
                if (any)
                    dt.Rows.Add(values);
            }
            return dt;
        }

        private string ReadCell(SpreadsheetDocument document, Cell cell)
        {
            string cellValue = cell.CellValue?.InnerText;

            if (cell.DataType != null)
            {
                if (cell.DataType.Value == CellValues.SharedString)
                    return document.WorkbookPart.SharedStringTablePart.SharedStringTable.ChildElements[int.Parse(cellValue)].InnerText;
                if (cell.DataType.Value == CellValues.InlineString)
                    return cell.InlineString?.InnerText;
            }
            return cellValue;
        }

        public static string GetColumnName(string cellReference)
        {
            return new Regex("[A-Za-z]+").Match(cellReference).Value;
        }

        /// <summary>"A"=1, "Z"=26, "AA"=27.</summary>
        public static int GetColumnIndexFromName(string columnName)
        {
            int number = 0;
            foreach (char c in columnName.ToUpperInvariant())
                number = number * 26 + (c - 'A' + 1);
            return number;
        }

        private static string GetColumnLetters(int number)
        {
            string name = "";
            for (; number > 0; number = (number - 1) / 26)
                name = (char)('A' + (number - 1) % 26) + name;
            return name;
        }
    }
}
