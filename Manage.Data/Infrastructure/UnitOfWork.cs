/*
 * Takes its context lazily from the factory and saves whatever changes are pending on that context
 * when Commit is called.
 */
namespace Manage.Data.Infrastructure
{
    /// <summary>
    /// 工作单元: saves the changes of the factory's context.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private readonly IDatabaseFactory databaseFactory;
        private ManageDbContext dataContext;

        public UnitOfWork(IDatabaseFactory databaseFactory)
        {
            this.databaseFactory = databaseFactory;
        }

        protected ManageDbContext DataContext
        {
            // The factory is called only on first use, so building a unit of work never creates a
            // context.
            get { return dataContext ?? (dataContext = databaseFactory.Get()); }
        }

        public void Commit()
        {
            DataContext.Commit();
        }
    }
}
