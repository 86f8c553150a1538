using System.Data.Entity;
using Manage.Data;
using Manage.Data.Infrastructure;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Manage.Tests
{
    /// <summary>
    /// The site's database on the SQL Server stand-in, initialized the way Global.asax sets it up.
    /// </summary>
    public static class Database
    {
        static Database()
        {
            System.Data.Entity.Database.SetInitializer<ManageDbContext>(new ManageInitData());
            using (var context = new ManageDbContext())
                context.Database.Initialize(true);
        }

        public static DatabaseFactory Factory()
        {
            return new DatabaseFactory();
        }
    }
}
