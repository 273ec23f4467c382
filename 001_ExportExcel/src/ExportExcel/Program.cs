/*
 * Forwards the first command-line argument to ExcelFormatTool.DllEntryMain, doing nothing without
 * arguments.
 */
using System;

namespace ExportExcel
{
    class Program
    {
        static void Main(string[] args)
        {
            // Guards args[0] below, which would throw on an empty array.
            if (args.Length.Equals(0))
            {
                return;
            }
            ExcelExportDLL.ExcelFormatTool.DllEntryMain(args[0]);
        }
    }
}
