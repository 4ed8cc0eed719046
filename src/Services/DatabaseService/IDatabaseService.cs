/*
 * Contract for reading and saving a connection string, and for testing a given one asynchronously
 * with the result coming back as a bool.
 */
using Microsoft.Data.SqlClient;
using Repository.DBContextFolder;
using Utilities.CryptographyUtility;

namespace Services.DatabaseService
{
    public interface IDatabaseService
    {
        string GetConnectionString();
        void SaveDatabaseConnection(string connectionString);
        Task<bool> TestDataBaseConnectionStringAsync(string connectionString);
    }
}
