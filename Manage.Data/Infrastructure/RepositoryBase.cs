/*
 * Generic EF repository. Each instance takes its context from the database factory once and caches
 * it together with the entity set. Adds, updates and deletes only change tracking state on that
 * context. Table, Get and GetMany return tracked entities, while TableNoTracking returns entities
 * the context ignores.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace Manage.Data.Infrastructure
{
    /// <summary>
    /// 基础仓储: the IRepository operations on the factory's context. Changes are saved by
    /// IUnitOfWork.Commit.
    /// </summary>
    public abstract class RepositoryBase<T> : IRepository<T> where T : class
    {
        /// <summary>
        /// Filled lazily by DataContext. Because the constructor reads DataContext, it is already
        /// set once construction finishes.
        /// </summary>
        private ManageDbContext dataContext;
        private readonly IDbSet<T> dbset;

        protected RepositoryBase(IDatabaseFactory databaseFactory)
        {
            DatabaseFactory = databaseFactory;
            // DatabaseFactory must be assigned before this line, because DataContext reads it to
            // obtain the context.
            dbset = DataContext.Set<T>();
        }

        protected IDatabaseFactory DatabaseFactory { get; private set; }

        protected ManageDbContext DataContext
        {
            get { return dataContext ?? (dataContext = DatabaseFactory.Get()); }
        }

        public virtual void Add(T entity)
        {
            dbset.Add(entity);
        }

        public virtual void Update(T entity)
        {
            // A detached entity is attached first. Setting the state to Modified then flags every
            // scalar property, so all columns are written on save.
            if (DataContext.Entry(entity).State == EntityState.Detached)
                dbset.Attach(entity);
            DataContext.Entry(entity).State = EntityState.Modified;
        }

        /// <summary>
        /// Writes only the named properties; the others keep their stored values.
        /// </summary>
        public virtual void Update(T entity, string[] properties)
        {
            var entry = DataContext.Entry(entity);
            if (entry.State == EntityState.Detached)
                dbset.Attach(entity);
            // Each name must be a mapped scalar property of T. Flagging one marks the entity
            // Modified, and only the flagged columns go into the UPDATE.
            foreach (string property in properties)
            {
                entry.Property(property).IsModified = true;
            }
        }

        public virtual void Delete(T entity)
        {
            dbset.Remove(entity);
        }

        public virtual void Delete(Expression<Func<T, bool>> where)
        {
            // ToList loads all matches before removing them, so the sequence being enumerated
            // never changes mid-loop. Each match is loaded and then deleted individually.
            foreach (T entity in dbset.Where(where).ToList())
            {
                dbset.Remove(entity);
            }
        }

        /// <summary>
        /// The id is converted to the type of the single key (int, long, ...) before the lookup.
        /// </summary>
        public virtual T GetById(long id)
        {
            // Reads the CLR type of the first key member from EF metadata, because Find needs a
            // value of the exact key type. For an int key, 5L becomes int 5.
            var keyType = ((IObjectContextAdapter)DataContext).ObjectContext.CreateObjectSet<T>()
                .EntitySet.ElementType.KeyMembers[0].TypeUsage.EdmType as PrimitiveType;
            return dbset.Find(Convert.ChangeType(id, keyType.ClrEquivalentType));
        }

        public virtual T GetById(string id)
        {
            return dbset.Find(id);
        }

        public virtual T Get(Expression<Func<T, bool>> where)
        {
            // Returns null when nothing matches.
            return dbset.Where(where).FirstOrDefault();
        }

        public virtual IQueryable<T> Table
        {
            get { return dbset; }
        }

        public virtual IQueryable<T> TableNoTracking
        {
            // Entities read here are not tracked, so changes made to them are saved only if they
            // are passed to Update.
            get { return dbset.AsNoTracking(); }
        }

        public virtual IEnumerable<T> GetAll()
        {
            // Loads the entire table into memory.
            return dbset.ToList();
        }

        public virtual IEnumerable<T> GetMany(Expression<Func<T, bool>> where)
        {
            return dbset.Where(where).ToList();
        }

        /// <summary>
        /// pageIndex is 1-based; sortOrder "desc" sorts descending, anything else ascending. The
        /// filter and the order run in memory.
        /// </summary>
        public virtual IEnumerable<T> GetListByPaging(int pageIndex, int pageSize, Func<T, string> orderName, string sortOrder, Func<T, bool> exp, out int count)
        {
            var list = dbset.Where(exp).ToList();
            count = list.Count;
            var ordered = sortOrder == "desc" ? list.OrderByDescending(orderName) : list.OrderBy(orderName);
            // count is the number of matches before paging. With pageIndex 3 and pageSize 10, rows
            // 21..30 of the sorted list are returned.
            return ordered.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }

        public virtual void Detach(T entity)
        {
            // Tracking stops, so a later save ignores this entity's pending changes.
            DataContext.Entry(entity).State = EntityState.Detached;
        }
    }
}
