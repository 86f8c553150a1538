using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Manage.Web
{
    /// <summary>
    /// DES encryption of the administrators' passwords (ManagerController): DES-CBC with key and IV
    /// the first 8 characters of the upper-case MD5 of the key, written as upper-case hex.
    /// </summary>
    public static class DesEncrypt
    {
        private const string DefaultKey = "DTcms";

        public static string Encrypt(string text)
        {
            return Encrypt(text, DefaultKey);
        }

        public static string Encrypt(string text, string key)
        {
            using (var des = new DESCryptoServiceProvider())
            {
                des.Key = des.IV = KeyBytes(key);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var input = Encoding.Default.GetBytes(text);
                        cs.Write(input, 0, input.Length);
                    }
                    var ret = new StringBuilder();
                    foreach (byte b in ms.ToArray())
                    {
                        ret.AppendFormat("{0:X2}", b);
                    }
                    return ret.ToString();
                }
            }
        }

        private static byte[] KeyBytes(string key)
        {
            using (var md5 = MD5.Create())
            {
                var hash = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(key)))
                {
                    hash.AppendFormat("{0:X2}", b);
                }
                return Encoding.ASCII.GetBytes(hash.ToString().Substring(0, 8));
            }
        }
    }
}
