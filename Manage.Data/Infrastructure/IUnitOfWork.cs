namespace Manage.Data.Infrastructure
{
    /// <summary>
    /// 工作单元
    /// </summary>
    public interface IUnitOfWork
    {
        /// <summary>
        /// Returns nothing, so a failed commit can only surface as an exception.
        /// </summary>
        void Commit();
    }
}
