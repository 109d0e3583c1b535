/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the hash as uppercase hex: all 32 characters,
 * or a 16-character slice of them.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Commons.Security
{
    public class Md5
    {
        public static string md5(string str, int code)
        {
            using (MD5 md5 = MD5.Create())
            {
                var result = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "").ToUpper();
                if (code == 16)
                {
                    // Characters 8 to 23 of the 32-character hex, which are hash bytes 4 to 11;
                    // any code other than 16 or 32 yields an empty string.
                    return result.Substring(8, 16);
                }
                else if (code == 32)
                {
                    return result;
                }
                else
                {
                    return String.Empty;
                }
            }
        }
    }
}
