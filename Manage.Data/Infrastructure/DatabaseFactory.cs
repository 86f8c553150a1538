namespace Manage.Data.Infrastructure
{
    /// <summary>
    /// 数据库工厂: one ManageDbContext, made on first use and disposed with the factory.
    /// </summary>
    public class DatabaseFactory : IDatabaseFactory
    {
        private ManageDbContext dataContext;

        public ManageDbContext Get()
        {
            return dataContext ?? (dataContext = new ManageDbContext());
        }

        public void Dispose()
        {
            if (dataContext != null)
                dataContext.Dispose();
        }
    }
}
