/*
 * Declares encryption of text to a string and decryption back to text.
 */
namespace Utilities.CryptographyUtility
{
    public interface ICryptographyUtility
    {
        string Encrypt(string plainText);
        string Decrypt(string cipherText);
    }
}
