/*
 * Checks the amounts the payment DTOs work out from what is entered. It covers the withholdings
 * and exchange difference of a payment detail, the pending balance of an invoice in either
 * currency, and the cap that links an instrument's Bs and referential amounts.
 */
using Entities.APPDtos;
using Entities.APPDtos.CXC;

namespace Cuentas_por_cobrar.Tests
{
    public class DtoAmountsTests
    {
        [Fact]
        public void PayDetailed_WithExchangeDifference_AddsItToTheTotal()
        {
            var detail = new CxCPayDetailedDto
            {
                AmountToPay = 1000m, WithholdingAmount = 100m, IVAWithholdingAmount = 100m,
                OriginalExchangeRate = 10m, ActualExchangeRate = 12m, ApplyExchangeDifference = true
            };

            // At the original rate 10, 1000 to pay is 100 referential and the 100 withholding is
            // 10.
            Assert.Equal(100m, detail.ReferentialAmountToPay);
            Assert.Equal(10m, detail.ReferentialWithholdingAmount);
            // 800 is 1000 less both withholdings of 100. The 160 difference equals the referential
            // subtotal 80 times the rate rise 12 − 10, and it is added to give 960.
            Assert.Equal(800m, detail.Subtotal);
            Assert.Equal(80m, detail.ReferentialSubtotal);
            Assert.Equal(160m, detail.ExchangeDifference);
            Assert.Equal(960m, detail.TotalAmountToPay);

            var pay = new CxCPayDto { PaymentDetailed = new List<CxCPayDetailedDto> { detail, detail } };
            // The payment's difference is the sum over its details: the same detail twice gives 2
            // × 160.
            Assert.Equal(320m, pay.ExchangeDifference);
        }

        [Fact]
        public void PayDetailed_WithoutExchangeDifference_TotalIsTheSubtotal()
        {
            var detail = new CxCPayDetailedDto
            {
                AmountToPay = 1000m, WithholdingAmount = 100m,
                OriginalExchangeRate = 10m, ActualExchangeRate = 12m, ApplyExchangeDifference = false
            };

            // With the flag off there is no IVA withholding here, so the subtotal 1000 − 100 = 900
            // is the whole total.
            Assert.Equal(0m, detail.ExchangeDifference);
            Assert.Equal(900m, detail.TotalAmountToPay);
        }

        [Fact]
        public void InvoicesToPay_PendingBalanceFollowsTheShownCurrency()
        {
            var invoice = new InvoicesToPayDto { NroUnico = 7, SaldoBs = 2000m, SaldoMEx = 100m, Factor = 20m };

            invoice.MontoAbonado = 50m;
            invoice.RetencionIVA = 10m;
            // Shown in foreign currency by default: 100 − 50 paid − 10 IVA withheld leaves 40.
            Assert.Equal(100m, invoice.Saldo);
            Assert.Equal(40m, invoice.SaldoPendiente);

            // Switching to Bs rescales the amounts already entered by Factor 20. The 50 paid
            // becomes 1000, and 2000 − 1000 − 200 leaves 800.
            invoice.MostrarEnDivisas = false;
            Assert.Equal(2000m, invoice.Saldo);
            Assert.Equal(1000m, invoice.MontoAbonado);
            Assert.Equal(800m, invoice.SaldoPendiente);
        }

        [Fact]
        public void InvoicesToPay_ChangingWithholdingsRaisesTheEventOnce()
        {
            var invoice = new InvoicesToPayDto { NroUnico = 7, SaldoMEx = 100m, Factor = 20m };
            var raised = new List<int>();
            invoice.WithholdingTaxAmountChanged += raised.Add;

            invoice.Retenciones = 5m;
            // Setting the same value again must not raise the event a second time. The handler
            // receives the invoice's NroUnico, 7.
            invoice.Retenciones = 5m;

            Assert.Equal(new[] { 7 }, raised);
            Assert.Equal(95m, invoice.SaldoPendiente);
        }

        [Fact]
        public void PaymentInstrument_AmountsFollowEachOtherUpToTheCap()
        {
            // Rate 40 links the two amounts, and the cap of 50 limits the referential side.
            var instrument = new OperationPaymentInstrumentDto { ExchangeRate = 40m, MaxReferentialAmount = 50m };

            instrument.Amount = 800m;
            Assert.Equal(20m, instrument.ReferentialAmount);

            instrument.ReferentialAmount = 30m;
            Assert.Equal(1200m, instrument.Amount);

            // 4000 / 40 would be 100, so the referential amount is clipped to 50 and Amount is
            // pulled back to 50 × 40 = 2000.
            instrument.Amount = 4000m;
            Assert.Equal(50m, instrument.ReferentialAmount);
            Assert.Equal(2000m, instrument.Amount);
        }
    }
}
