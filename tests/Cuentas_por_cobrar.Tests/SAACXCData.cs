/*
 * Builds the shared SAINT database for the SAACXC tests and the service on top of it. Document
 * inserts a client document and raises the client's balance the way a real posting would. Read and
 * Client open a fresh context for each call, so assertions see what the service saved.
 */
using Entities.SAINTEntities;
using Repository.BankRepository;
using Repository.SAACXCRepository;
using Services.SAACXCService;

namespace Cuentas_por_cobrar.Tests
{
    /// <summary>
    /// A SAINT database with one branch (rate 40), its correlatives, a client and a bank account
    /// </summary>
    public sealed class SAACXCData : IDisposable
    {
        public TestDatabase Db { get; } = new();
        public SAACXCService Service { get; }
        /// <summary>
        /// Counter behind NumeroD, so documents are numbered 001, 002 … in the order they are
        /// added, as the tests' expected numbers assume.
        /// </summary>
        private int _number;

        public SAACXCData()
        {
            // The branch rate is 40. The three correlatives start at 1 with length 4, which is why
            // the service's new documents come out as "0001", "0002".
            Db.Add(new SACONFEntity { CodSucu = "00000", Factor = 40m },
                   new SACLIEEntity { CodClie = "C1", Descrip = "Cliente", Activo = 1, EsCredito = 1 },
                   new SBCTASEntity { CodCta = "0102", Descripcion = "Banco", SaldoAct = 1000m },
                   new SACORRELSISEntity { FieldName = "PrxNotaCr", ValueInt = 1, LenCorrel = 4 },
                   new SACORRELSISEntity { FieldName = "PrxNotaDb", ValueInt = 1, LenCorrel = 4 },
                   new SACORRELSISEntity { FieldName = "PrxFact", ValueInt = 1, LenCorrel = 4 });
            Service = new SAACXCService(new SAACXCRepository(Db.Factory, new BankRepository()));
        }

        /// <summary>
        /// Adds a document of the client with Monto = Saldo in Bs at the given rate, and raises the client's balance
        /// </summary>
        public SAACXCEntity Document(string tipoCxc, decimal saldoMEx, decimal factor, DateTime fechaE, string codClie = "C1")
        {
            // Monto and Saldo are saldoMEx × factor, so each document starts fully unpaid. For
            // example, 100 at rate 40 gives 4000 Bs, with BaseImpo equal to that amount.
            var document = new SAACXCEntity
            {
                CodSucu = "00000", CodClie = codClie, TipoCxc = tipoCxc, NumeroD = $"{++_number:000}", FechaE = fechaE, FechaI = fechaE,
                Factor = factor, Monto = saldoMEx * factor, Saldo = saldoMEx * factor, MontoMEx = saldoMEx, SaldoMEx = saldoMEx,
                BaseImpo = saldoMEx * factor
            };
            Db.Add(document);
            // A separate context is used after Db.Add, so the client is loaded and saved on its
            // own.
            using var context = Db.NewContext();
            var client = context.SACLIE.Find(codClie);
            // An unknown codClie still leaves the document in place, but no balance is touched.
            if (client != null)
            {
                // Kinds 50 and 31 are added to the client's PagosA; every other kind adds to
                // Saldo.
                if (tipoCxc is "50" or "31") client.PagosA += document.Saldo; else client.Saldo += document.Saldo;
                context.SaveChanges();
            }
            return document;
        }

        public SAACXCEntity Read(int nroUnico)
        {
            using var context = Db.NewContext();
            // A new context is opened for each read, so the value comes from the stored row and
            // not from an entity already tracked.
            return context.SAACXC.Find(nroUnico);
        }

        public SACLIEEntity Client()
        {
            using var context = Db.NewContext();
            return context.SACLIE.Find("C1");
        }

        public void Dispose() => Db.Dispose();
    }
}
