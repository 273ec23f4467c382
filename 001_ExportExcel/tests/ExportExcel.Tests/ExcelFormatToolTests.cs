using System;
using System.IO;
using System.Reflection;
using ClosedXML.Excel;
using Xunit;

namespace ExportExcel.Tests
{
    public class ExcelFormatToolTests
    {
        static string vsTempFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        [Fact]
        public void ProgramWritesCSVAsFormattedWorkbook()
        {
            string strCSV = Path.Combine(vsTempFolder(), "data.csv");
            File.WriteAllText(strCSV, "Name,Qty,Price,Note\nApple,3,1.25,NaN\nPear,-10,2e3,\"ripe, \"\"soft\"\"\"\n");

            Assembly.Load("ExportExcel").EntryPoint.Invoke(null, new object[] { new string[] { strCSV } });

            using (XLWorkbook wbBook = new XLWorkbook(Path.ChangeExtension(strCSV, ".xlsx")))
            {
                IXLWorksheet wsSheet = wbBook.Worksheet(1);
                Assert.Equal("Name", wsSheet.Cell(1, 1).GetText());
                Assert.Equal("Price", wsSheet.Cell(1, 3).GetText());
                Assert.True(wsSheet.Cell(1, 2).Style.Font.Bold);
                Assert.False(wsSheet.Cell(2, 2).Style.Font.Bold);
                Assert.Equal("Apple", wsSheet.Cell(2, 1).GetText());
                Assert.Equal(3, wsSheet.Cell(2, 2).GetDouble());
                Assert.Equal(1.25, wsSheet.Cell(2, 3).GetDouble());
                Assert.Equal("Pear", wsSheet.Cell(3, 1).GetText());
                Assert.Equal(-10, wsSheet.Cell(3, 2).GetDouble());
                Assert.Equal(2000, wsSheet.Cell(3, 3).GetDouble());
                Assert.Equal("NaN", wsSheet.Cell(2, 4).GetText());
                Assert.Equal("ripe, \"soft\"", wsSheet.Cell(3, 4).GetText());
                Assert.Equal(3, wsSheet.LastRowUsed().RowNumber());
                Assert.Equal(4, wsSheet.LastColumnUsed().ColumnNumber());
            }
        }

        [Fact]
        public void MissingCSVGivesFalseAndNoWorkbook()
        {
            string strCSV = Path.Combine(vsTempFolder(), "missing.csv");

            Assert.False(ExcelExportDLL.ExcelFormatTool.DllEntryMain(strCSV));
            Assert.False(File.Exists(Path.ChangeExtension(strCSV, ".xlsx")));
        }
    }
}
