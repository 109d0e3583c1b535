/*
 * Splits a received buffer into a payload length, a four-character ASCII control code and a
 * payload taken from the end of the received bytes.
 */
using Commons;
using System;
using System.Linq;
using System.Text;

namespace Commons.HEIDENHAIN
{
    public struct Telegrams
    {
        /// <summary>
        /// The payload length read from the buffer header, not the total number of bytes received.
        /// </summary>
        public int Length;
        public string Control;
        public byte[] Message;

        /// <summary>
        /// Gives an empty telegram; a parameterless struct constructor needs C# 10 or later.
        /// </summary>
        public Telegrams()
        {
            Length = 0;
            Control = string.Empty;
            Message = new byte[0];
        }

        public Telegrams(int length, byte[] buffer)
        {
            // Parses the hex text of the first four bytes in base 16, so the most significant byte
            // comes first.
            Length = Convert.ToInt32(BitConverter.ToString(buffer, 0, 4).Replace(g.ce.acc(), g.ce.acd()), 16);
            Control = Encoding.ASCII.GetString(buffer, 4, 4);
            // Keeps the last Length bytes of the first length bytes: length 20 with Length 12
            // skips 8 bytes, the header and the control code, and keeps bytes 8..19.
            Message = buffer.Skip(length - Length).Take(Length).ToArray();
        }
    }
}
