using System;
using System.Security.Cryptography;

namespace GameUtil
{
    public static class SysUtil
    {
        /// <summary>
        /// MD5 digest as lower-case hex (32 characters).
        /// </summary>
        public static string GetMD5(byte[] data)
        {
            return Convert.ToHexStringLower(MD5.HashData(data));
        }
    }
}
