/*
 * Checks that CryptographyUtility round-trips a connection string and that its encryption is
 * deterministic: the same plain text gives the same cipher text on each call.
 */
using Utilities.CryptographyUtility;

namespace Cuentas_por_cobrar.Tests
{
    public class CryptographyUtilityTests
    {
        [Fact]
        public void EncryptThenDecrypt_GivesTheTextBack_AndTheSameCipherEachTime()
        {
            var utility = new CryptographyUtility();
            var cipher = utility.Encrypt("Data Source=srv;Password=secreto;");

            Assert.NotEqual("Data Source=srv;Password=secreto;", cipher);
            // A second encryption of the same text must match the first, so a stored cipher can be
            // compared with a freshly encrypted value.
            Assert.Equal(cipher, utility.Encrypt("Data Source=srv;Password=secreto;"));
            Assert.Equal("Data Source=srv;Password=secreto;", utility.Decrypt(cipher));
        }
    }
}
