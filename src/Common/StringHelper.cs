using System.Security.Cryptography;
using System.Text;

namespace EvreTix.Common
{
    public static class StringHelper
    {
        /// <summary>
        /// The part of the input's MD5, in hex, that starts at start and is length long.
        /// </summary>
        public static string MD5A(string input, int start, int length)
        {
            StringBuilder hex = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                {
                    // "x2" writes each byte as two lowercase hex digits, so the full string is 32
                    // characters.
                    hex.Append(b.ToString("x2"));
                }
            }
            // start + length must not exceed 32, or Substring throws. For example, (8, 16) returns
            // the middle 16 characters.
            return hex.ToString().Substring(start, length);
        }
    }
}
