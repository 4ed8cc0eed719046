/*
 * Gives each test its own in-memory SQLite database with the application's schema, held open for
 * the lifetime of the object. Services receive Factory, so each repository call opens a new
 * context over the same connection and sees rows seeded through Add.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;

namespace Cuentas_por_cobrar.Tests
{
    /// <summary>
    /// ApplicationDbContext on SQLite in memory (the stand-in for SQL Server): every context shares one open connection
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        private readonly SqliteConnection _connection = new("DataSource=:memory:");
        private readonly DbContextOptions<ApplicationDbContext> _options;

        public TestDatabase()
        {
            // An in-memory SQLite database lives only while its connection is open, so the
            // connection is opened here and closed only in Dispose.
            _connection.Open();
            _options = new DbContextOptionsBuilder<ApplicationDbContext>().UseSqlite(_connection).Options;
            using var context = NewContext();
            // Tables are created from the ApplicationDbContext model, since the empty database has
            // none.
            context.Database.EnsureCreated();
        }

        public ApplicationDbContext NewContext() => new(_options);

        public Func<ApplicationDbContext> Factory => NewContext;

        public void Add(params object[] entities)
        {
            using var context = NewContext();
            context.AddRange(entities);
            // Seeding goes through its own short-lived context, so services later read the saved
            // rows rather than tracked objects.
            context.SaveChanges();
        }

        public void Dispose() => _connection.Dispose();
    }
}
