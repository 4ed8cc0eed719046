/*
 * Exercises the SAACXC read queries over documents seeded through SAACXCData at a fixed day. The
 * queries cover the account state, pending debts and advances, price recalculation, invoices to
 * pay and invoice detail. Expected numbers combine a kind prefix with the three-digit NumeroD from
 * the fixture (10 FAC, 20 N/D, 31 N/C, 41 PAG, 50 ADE, 60 GIR, 70 CUO).
 */
using Entities.SAINTEntities;

namespace Cuentas_por_cobrar.Tests
{
    public class SAACXCQueriesTests
    {
        private static readonly DateTime Day = new(2026, 6, 15);

        [Fact]
        public async Task AccountState_DocumentsInRange_WithWhatWasAppliedUnderThem()
        {
            using var data = new SAACXCData();
            // Two months before the range, so this invoice must not appear.
            data.Document("10", 100m, 40m, Day.AddMonths(-2));
            var invoice = data.Document("10", 100m, 40m, Day);
            var payment = data.Document("41", 0m, 40m, Day.AddDays(1));
            // Applies 800 Bs of the payment (kind 41, balance 0) to the invoice through a SAPAGCXC
            // row.
            data.Db.Add(new SAPAGCXCEntity { CodSucu = "00000", NroPpal = payment.NroUnico, NroRegi = invoice.NroUnico, NumeroD = invoice.NumeroD, Monto = 800m, Descrip = "abono" });

            var (accountState, success, _) = await data.Service.GetAccountState("C1", Day.AddDays(-1), Day.AddDays(2));

            Assert.True(success);
            var rows = accountState.ToList();
            // The invoice comes first, then the applied row labelled with the payment's number,
            // then the payment's own row.
            Assert.Equal(new[] { "FAC 002", "PAG 003", "PAG 003" }, rows.Select(e => e.Documento));
            var detail = rows[1];
            Assert.True(detail.EsDetalle);
            Assert.Equal(invoice.NroUnico, detail.NroUnico);
            // The applied row refers to the invoice and shows 800 Bs at the rate 40 as 20. Turning
            // MostrarEnDolares off shows the 800 again.
            Assert.Equal(20m, detail.Monto);
            detail.MostrarEnDolares = false;
            Assert.Equal(800m, detail.Monto);
            Assert.False(rows[2].EsDetalle);
        }

        [Fact]
        public async Task PendingDocuments_OnlyKindsToPayWithBalance_WithTheirPrefix()
        {
            using var data = new SAACXCData();
            // Kinds 10, 20, 60 and 70 have a balance and count as debts to pay. The zero-balance
            // invoice (005) and the advance of kind 50 (006) must be left out.
            data.Document("10", 100m, 40m, Day);
            data.Document("20", 10m, 40m, Day);
            data.Document("60", 10m, 40m, Day);
            data.Document("70", 10m, 40m, Day);
            data.Document("10", 0m, 40m, Day);
            data.Document("50", 10m, 40m, Day);

            var (pending, success, _) = await data.Service.GetDocumentsPendingToPay("C1");

            Assert.True(success);
            Assert.Equal(new[] { "FAC 001", "N/D 002", "GIR 003", "CUO 004" }, pending.Select(e => e.Numero));
        }

        [Fact]
        public async Task PendingAdvances_AdvancesAndCreditNotesWithBalanceInRange_AndTheirTotals()
        {
            using var data = new SAACXCData();
            // Only the first two pass all three conditions. The third is months before the range,
            // the fourth has no balance, and kind 10 is not an advance or credit note.
            data.Document("50", 10m, 40m, Day);
            data.Document("31", 5m, 30m, Day);
            data.Document("50", 7m, 40m, Day.AddMonths(-3));
            data.Document("50", 0m, 40m, Day);
            data.Document("10", 10m, 40m, Day);

            var (advances, success, _) = await data.Service.GetAdvancesPendingToTake("C1", Day.AddDays(-1), Day.AddDays(1));
            Assert.True(success);
            Assert.Equal(new[] { "ADE 001", "N/C 002" }, advances.Select(e => e.Numero));

            // The totals ignore the date range and include the old advance: 10 × 40 + 5 × 30 + 7 ×
            // 40 Bs, and 10 + 5 + 7 = 22 referential.
            var (balance, referentialBalance, _, _) = await data.Service.GetAdvancesByCodClie("C1");
            Assert.Equal(400m + 150m + 280m, balance);
            Assert.Equal(22m, referentialBalance);
        }

        [Fact]
        public async Task PriceRecalculation_ListsOnlyPositiveDifferencesAtTheCurrentRate()
        {
            using var data = new SAACXCData();
            // At the branch rate 40, an invoice of 100 at rate 20 holds 2000 Bs, worth 50; the one
            // at rate 50 holds 5000 Bs, worth 125.
            data.Document("10", 100m, 20m, Day);
            data.Document("10", 100m, 50m, Day);
            data.Document("20", 100m, 20m, Day);

            var (invoices, success, _) = await data.Service.GetPriceRecalculation("C1");

            Assert.True(success);
            // One row with difference 50 (100 − 50) is listed. The invoice at rate 50 gives 100 −
            // 125, a negative figure, and is dropped. Rows come back unmarked for update.
            Assert.Equal(new[] { 50m }, invoices.Select(e => e.Diferencia));
            Assert.All(invoices, e => Assert.False(e.Actualizar));
        }

        [Fact]
        public async Task InvoicesToPay_ShownInDollars_WithTheServicesTaxBase()
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            data.Document("20", 10m, 40m, Day);
            // Items link to the invoice by TipoFac "A" and NumeroD. Only the line with EsServ 1
            // counts toward the services tax base.
            data.Db.Add(new SAITEMFACEntity { TipoFac = "A", NumeroD = invoice.NumeroD, NroLinea = 1, TotalItem = 1000m, EsServ = 1 },
                        new SAITEMFACEntity { TipoFac = "A", NumeroD = invoice.NumeroD, NroLinea = 2, TotalItem = 3000m, EsServ = 0 });

            var (documents, success, _) = await data.Service.GetInvoicesToPayByCodClie("C1");

            Assert.True(success);
            var list = documents.ToList();
            Assert.Equal(new[] { "FAC 001", "N/D 002" }, list.Select(e => e.NumeroD));
            // The balance is reported in foreign currency: 100, not the 4000 Bs held.
            Assert.Equal(100m, list[0].Saldo);
            Assert.Equal(1000m, list[0].BaseImpoServicios);
            // The debit note has no items, so its services base is 0.
            Assert.Equal(0m, list[1].BaseImpoServicios);
        }

        [Theory]
        [InlineData(0, 0, 0)]
        [InlineData(2, 0, 1)]
        [InlineData(2, 3, 2)]
        public async Task InvoiceDetail_LinesAndDispatchStatus(int firstDispatched, int secondDispatched, short status)
        {
            using var data = new SAACXCData();
            var invoice = data.Document("10", 100m, 40m, Day);
            // The lines are inserted out of order, and the detail must return them sorted by
            // NroLinea.
            data.Db.Add(new SAITEMFACEntity { TipoFac = "A", NumeroD = invoice.NumeroD, NroLinea = 2, Cantidad = 3, CantidadD = secondDispatched },
                        new SAITEMFACEntity { TipoFac = "A", NumeroD = invoice.NumeroD, NroLinea = 1, Cantidad = 2, CantidadD = firstDispatched });

            var (detail, success, _) = await data.Service.GetInvoicesDetail(invoice.NroUnico);

            Assert.True(success);
            Assert.Equal(new[] { 1, 2 }, detail.Items.Select(e => e.NroLinea));
            Assert.Equal(status, detail.Status);
        }

        [Fact]
        public async Task InvoiceDetail_UnknownDocumentFails()
        {
            using var data = new SAACXCData();
            // An unknown NroUnico fails with a null detail, and the message includes the number
            // looked up.
            var (detail, success, message) = await data.Service.GetInvoicesDetail(999);
            Assert.False(success);
            Assert.Null(detail);
            Assert.Contains("999", message);
        }
    }
}
