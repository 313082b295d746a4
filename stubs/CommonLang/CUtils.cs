// Stand-in for the maker's CommonLang library: bytes as lowercase hex.
using System;

namespace CommonLang
{
    public static class CUtils
    {
        public static string ToHexString(byte[] data)
        {
            return Convert.ToHexStringLower(data);
        }
    }
}
