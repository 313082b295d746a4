// Stand-in for the maker's CommonLang library: MD5 of a stream as lowercase hex.
using System.IO;
using System.Security.Cryptography;

namespace CommonLang
{
    public static class CMD5
    {
        public static string CalculateMD5(Stream stream)
        {
            using (MD5 md5 = MD5.Create())
            {
                return CUtils.ToHexString(md5.ComputeHash(stream));
            }
        }
    }
}
