/*
 * Tests for the settings and lookup services, each built on its repository over a fresh in-memory
 * database from TestDatabase, except the connection test, which uses a temporary file. Each test
 * seeds rows with db.Add, builds a service on a repository that takes db.Factory, and checks what
 * the service returns or what it left in the tables. Most service calls answer with a tuple whose
 * Success flag and message report failure without throwing.
 */
using Entities.APPEntities;
using Entities.SAINTEntities;
using Repository.CXCConfiguratorRepository;
using Repository.DBContextFolder;
using Repository.ReportRepository;
using Repository.SACONFRepository;
using Repository.SACORRELSISRepository;
using Repository.SAESTARepository;
using Repository.SSUSRSRepository;
using Services.CXCConfiguratorService;
using Services.DatabaseService;
using Services.ReportService;
using Services.SACONFService;
using Services.SACORRELSISService;
using Services.SAESTAService;
using Services.SSUSRSService;
using Utilities.CryptographyUtility;

namespace Cuentas_por_cobrar.Tests
{
    public class SettingsServicesTests
    {
        [Fact]
        public async Task Conf_GivesTheRateAndWhetherOperationTypeIsRequired()
        {
            using var db = new TestDatabase();
            // Factor is the exchange rate returned below, and ObliOper 1 is read back as true for
            // "operation type required".
            db.Add(new SACONFEntity { CodSucu = "00000", Factor = 36.5m, ObliOper = 1 });
            var service = new SACONFService(new SACONFRepository(db.Factory));

            Assert.Equal(36.5m, await service.GetCurrentExchangedRate());
            Assert.True(await service.GetOperationTypeAreRequieredValue());
        }

        [Fact]
        public async Task Correlatives_CurrentDoesNotTake_NextTakesAndIncrements()
        {
            using var db = new TestDatabase();
            // Expected text is the prefix followed by ValueInt padded with zeros to LenCorrel
            // digits, so 42 with length 6 and prefix "R" gives "R000042".
            db.Add(new SACORRELSISEntity { FieldName = "PrxRecibo", Prefijo = "R", ValueInt = 42, LenCorrel = 6 });
            var service = new SACORRELSISService(new SACORRELSISRepository(db.Factory));

            Assert.Equal("R000042", await service.GetCurrentCorrel("PrxRecibo"));
            // Reading twice in a row shows GetCurrentCorrel leaves the stored counter alone.
            Assert.Equal("R000042", await service.GetCurrentCorrel("PrxRecibo"));
            // GetNextCorrel hands out the current value and then stores ValueInt + 1, which is why
            // the following read gives 43.
            Assert.Equal("R000042", await service.GetNextCorrel("PrxRecibo"));
            Assert.Equal("R000043", await service.GetCurrentCorrel("PrxRecibo"));
        }

        [Fact]
        public void Station_IsThisComputersName()
        {
            using var db = new TestDatabase();
            var service = new SAESTAService(new SAESTARepository(db.Factory));
            // No rows are seeded because the station code comes from the machine name, not from
            // the database.
            Assert.Equal(Environment.MachineName, service.GetCurrentCodEsta());
        }

        [Fact]
        public async Task Login_KeepsTheUser_AndRefusesWrongPasswordUnknownOrInactiveUsers()
        {
            using var db = new TestDatabase();
            var crypto = new CryptographyUtility();
            // Passwords are stored as output of the same CryptographyUtility the service gets, so
            // Login can compare "clave" against them.
            db.Add(new SSUSRSEntity { CodUsua = "ANA", Descrip = "Ana Pérez", Activo = 1, Password = crypto.Encrypt("clave"), CodVend = "V01" },
                   new SSUSRSEntity { CodUsua = "LUIS", Descrip = "Luis", Activo = 0, Password = crypto.Encrypt("clave") });
            var service = new SSUSRSService(new SSUSRSRepository(db.Factory), crypto);

            Assert.False((await service.Login("ANA", "otra")).Success);
            Assert.False((await service.Login("NADIE", "clave")).Success);
            // The first element is the Success flag, so an inactive user with the right password
            // still fails, and the message mentions "inactivo".
            var (inactive, message) = await service.Login("LUIS", "clave");
            Assert.False(inactive);
            Assert.Contains("inactivo", message);
            // None of the three failed attempts leaves a current user behind.
            Assert.Null(service.GetCurrentUser());

            Assert.True((await service.Login("ANA", "clave")).Success);
            Assert.Equal("V01", service.GetCurrentUser().CodVend);
        }

        [Fact]
        public async Task Database_SavedConnectionReadBack_AndUnreachableServerAnswersFalse()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "connection.dat");
            // ConnectionFilePath is static, so pointing it at a new folder under the temp path
            // keeps this test away from any real saved connection.
            ApplicationDbContext.ConnectionFilePath = file;
            var service = new DatabaseService(new CryptographyUtility());

            // With no file yet, the service answers an empty string rather than failing.
            Assert.Equal(string.Empty, service.GetConnectionString());
            service.SaveDatabaseConnection("Data Source=srv;Initial Catalog=SAINT;Password=secreto;");
            Assert.Equal("Data Source=srv;Initial Catalog=SAINT;Password=secreto;", service.GetConnectionString());
            // The round trip returns the plain text, but the file must not contain the password,
            // so it is stored encrypted.
            Assert.DoesNotContain("secreto", File.ReadAllText(file));

            // Port 1 on the local machine is expected to refuse the connection, and Connect
            // Timeout=2 keeps the wait short; the service answers false instead of throwing.
            Assert.False(await service.TestDataBaseConnectionStringAsync("Data Source=tcp:127.0.0.1,1;Initial Catalog=SAINT;User ID=sa;Password=x;Connect Timeout=2;"));
            // Deleting the folder recursively only succeeds because saving created it along with
            // the file.
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public async Task Reports_AddThenUpdateByName_AndList()
        {
            using var db = new TestDatabase();
            var service = new ReportService(new ReportRepository(db.Factory));

            // A missing report comes back as a null Report in the tuple, not as a failure.
            Assert.Null((await service.GetReportByName("CXC_Comprobante_PAG")).Report);
            Assert.True((await service.AddReport(new ReportEntity { Name = "CXC_Comprobante_PAG", Report = "<v1/>" })).Success);
            var (existing, _, _) = await service.GetReportByName("CXC_Comprobante_PAG");
            // The update is matched by the ID read back after the add, and the single-row check
            // below shows it replaced the row instead of adding one.
            Assert.True((await service.UpdateReport(new ReportEntity { ID = existing.ID, Name = "CXC_Comprobante_PAG", Report = "<v2/>" })).Success);

            var (reports, success, _) = await service.GetAllReports();
            Assert.True(success);
            Assert.Equal("<v2/>", Assert.Single(reports).Report);
        }

        [Fact]
        public async Task Configuration_AbsentThenSavedThenChanged_KeepsOneRow()
        {
            using var db = new TestDatabase();
            var service = new CXCConfiguratorService(new CXCConfiguratorRepository(db.Factory));

            Assert.Null((await service.GetCurrentConfiguration()).Configuration);
            await service.SaveConfiguration(new CXCConfiguratorEntity { RegisterInBank = true, CodCta = "0102" });
            // Saving a second time updates the existing configuration, which the row count at the
            // end confirms.
            await service.SaveConfiguration(new CXCConfiguratorEntity { RegisterInBank = true, CodCta = "0134", TakeAccountInTransaction = true });

            var (configuration, success, _) = await service.GetCurrentConfiguration();
            Assert.True(success);
            Assert.Equal("0134", configuration.CodCta);
            Assert.True(configuration.TakeAccountInTransaction);
            // A separate context counts the table directly, bypassing the service.
            using var context = db.NewContext();
            Assert.Equal(1, context.CXCConfigurator.Count());
        }
    }
}
