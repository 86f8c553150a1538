using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
namespace Manage.Data.Migrations
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate201503102227551 : System.Data.Entity.Migrations.DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate201503102227551));
        
        string IMigrationMetadata.Id
        {
            get { return "201503102227551_InitialCreate"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        /// <summary>
        /// 要在迁移中应用的操作。
        /// </summary>
        public override void Up()
        {
            CreateTable(
                        "dbo.AM_ACTION_B",
                        c => new
                            {
                                ID = c.Int(nullable: false, identity: true),
                                CODE = c.String(nullable: false, maxLength: 50, unicode: false),
                                NAME = c.String(nullable: false, maxLength: 255, unicode: false),
                                ORDER_BY = c.Int(nullable: false),
                                REMARK = c.String(nullable: false, maxLength: 255, unicode: false),
                            })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                        "dbo.AM_OPERATE_LOG_B",
                        c => new
                            {
                                ID = c.Int(nullable: false, identity: true),
                                OBTAIN_IP = c.String(nullable: false, maxLength: 255, unicode: false),
                                LOGIN_NAME = c.String(nullable: false, maxLength: 255, unicode: false),
                                ACTION_ID = c.Int(nullable: false),
                                MODULE_ID = c.Int(nullable: false),
                                OPERATION_TIME = c.DateTime(nullable: false),
                                PRIMARY_KEY = c.Int(nullable: false),
                                DETAIL_KEY = c.Int(nullable: false),
                                TABLE_NAME = c.String(nullable: false, maxLength: 50, unicode: false),
                                REMARK = c.String(nullable: false, maxLength: 4000, unicode: false),
                            })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                        "dbo.AM_OPERATION_B",
                        c => new
                            {
                                ID = c.Guid(nullable: false, identity: true),
                                MENU_ID = c.Int(nullable: false),
                                NAME = c.String(nullable: false, maxLength: 255, unicode: false),
                                ORDER_BY = c.Int(nullable: false),
                                STATE = c.Int(nullable: false),
                                REQUIRED_CHECK_PERMISSION = c.Boolean(nullable: false),
                                REMARK = c.String(maxLength: 255, unicode: false),
                            })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                        "dbo.AM_OPERATION_ROLE_B",
                        c => new
                            {
                                CODE = c.String(nullable: false, maxLength: 20, unicode: false),
                                ROLE_CODE = c.String(maxLength: 50, unicode: false),
                                OPERATION_CODE = c.String(maxLength: 50, unicode: false),
                                MODULE_CODE = c.String(nullable: false, maxLength: 255, unicode: false),
                                ACTION_CODE = c.String(nullable: false, maxLength: 255, unicode: false),
                                IS_READ = c.String(nullable: false, maxLength: 255, unicode: false),
                                IS_WRITE = c.String(nullable: false, maxLength: 255, unicode: false),
                            })
                .PrimaryKey(t => new { t.CODE });
            
            CreateTable(
                        "dbo.AM_ROLE_B",
                        c => new
                            {
                                ID = c.Int(nullable: false, identity: true),
                                CODE = c.String(nullable: false, maxLength: 50, unicode: false),
                                NAME = c.String(nullable: false, maxLength: 100, unicode: false),
                                ENABLE = c.String(nullable: false, maxLength: 100, unicode: false),
                                ORDER_BY = c.Int(nullable: false),
                            })
                .PrimaryKey(t => new { t.ID, t.CODE });
            
            CreateTable(
                        "dbo.AM_USER_B",
                        c => new
                            {
                                ID = c.String(nullable: false, maxLength: 128, unicode: false),
                                USER_NAME = c.String(maxLength: 100, unicode: false),
                                PASSWORD = c.String(maxLength: 100, unicode: false),
                                TRUE_NAME = c.String(maxLength: 100, unicode: false),
                                IS_ADMIN = c.Boolean(nullable: false),
                            })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                        "dbo.MO_MENU_B",
                        c => new
                            {
                                ID = c.Int(nullable: false, identity: true),
                                CODE = c.String(nullable: false, maxLength: 50, unicode: false),
                                NAME = c.String(nullable: false, maxLength: 50, unicode: false),
                                PARENT_CODE = c.String(nullable: false, maxLength: 50, unicode: false),
                                MODULE_CODE = c.String(nullable: false, maxLength: 50, unicode: false),
                                NAVIGATE_URL = c.String(nullable: false, maxLength: 255),
                                ORDER_BY = c.Int(nullable: false),
                                TABLE_NAME = c.String(nullable: false, maxLength: 255, unicode: false),
                                KEY_ID = c.String(nullable: false, maxLength: 255, unicode: false),
                                KEY_VALUE = c.String(nullable: false, maxLength: 255, unicode: false),
                                REMARK = c.String(maxLength: 255, unicode: false),
                            })
                .PrimaryKey(t => t.ID);
            
        }
        
        /// <summary>
        /// 用于撤消此迁移中应用的操作的操作。
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.MO_MENU_B");
            DropTable("dbo.AM_USER_B");
            DropTable("dbo.AM_ROLE_B");
            DropTable("dbo.AM_OPERATION_ROLE_B");
            DropTable("dbo.AM_OPERATION_B");
            DropTable("dbo.AM_OPERATE_LOG_B");
            DropTable("dbo.AM_ACTION_B");
        }
    }
}
