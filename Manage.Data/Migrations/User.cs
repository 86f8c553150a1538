/*
 * Up and Down are both empty, so this migration makes no schema change.
 */
namespace Manage.Data.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class User : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
