using System.Data.Entity;
using Manage.Core;
using Manage.Core.Common;
using Manage.Model.Models;

namespace Manage.Data
{
    /// <summary>
    /// ManageDbContext's initializer (Global.asax). A fresh database, or one without any table of
    /// the model, gets the model's tables and the site's modules (the menu and the controllers that
    /// BaseController checks); then UpdateDb adds its own tables, columns, stored procedures, seed
    /// and navigation rows. An existing database is brought up to date by UpdateDb alone.
    /// </summary>
    public class ManageInitData : CreateDatabaseIfNotExists<ManageDbContext>
    {
        public override void InitializeDatabase(ManageDbContext context)
        {
            base.InitializeDatabase(context);
            UpdateDb.Update(HelperSQL.ConnectionString);
        }

        protected override void Seed(ManageDbContext context)
        {
            var sys = AddModule(context, null, 1, "系统管理", "");
            var auth = AddModule(context, null, 2, "权限管理", "");
            AddModule(context, null, 0, "home", "/Home/Main");
            AddModule(context, null, 3, "单位管理", "/Customer/Index");
            AddModule(context, null, 4, "桌面组", "/Group/Index");
            AddModule(context, sys, 1, "角色管理", "/Role/Index");
            AddModule(context, sys, 2, "用户管理", "/Manager/Index");
            AddModule(context, sys, 3, "后台导航管理", "/Navigation/Index");
            AddModule(context, sys, 4, "日志管理", "/ManagerLog/Index");
            AddModule(context, auth, 1, "机构管理", "/OrgManager/Index");
            AddModule(context, auth, 2, "资源管理", "/ResourceManager/Index");
            AddModule(context, auth, 3, "资源项", "/ResourceItem/Index");
            AddModule(context, auth, 4, "分类", "/Categories/Index");
            AddModule(context, auth, 5, "分类管理", "/CategoryManager/Index");
            AddModule(context, auth, 6, "数据权限", "/DataAuthority/Index");
            AddModule(context, auth, 7, "字段权限", "/Field/Index");
            AddModule(context, auth, 8, "应用管理", "/Applications/GetList");
            context.SaveChanges();
        }

        private static Module AddModule(ManageDbContext context, Module parent, int sortNo, string name, string url)
        {
            var module = new Module { Name = name, Url = url, SortNo = sortNo, ParentId = parent == null ? null : parent.Id };
            module.CascadeId = (parent == null ? ".0." : parent.CascadeId) + sortNo + ".";
            context.Set<Module>().Add(module);
            return module;
        }
    }
}
