/*
 * EF6 code-first context. It exposes one set per entity and builds the model from configuration
 * classes plus three composite keys. It also offers raw SQL helpers. Repositories queue changes on
 * the context, and Commit saves them. Raw SQL statements and SqlQuery results bypass change
 * tracking.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using Manage.Data.Configuration;
using Manage.Model.Models;

namespace Manage.Data
{
    /// <summary>
    /// 数据库上下文; the connection string is "ManageDbContext" in Web.config. Table names are the
    /// entity names (Accessuser, Navigation, ...), as the raw SQL and UpdateDb use them.
    /// </summary>
    public class ManageDbContext : DbContext, IDbContext
    {
        /// <summary>
        /// With the "name=" form, EF requires the connection string entry in the config file
        /// instead of choosing a database by convention.
        /// </summary>
        public ManageDbContext()
            : base("name=ManageDbContext")
        {
        }

        public DbSet<Accessuser> Accessusers { get; set; }
        public DbSet<AccessuserRule> AccessuserRules { get; set; }
        public DbSet<AccessuserTask> AccessuserTasks { get; set; }
        public DbSet<Application> Applications { get; set; }
        public DbSet<Catalog> Catalogs { get; set; }
        public DbSet<Category> Categorys { get; set; }
        public DbSet<CategoryType> CategoryTypes { get; set; }
        public DbSet<DesktopGroup> DesktopGroups { get; set; }
        public DbSet<DetectionStateInfo> DetectionStateInfos { get; set; }
        public DbSet<DicIndex> DicIndexs { get; set; }
        public DbSet<Machines> Machines { get; set; }
        public DbSet<Manager> Managers { get; set; }
        public DbSet<ManagerLog> ManagerLogs { get; set; }
        public DbSet<ManagerRole> ManagerRoles { get; set; }
        public DbSet<ManagerRoleValue> ManagerRoleValues { get; set; }
        public DbSet<ManagerValue> ManagerValues { get; set; }
        public DbSet<Module> Modules { get; set; }
        public DbSet<ModuleElement> ModuleElements { get; set; }
        public DbSet<MonitorRule> MonitorRules { get; set; }
        public DbSet<Navigation> Navigations { get; set; }
        public DbSet<Org> Orgs { get; set; }
        public DbSet<PowerTimeSchemes> PowerTimeSchemes { get; set; }
        public DbSet<Relevance> Relevances { get; set; }
        public DbSet<Resource> Resources { get; set; }
        public DbSet<ResourceItem> ResourceItems { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<Service> Services { get; set; }
        public DbSet<TaskInfo> TaskInfos { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<XenServerState> XenServerStates { get; set; }

        /// <summary>
        /// 提交
        /// </summary>
        public virtual void Commit()
        {
            // SaveChanges writes all pending inserts, updates and deletes in one transaction.
            // Validation and update errors propagate to the caller.
            SaveChanges();
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, EF would pluralize each mapped class name, for example looking for a
            // table Accessusers instead of Accessuser.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            // Each configuration class supplies the keys and column mappings for one entity.
            modelBuilder.Configurations.Add(new MachinesConfiguration());
            modelBuilder.Configurations.Add(new ManagerConfiguration());
            modelBuilder.Configurations.Add(new ManagerRoleConfiguration());
            modelBuilder.Configurations.Add(new MonitorRuleConfiguration());
            modelBuilder.Configurations.Add(new NavigationConfiguration());
            modelBuilder.Configurations.Add(new OrgConfiguration());
            modelBuilder.Configurations.Add(new ResourceConfiguration());
            modelBuilder.Configurations.Add(new RoleConfiguration());
            modelBuilder.Configurations.Add(new UserConfiguration());
            modelBuilder.Configurations.Add(new PowerTimeSchemesConfiguration());
            modelBuilder.Configurations.Add(new ServiceConfiguration());
            modelBuilder.Configurations.Add(new TaskInfoConfiguration());
            modelBuilder.Configurations.Add(new XenServerStateConfiguration());

            // Composite keys as UpdateDb creates them; these tables have no configuration class.
            modelBuilder.Entity<Catalog>().HasKey(m => new { m.AccessUserID, m.Uid });
            modelBuilder.Entity<DesktopGroup>().HasKey(m => new { m.AccessUserID, m.Uid });
            // With these composite keys, Find on these entities needs both key values, in the
            // declared order.
            modelBuilder.Entity<DetectionStateInfo>().HasKey(m => new { m.AccessUserID, m.DesktopGroupUid });
        }

        public IList<TEntity> ExecuteStoredProcedureList<TEntity>(string commandText, params object[] parameters)
            where TEntity : new()
        {
            // "EXEC name @p1, @p2" with the names of the given DbParameters.
            var names = (parameters ?? new object[0]).OfType<DbParameter>().Select(p => p.ParameterName);
            // For example, commandText "GetUsers" with DbParameters @id and @name runs "EXEC
            // GetUsers @id, @name". Values that are not DbParameters are still passed, but get no
            // name in the text. Result columns map by name onto TEntity properties.
            return Database.SqlQuery<TEntity>("EXEC " + commandText + " " + string.Join(", ", names), parameters).ToList();
        }

        public IEnumerable<TElement> SqlQuery<TElement>(string sql, params object[] parameters)
        {
            // The query runs only when the result is enumerated, and the returned elements are not
            // tracked.
            return Database.SqlQuery<TElement>(sql, parameters);
        }

        public int ExecuteSqlCommand(string sql, bool doNotEnsureTransaction = false, int? timeout = null, params object[] parameters)
        {
            var objectContext = ((IObjectContextAdapter)this).ObjectContext;
            // The current timeout is saved so that a per-call timeout does not persist into later
            // commands on this context. The finally block restores it even when the command
            // throws.
            int? previousTimeout = objectContext.CommandTimeout;
            if (timeout.HasValue)
                objectContext.CommandTimeout = timeout;
            try
            {
                // EnsureTransaction wraps the statement in a transaction when none is open.
                // DoNotEnsureTransaction runs it without one.
                var behavior = doNotEnsureTransaction ? TransactionalBehavior.DoNotEnsureTransaction : TransactionalBehavior.EnsureTransaction;
                return Database.ExecuteSqlCommand(behavior, sql, parameters);
            }
            finally
            {
                objectContext.CommandTimeout = previousTimeout;
            }
        }

        public bool ExecuteSqlTransaction(List<string> sqlList, params object[] parameters)
        {
            // All statements share one transaction and receive the same parameters array.
            using (var transaction = Database.BeginTransaction())
            {
                try
                {
                    foreach (string sql in sqlList)
                    {
                        Database.ExecuteSqlCommand(sql, parameters);
                    }
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // The rollback undoes statements that already ran. The error is logged and
                    // false is returned instead of rethrowing.
                    transaction.Rollback();
                    Manage.Core.Common.LogHelper.WriteByDaily(ex, Manage.Core.Common.MsgType.Error);
                    return false;
                }
            }
        }
    }
}
