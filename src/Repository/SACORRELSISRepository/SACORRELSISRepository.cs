/*
 * Hands out numbered correlatives per field name from the SACORRELSIS table as a prefix plus a
 * zero-padded number. Each method opens its own context from the factory and disposes it on
 * return.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;

namespace Repository.SACORRELSISRepository
{
    public class SACORRELSISRepository : ISACORRELSISRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public SACORRELSISRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<string> GetCurrentCorrel(string fieldName)
        {
            using var context = _contextFactory();
            // FirstAsync throws when no row has this field name. The stored value is formatted
            // without being changed.
            var correl = await context.SACORRELSIS.FirstAsync(e => e.FieldName == fieldName);
            return Format(correl.Prefijo, correl.ValueInt, correl.LenCorrel);
        }

        public async Task<string> GetNextCorrel(string fieldName)
        {
            using var context = _contextFactory();
            using var transaction = await context.Database.BeginTransactionAsync();
            // The increment runs in the database inside the transaction and before the read, so
            // the row read back already holds the next value. The method returns the value before
            // it: a stored 41 becomes 42, and with prefix "F" and length 6 the result is
            // "F000041".
            await context.SACORRELSIS.Where(e => e.FieldName == fieldName)
                .ExecuteUpdateAsync(s => s.SetProperty(e => e.ValueInt, e => e.ValueInt + 1));
            var correl = await context.SACORRELSIS.FirstAsync(e => e.FieldName == fieldName);
            await transaction.CommitAsync();
            return Format(correl.Prefijo, correl.ValueInt - 1, correl.LenCorrel);
        }

        /// <summary>
        /// Text of a correlative: the prefix and the number padded to its length
        /// </summary>
        public static string Format(string prefijo, int valueInt, int lenCorrel)
        {
            // PadLeft never shortens, so a number longer than lenCorrel stays whole. A null prefix
            // counts as empty.
            return (prefijo ?? string.Empty) + valueInt.ToString().PadLeft(lenCorrel, '0');
        }
    }
}
