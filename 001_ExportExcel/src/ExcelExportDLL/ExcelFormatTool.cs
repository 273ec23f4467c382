using System;
using System.IO;
using System.Globalization;
using ClosedXML.Excel;
using Microsoft.VisualBasic.FileIO;

namespace ExcelExportDLL
{
    public static class ExcelFormatTool
    {
        public static bool DllEntryMain(string strCSVFile)
        {
            if (!File.Exists(strCSVFile))
            {
                return false;
            }

            try
            {
                string[] straLines = File.ReadAllLines(strCSVFile);

                using (XLWorkbook wbBook = new XLWorkbook())
                {
                    IXLWorksheet wsSheet = wbBook.Worksheets.Add("Sheet1");

                    for (int intRow = 0; intRow < straLines.Length; intRow++)
                    {
                        // quoted fields may hold commas and doubled quotes
                        string[] straFields;
                        using (TextFieldParser tfpLine = new TextFieldParser(new StringReader(straLines[intRow])))
                        {
                            tfpLine.SetDelimiters(",");
                            tfpLine.TrimWhiteSpace = false;
                            straFields = tfpLine.ReadFields() ?? new string[0];
                        }
                        for (int intCol = 0; intCol < straFields.Length; intCol++)
                        {
                            double dblValue;
                            IXLCell cellField = wsSheet.Cell(intRow + 1, intCol + 1);
                            if (double.TryParse(straFields[intCol], NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue) && double.IsFinite(dblValue))
                            {
                                cellField.Value = dblValue;
                            }
                            else
                            {
                                cellField.Value = straFields[intCol];
                            }
                        }
                    }

                    // format: bold heading row, columns widened to their contents
                    wsSheet.Row(1).Style.Font.Bold = true;
                    wsSheet.Columns().AdjustToContents();

                    wbBook.SaveAs(Path.ChangeExtension(strCSVFile, ".xlsx"));
                }
            }
            catch (Exception e) { return false; }

            return true;
        }
    }
}
