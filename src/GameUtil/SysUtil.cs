/*
 * Hashes a byte array with MD5 and returns the 16-byte digest as lower-case hex.
 */
using System.Security.Cryptography;
using System.Text;

namespace GameUtil
{
    public static class SysUtil
    {
        /// <summary>
        /// MD5 digest as lower-case hex (32 characters).
        /// </summary>
        public static string GetMD5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(data);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    // "x2" keeps two digits per byte, so 10 becomes "0a", giving 32 characters.
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
