/*
 * Reads, saves and checks the database connection string. The saved copy is kept encrypted in the
 * file named by ApplicationDbContext. Checking means actually opening a SQL Server connection.
 */
using Microsoft.Data.SqlClient;
using Repository.DBContextFolder;
using Utilities.CryptographyUtility;

namespace Services.DatabaseService
{
    public class DatabaseService : IDatabaseService
    {
        private readonly ICryptographyUtility _cryptographyUtility;

        public DatabaseService(ICryptographyUtility cryptographyUtility)
        {
            _cryptographyUtility = cryptographyUtility;
        }

        public string GetConnectionString()
        {
            return ApplicationDbContext.ReadConnectionString(_cryptographyUtility);
        }

        public void SaveDatabaseConnection(string connectionString)
        {
            // Creates the folder first so a first save does not fail, and any existing file is
            // replaced.
            Directory.CreateDirectory(Path.GetDirectoryName(ApplicationDbContext.ConnectionFilePath));
            File.WriteAllText(ApplicationDbContext.ConnectionFilePath, _cryptographyUtility.Encrypt(connectionString));
        }

        public async Task<bool> TestDataBaseConnectionStringAsync(string connectionString)
        {
            // Any failure to open, such as a malformed string or an unreachable server, gives
            // false instead of an exception. The connection is disposed either way.
            try
            {
                using var connection = new SqlConnection(connectionString);
                await connection.OpenAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
