using System;
using System.IO;
using RenviTix.INIProcess;
using Xunit;

namespace INIProcess.Tests
{
    public class INI_CodecTests
    {
        readonly string strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public INI_CodecTests()
        {
            Directory.CreateDirectory(strFolder);
        }

        string vsMergedLog(string strINIFile)
        {
            string strLogFile = Path.Combine(strFolder, "app.log");
            File.WriteAllText(strLogFile, "12:00 started\n12:01 stopped\n");
            File.WriteAllText(strINIFile, "; settings\r\n[General]\r\nName=demo\r\nSize=42\r\n");
            Assert.True(INI_Codec.vbMergeFile(strLogFile, strINIFile));
            return strLogFile;
        }

        [Fact]
        public void MergedINIHasMatchingCRCAndExtractsUnchanged()
        {
            string strINIFile = Path.Combine(strFolder, "app.ini");
            string strOutFile = Path.Combine(strFolder, "out.ini");
            string strLogFile = vsMergedLog(strINIFile);
            ushort uin16FileCRC = 0;
            ushort uin16CalculateCRC = 0;

            Assert.True(INI_Codec.vbGetLogFileCRC(strLogFile, ref uin16FileCRC, ref uin16CalculateCRC));
            Assert.Equal(uin16CalculateCRC, uin16FileCRC);
            Assert.NotEqual(0, uin16FileCRC);
            Assert.True(INI_Codec.vbExtractINIFilefromLogFile(strLogFile, strOutFile));
            Assert.Equal(File.ReadAllBytes(strINIFile), File.ReadAllBytes(strOutFile));
        }

        [Fact]
        public void LogChangedAfterMergeGivesOtherCRC()
        {
            string strLogFile = vsMergedLog(Path.Combine(strFolder, "app.ini"));
            ushort uin16FileCRC = 0;
            ushort uin16CalculateCRC = 0;
            byte[] byaLog = File.ReadAllBytes(strLogFile);
            byaLog[3] ^= 1;
            File.WriteAllBytes(strLogFile, byaLog);

            Assert.True(INI_Codec.vbGetLogFileCRC(strLogFile, ref uin16FileCRC, ref uin16CalculateCRC));
            Assert.NotEqual(uin16CalculateCRC, uin16FileCRC);
        }

        [Fact]
        public void MergingMissingINIFails()
        {
            string strLogFile = Path.Combine(strFolder, "app.log");
            File.WriteAllText(strLogFile, "12:00 started\n");

            Assert.False(INI_Codec.vbMergeFile(strLogFile, Path.Combine(strFolder, "missing.ini")));
            Assert.Equal("12:00 started\n", File.ReadAllText(strLogFile));
        }

        [Fact]
        public void LogWithoutMergedINIGivesFalse()
        {
            string strLogFile = Path.Combine(strFolder, "app.log");
            string strOutFile = Path.Combine(strFolder, "out.ini");
            ushort uin16FileCRC = 0;
            ushort uin16CalculateCRC = 0;
            File.WriteAllText(strLogFile, "12:00 started\n");

            Assert.False(INI_Codec.vbGetLogFileCRC(strLogFile, ref uin16FileCRC, ref uin16CalculateCRC));
            Assert.False(INI_Codec.vbExtractINIFilefromLogFile(strLogFile, strOutFile));
            Assert.False(INI_Codec.vbExtractINIFilefromLogFile(Path.Combine(strFolder, "missing.log"), strOutFile));
            Assert.False(File.Exists(strOutFile));
        }

        [Fact]
        public void IniWriteValueAddsThenReplacesKey()
        {
            string strINIFile = Path.Combine(strFolder, "new.ini");

            INI_Codec.vfIniWriteValue(strINIFile, "General", "Name", "first");
            Assert.Equal("[General]\nName=first\n", File.ReadAllText(strINIFile));

            INI_Codec.vfIniWriteValue(strINIFile, "general", "NAME", "second");
            INI_Codec.vfIniWriteValue(strINIFile, "Other", "Size", "7");
            INI_Codec.vfIniWriteValue(strINIFile, "General", "Mode", "fast");
            Assert.Equal("[General]\nNAME=second\nMode=fast\n[Other]\nSize=7\n", File.ReadAllText(strINIFile));
        }
    }
}
