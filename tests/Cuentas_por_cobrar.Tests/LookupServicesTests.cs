/*
 * Seeds a TestDatabase with SAINT catalogue rows, builds each lookup service over its repository
 * on db.Factory and checks what it returns. The cases cover clients, sellers, operation types,
 * payment instruments, withholding taxes and bank accounts. Across them the checks are text
 * filtering, dropping inactive rows, matching the type or flag arguments, paging and sorting, and
 * the count and success values in the returned tuples.
 */
using Entities.SAINTEntities;
using Repository.SACLIERepository;
using Repository.SAOPERRepository;
using Repository.SATARJRepository;
using Repository.SATAXESRepository;
using Repository.SAVENDRepository;
using Repository.SBCTASRepository;
using Services.SACLIEService;
using Services.SAOPERService;
using Services.SATARJService;
using Services.SATAXESService;
using Services.SAVENDService;
using Services.SBCTASService;

namespace Cuentas_por_cobrar.Tests
{
    public class LookupServicesTests
    {
        /// <summary>
        /// ID3 is "J-" plus the code, so a search on "J-C3" exercises matching on the ID. Clients
        /// are active unless activo is given as 0.
        /// </summary>
        private static SACLIEEntity Client(string code, string name, decimal saldo, short activo = 1) =>
            new() { CodClie = code, Descrip = name, ID3 = "J-" + code, Activo = activo, EsCredito = 1, Saldo = saldo };

        [Fact]
        public async Task Clients_FilterByCodeNameOrId_ActiveOnly_SortedByName()
        {
            using var db = new TestDatabase();
            // C4's name matches "Luna" but it is inactive, so it must be left out.
            db.Add(Client("C1", "Zapatería Luna", 10), Client("C2", "Abasto Luna", 0), Client("C3", "Ferretería Sol", 5),
                   Client("C4", "Luna Inactiva", 5, activo: 0));
            var service = new SACLIEService(new SACLIERepository(db.Factory));

            // The arguments are filter "Luna", flag false, skip 0 and take 30. The result is
            // sorted by name, so "Abasto Luna" (C2) comes before "Zapatería Luna" (C1), and the
            // total of 2 leaves out the inactive C4.
            var (clients, total, success, _) = await service.GetAllClientsWithFilterAsync("Luna", false, 0, 30);
            Assert.True(success);
            Assert.Equal(new[] { "C2", "C1" }, clients.Select(e => e.CodClie));
            Assert.Equal(2, total);

            (clients, _, _, _) = await service.GetAllClientsWithFilterAsync("J-C3", false, 0, 30);
            Assert.Equal("C3", Assert.Single(clients).CodClie);

            (clients, _, _, _) = await service.GetAllClientsWithFilterAsync(null, true, 0, 30);
            Assert.Equal(new[] { "C3", "C1" }, clients.Select(e => e.CodClie));
        }

        [Fact]
        public async Task Clients_CountIsTheRecordsFromSkipOn()
        {
            using var db = new TestDatabase();
            // 35 active clients coded C01..C35, enough for one full page of 30 and a second page
            // of 5.
            db.Add(Enumerable.Range(1, 35).Select(i => (object)Client($"C{i:00}", $"Cliente {i:00}", 1)).ToArray());
            var service = new SACLIEService(new SACLIERepository(db.Factory));

            var (firstPage, firstCount, _, _) = await service.GetAllClientsWithFilterAsync("", false, 0, 30);
            var (secondPage, secondCount, _, _) = await service.GetAllClientsWithFilterAsync("", false, 30, 30);

            Assert.Equal(30, firstPage.Count);
            // The count is only checked against the page size. It is above 30 from skip 0 and not
            // above it from skip 30, which lets a caller tell whether another page follows.
            Assert.True(firstCount > 30);
            Assert.Equal(5, secondPage.Count);
            Assert.False(secondCount > 30);
        }

        [Fact]
        public async Task Sellers_PagesOfThirty_AndLookupByCode()
        {
            using var db = new TestDatabase();
            // 31 active sellers match "Vendedor", one more than a page holds.
            db.Add(Enumerable.Range(1, 31).Select(i => (object)new SAVENDEntity { CodVend = $"V{i:00}", Descrip = $"Vendedor {i:00}", Activo = 1 }).ToArray());
            db.Add(new SAVENDEntity { CodVend = "X", Descrip = "Vendedor inactivo", Activo = 0 });
            var service = new SAVENDService(new SAVENDRepository(db.Factory));

            // Page 0 returns 30 rows while the count reports all 31 active matches. The inactive
            // "X" is absent even though its name matches.
            var (sellers, count, success, _) = await service.GetAllSellersWithFilterAsync("Vendedor", 0);
            Assert.True(success);
            Assert.Equal(30, sellers.Count);
            Assert.Equal(31, count);
            Assert.DoesNotContain(sellers, e => e.CodVend == "X");

            Assert.Equal("Vendedor 05", (await service.GetSellerByCodVend("V05")).Seller.Descrip);
            // An unknown code still gives true in the second element, with a null seller, so
            // callers must test the seller itself.
            var (missing, found, _) = await service.GetSellerByCodVend("NOPE");
            Assert.True(found);
            Assert.Null(missing);
        }

        [Fact]
        public async Task OperationTypes_MatchTypeAndState()
        {
            using var db = new TestDatabase();
            // COB and OLD share TipoOpe 9, but OLD is inactive. VEN is active but of type 1.
            db.Add(new SAOPEREntity { CodOper = "COB", Descrip = "Cobranza", TipoOpe = 9, Activo = 1 },
                   new SAOPEREntity { CodOper = "VEN", Descrip = "Venta", TipoOpe = 1, Activo = 1 },
                   new SAOPEREntity { CodOper = "OLD", Descrip = "Cobranza vieja", TipoOpe = 9, Activo = 0 });
            var service = new SAOPERService(new SAOPERRepository(db.Factory));

            // The lookup needs the type (9), state (1) and code to match together, so VEN gives
            // null.
            Assert.Equal("Cobranza", (await service.GetByCodOper(9, 1, "COB")).OperationType.Descrip);
            Assert.Null((await service.GetByCodOper(9, 1, "VEN")).OperationType);
            // Searching "Cobranza" also matches the inactive OLD by name, but only COB passes the
            // state filter, and the count is 1.
            var (operationTypes, count, _, _) = await service.SearchOperationTypesByFilter("Cobranza", 0, 9, 1);
            Assert.Equal("COB", Assert.Single(operationTypes).CodOper);
            Assert.Equal(1, count);
        }

        [Fact]
        public async Task PaymentInstruments_ActiveOnly_FilteredByType_PagesOfTen()
        {
            using var db = new TestDatabase();
            // Twelve active cards of TipoIns 2, then one active and one inactive instrument of
            // TipoIns 1.
            db.Add(Enumerable.Range(1, 12).Select(i => (object)new SATARJEntity { CodTarj = $"T{i:00}", Descrip = $"Tarjeta {i}", Activo = 1, TipoIns = 2 }).ToArray());
            db.Add(new SATARJEntity { CodTarj = "EF", Descrip = "Efectivo", Activo = 1, TipoIns = 1 },
                   new SATARJEntity { CodTarj = "ZZ", Descrip = "Efectivo viejo", Activo = 0, TipoIns = 1 });
            var service = new SATARJService(new SATARJRepository(db.Factory));

            // With no filter and no type, the count is the 13 active instruments while a page
            // holds 10.
            var (all, count, success, _) = await service.SearchPaymentInstrumentsByFilter(null, 0, null);
            Assert.True(success);
            Assert.Equal(10, all.Count);
            Assert.Equal(13, count);

            // An empty filter with type 1 leaves only EF, since ZZ is inactive.
            var (cash, _, _, _) = await service.SearchPaymentInstrumentsByFilter("", 0, 1);
            Assert.Equal("EF", Assert.Single(cash).CodTarj);
        }

        [Fact]
        public async Task Withholdings_MatchEsRetenAndTipoIva()
        {
            using var db = new TestDatabase();
            db.Add(new SATAXESEntity { CodTaxs = "R1", Descrip = "Honorarios", MtoTax = 3, Activo = 1, EsReten = 1, TipoIVA = 0 },
                   new SATAXESEntity { CodTaxs = "IVA", Descrip = "IVA", MtoTax = 16, Activo = 1, EsReten = 0, TipoIVA = 0 },
                   new SATAXESEntity { CodTaxs = "R2", Descrip = "Fletes", MtoTax = 1, Activo = 0, EsReten = 1, TipoIVA = 0 });
            var service = new SATAXESService(new SATAXESRepository(db.Factory));

            // With 1 and 0, only active withholding taxes (EsReten 1) of TipoIVA 0 are returned.
            // IVA fails on EsReten and R2 on being inactive.
            var (withholdings, success, _) = await service.GetAllWithFilter(null, 1, 0);

            Assert.True(success);
            Assert.Equal("R1", Assert.Single(withholdings).CodTaxs);
        }

        [Fact]
        public async Task BankAccounts_ByCodeAndSearch_MatchIea()
        {
            using var db = new TestDatabase();
            db.Add(new SBCTASEntity { CodCta = "0102", Descripcion = "Banco de Venezuela", IEA = 0 },
                   new SBCTASEntity { CodCta = "0134", Descripcion = "Banesco", IEA = 1 });
            var service = new SBCTASService(new SBCTASRepository(db.Factory));

            // The second argument must equal the account's IEA. 0134 exists but has IEA 1, so it
            // gives null.
            Assert.Equal("Banco de Venezuela", (await service.SearchBankAccountByCodCta("0102", 0)).BankAccount.Descripcion);
            Assert.Null((await service.SearchBankAccountByCodCta("0134", 0)).BankAccount);
            // "Ban" matches both descriptions, and the IEA 0 condition leaves only 0102.
            var (accounts, count, _, _) = await service.SearchBankAccountsByFilter("Ban", 0, 0);
            Assert.Equal("0102", Assert.Single(accounts).CodCta);
            Assert.Equal(1, count);
        }
    }
}
