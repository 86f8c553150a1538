/*
 * Adds a nullable ResourceId string column of up to 50 characters to dbo.User, and Down drops it.
 */
namespace Manage.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class User1 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.User", "ResourceId", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            // Reverting deletes any stored ResourceId values.
            DropColumn("dbo.User", "ResourceId");
        }
    }
}
