using Manage.Data.Infrastructure;
using Manage.Model.Models;

namespace Manage.Data.Repository
{
    /// <summary>
    /// Repository for TaskInfo entities; every operation comes from RepositoryBase.
    /// </summary>
    public class TaskInfoRepository : RepositoryBase<TaskInfo>, ITaskInfoRepository
    {
        public TaskInfoRepository(IDatabaseFactory databaseFactory)
            : base(databaseFactory)
        { }
    }
}
