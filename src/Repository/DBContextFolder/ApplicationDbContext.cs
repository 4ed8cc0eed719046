/*
 * EF Core context for SQL Server that maps the SAINT tables and the program's two tables with
 * explicit keys. When built with the cryptography utility, it reads and decrypts the saved
 * connection string in OnConfiguring. When built with options that already set a provider, it
 * skips that step. The repositories get a fresh instance per call from a factory, while
 * BankRepository only stages changes in a context its caller holds and saves.
 */
using Entities.APPEntities;
using Entities.SAINTEntities;
using Microsoft.EntityFrameworkCore;
using Utilities.CryptographyUtility;

namespace Repository.DBContextFolder
{
    /// <summary>
    /// The SAINT tables the program maps and its own two tables (reports and CxC configuration)
    /// </summary>
    public class ApplicationDbContext : DbContext
    {
        /// <summary>
        /// File where DatabaseService keeps the encrypted connection string
        /// </summary>
        public static string ConnectionFilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Cuentas_por_cobrar", "connection.dat");

        /// <summary>
        /// Left null by the options constructor; it is read only when OnConfiguring finds no
        /// provider configured.
        /// </summary>
        private readonly ICryptographyUtility _cryptographyUtility;

        public DbSet<SACLIEEntity> SACLIE { get; set; }
        public DbSet<SAVENDEntity> SAVEND { get; set; }
        public DbSet<SAOPEREntity> SAOPER { get; set; }
        public DbSet<SATARJEntity> SATARJ { get; set; }
        public DbSet<SATAXESEntity> SATAXES { get; set; }
        public DbSet<SBCTASEntity> SBCTAS { get; set; }
        public DbSet<SACONFEntity> SACONF { get; set; }
        public DbSet<SACORRELSISEntity> SACORRELSIS { get; set; }
        public DbSet<SAESTAEntity> SAESTA { get; set; }
        public DbSet<SSUSRSEntity> SSUSRS { get; set; }
        public DbSet<SAACXCEntity> SAACXC { get; set; }
        public DbSet<SAPAGCXCEntity> SAPAGCXC { get; set; }
        public DbSet<SAIPACXCEntity> SAIPACXC { get; set; }
        public DbSet<SBTRANEntity> SBTRAN { get; set; }
        public DbSet<SAITEMFACEntity> SAITEMFAC { get; set; }
        public DbSet<ReportEntity> Reports { get; set; }
        public DbSet<CXCConfiguratorEntity> CXCConfigurator { get; set; }

        public ApplicationDbContext(ICryptographyUtility cryptographyUtility)
        {
            _cryptographyUtility = cryptographyUtility;
        }

        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        /// <summary>
        /// Reads back the connection string saved by DatabaseService (empty when none)
        /// </summary>
        public static string ReadConnectionString(ICryptographyUtility cryptographyUtility)
        {
            // A missing file gives string.Empty rather than an exception; otherwise the whole file
            // text goes to Decrypt.
            return File.Exists(ConnectionFilePath) ? cryptographyUtility.Decrypt(File.ReadAllText(ConnectionFilePath)) : string.Empty;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
            {
                // OnConfiguring runs for each new context instance, so contexts created after a
                // connection string is saved pick up the new one.
                optionsBuilder.UseSqlServer(ReadConnectionString(_cryptographyUtility));
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keys such as CodClie or NroUnico are not named Id, so EF could not find them by
            // convention, and each is declared here.
            modelBuilder.Entity<SACLIEEntity>().ToTable("SACLIE").HasKey(e => e.CodClie);
            modelBuilder.Entity<SAVENDEntity>().ToTable("SAVEND").HasKey(e => e.CodVend);
            modelBuilder.Entity<SAOPEREntity>().ToTable("SAOPER").HasKey(e => e.CodOper);
            modelBuilder.Entity<SATARJEntity>().ToTable("SATARJ").HasKey(e => e.CodTarj);
            modelBuilder.Entity<SATAXESEntity>().ToTable("SATAXES").HasKey(e => e.CodTaxs);
            modelBuilder.Entity<SBCTASEntity>().ToTable("SBCTAS").HasKey(e => e.CodCta);
            modelBuilder.Entity<SACONFEntity>().ToTable("SACONF").HasKey(e => e.CodSucu);
            modelBuilder.Entity<SACORRELSISEntity>().ToTable("SACORRELSIS").HasKey(e => e.Id);
            modelBuilder.Entity<SAESTAEntity>().ToTable("SAESTA").HasKey(e => e.CodEsta);
            modelBuilder.Entity<SSUSRSEntity>().ToTable("SSUSRS").HasKey(e => e.CodUsua);
            modelBuilder.Entity<SAACXCEntity>().ToTable("SAACXC").HasKey(e => e.NroUnico);
            modelBuilder.Entity<SAPAGCXCEntity>().ToTable("SAPAGCXC").HasKey(e => e.NroUnico);
            modelBuilder.Entity<SAIPACXCEntity>().ToTable("SAIPACXC").HasKey(e => e.NroUnico);
            modelBuilder.Entity<SBTRANEntity>().ToTable("SBTRAN").HasKey(e => e.Id);
            modelBuilder.Entity<SAITEMFACEntity>().ToTable("SAITEMFAC").HasKey(e => e.Id);
            // These two tables are named CXC_Reports and CXC_Configurator rather than after their
            // DbSet properties.
            modelBuilder.Entity<ReportEntity>().ToTable("CXC_Reports").HasKey(e => e.ID);
            modelBuilder.Entity<CXCConfiguratorEntity>().ToTable("CXC_Configurator").HasKey(e => e.ID);

            // Runs after all mappings so every entity type is seen. Only non-nullable decimal
            // properties match, and each becomes decimal(28, 4), which holds up to 24 digits
            // before the point and 4 after.
            foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetProperties()).Where(p => p.ClrType == typeof(decimal)))
            {
                property.SetColumnType("decimal(28, 4)");
            }
        }
    }
}
