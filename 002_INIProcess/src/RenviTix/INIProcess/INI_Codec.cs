using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;


namespace RenviTix.INIProcess
{
    public static class INI_Codec
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileSection(string section, IntPtr keyValue, int size, string filePath);

        public static bool vbMergeFile(string strLogFile, string strINIFile)
        {
            bool bRet = true;
            bRet = vbByteArrayToFile(strLogFile, vbyaEncodeINIFile(strINIFile));
            if (bRet == false) 
            {
                return false;
            }

            ushort u16FileCRC = vuin16CaculateFileCRC(strLogFile);
            if (u16FileCRC == 0) 
            {
                return false;
            }

            byte[] baCRC;
            baCRC = new byte[2] {
                Convert.ToByte((u16FileCRC >> 8) & 0xFF),
                Convert.ToByte(u16FileCRC & 0xFF) };

            bRet = vbByteArrayToFile(strLogFile, vbyaASCIIBuffertoUTF8forDataHiding(baCRC));
            if (bRet == false)
            {
                return false;
            }

            return true;
        }

        static byte[] vbyaEncodeINIFile(string strINIFile)
        {
            if (!File.Exists(strINIFile))
            {
                return null;
            }

            try
            {
                using (FileStream fs = File.Open(strINIFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    int intLength = Convert.ToInt32(fs.Length);
                    byte[] byaASCII = br.ReadBytes(intLength);
                    return vbyaASCIIBuffertoUTF8forDataHiding(byaASCII);
                }
            }
            catch (Exception e) { return null; }
        }

        static bool vbByteArrayToFile(string strFileName, byte[] byaByteArray)
        {
            try
            {
                using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Write, FileShare.Read))
                {
                    fs.Seek(0, SeekOrigin.End);
                    fs.Write(byaByteArray, 0, byaByteArray.Length);
                }

                return true;
            }
            catch (Exception e) { return false; }
        }

        static ushort vuin16CaculateFileCRC(string strFileName)
        {
            ushort u16FileCRC = 0;

            if (File.Exists(strFileName) == false)
            {
                return 0;
            }
			
            try
            {
                using (FileStream fs = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    int intLength = Convert.ToInt32(fs.Length);
                    byte[] baLog = br.ReadBytes(intLength);
                    u16FileCRC = vuin16CaculateCRC(baLog);
                }
            }
            catch (Exception e) { return 0; }

            return u16FileCRC;
        }

        static byte[] vbyaASCIIBuffertoUTF8forDataHiding(byte[] byaASCII)
        {
            int intASCIILength = byaASCII.Length;

            // insert 0xE0 as high byte of each byte of the buffer to be encoded
            intASCIILength *= 2;
            byte[] byaASCIIwith0x380 = new byte[intASCIILength];

            for (int i = 0; i < intASCIILength; i += 2)
            {
                byaASCIIwith0x380[i] = byaASCII[i / 2];
                byaASCIIwith0x380[i + 1] = 0xe0;
            }

            // encode from Unicode to UTF8
            byte[] byaUTF8 = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, byaASCIIwith0x380);
            return byaUTF8;
        }

        public static void vfIniWriteValue(string strPath, string strSection, string strKey, string strValue)
        {
            WritePrivateProfileString(strSection, strKey, strValue, strPath);
        }

        public static bool vbGetLogFileCRC(string strFileName, ref ushort uin16FileCRC, ref ushort uin16CalculateCRC)
        {
            if (strFileName == null)
            {
                return false;
            }
            if (File.Exists(strFileName) == false)
            {
                return false;
            }

            string strLine = vsReadLastLine(strFileName, Encoding.UTF8, "\n");
            if(strLine == null)
            {
                return false;
            }
            uin16FileCRC = 0;
            uin16CalculateCRC = 0;

            byte[] fb = Encoding.UTF8.GetBytes(strLine);
            if (fb.Length < 6)
            {
                return false;
            }
            byte[] UTF8Input = new byte[6];
            Array.Copy(fb, fb.Length - 6, UTF8Input, 0, 6);

            byte[] ASCIIInput = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, UTF8Input);

            uin16FileCRC = Convert.ToUInt16((ASCIIInput[0] << 8) | ASCIIInput[2]);
            uin16CalculateCRC = vuin16CaculateDecodeFileCRC(strFileName);

            return true;
        }

        public static bool vbExtractINIFilefromLogFile(string strLogFileName, string strINIFileName)
        {
            if ((strLogFileName == null) || (strINIFileName == null) || (File.Exists(strLogFileName) == false))
            {
                return false;
            }

            string strLine = vsReadLastLine(strLogFileName, Encoding.UTF8, "\n");
            if (strLine == null)
            {
                return false;
            }

            // remove last 6 bytes
            byte[] fb = Encoding.UTF8.GetBytes(strLine);
            if (fb.Length < 6)
            {
                return false;
            }
            byte[] UTF8Input = new byte[fb.Length - 6];
            Array.Copy(fb, 0, UTF8Input, 0, UTF8Input.Length);

            // remove the inserted 0xE0 high bytes
            byte[] ASCIIInput = Encoding.Convert(Encoding.UTF8, Encoding.Unicode, UTF8Input);
			
			byte[] ASCIIOutput = new byte[ASCIIInput.Length / 2];
            for (int intIdx = 0, intLen = ASCIIInput.Length; intIdx < intLen; intIdx += 2)
            {
                ASCIIOutput[intIdx / 2] = ASCIIInput[intIdx];
            }

            // save out file
            try
            {
                using (FileStream fs = File.Open(strINIFileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    BinaryWriter bw = new BinaryWriter(fs);
                    bw.Write(ASCIIOutput);
                }
            }
            catch (Exception e) { return false; }

            return true;
        }

        static ushort vuin16CaculateDecodeFileCRC(string strFileName)
        {
            ushort u16FileCRC = 0;

            if (File.Exists(strFileName) == false)
            {
                return 0;
            }

            try
            {
                using (FileStream fs = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryReader br = new BinaryReader(fs);
                    int intLength = Convert.ToInt32(fs.Length);
                    byte[] baLog = br.ReadBytes(intLength - 6);
                    u16FileCRC = vuin16CaculateCRC(baLog);
                }
            }
            catch (Exception e) { return 0; }

            return u16FileCRC;
        }
        static string vsReadLastLine(string strPath, Encoding enEncoding, string strNewline)
        {
            int intNewlineSizeInBytes = enEncoding.GetByteCount("\n");
            byte[] buffer = enEncoding.GetBytes(strNewline);

            using (FileStream fs = new FileStream(strPath, FileMode.Open))
            {
                long intLen = fs.Length / intNewlineSizeInBytes; // find the number of characters in the file
                for (long lngPos = intNewlineSizeInBytes; lngPos < intLen; lngPos += intNewlineSizeInBytes)
                {
                    fs.Seek(-lngPos, SeekOrigin.End);  // set position to "lngPos" characters from the end
                    fs.Read(buffer, 0, buffer.Length); // read some bytes to array "buffer"
                    if (enEncoding.GetString(buffer) == strNewline) // check whether the contents of "buffer" equal to "strNewline"
                    {
                        buffer = new byte[fs.Length - fs.Position];
                        fs.Read(buffer, 0, buffer.Length);
                        return enEncoding.GetString(buffer); // return the remaining part of the file
                    }
                }
            }

            return null;
        }

        static ushort vuin16CaculateCRC(byte[] byaData)
        {
            byte i;
            ushort u16Data = 0;
            ushort InitPoly = 0x8408;

            foreach (byte u8Data in byaData)
            {
                u16Data = Convert.ToUInt16(u16Data ^ u8Data);
                for (i = 0; i < 8; i++)
                {
                    if ((u16Data & 1) == 1)
                    {
                        u16Data = Convert.ToUInt16(u16Data >> 1);
                        u16Data ^= InitPoly;
                    }
                    else
                    {
                        u16Data = Convert.ToUInt16(u16Data >> 1);
                    }
                }
            }

            return u16Data;
        }
    }
}
