using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace ALSARA.ORM
{
    /// <summary>
    /// Entity Framework settings for the SQLite provider that stands in for SQL Server. EF finds
    /// this class in the context's assembly.
    /// </summary>
    public class ALSARADbConfiguration : DbConfiguration
    {
        public ALSARADbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite.EF6", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(new ProviderFactoryResolver());
        }

        /// <summary>
        /// A SQLiteConnection does not name its factory, so EF is told it here.
        /// </summary>
        private class ProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection)
                    return SQLiteProviderFactory.Instance;
                if (connection is EntityConnection)
                    return EntityProviderFactory.Instance;
                return DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
