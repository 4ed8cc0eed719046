using System.Security.Cryptography;
using System.Text;

namespace Utilities.CryptographyUtility
{
    /// <summary>
    /// Encrypts and decrypts texts with AES; the same text always gives the same cipher, so that the
    /// users' passwords can be compared with the stored ones
    /// </summary>
    public class CryptographyUtility : ICryptographyUtility
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Cuentas_por_cobrar.CryptographyUtility"));
        private static readonly byte[] IV = MD5.HashData(Key);

        public string Encrypt(string plainText)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? string.Empty), IV));
        }

        public string Decrypt(string cipherText)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), IV));
        }
    }
}
