/*
 * Declares raw SQL access to the database: stored procedure results mapped into lists, typed
 * queries, single commands and a batch of statements run in one transaction.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq.Expressions;

namespace Manage.Data
{
    /// <summary>
    /// 数据库上下文接口
    /// </summary>
    public interface IDbContext
    {
        /// <summary>
        /// The new() constraint requires TEntity to have a public parameterless constructor.
        /// </summary>
        IList<TEntity> ExecuteStoredProcedureList<TEntity>(string commandText, params object[] parameters)
            where TEntity : new();
        IEnumerable<TElement> SqlQuery<TElement>(string sql, params object[] parameters);
        /// <summary>
        /// Because parameters is a trailing params array, a caller who passes SQL parameters must
        /// first supply doNotEnsureTransaction and timeout positionally.
        /// </summary>
        int ExecuteSqlCommand(string sql, bool doNotEnsureTransaction = false, int? timeout = null, params object[] parameters);

        /// <summary>
        /// 执行import操作事务,事务成功提交，失败则回滚
        /// </summary>
        bool ExecuteSqlTransaction(List<string> sqlList, params object[] parameters);
    }
}
