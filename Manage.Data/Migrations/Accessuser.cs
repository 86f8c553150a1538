/*
 * Adds two optional string columns of up to 50 characters to dbo.Accessuser, and Down removes
 * them.
 */
namespace Manage.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Accessuser : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Accessuser", "TechnicalPersonId", c => c.String(maxLength: 50));
            AddColumn("dbo.Accessuser", "ResourceId", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            // Rolling back drops both columns and any values stored in them.
            DropColumn("dbo.Accessuser", "TechnicalPersonId");
            DropColumn("dbo.Accessuser", "ResourceId");
        }
    }
}
