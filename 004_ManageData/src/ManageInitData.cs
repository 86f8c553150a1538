using System.Data.Entity;
using Manage.Core;
using Manage.Core.Common;

namespace Manage.Data
{
    /// <summary>
    /// ManageDbContext's initializer (Global.asax). A fresh database, or one without any table of
    /// the model, gets the model's tables first; then UpdateDb adds its own tables, columns, stored
    /// procedures, seed and navigation rows. An existing database is brought up to date by UpdateDb
    /// alone.
    /// </summary>
    public class ManageInitData : IDatabaseInitializer<ManageDbContext>
    {
        public void InitializeDatabase(ManageDbContext context)
        {
            new CreateDatabaseIfNotExists<ManageDbContext>().InitializeDatabase(context);
            UpdateDb.Update(HelperSQL.ConnectionString);
        }
    }
}
