/*
 * Defines the generic data operations shared by the repositories for an entity class: adding,
 * updating, deleting, looking up by id or predicate, paging, and exposing tracked and untracked
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Manage.Data.Infrastructure
{
    /// <summary>
    /// 基础仓储接口
    /// </summary>
    public interface IRepository<T> where T:class
    {
        void Add(T entity);
        void Update(T entity);
        void Delete(T entity);
        void Delete(Expression<Func<T, bool>> where);
        T GetById(long id);
        T GetById(string id);
        T Get(Expression<Func<T, bool>> where);
        IQueryable<T> Table { get; }
        IEnumerable<T> GetAll();
        IEnumerable<T> GetMany(Expression<Func<T, bool>> where);
        /// <summary>
        /// orderName and exp are Func delegates rather than expression trees, so a LINQ provider
        /// cannot translate them into SQL; count is an out parameter the caller receives back.
        /// </summary>
        IEnumerable<T> GetListByPaging(int pageIndex, int pageSize, Func<T, string> orderName, string sortOrder, Func<T, bool> exp, out int count);
        void Detach(T entity);
        void Update(T entity, string[] properties);
        IQueryable<T> TableNoTracking { get; }
    }
}
