using System;
using RenviTix.INIProcess;

namespace INIProcessExample
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 6)
            {
                Console.WriteLine("usage: INIProcessExample <logFile> <iniFile> <section> <key> <value> <extractedIniFile>");
                return;
            }

            ushort uin16FileCRC = 0;
            ushort uin16CalculateCRC = 0;

            INI_Codec.vfIniWriteValue(args[1], args[2], args[3], args[4]);
            Console.WriteLine("vfIniWriteValue: [" + args[2] + "] " + args[3] + "=" + args[4] + " written to " + args[1]);
            Console.WriteLine("vbMergeFile: " + INI_Codec.vbMergeFile(args[0], args[1]));
            bool bRet = INI_Codec.vbGetLogFileCRC(args[0], ref uin16FileCRC, ref uin16CalculateCRC);
            Console.WriteLine("vbGetLogFileCRC: " + bRet + ", stored CRC 0x" + uin16FileCRC.ToString("X4") + ", calculated CRC 0x" + uin16CalculateCRC.ToString("X4"));
            Console.WriteLine("vbExtractINIFilefromLogFile: " + INI_Codec.vbExtractINIFilefromLogFile(args[0], args[5]));
        }
    }
}
