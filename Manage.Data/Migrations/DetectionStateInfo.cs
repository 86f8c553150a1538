/*
 * Adds a nullable Dom0Summary column to dbo.DetectionStateInfo, and Down drops it.
 */
namespace Manage.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DetectionStateInfo : DbMigration
    {
        public override void Up()
        {
            // No maxLength is given, so the column has no length limit: nvarchar(max) on SQL
            // Server.
            AddColumn("dbo.DetectionStateInfo", "Dom0Summary", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DetectionStateInfo", "Dom0Summary");
        }
    }
}
