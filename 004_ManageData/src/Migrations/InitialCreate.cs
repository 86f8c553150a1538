namespace Manage.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Loads the resources embedded under this class's name; Target reads its model snapshot
        /// from here, so the resource file must stay paired with the class.
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(InitialCreate));
        
        string IMigrationMetadata.Id
        {
            // Entity Framework records this string in its migrations history table; changing it
            // makes the migration look unapplied.
            get { return "201808150345289_InitialCreate"; }
        }
        
        string IMigrationMetadata.Source
        {
            // Null source model marks this as the first migration, diffed against an empty
            // database.
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Down()
        {
            // Tables are dropped one by one in this listed order; with no foreign keys removed
            // first, any remaining reference to a table fails its drop.
            DropTable("dbo.XenServerState");
            DropTable("dbo.User");
            DropTable("dbo.TaskInfo");
            DropTable("dbo.Service");
            DropTable("dbo.Role");
            DropTable("dbo.Resource");
            DropTable("dbo.ResourceItem");
            DropTable("dbo.Relevance");
            DropTable("dbo.PowerTimeSchemes");
            DropTable("dbo.Org");
            DropTable("dbo.Navigation");
            DropTable("dbo.MonitorRule");
            DropTable("dbo.ModuleElement");
            DropTable("dbo.Module");
            DropTable("dbo.ManagerValue");
            DropTable("dbo.Manager");
            DropTable("dbo.ManagerRoleValue");
            DropTable("dbo.ManagerRole");
            DropTable("dbo.ManagerLog");
            DropTable("dbo.Machines");
            DropTable("dbo.DicIndex");
            DropTable("dbo.DicDetail");
            DropTable("dbo.DetectionStateInfo");
            DropTable("dbo.DesktopGroup");
            DropTable("dbo.CategoryType");
            DropTable("dbo.Category");
            DropTable("dbo.Catalog");
            DropTable("dbo.Application");
            DropTable("dbo.AccessuserTask");
            DropTable("dbo.Accessuser");
            DropTable("dbo.AccessuserRule");
        }
    }
}
