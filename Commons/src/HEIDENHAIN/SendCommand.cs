/*
 * Builds the byte requests sent to a HEIDENHAIN control. Fixed commands are kept as hex text from
 * g.ce accessors, and HexStringToByteArray decodes that text on every property access. The file
 * methods hex-encode a path's bytes between a prefix, a count and a trailer. The PLC methods
 * assemble a frame from a four-byte count, the ASCII request type, a four-byte address and then
 * size and value bytes. No state is kept between calls.
 */
using Commons;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Commons.HEIDENHAIN
{
    public static class SendCommand
    {
        /// <summary>
        /// Reads the string two characters at a time as base-16 bytes, so "0A1F" gives { 0x0A, 0x1F
        /// }. The length is halved with integer division, so a trailing odd character is ignored,
        /// and Convert.ToByte throws FormatException on a pair that is not hex.
        /// </summary>
        private static byte[] HexStringToByteArray(string hex)
        {
            int length = hex.Length / 2;
            byte[] result = new byte[length];

            for (int i = 0; i < length; i++)
            {
                result[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }

            return result;
        }

        /// <summary>
        /// Each property decodes its text anew, so every read returns a new array that a caller can
        /// change without affecting later reads.
        /// </summary>
        public static byte[] A_LGINSPECT => HexStringToByteArray(g.ce.acf());

        public static byte[] C_CC_07 => HexStringToByteArray(g.ce.acg());

        public static byte[] R_PR => HexStringToByteArray(g.ce.ach());

        public static byte[] A_LOINSPECT => HexStringToByteArray(g.ce.aci());

        public static byte[] A_LGPLCDEBUG => HexStringToByteArray(g.ce.acj());

        public static byte[] R_MB => HexStringToByteArray(g.ce.ack());

        public static byte[] A_LOPLCDEBUG => HexStringToByteArray(g.ce.acl());

        public static byte[] C_CC_6 => HexStringToByteArray(g.ce.acm());

        public static byte[] C_CC_13 => HexStringToByteArray(g.ce.acn());

        public static byte[] A_LGDNC => HexStringToByteArray(g.ce.aco());

        public static byte[] C_EV => HexStringToByteArray(g.ce.acp());

        public static byte[] C_ST => HexStringToByteArray(g.ce.acq());

        public static byte[] R_RI => HexStringToByteArray(g.ce.acr());

        /// <summary>
        /// LoginUserFile decodes the same accessor's text, so the two give equal bytes.
        /// </summary>
        public static byte[] A_LGFILE => HexStringToByteArray(g.ce.acs());

        public static byte[] R_DI => HexStringToByteArray(g.ce.act());


        /// <summary>
        /// ok
        /// </summary>
        public static byte[] SendOK => HexStringToByteArray(g.ce.acu());

        /// <summary>
        /// fail
        /// </summary>
        public static byte[] T_FD => HexStringToByteArray(g.ce.acv());

        /// <summary>
        /// LoginFile
        /// </summary>
        public static byte[] LoginUserFile => HexStringToByteArray(g.ce.acs());


        public static byte[] GetNcVer => HexStringToByteArray(g.ce.acw());

        /// <summary>
        /// Decodes the same text as R_RI, so both give equal bytes.
        /// </summary>
        public static byte[] GetPrgName => HexStringToByteArray(g.ce.acr());

        public static byte[] GetStatus => HexStringToByteArray(g.ce.acx());

        public static byte[] GetDNcMode => HexStringToByteArray(g.ce.acy());

        public static byte[] GetExMode => HexStringToByteArray(g.ce.acz());

        public static byte[] GetFeed => HexStringToByteArray(g.ce.ada());

        public static byte[] GetMtWorkTime => HexStringToByteArray(g.ce.adb());

        public static byte[] GetNcWorkTime => HexStringToByteArray(g.ce.adc());

        public static byte[] GetMTRunTime => HexStringToByteArray(g.ce.ade());

        public static byte[] GetSpRunTime => HexStringToByteArray(g.ce.adf());

        public static byte[] GetMtPos => HexStringToByteArray(g.ce.adg());

        public static byte[] GetCuPos => HexStringToByteArray(g.ce.adh());

        public static byte[] GetNCPLCVer=> HexStringToByteArray(g.ce.adi());


        public static byte[] GetSIKNum => HexStringToByteArray(g.ce.adj());

        public static byte[] GetAxisInfo => HexStringToByteArray(g.ce.adk());

        public static byte[] GetCuAlm(int TYPE) => HexStringToByteArray(g.ce.adl());

        public static byte[] GetCuTool => HexStringToByteArray(g.ce.adm());

        public static byte[] GetCuToolInfo => HexStringToByteArray(g.ce.adn());

        /// <summary>
        /// The mode is formatted with the adp format and appended to the ado text before decoding.
        /// The combined text must still have an even hex length for the pairs to line up.
        /// </summary>
        public static byte[] SetMode(int mode) => HexStringToByteArray(g.ce.ado() + mode.ToString(g.ce.adp()));

        /// <summary>
        /// Builds the request as prefix, count, command bytes, path bytes as hex, then the trailer.
        /// The count is the byte count of the path in Encoding.Default plus one.
        /// </summary>
        public static byte[] FilePath(string path)
        {
            // The body starts from the acd text, and each path byte, formatted with the adp
            // format, is appended to it.
            string file = g.ce.acd();
            // On .NET Core and later, Encoding.Default is UTF-8, so a non-ASCII character adds
            // more than one byte to both the body and the count.
            byte[] Bytefile = System.Text.Encoding.Default.GetBytes(path);
            for (int i = 0; i < Bytefile.Length; i++)
            {
                file = file + Bytefile[i].ToString(g.ce.adp());
            }
            // Example: a path of 10 bytes gives a count of 11, formatted with the count
            // format before the command bytes.
            return HexStringToByteArray(g.ce.adq() + (Bytefile.Length + 1).ToString(g.ce.ads()) + g.ce.adt() + file + g.ce.adu());
        }

        /// <summary>
        /// Uses the same layout as FilePath, with the adv command section in place of adt. An empty
        /// path still sends a count of 1 and no path bytes.
        /// </summary>
        public static byte[] FileDownload(string path)
        {
            string file = g.ce.acd();
            byte[] Bytefile = System.Text.Encoding.Default.GetBytes(path);
            for (int i = 0; i < Bytefile.Length; i++)
            {
                file = file + Bytefile[i].ToString(g.ce.adp());
            }
            return HexStringToByteArray(g.ce.adq() + (Bytefile.Length + 1).ToString(g.ce.ads()) + g.ce.adv() + file + g.ce.adu());

        }

        /// <summary>
        /// Uses the same layout again, with the adw command section.
        /// </summary>
        public static byte[] FileDelete(string path)
        {
            string file = g.ce.acd();
            byte[] Bytefile = System.Text.Encoding.Default.GetBytes(path);
            for (int i = 0; i < Bytefile.Length; i++)
            {
                file = file + Bytefile[i].ToString(g.ce.adp());
            }
            return HexStringToByteArray(g.ce.adq() + (Bytefile.Length + 1).ToString(g.ce.ads()) + g.ce.adw() + file + g.ce.adu());

        }

        /// <summary>
        /// FileUpload and FileByte use a different prefix and count format from FilePath,
        /// FileDownload and FileDelete, but they keep the same bytes-plus-one count.
        /// </summary>
        public static byte[] FileUpload(string path)
        {
            string file = g.ce.acd();
            byte[] Bytefile = System.Text.Encoding.Default.GetBytes(path);
            for (int i = 0; i < Bytefile.Length; i++)
            {
                file = file + Bytefile[i].ToString(g.ce.adp());
            }
            return HexStringToByteArray(g.ce.adx() + (Bytefile.Length + 1).ToString(g.ce.ady()) + g.ce.adz() + file + g.ce.adu());
        }

        /// <summary>
        /// Shares FileUpload's prefix and count format and differs only in the aea command section.
        /// </summary>
        public static byte[] FileByte(string path)
        {
            string file = g.ce.acd();
            byte[] Bytefile = System.Text.Encoding.Default.GetBytes(path);
            for (int i = 0; i < Bytefile.Length; i++)
            {
                file = file + Bytefile[i].ToString(g.ce.adp());
            }
            return HexStringToByteArray(g.ce.adx() + (Bytefile.Length + 1).ToString(g.ce.ady()) + g.ce.aea() + file + g.ce.adu());
        }

        public static byte[] GetFileList => HexStringToByteArray(g.ce.aeb());

        public static byte[] GetPLCD356 => HexStringToByteArray(g.ce.aec());

        public static byte[] A_LODNC => HexStringToByteArray(g.ce.aed());

        /// <summary>
        /// Builds a read frame: the count, RequireType as ASCII, the address, then one size byte.
        /// The size comes from what is left of PlcAdd after the aee pattern is removed.
        /// </summary>
        public static byte[] PlcAdd2Byte(string RequireType, string PlcAdd)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add, PlcCount, All;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            // A remainder of "0", "1" or "2" selects a size of 4, 2 or 1. Any other remainder
            // leaves Data all zero, so the final byte is 0.
            switch (Ptype)
            {
                case "0":
                    Data = BitConverter.GetBytes(4);
                    break;
                case "1":
                    Data = BitConverter.GetBytes(2);
                    break;
                case "2":
                    Data = BitConverter.GetBytes(1);
                    break;
            }
            // The numeric part of PlcAdd plus 64 is reversed, which is big-endian on a
            // little-endian machine; for example 10 becomes 74, sent as 00 00 00 4A. int.Parse
            // throws if what remains after the aei pattern is removed is not an integer.
            add = BitConverter.GetBytes(int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase)) + 64).Reverse().ToArray();
            // The count is 1 + 4 = 5, covering the address and the size byte but not RequireType.
            PlcCount = BitConverter.GetBytes(1 + add.Length).Reverse().ToArray();
            // Data is always four bytes, so its length sizes the address slot. With a
            // four-character RequireType the array is 4 + 4 + 4 + 1 = 13 bytes.
            All = new byte[PlcCount.Length + Rtype.Length + Data.Length + 1];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            // On a little-endian machine, size 4 makes Data[0] equal to 4, so the last byte
            // carries the size.
            All[All.Length - 1] = Data[0];
            return All;
        }

        /// <summary>
        /// Builds a read frame like PlcAdd2Byte, but from a base address of 56528 and with fixed
        /// marker bytes instead of a size from the remainder.
        /// </summary>
        public static byte[] PlcMRead(string RequireType, string PlcAdd)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            if (Ptype == "2")
                Data = BitConverter.GetBytes(1);
            // Address 5 gives 56533, reversed to 00 00 DC D5 on a little-endian machine.
            add = BitConverter.GetBytes(56528 + int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase))).Reverse().ToArray();
            byte[] PlcCount = BitConverter.GetBytes(1 + add.Length).Reverse().ToArray();
            byte[] All = new byte[PlcCount.Length + Rtype.Length + Data.Length + 1];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            // With a four-character RequireType the array is 13 bytes. Index 12 becomes 1, and
            // index 9 lies inside the address, so its second byte becomes 1 and address 5 goes out
            // as 00 01 DC D5.
            All[All.Length - 1] = 1;
            All[All.Length - 4] = 1;
            return All;
        }

        public static byte[] PlcW => HexStringToByteArray(g.ce.aek());

        /// <summary>
        /// Writes a 16-bit value as the count, type, address, a size byte, then the value bytes in
        /// BitConverter order, not reversed like the address.
        /// </summary>
        public static byte[] WritePlcD(string RequireType, string PlcAdd, short Value)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add, PlcCount, PlcData, All;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            switch (Ptype)
            {
                case "0":
                    Data = BitConverter.GetBytes(4);
                    break;
                case "1":
                    Data = BitConverter.GetBytes(2);
                    break;
                case "2":
                    Data = BitConverter.GetBytes(1);
                    break;
            }
            add = BitConverter.GetBytes(int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase)) + 64).Reverse().ToArray();
            // The count is 3 + 4 = 7, covering the address, the size byte and two value bytes.
            PlcCount = BitConverter.GetBytes(3 + add.Length).Reverse().ToArray();
            PlcData = BitConverter.GetBytes(Value);
            All = new byte[PlcCount.Length + Rtype.Length + Data.Length + PlcData.Length + 1];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            Array.Copy(PlcData, 0, All, PlcCount.Length + Rtype.Length + add.Length, PlcData.Length);
            // With a four-character RequireType the array is 15 bytes. The value first lands at
            // 12..13, index 12 is then overwritten with the size byte, and the next copy puts the
            // value at 13..14, which is the layout that remains.
            All[All.Length - 3] = Data[0];
            Array.Copy(PlcData, 0, All, PlcCount.Length + Rtype.Length + add.Length + 1, PlcData.Length);
            return All;
        }

        /// <summary>
        /// Writes one byte with a count of 2 + 4 = 6, then the type, the address, a 1 and the
        /// value. With a four-character RequireType the array is 14 bytes, with the 1 at index 12
        /// and the value at index 13.
        /// </summary>
        public static byte[] WritePlcB(string RequireType, string PlcAdd, byte Value)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add, PlcCount, All;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            if (Ptype == "2")
                Data = BitConverter.GetBytes(1);
            add = BitConverter.GetBytes(64 + int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase))).Reverse().ToArray();
            PlcCount = BitConverter.GetBytes(2 + add.Length).Reverse().ToArray();
            All = new byte[PlcCount.Length + Rtype.Length + Data.Length + 2];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            All[All.Length - 1] = Value;
            All[All.Length - 2] = 1;
            return All;
        }

        /// <summary>
        /// Writes a 16-bit value with a fixed size byte of 2 at Length - 3, followed by the value
        /// in BitConverter order. With a four-character RequireType that is 15 bytes: the size at
        /// 12 and the value at 13..14.
        /// </summary>
        public static byte[] WritePlcW(string RequireType, string PlcAdd, short Value)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add, PlcCount, PlcData, All;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            if (Ptype == "1")
                Data = BitConverter.GetBytes(2);
            add = BitConverter.GetBytes(64 + int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase))).Reverse().ToArray();
            PlcCount = BitConverter.GetBytes(3 + add.Length).Reverse().ToArray();
            PlcData = BitConverter.GetBytes(Value);
            All = new byte[PlcCount.Length + Rtype.Length + Data.Length + PlcData.Length + 1];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            Array.Copy(PlcData, 0, All, PlcCount.Length + Rtype.Length + add.Length + 1, PlcData.Length);
            All[All.Length - 3] = 2;
            return All;
        }

        /// <summary>
        /// Writes a 32-bit value with a count of 5 + 4 = 9, the size byte 4 at Length - 5, then the
        /// four value bytes unreversed. With a four-character RequireType the array is 17 bytes:
        /// the size at 12 and the value at 13..16.
        /// </summary>
        public static byte[] WritePlcD(string RequireType, string PlcAdd, int Value)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add, PlcCount, PlcData, All;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            if (Ptype == "0")
                Data = BitConverter.GetBytes(4);
            add = BitConverter.GetBytes(64 + int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase))).Reverse().ToArray();
            PlcCount = BitConverter.GetBytes(5 + add.Length).Reverse().ToArray();
            PlcData = BitConverter.GetBytes(Value);
            All = new byte[PlcCount.Length + Rtype.Length + Data.Length + 5];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            Array.Copy(PlcData, 0, All, PlcCount.Length + Rtype.Length + add.Length + 1, PlcData.Length);
            All[All.Length - 5] = 4;
            return All;
        }


        /// <summary>
        /// Writes a bit at the 56528-based address that PlcMRead also uses.
        /// </summary>
        public static byte[] WritePlcM(string RequireType, string PlcAdd, bool Value)
        {
            byte[] Rtype = System.Text.Encoding.ASCII.GetBytes(RequireType);
            byte[] Data = new byte[4] { 0, 0, 0, 0 };
            byte[] add, PlcCount, All;
            string Ptype = Regex.Replace(PlcAdd, g.ce.aee(), g.ce.acd(), RegexOptions.IgnoreCase);
            if (Ptype == "2")
                Data = BitConverter.GetBytes(1);
            add = BitConverter.GetBytes(56528 + int.Parse(Regex.Replace(PlcAdd, g.ce.aei(), g.ce.acd(), RegexOptions.IgnoreCase))).Reverse().ToArray();
            PlcCount = BitConverter.GetBytes(2 + add.Length).Reverse().ToArray();
            All = new byte[PlcCount.Length + Rtype.Length + Data.Length + 2];
            Array.Copy(PlcCount, All, PlcCount.Length);
            Array.Copy(Rtype, 0, All, PlcCount.Length, Rtype.Length);
            Array.Copy(add, 0, All, PlcCount.Length + Rtype.Length, add.Length);
            // True is sent as 255 and false as 0.
            All[All.Length - 1] = Value == true ? (byte)255 : (byte)0;
            All[All.Length - 2] = 1;
            // With a four-character RequireType the array is 14 bytes. Index 12 gets 1, and index
            // 9 is the address's second byte, which becomes 1 as in PlcMRead.
            All[All.Length - 5] = 1;
            return All;
        }

    }
}
