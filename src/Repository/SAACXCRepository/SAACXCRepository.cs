/*
 * Reads and writes a client's receivable documents in the SAACXC table, with their applications in
 * SAPAGCXC and payment instruments in SAIPACXC. Queries build list DTOs, prefixing each NumeroD by
 * its TipoCxc code. Each Register method opens its own context and one transaction, adds the main
 * document, applies it to other documents or advances, adjusts the client's balance in SACLIE and,
 * for payments and advances, a bank deposit, then saves and commits; disposing the transaction
 * without a commit leaves nothing written if a step throws. Intermediate SaveChangesAsync calls
 * obtain NroUnico values that later rows reference.
 */
using Entities.APPDtos;
using Entities.APPDtos.CXC;
using Entities.APPDtos.CXC.DocumentDetailed;
using Entities.SAINTEntities;
using Microsoft.EntityFrameworkCore;
using Repository.BankRepository;
using Repository.DBContextFolder;

namespace Repository.SAACXCRepository
{
    /// <summary>
    /// The client's documents (SAACXC) and the operations that register them; each registration runs in
    /// one context and one transaction
    /// </summary>
    public class SAACXCRepository : ISAACXCRepository
    {
        /// <summary>
        /// Kinds that can be paid: per Prefix, invoices, debit notes, and the GIR and CUO kinds.
        /// </summary>
        private static readonly string[] DocumentsToPay = { "10", "20", "60", "70" };
        /// <summary>
        /// Kinds whose balance a payment can spend as advances: ADE and N/C documents.
        /// </summary>
        private static readonly string[] AdvancesToTake = { "50", "31" };

        /// <summary>
        /// A new context is created per call and disposed at its end.
        /// </summary>
        private readonly Func<ApplicationDbContext> _contextFactory;
        private readonly IBankRepository _bankRepository;

        public SAACXCRepository(Func<ApplicationDbContext> contextFactory, IBankRepository bankRepository)
        {
            _contextFactory = contextFactory;
            _bankRepository = bankRepository;
        }

        /// <summary>
        /// Four-character prefix that the lists put before NumeroD
        /// </summary>
        public static string Prefix(string tipoCxc) => tipoCxc switch
        {
            "10" => "FAC ",
            "20" => "N/D ",
            "31" => "N/C ",
            "41" => "PAG ",
            "50" => "ADE ",
            "60" => "GIR ",
            "70" => "CUO ",
            "81" => "RET ",
            _ => "    "
        };

        #region Consultas
        /// <summary>
        /// Rows in date order, each document followed by the applications registered against it
        /// (SAPAGCXC.NroRegi) joined to the operation that made them (NroPpal). Detail rows carry
        /// the parent's NroUnico and a reference amount at the parent's Factor: a 1000 application
        /// on a document with factor 40 shows 25; factor 0 shows 0.
        /// </summary>
        public async Task<List<AccountStateDto>> GetAccountState(string codClie, DateTime from, DateTime to)
        {
            using var context = _contextFactory();
            var documents = await context.SAACXC
                .Where(e => e.CodClie == codClie && e.FechaE >= from && e.FechaE <= to)
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico)
                .ToListAsync();
            // Applications are loaded in one query for all documents and grouped in memory below.
            var ids = documents.Select(e => e.NroUnico).ToList();
            var applications = await (from pag in context.SAPAGCXC
                                      join operation in context.SAACXC on pag.NroPpal equals operation.NroUnico
                                      where ids.Contains(pag.NroRegi)
                                      orderby pag.NroUnico
                                      select new { pag, operation })
                                     .ToListAsync();

            var accountState = new List<AccountStateDto>();
            foreach (var document in documents)
            {
                accountState.Add(new AccountStateDto
                {
                    NroUnico = document.NroUnico,
                    TipoDoc = document.TipoCxc,
                    Documento = Prefix(document.TipoCxc) + document.NumeroD,
                    Observacion = document.Document,
                    FechaE = document.FechaE,
                    MontoBs = document.Monto,
                    MontoMEx = document.MontoMEx,
                    SaldoBs = document.Saldo,
                    SaldoMEx = document.SaldoMEx
                });
                accountState.AddRange(applications.Where(e => e.pag.NroRegi == document.NroUnico).Select(e => new AccountStateDto
                {
                    NroUnico = document.NroUnico,
                    EsDetalle = true,
                    TipoDoc = e.operation.TipoCxc,
                    Documento = Prefix(e.operation.TipoCxc) + e.operation.NumeroD,
                    Observacion = e.pag.Descrip,
                    FechaE = e.operation.FechaE,
                    MontoBs = e.pag.Monto,
                    MontoMEx = document.Factor == 0 ? 0 : e.pag.Monto / document.Factor
                }));
            }
            return accountState;
        }

        /// <summary>
        /// Payable kinds with positive Saldo, oldest first.
        /// </summary>
        public async Task<List<PendingDocumentsDto>> GetDocumentsPendingToPay(string codClie)
        {
            using var context = _contextFactory();
            return ToPendingDocuments(await context.SAACXC
                .Where(e => e.CodClie == codClie && DocumentsToPay.Contains(e.TipoCxc) && e.Saldo > 0)
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico)
                .ToListAsync());
        }

        /// <summary>
        /// Advance kinds with balance, limited to the issue date range; from and to are both
        /// inclusive.
        /// </summary>
        public async Task<List<PendingDocumentsDto>> GetAdvancesPendingToTake(string codClie, DateTime from, DateTime to)
        {
            using var context = _contextFactory();
            return ToPendingDocuments(await context.SAACXC
                .Where(e => e.CodClie == codClie && AdvancesToTake.Contains(e.TipoCxc) && e.Saldo > 0 && e.FechaE >= from && e.FechaE <= to)
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico)
                .ToListAsync());
        }

        /// <summary>
        /// Invoices whose $ balance at today's configured rate exceeds the Bs balance: with rate
        /// 40, Saldo 800 and SaldoMEx 25 give 1000 &gt; 800, so the invoice is listed and its
        /// Diferencia is 25 - 800/40 = 5.
        /// </summary>
        public async Task<List<InvoicesPriceRecalculationDto>> GetPriceRecalculation(string codClie)
        {
            using var context = _contextFactory();
            // The rate is the first SACONF row's Factor.
            var rate = (await context.SACONF.FirstAsync()).Factor;
            var invoices = await context.SAACXC
                .Where(e => e.CodClie == codClie && e.TipoCxc == "10" && e.Saldo > 0 && e.SaldoMEx > 0)
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico)
                .ToListAsync();
            // The rate comparison runs in memory after loading.
            return invoices
                .Where(e => e.SaldoMEx * rate > e.Saldo)
                .Select(e => new InvoicesPriceRecalculationDto
                {
                    NroUnico = e.NroUnico,
                    NumeroD = e.NumeroD,
                    FechaE = e.FechaE,
                    Saldo = e.Saldo,
                    SaldoMEx = e.SaldoMEx,
                    CurrentExchangeRate = rate
                })
                .ToList();
        }

        /// <summary>
        /// Same documents as GetDocumentsPendingToPay, plus for invoices the sum of TotalItem over
        /// service lines (EsServ 1) of type A items with the same NumeroD.
        /// </summary>
        public async Task<List<InvoicesToPayDto>> GetInvoicesToPayByCodClie(string codClie)
        {
            using var context = _contextFactory();
            var documents = await context.SAACXC
                .Where(e => e.CodClie == codClie && DocumentsToPay.Contains(e.TipoCxc) && e.Saldo > 0)
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico)
                .ToListAsync();
            // Service lines are matched by NumeroD only for kind 10 documents; other kinds get 0.
            var numbers = documents.Where(e => e.TipoCxc == "10").Select(e => e.NumeroD).ToList();
            var services = await context.SAITEMFAC
                .Where(e => e.TipoFac == "A" && e.EsServ == 1 && numbers.Contains(e.NumeroD))
                .ToListAsync();

            return documents.Select(e => new InvoicesToPayDto
            {
                NroUnico = e.NroUnico,
                TipoDoc = e.TipoCxc,
                NumeroD = Prefix(e.TipoCxc) + e.NumeroD,
                FechaE = e.FechaE,
                SaldoBs = e.Saldo,
                SaldoMEx = e.SaldoMEx,
                Factor = e.Factor,
                BaseImpo = e.BaseImpo,
                TExento = e.TExento,
                BaseImpoServicios = e.TipoCxc == "10" ? services.Where(s => s.NumeroD == e.NumeroD).Sum(s => s.TotalItem) : 0
            }).ToList();
        }

        /// <summary>
        /// Sum of Bs and reference balances over the advances that SpendAdvances would use.
        /// </summary>
        public async Task<(decimal Balance, decimal ReferentialBalance)> GetAdvancesByCodClie(string codClie)
        {
            using var context = _contextFactory();
            var advances = await PendingAdvances(context, codClie).ToListAsync();
            return (advances.Sum(e => e.Saldo), advances.Sum(e => e.SaldoMEx));
        }

        /// <summary>
        /// Throws when the document does not exist. Status: 0 when no line has a dispatched
        /// quantity, 2 when every line is fully dispatched, otherwise 1; e.g. lines dispatched 3 of
        /// 3 and 0 of 2 give 1.
        /// </summary>
        public async Task<DocumentDetailDto> GetInvoicesDetail(int nroUnico)
        {
            using var context = _contextFactory();
            var invoice = await context.SAACXC.FirstOrDefaultAsync(e => e.NroUnico == nroUnico)
                ?? throw new InvalidOperationException($"El documento {nroUnico} no existe.");
            // Lines are matched by NumeroD with TipoFac A, ordered by line number.
            var items = await context.SAITEMFAC
                .Where(e => e.TipoFac == "A" && e.NumeroD == invoice.NumeroD)
                .OrderBy(e => e.NroLinea)
                .ToListAsync();

            short status = 0;
            if (items.Any(e => e.CantidadD > 0))
            {
                status = (short)(items.All(e => e.CantidadD >= e.Cantidad) ? 2 : 1);
            }

            return new DocumentDetailDto
            {
                NroUnico = invoice.NroUnico,
                NumeroD = invoice.NumeroD,
                FechaE = invoice.FechaE,
                Document = invoice.Document,
                Monto = invoice.Monto,
                MontoMEx = invoice.MontoMEx,
                Saldo = invoice.Saldo,
                SaldoMEx = invoice.SaldoMEx,
                Status = status,
                Items = items.Select(e => new DocumentDetailItemDto
                {
                    NroLinea = e.NroLinea,
                    CodItem = e.CodItem,
                    Descrip1 = e.Descrip1,
                    Cantidad = e.Cantidad,
                    CantidadD = e.CantidadD,
                    Precio = e.Precio,
                    TotalItem = e.TotalItem
                }).ToList()
            };
        }
        #endregion

        #region Registros
        /// <summary>
        /// Registers a payment (kind 41) whose Monto is the sum of TotalAmountToPay and whose Saldo
        /// is 0. ApplyDocuments lowers the paid documents. Each instrument is saved; type 6
        /// instruments spend existing advances for their ReferentialAmount. If requested,
        /// instruments above the total become a new advance (kind 50): instruments of 1200 against
        /// a 1000 total create a 200 advance. The client's Saldo drops by the AmountToPay sum and
        /// PagosA moves by new advance minus spent advances. Returns the payment,
        /// exchange-difference and advance numbers.
        /// </summary>
        public async Task<(int Payment, int? ExchangeDifference, int? ExcessAdvance)> RegisterDocumentsPay(CxCPayDto pay, string codCta)
        {
            using var context = _contextFactory();
            using var transaction = await context.Database.BeginTransactionAsync();
            var codSucu = (await context.SACONF.FirstAsync()).CodSucu;

            var total = pay.PaymentDetailed.Sum(e => e.TotalAmountToPay);
            var payment = NewDocument(codSucu, "41", pay, total, pay.PaymentDetailed.Sum(e => e.ReferentialSubtotal), 0);
            // Also inserts and saves the payment, so payment.NroUnico is set for the instruments
            // below.
            var exchangeDifference = await ApplyDocuments(context, payment, pay);

            var spentAdvances = 0m;
            foreach (var instrument in pay.PaymentInstruments)
            {
                // Each instrument row is saved regardless of type.
                context.SAIPACXC.Add(NewInstrument(codSucu, payment, instrument));
                if (instrument.TipoIns == 6)
                {
                    spentAdvances += await SpendAdvances(context, payment, instrument.ReferentialAmount);
                }
            }

            int? excessAdvance = null;
            // Includes type 6 instruments, so advances spent also count toward the excess.
            var excess = pay.PaymentInstruments.Sum(e => e.Amount) - total;
            if (pay.GenerateAdvancesForExcessPayments && excess > 0)
            {
                // The excess in reference currency is excess / pay.ExchangeRate; the advance's
                // Saldo is the whole excess.
                var advance = NewDocument(codSucu, "50", pay, excess, excess / pay.ExchangeRate, excess);
                context.SAACXC.Add(advance);
                // Saved now so advance.NroUnico can be returned.
                await context.SaveChangesAsync();
                excessAdvance = advance.NroUnico;
            }

            var client = await FindClient(context, pay.CodBene);
            client.Saldo -= pay.PaymentDetailed.Sum(e => e.AmountToPay);
            // Example: a 200 excess advance with 500 Bs of advances spent lowers PagosA by 300.
            client.PagosA += (excessAdvance.HasValue ? excess : 0) - spentAdvances;

            // Only non-advance instruments reach the bank, and only when an account code is given.
            AddBankDeposit(context, codCta, payment, pay.PaymentInstruments, pay.CodUsua);
            await context.SaveChangesAsync();
            await transaction.CommitAsync();
            return (payment.NroUnico, exchangeDifference, excessAdvance);
        }

        /// <summary>
        /// Like a payment without instruments: a kind 31 document with the control number, applied
        /// to the listed documents; the client's Saldo drops by the AmountToPay sum and PagosA is
        /// untouched.
        /// </summary>
        public async Task<(int CreditNote, int? ExchangeDifference)> RegisterCreditNotes(CxCPayDto pay)
        {
            using var context = _contextFactory();
            using var transaction = await context.Database.BeginTransactionAsync();
            var codSucu = (await context.SACONF.FirstAsync()).CodSucu;

            var creditNote = NewDocument(codSucu, "31", pay, pay.PaymentDetailed.Sum(e => e.TotalAmountToPay), pay.PaymentDetailed.Sum(e => e.ReferentialSubtotal), 0);
            creditNote.NroCtrol = pay.NroCtrol;
            var exchangeDifference = await ApplyDocuments(context, creditNote, pay);

            var client = await FindClient(context, pay.CodBene);
            client.Saldo -= pay.PaymentDetailed.Sum(e => e.AmountToPay);

            await context.SaveChangesAsync();
            await transaction.CommitAsync();
            return (creditNote.NroUnico, exchangeDifference);
        }

        /// <summary>
        /// Creates an advance (kind 50) when there are instruments, otherwise a credit note (kind
        /// 31), both numbered from the PrxNotaCr correlative with full balance. PagosA rises by
        /// TotalAmount; the deposit covers the non-advance instruments.
        /// </summary>
        public async Task<int> RegisterAdvancePay(CxCAdvancePayDto advance, string codCta)
        {
            using var context = _contextFactory();
            using var transaction = await context.Database.BeginTransactionAsync();
            var codSucu = (await context.SACONF.FirstAsync()).CodSucu;

            var document = new SAACXCEntity
            {
                CodSucu = codSucu,
                CodClie = advance.CodBene,
                TipoCxc = advance.PaymentInstruments.Count > 0 ? "50" : "31",
                NumeroD = await TakeCorrel(context, "PrxNotaCr"),
                FechaI = DateTime.Now,
                FechaE = advance.OperationDate,
                CodEsta = advance.CodEsta,
                CodUsua = advance.CodUsua,
                CodOper = advance.CodOper,
                CodVend = advance.CodVend,
                Document = advance.DocumentDetail,
                Factor = advance.ExchangeRate,
                Monto = advance.TotalAmount,
                MontoNeto = advance.TotalAmount,
                Saldo = advance.TotalAmount,
                MontoMEx = advance.ReferentialAmount,
                SaldoMEx = advance.ReferentialAmount
            };
            SetNotes(document, advance.Note1, advance.Note2, advance.Note3, advance.Note4, advance.Note5,
                     advance.Note6, advance.Note7, advance.Note8, advance.Note9, advance.Note10);
            context.SAACXC.Add(document);
            // Saved before the instruments because each stores document.NroUnico as NroPpal.
            await context.SaveChangesAsync();

            foreach (var instrument in advance.PaymentInstruments)
            {
                context.SAIPACXC.Add(NewInstrument(codSucu, document, instrument));
            }

            var client = await FindClient(context, advance.CodBene);
            client.PagosA += advance.TotalAmount;

            AddBankDeposit(context, codCta, document, advance.PaymentInstruments, advance.CodUsua);
            await context.SaveChangesAsync();
            await transaction.CommitAsync();
            return document.NroUnico;
        }

        /// <summary>
        /// Creates a kind 20 debit note for Amount and spreads it over the selected invoices oldest
        /// first, raising each one's Bs Saldo up to SaldoMEx times the given rate. Whatever is not
        /// spread stays as the note's own balance. The client's Saldo rises by the full Amount.
        /// </summary>
        public async Task<int> RegisterPriceRecalculation(OperationPriceRecalculationDto priceRecalculation)
        {
            using var context = _contextFactory();
            using var transaction = await context.Database.BeginTransactionAsync();
            var codSucu = (await context.SACONF.FirstAsync()).CodSucu;
            var rate = priceRecalculation.ExchangeRate;

            var debitNote = new SAACXCEntity
            {
                CodSucu = codSucu,
                CodClie = priceRecalculation.CodClie,
                TipoCxc = "20",
                NumeroD = await TakeCorrel(context, "PrxNotaDb"),
                FechaI = DateTime.Now,
                FechaE = DateTime.Now,
                CodEsta = priceRecalculation.CodEsta,
                CodUsua = priceRecalculation.CodUsua,
                CodVend = priceRecalculation.CodVend,
                Document = "Recálculo de precios",
                Factor = rate,
                Monto = priceRecalculation.Amount,
                MontoNeto = priceRecalculation.Amount,
                MontoMEx = priceRecalculation.Amount / rate
            };
            context.SAACXC.Add(debitNote);
            // Saved first so the applications can reference debitNote.NroUnico.
            await context.SaveChangesAsync();

            var remaining = priceRecalculation.Amount;
            var invoices = await context.SAACXC
                .Where(e => e.CodClie == priceRecalculation.CodClie && e.TipoCxc == "10" && e.Saldo > 0 && e.SaldoMEx > 0 && priceRecalculation.NroUnicos.Contains(e.NroUnico))
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico)
                .ToListAsync();
            // Same in-memory condition as GetPriceRecalculation, now with the rate of the request.
            foreach (var invoice in invoices.Where(e => e.SaldoMEx * rate > e.Saldo))
            {
                if (remaining <= 0)
                    break;
                // Example at rate 40: Amount 300 and invoices short by 200 and 150 raise the first
                // by 200 and the second by 100, leaving 0 on the note.
                var raise = Math.Min(remaining, invoice.SaldoMEx * rate - invoice.Saldo);
                context.SAPAGCXC.Add(NewApplication(debitNote, invoice, raise));
                invoice.Saldo += raise;
                remaining -= raise;
            }
            // The leftover becomes the note's balance, converted at the same rate for SaldoMEx.
            debitNote.Saldo = remaining;
            debitNote.SaldoMEx = remaining / rate;

            var client = await FindClient(context, priceRecalculation.CodClie);
            // The full Amount is added, including any part left on the note unapplied.
            client.Saldo += priceRecalculation.Amount;

            await context.SaveChangesAsync();
            await transaction.CommitAsync();
            return debitNote.NroUnico;
        }

        /// <summary>
        /// Registers an invoice (DocumentType 0, kind 10) or debit note (kind 20) with full
        /// balance, numbered from PrxFact or PrxNotaDb, and raises the client's Saldo by Amount. No
        /// applications are made.
        /// </summary>
        public async Task<int> RegisterDebitNotes(CxCDebitNoteDto debitNote)
        {
            using var context = _contextFactory();
            using var transaction = await context.Database.BeginTransactionAsync();
            var isInvoice = debitNote.DocumentType == 0;

            var document = new SAACXCEntity
            {
                CodSucu = (await context.SACONF.FirstAsync()).CodSucu,
                CodClie = debitNote.CodClie,
                TipoCxc = isInvoice ? "10" : "20",
                NumeroD = await TakeCorrel(context, isInvoice ? "PrxFact" : "PrxNotaDb"),
                NroCtrol = debitNote.NroCtrol,
                FechaI = DateTime.Now,
                FechaE = debitNote.FechaE,
                CodEsta = debitNote.CodEsta,
                CodUsua = debitNote.CodUsua,
                CodOper = debitNote.CodOper,
                CodVend = debitNote.CodVend,
                Document = debitNote.Document,
                Factor = debitNote.ExchangeRate,
                Monto = debitNote.Amount,
                MontoNeto = debitNote.Amount,
                Saldo = debitNote.Amount,
                MontoMEx = debitNote.ReferentialAmount,
                SaldoMEx = debitNote.ReferentialAmount
            };
            SetNotes(document, debitNote.Note1, debitNote.Note2, debitNote.Note3, debitNote.Note4, debitNote.Note5,
                     debitNote.Note6, debitNote.Note7, debitNote.Note8, debitNote.Note9, debitNote.Note10);
            context.SAACXC.Add(document);

            var client = await FindClient(context, debitNote.CodClie);
            // Only the client's Saldo changes; the new document is saved in the same
            // SaveChangesAsync.
            client.Saldo += debitNote.Amount;

            await context.SaveChangesAsync();
            await transaction.CommitAsync();
            return document.NroUnico;
        }
        #endregion

        #region Métodos de ayuda
        /// <summary>
        /// Maps entities to list rows with the kind prefix on the number.
        /// </summary>
        private static List<PendingDocumentsDto> ToPendingDocuments(List<SAACXCEntity> documents)
        {
            return documents.Select(e => new PendingDocumentsDto
            {
                NroUnico = e.NroUnico,
                Numero = Prefix(e.TipoCxc) + e.NumeroD,
                FechaE = e.FechaE,
                Document = e.Document,
                Saldo = e.Saldo,
                SaldoMEx = e.SaldoMEx
            }).ToList();
        }

        /// <summary>
        /// Query shared by GetAdvancesByCodClie and SpendAdvances; oldest first sets the spending
        /// order.
        /// </summary>
        private static IQueryable<SAACXCEntity> PendingAdvances(ApplicationDbContext context, string codClie)
        {
            return context.SAACXC
                .Where(e => e.CodClie == codClie && AdvancesToTake.Contains(e.TipoCxc) && e.Saldo > 0)
                .OrderBy(e => e.FechaE).ThenBy(e => e.NroUnico);
        }

        /// <summary>
        /// Throws rather than returning null, so the Register methods abort and their transaction
        /// is not committed.
        /// </summary>
        private static async Task<SACLIEEntity> FindClient(ApplicationDbContext context, string codClie)
        {
            return await context.SACLIE.FirstOrDefaultAsync(e => e.CodClie == codClie)
                ?? throw new InvalidOperationException($"El cliente {codClie} no existe.");
        }

        /// <summary>
        /// Increments ValueInt in the database and formats the value before the increment: a stored
        /// 57 becomes 58 and the document gets number 57 formatted with the prefix and length. The
        /// reread uses AsNoTracking so it gets the database value even if an older copy is tracked.
        /// </summary>
        private static async Task<string> TakeCorrel(ApplicationDbContext context, string fieldName)
        {
            await context.SACORRELSIS.Where(e => e.FieldName == fieldName)
                .ExecuteUpdateAsync(s => s.SetProperty(e => e.ValueInt, e => e.ValueInt + 1));
            var correl = await context.SACORRELSIS.AsNoTracking().FirstAsync(e => e.FieldName == fieldName);
            return SACORRELSISRepository.SACORRELSISRepository.Format(correl.Prefijo, correl.ValueInt - 1, correl.LenCorrel);
        }

        /// <summary>
        /// Builds an unsaved document from the operation's header. balance sets Saldo; SaldoMEx
        /// mirrors referentialAmount only when balance is non-zero, so payments (balance 0) carry
        /// no reference balance.
        /// </summary>
        private static SAACXCEntity NewDocument(string codSucu, string tipoCxc, CxCPayDto pay, decimal amount, decimal referentialAmount, decimal balance)
        {
            var document = new SAACXCEntity
            {
                CodSucu = codSucu,
                CodClie = pay.CodBene,
                TipoCxc = tipoCxc,
                NumeroD = pay.NumeroD,
                FechaI = DateTime.Now,
                FechaE = pay.FechaE,
                CodEsta = pay.CodEsta,
                CodUsua = pay.CodUsua,
                CodOper = pay.CodOper,
                CodVend = pay.CodVend,
                Document = pay.Document,
                Factor = pay.ExchangeRate,
                Monto = amount,
                MontoNeto = amount,
                MontoMEx = referentialAmount,
                Saldo = balance,
                SaldoMEx = balance == 0 ? 0 : referentialAmount
            };
            SetNotes(document, pay.Note1, pay.Note2, pay.Note3, pay.Note4, pay.Note5, pay.Note6, pay.Note7, pay.Note8, pay.Note9, pay.Note10);
            return document;
        }

        /// <summary>
        /// Expects at least ten notes, in order.
        /// </summary>
        private static void SetNotes(SAACXCEntity document, params string[] notes)
        {
            (document.Notas1, document.Notas2, document.Notas3, document.Notas4, document.Notas5) = (notes[0], notes[1], notes[2], notes[3], notes[4]);
            (document.Notas6, document.Notas7, document.Notas8, document.Notas9, document.Notas10) = (notes[5], notes[6], notes[7], notes[8], notes[9]);
        }

        /// <summary>
        /// An application row of operation on document; MontoDocA records document.Saldo at the
        /// moment of the call, so it must be built before the balance is changed.
        /// </summary>
        private static SAPAGCXCEntity NewApplication(SAACXCEntity operation, SAACXCEntity document, decimal amount)
        {
            return new SAPAGCXCEntity
            {
                CodSucu = operation.CodSucu,
                CodClie = operation.CodClie,
                NroPpal = operation.NroUnico,
                NroRegi = document.NroUnico,
                TipoCxc = document.TipoCxc,
                NumeroD = document.NumeroD,
                Descrip = operation.Document,
                FechaE = operation.FechaE,
                MontoDocA = document.Saldo,
                Monto = amount,
                BaseImpo = document.BaseImpo,
                TExento = document.TExento
            };
        }

        /// <summary>
        /// One instrument row linked to the operation by NroUnico, so the operation must already be
        /// saved.
        /// </summary>
        private static SAIPACXCEntity NewInstrument(string codSucu, SAACXCEntity operation, OperationPaymentInstrumentDto instrument)
        {
            return new SAIPACXCEntity
            {
                CodSucu = codSucu,
                NroPpal = operation.NroUnico,
                CodTarj = instrument.CodTarj,
                Descrip = instrument.Descrip,
                NumeroD = operation.NumeroD,
                TipoPag = instrument.TipoIns,
                FechaE = operation.FechaE,
                Monto = instrument.Amount,
                Factor = instrument.ExchangeRate,
                Refere = instrument.Refere,
                MontoMEx = instrument.ReferentialAmount
            };
        }

        /// <summary>
        /// Lowers the balances of the operation's documents, records their withholdings, and settles the
        /// exchange difference inside the operation; returns the exchange difference document, if any
        /// </summary>
        private static async Task<int?> ApplyDocuments(ApplicationDbContext context, SAACXCEntity operation, CxCPayDto pay)
        {
            // The operation is saved first to obtain the NroUnico the applications point to.
            context.SAACXC.Add(operation);
            await context.SaveChangesAsync();

            foreach (var detail in pay.PaymentDetailed)
            {
                // Documents are looked up by number and client, so a number from another client
                // fails.
                var document = await context.SAACXC.FirstAsync(e => e.NroUnico == detail.NroUnico && e.CodClie == pay.CodBene);
                context.SAPAGCXC.Add(NewApplication(operation, document, detail.Subtotal));

                // A null Withholdings list is treated as empty. Each withholding is its own
                // application flagged EsReten.
                foreach (var withholding in detail.Withholdings ?? new List<OperationWithholdingsDto>())
                {
                    var row = NewApplication(operation, document, withholding.Retencion);
                    (row.EsReten, row.CodRete, row.BaseReten, row.Descrip) = (1, withholding.CodTaxs, withholding.TaxBase, withholding.Descrip);
                    context.SAPAGCXC.Add(row);
                }

                if (detail.IVAWithholdingAmount > 0)
                {
                    // The IVA withholding becomes its own kind 81 document with the shared
                    // withholding number and date, saved at once to get its number, then applied
                    // to the paid document.
                    var ivaWithholding = NewDocument(operation.CodSucu, "81", pay, detail.IVAWithholdingAmount, detail.ReferentialIVAWithholdingAmount, 0);
                    (ivaWithholding.NumeroD, ivaWithholding.FechaE, ivaWithholding.RetenIVA, ivaWithholding.EsReten) = (pay.IVAWithholdingNumber, pay.IVAWithholdingDate, detail.IVAWithholdingAmount, 1);
                    context.SAACXC.Add(ivaWithholding);
                    await context.SaveChangesAsync();
                    var row = NewApplication(ivaWithholding, document, detail.IVAWithholdingAmount);
                    row.RetenIVA = detail.IVAWithholdingAmount;
                    context.SAPAGCXC.Add(row);
                }

                // Balances drop only after the applications above captured the previous Saldo.
                document.Saldo -= detail.AmountToPay;
                document.SaldoMEx -= detail.ReferentialAmountToPay;
            }

            var exchangeDifference = pay.ExchangeDifference;
            // No difference: save what was added and return null.
            if (exchangeDifference == 0)
            {
                await context.SaveChangesAsync();
                return null;
            }

            // A positive difference makes a debit note (kind 20), a negative one a credit note
            // (kind 31), for the absolute value and with no balance; e.g. -12.5 gives a 12.5
            // credit note.
            var differenceDocument = NewDocument(operation.CodSucu, exchangeDifference > 0 ? "20" : "31", pay, Math.Abs(exchangeDifference), 0, 0);
            differenceDocument.Document = "Diferencial cambiario";
            context.SAACXC.Add(differenceDocument);
            await context.SaveChangesAsync();
            // Applied to the operation itself, linking the difference document to it.
            context.SAPAGCXC.Add(NewApplication(operation, differenceDocument, Math.Abs(exchangeDifference)));
            await context.SaveChangesAsync();
            return differenceDocument.NroUnico;
        }

        /// <summary>
        /// Spends the client's advances, oldest first, each at its own rate; returns the Bs spent
        /// </summary>
        private static async Task<decimal> SpendAdvances(ApplicationDbContext context, SAACXCEntity payment, decimal referentialAmount)
        {
            var spent = 0m;
            foreach (var advance in await PendingAdvances(context, payment.CodClie).ToListAsync())
            {
                // Stops once the requested reference amount is covered.
                if (referentialAmount <= 0)
                    break;
                var referentialTaken = Math.Min(referentialAmount, advance.SaldoMEx);
                // A fully used advance gives up its whole Bs balance; a partial use converts at
                // the advance's own factor. Example: need 30 against advances of 20 (factor 35,
                // 700 Bs) then 50 (factor 40): take 700 Bs, then 10 × 40 = 400 Bs, total 1100.
                var taken = referentialTaken == advance.SaldoMEx ? advance.Saldo : referentialTaken * advance.Factor;
                context.SAPAGCXC.Add(NewApplication(payment, advance, taken));
                // Balances are lowered on tracked entities and written by the caller's next save.
                advance.Saldo -= taken;
                advance.SaldoMEx -= referentialTaken;
                referentialAmount -= referentialTaken;
                spent += taken;
            }
            return spent;
        }

        /// <summary>
        /// Deposits the sum of non-type-6 instruments into account codCta through BankRepository in
        /// the same context, so it commits with the operation; skipped without an account or with
        /// nothing received.
        /// </summary>
        private void AddBankDeposit(ApplicationDbContext context, string codCta, SAACXCEntity operation, IEnumerable<OperationPaymentInstrumentDto> instruments, string codUsua)
        {
            var received = instruments.Where(e => e.TipoIns != 6).Sum(e => e.Amount);
            if (string.IsNullOrEmpty(codCta) || received <= 0)
                return;

            _bankRepository.AddDeposit(context, new SBTRANEntity
            {
                CodBanc = codCta,
                Fecha = operation.FechaE,
                CodEsta = operation.CodEsta,
                CodUsua = codUsua,
                CodOper = operation.CodOper,
                CodBene = operation.CodClie,
                Descripcion = operation.Document,
                Documento = operation.NumeroD,
                NroPpal = operation.NroUnico,
                Monto = received
            });
        }
        #endregion
    }
}
