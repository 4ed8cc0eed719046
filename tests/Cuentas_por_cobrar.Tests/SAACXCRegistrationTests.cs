/*
 * Drives the SAACXC service's write operations on a fresh SAACXCData database and re-reads the
 * tables afterwards. The operations are document payments, credit notes, advances, price
 * recalculation and debit notes or invoices. Helpers build a payment from detail lines tied to
 * existing documents and from instruments at a given rate. Each test checks the new document, the
 * balances left on the paid documents and the client, the SAPAGCXC and SAIPACXC rows, and any bank
 * movement. Documents hold Bs with the referential amount at their rate.
 */
using Entities.APPDtos;
using Entities.APPDtos.CXC;
using Entities.SAINTEntities;

namespace Cuentas_por_cobrar.Tests
{
    public class SAACXCRegistrationTests
    {
        private static readonly DateTime Day = new(2026, 6, 15);

        /// <summary>
        /// The original rate is the document's own Factor, and the exchange difference is always
        /// requested, so a rate other than the document's produces a difference.
        /// </summary>
        private static CxCPayDetailedDto Detail(SAACXCEntity document, decimal amountToPay, decimal actualRate, decimal withholding = 0, decimal ivaWithholding = 0) => new()
        {
            TipoDoc = document.TipoCxc, NroUnico = document.NroUnico, NumeroD = document.NumeroD,
            AmountToPay = amountToPay, WithholdingAmount = withholding, IVAWithholdingAmount = ivaWithholding,
            OriginalExchangeRate = document.Factor, ActualExchangeRate = actualRate, ApplyExchangeDifference = true
        };

        /// <summary>
        /// The cap is set far above any amount here, so setting Amount is never clipped. Amount is
        /// set after the rate and the cap, so its referential amount follows: for example, 6000 at
        /// 40 gives 150.
        /// </summary>
        private static OperationPaymentInstrumentDto Instrument(decimal amount, int tipoIns = 1, decimal rate = 40m)
        {
            var instrument = new OperationPaymentInstrumentDto { CodTarj = "EF", TipoIns = tipoIns, ExchangeRate = rate, MaxReferentialAmount = 1000000m };
            instrument.Amount = amount;
            return instrument;
        }

        private static CxCPayDto Pay(decimal rate, params CxCPayDetailedDto[] details) => new()
        {
            CodBene = "C1", NumeroD = "R0001", FechaE = Day, ExchangeRate = rate, Document = "Cobro", CodVend = "V01",
            PaymentDetailed = details.ToList()
        };

        [Fact]
        public async Task Payment_FullAndPartial_LowersBalances_RecordsInstruments_AndDepositsInTheBank()
        {
            using var data = new SAACXCData();
            var first = data.Document("10", 100m, 40m, Day);
            var second = data.Document("10", 100m, 40m, Day);
            // Both invoices hold 4000 Bs. The first is paid in full and the second by half.
            var pay = Pay(40m, Detail(first, 4000m, 40m), Detail(second, 2000m, 40m));
            pay.PaymentInstruments.Add(Instrument(6000m));

            // Passing "0102" asks for the cash to be deposited in that bank account.
            var (nroUnico, exchangeDifference, excessAdvance, success, message) = await data.Service.RegisterDocumentsPay(pay, "0102");

            Assert.True(success, message);
            Assert.Null(exchangeDifference);
            Assert.Null(excessAdvance);
            var payment = data.Read(nroUnico);
            // The payment is kind 41 with the receipt number. Its Monto is 6000, with 6000 / 40 =
            // 150 referential, and it keeps no balance.
            Assert.Equal(("41", "R0001", 6000m, 150m, 0m), (payment.TipoCxc, payment.NumeroD, payment.Monto, payment.MontoMEx, payment.Saldo));
            Assert.Equal((0m, 0m), (data.Read(first.NroUnico).Saldo, data.Read(first.NroUnico).SaldoMEx));
            Assert.Equal((2000m, 50m), (data.Read(second.NroUnico).Saldo, data.Read(second.NroUnico).SaldoMEx));
            // The client owed 8000, and paying 6000 leaves 2000.
            Assert.Equal(2000m, data.Client().Saldo);
            using var context = data.Db.NewContext();
            // One SAPAGCXC row is written for each document paid, and one SAIPACXC row for the
            // instrument.
            Assert.Equal(new[] { 4000m, 2000m }, context.SAPAGCXC.Where(e => e.NroPpal == nroUnico).OrderBy(e => e.NroUnico).Select(e => e.Monto).ToList());
            Assert.Equal(6000m, context.SAIPACXC.Single(e => e.NroPpal == nroUnico).Monto);
            var movement = context.SBTRAN.Single();
            // The bank gets a credit movement of 6000 linked to the payment, and the account
            // balance goes from 1000 to 7000.
            Assert.Equal(("0102", "A", 6000m, nroUnico), (movement.CodBanc, movement.AOD, movement.MtoCr, movement.NroPpal));
            Assert.Equal(7000m, context.SBCTAS.Single().SaldoAct);
        }

        [Fact]
        public async Task Payment_RecordsIslrWithholdingsAndTheIvaWithholdingDocument()
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            // The instrument only has to cover 4000 − 120 ISLR − 300 IVA = 3580, yet the invoice
            // ends fully paid.
            var detail = Detail(invoice, 4000m, 40m, withholding: 120m, ivaWithholding: 300m);
            detail.Withholdings = new List<OperationWithholdingsDto> { new() { CodTaxs = "R1", Descrip = "Honorarios", TaxBase = 4000m, MtoTax = 3m, Retencion = 120m } };
            var pay = Pay(40m, detail);
            pay.IVAWithholdingNumber = "20260600000001";
            pay.PaymentInstruments.Add(Instrument(3580m));

            var (nroUnico, _, _, success, message) = await data.Service.RegisterDocumentsPay(pay, null);

            Assert.True(success, message);
            Assert.Equal(3580m, data.Read(nroUnico).Monto);
            Assert.Equal(0m, data.Read(invoice.NroUnico).Saldo);
            using var context = data.Db.NewContext();
            var rows = context.SAPAGCXC.Where(e => e.NroRegi == invoice.NroUnico).OrderBy(e => e.NroUnico).ToList();
            // The invoice receives three rows: the cash 3580, the ISLR withholding with its code
            // and base, and the IVA withholding. The IVA row hangs from a new kind 81 document
            // carrying the withholding number.
            Assert.Equal(new[] { 3580m, 120m, 300m }, rows.Select(e => e.Monto));
            Assert.Equal((1, "R1", 4000m), ((int)rows[1].EsReten, rows[1].CodRete, rows[1].BaseReten));
            var ivaDocument = context.SAACXC.Single(e => e.TipoCxc == "81");
            Assert.Equal(("20260600000001", 300m, ivaDocument.NroUnico), (ivaDocument.NumeroD, ivaDocument.RetenIVA, rows[2].NroPpal));
            // With no bank code, nothing is deposited.
            Assert.Empty(context.SBTRAN);
        }

        [Theory]
        [InlineData(50, "20", 1000)]
        [InlineData(30, "31", -1000)]
        [InlineData(40, null, 0)]
        public async Task Payment_ExchangeDifferenceIsSettledInsideTheOperation(int actualRate, string kind, int difference)
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            var pay = Pay(actualRate, Detail(invoice, 4000m, actualRate));
            pay.PaymentInstruments.Add(Instrument(4000m + difference, rate: actualRate));

            var (nroUnico, exchangeDifference, _, success, message) = await data.Service.RegisterDocumentsPay(pay, null);

            Assert.True(success, message);
            Assert.Equal(4000m + difference, data.Read(nroUnico).Monto);
            Assert.Equal(0m, data.Read(invoice.NroUnico).Saldo);
            Assert.Equal(kind == null, exchangeDifference == null);
            if (kind != null)
            {
                var document = data.Read(exchangeDifference.Value);
                // The difference document is created already settled: Monto is the absolute
                // difference and Saldo is 0.
                Assert.Equal((kind, (decimal)Math.Abs(difference), 0m), (document.TipoCxc, document.Monto, document.Saldo));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task Payment_ExcessBecomesAnAdvanceOnlyWhenAsked(bool generate)
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            var pay = Pay(40m, Detail(invoice, 4000m, 40m));
            pay.GenerateAdvancesForExcessPayments = generate;
            // 5000 paid against 4000 owed leaves an excess of 1000 Bs.
            pay.PaymentInstruments.Add(Instrument(5000m));

            var (_, _, excessAdvance, success, message) = await data.Service.RegisterDocumentsPay(pay, null);

            Assert.True(success, message);
            Assert.Equal(generate, excessAdvance.HasValue);
            Assert.Equal(generate ? 1000m : 0m, data.Client().PagosA);
            if (generate)
            {
                var advance = data.Read(excessAdvance.Value);
                // The excess becomes a kind 50 advance of 1000 Bs, or 1000 / 40 = 25 referential,
                // and is added to PagosA. Without the flag it is neither recorded nor counted.
                Assert.Equal(("50", 1000m, 25m), (advance.TipoCxc, advance.Saldo, advance.SaldoMEx));
            }
        }

        [Fact]
        public async Task Payment_WithAdvances_SpendsThemOldestFirstAtTheirOwnRate_AndDepositsNothing()
        {
            using var data = new SAACXCData();
            // The advances hold 10 at rate 30 (300 Bs) and 20 at rate 40 (800 Bs). The invoice
            // owes 25, or 1000 Bs.
            var oldest = data.Document("50", 10m, 30m, Day.AddDays(-2));
            var newest = data.Document("31", 20m, 40m, Day.AddDays(-1));
            var invoice = data.Document("10", 25m, 40m, Day);
            var pay = Pay(40m, Detail(invoice, 1000m, 40m));
            // The instrument of TipoIns 6 is paid out of the client's advances and not in cash.
            pay.PaymentInstruments.Add(Instrument(1000m, tipoIns: 6));

            var (nroUnico, _, _, success, message) = await data.Service.RegisterDocumentsPay(pay, "0102");

            Assert.True(success, message);
            Assert.Equal((0m, 0m), (data.Read(oldest.NroUnico).Saldo, data.Read(oldest.NroUnico).SaldoMEx));
            // The oldest advance is spent first, all 10 of it (300 Bs at its own rate). The
            // remaining 15 come from the newer one (600 Bs), leaving 5 (200 Bs). PagosA drops from
            // 1100 to 200.
            Assert.Equal((200m, 5m), (data.Read(newest.NroUnico).Saldo, data.Read(newest.NroUnico).SaldoMEx));
            Assert.Equal(200m, data.Client().PagosA);
            Assert.Equal(0m, data.Client().Saldo);
            using var context = data.Db.NewContext();
            Assert.Equal(new[] { 300m, 600m }, context.SAPAGCXC.Where(e => e.NroPpal == nroUnico && e.NroRegi != invoice.NroUnico).OrderBy(e => e.NroUnico).Select(e => e.Monto).ToList());
            // Although a bank code is given, spending advances deposits nothing.
            Assert.Empty(context.SBTRAN);
        }

        [Fact]
        public async Task Payment_UnknownClient_LeavesEveryTableAsItWas()
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            var pay = Pay(40m, Detail(invoice, 4000m, 40m));
            // The client does not exist, so the operation has to fail as a whole.
            pay.CodBene = "NOPE";
            pay.PaymentInstruments.Add(Instrument(4000m));

            var (_, _, _, success, message) = await data.Service.RegisterDocumentsPay(pay, "0102");

            Assert.False(success);
            Assert.False(string.IsNullOrEmpty(message));
            using var context = data.Db.NewContext();
            // Only the original invoice remains, still at its 4000 balance, with no payment,
            // instrument or bank rows.
            Assert.Equal(1, context.SAACXC.Count());
            Assert.Empty(context.SAPAGCXC);
            Assert.Empty(context.SAIPACXC);
            Assert.Empty(context.SBTRAN);
            Assert.Equal(4000m, context.SAACXC.Single().Saldo);
        }

        [Fact]
        public async Task CreditNote_AppliesToTheDocuments_WithItsExchangeDifference()
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            // 2000 Bs at the invoice's rate 40 is 50 referential. At rate 44 this gives a
            // difference of 50 × 4 = 200.
            var pay = Pay(44m, Detail(invoice, 2000m, 44m));
            pay.NroCtrol = "00-0001";

            var (nroUnico, exchangeDifference, success, message) = await data.Service.RegisterCreditNotes(pay);

            Assert.True(success, message);
            var creditNote = data.Read(nroUnico);
            // The credit note carries the control number and covers 2000 + 200 = 2200, fully
            // applied, with the 200 raised as a kind 20 document.
            Assert.Equal(("31", "00-0001", 2200m, 0m), (creditNote.TipoCxc, creditNote.NroCtrol, creditNote.Monto, creditNote.Saldo));
            Assert.Equal(("20", 200m), (data.Read(exchangeDifference.Value).TipoCxc, data.Read(exchangeDifference.Value).Monto));
            // The invoice keeps 2000 Bs (50), and the client's Saldo drops from 4000 to 2000.
            Assert.Equal((2000m, 50m), (data.Read(invoice.NroUnico).Saldo, data.Read(invoice.NroUnico).SaldoMEx));
            Assert.Equal(2000m, data.Client().Saldo);
        }

        [Fact]
        public async Task Advance_WithInstrumentsIsAnAdvance_WithoutThemACreditNote_NumberedFromPrxNotaCr()
        {
            using var data = new SAACXCData();
            var advance = new CxCAdvancePayDto { CodBene = "C1", OperationDate = Day, ExchangeRate = 40m, TotalAmount = 800m, ReferentialAmount = 20m, DocumentDetail = "Anticipo" };
            advance.PaymentInstruments.Add(Instrument(800m));

            var (withInstruments, success, message) = await data.Service.RegisterAdvancePay(advance, "0102");
            // The second call has no instruments and no amounts.
            var (withoutInstruments, _, _) = await data.Service.RegisterAdvancePay(new CxCAdvancePayDto { CodBene = "C1", OperationDate = Day, ExchangeRate = 40m }, "0102");

            Assert.True(success, message);
            var document = data.Read(withInstruments);
            Assert.Equal(("50", "0001", 800m, 20m), (document.TipoCxc, document.NumeroD, document.Saldo, document.SaldoMEx));
            // Both documents draw from PrxNotaCr in turn: the advance gets "0001" and the credit
            // note "0002".
            Assert.Equal(("31", "0002"), (data.Read(withoutInstruments).TipoCxc, data.Read(withoutInstruments).NumeroD));
            // Only the advance with 800 adds to PagosA, and only it records an instrument and a
            // bank movement of 800.
            Assert.Equal(800m, data.Client().PagosA);
            using var context = data.Db.NewContext();
            Assert.Equal(withInstruments, context.SAIPACXC.Single().NroPpal);
            Assert.Equal(800m, context.SBTRAN.Single().Monto);
        }

        [Fact]
        public async Task PriceRecalculation_RaisesOnlyTheMarkedInvoicesByTheirDifference()
        {
            using var data = new SAACXCData();
            var older = data.Document("10", 100m, 40m, Day.AddDays(-2));
            // The marked invoice holds 100 at 45 (4500 Bs). Raising it by 500 brings it to 100 ×
            // 50 = 5000.
            var marked = data.Document("10", 100m, 45m, Day.AddDays(-1));

            var (nroUnico, success, message) = await data.Service.RegisterPriceRecalculation(new OperationPriceRecalculationDto
            {
                CodClie = "C1", ExchangeRate = 50m, Amount = 500m, NroUnicos = new() { marked.NroUnico }
            });

            Assert.True(success, message);
            // The unmarked invoice keeps its 4000.
            Assert.Equal(4000m, data.Read(older.NroUnico).Saldo);
            Assert.Equal(5000m, data.Read(marked.NroUnico).Saldo);
            var note = data.Read(nroUnico);
            // The debit note for the raise is settled at once, with 500 / 50 = 10 referential.
            Assert.Equal(("20", "0001", 500m, 0m, 10m, 0m), (note.TipoCxc, note.NumeroD, note.Monto, note.Saldo, note.MontoMEx, note.SaldoMEx));
            // The client's Saldo takes the two invoices plus the 500 raise.
            Assert.Equal(4000m + 4500m + 500m, data.Client().Saldo);
        }

        [Theory]
        [InlineData(0, "10")]
        [InlineData(1, "20")]
        public async Task DebitNoteOrInvoice_IsPendingAndRaisesTheClientsBalance(int documentType, string kind)
        {
            using var data = new SAACXCData();

            var (nroUnico, success, message) = await data.Service.RegisterDebitNotes(new CxCDebitNoteDto
            {
                DocumentType = documentType, CodClie = "C1", FechaE = Day, Amount = 400m, ReferentialAmount = 10m, ExchangeRate = 40m, NroCtrol = "00-1", Note1 = "nota"
            });

            Assert.True(success, message);
            var document = data.Read(nroUnico);
            // The document is left pending for its full 400 (10 referential), Note1 is stored as
            // Notas1, and the whole amount is added to the client's Saldo.
            Assert.Equal((kind, "0001", 400m, 10m, "nota"), (document.TipoCxc, document.NumeroD, document.Saldo, document.SaldoMEx, document.Notas1));
            Assert.Equal(400m, data.Client().Saldo);
        }
    }
}
