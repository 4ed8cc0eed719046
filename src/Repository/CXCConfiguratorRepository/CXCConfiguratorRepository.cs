/*
 * Reads and stores the CxC configuration, treating the first row of CXC_Configurator as the
 * current one. Each call creates its own context from the factory and disposes it on return, so
 * entities handed back are untracked. Saving inserts the given object into an empty table, or else
 * copies three fields onto the existing row.
 */
using Microsoft.EntityFrameworkCore;
using Repository.DBContextFolder;
using Entities.APPEntities;

namespace Repository.CXCConfiguratorRepository
{
    public class CXCConfiguratorRepository : ICXCConfiguratorRepository
    {
        private readonly Func<ApplicationDbContext> _contextFactory;

        public CXCConfiguratorRepository(Func<ApplicationDbContext> contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<CXCConfiguratorEntity> GetCurrentConfiguration()
        {
            using var context = _contextFactory();
            return await context.CXCConfigurator.FirstOrDefaultAsync();
        }

        public async Task SaveConfiguration(CXCConfiguratorEntity configuration)
        {
            using var context = _contextFactory();
            var current = await context.CXCConfigurator.FirstOrDefaultAsync();
            if (current == null)
            {
                context.CXCConfigurator.Add(configuration);
            }
            else
            {
                // The incoming ID is ignored; only these three fields change, so the stored row
                // keeps its key.
                current.RegisterInBank = configuration.RegisterInBank;
                current.CodCta = configuration.CodCta;
                current.TakeAccountInTransaction = configuration.TakeAccountInTransaction;
            }
            await context.SaveChangesAsync();
        }
    }
}
