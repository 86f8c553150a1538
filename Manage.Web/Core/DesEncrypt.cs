using System.Security.Cryptography;
using System.Text;

namespace Manage.Web
{
    /// <summary>
    /// The administrators' passwords as ManagerController stores them: DES of the UTF-8 text under
    /// this site's own key, written as upper-case hex.
    /// </summary>
    public static class DesEncrypt
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Manage.W");

        public static string Encrypt(string text)
        {
            using (var des = DES.Create())
            {
                des.Key = Key;
                des.IV = Key;
                var input = Encoding.UTF8.GetBytes(text);
                var output = des.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
                var ret = new StringBuilder();
                foreach (byte b in output)
                {
                    ret.AppendFormat("{0:X2}", b);
                }
                return ret.ToString();
            }
        }
    }
}
