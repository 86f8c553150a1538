namespace Manage.Data.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate201810160128431 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate201810160128431));
        
        string IMigrationMetadata.Id
        {
            get { return "201810160128431_InitialCreate"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.AccessKey",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        AccessKeyId = c.Int(nullable: false),
                        AccessGuidKeyId = c.Guid(nullable: false),
                        SecretId = c.String(maxLength: 255),
                        Name = c.String(maxLength: 50),
                        ServerId = c.Int(nullable: false),
                        CreateDate = c.DateTime(),
                        UpdateDate = c.DateTime(),
                        CreateUser = c.String(maxLength: 64),
                        UpdateUser = c.String(maxLength: 64),
                        Delflag = c.String(maxLength: 50),
                        Content = c.String(maxLength: 50),
                        Remark = c.String(maxLength: 186, unicode: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.DetectionStateInfo",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        HostId = c.String(maxLength: 50),
                        HealthyState = c.String(),
                        HealthyStateCode = c.Boolean(nullable: false),
                        InstanceId = c.DateTime(),
                        Summary = c.String(maxLength: 100),
                        ClIScheduleDowngradeCounter = c.String(maxLength: 30),
                        ClIScheduleDowngradeReasonDescription = c.String(),
                        Dom0Status = c.DateTime(),
                        Dom0Summary = c.String(maxLength: 500),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Instance",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 50),
                        InstanceName = c.String(nullable: false, maxLength: 255),
                        HostName = c.String(nullable: false, maxLength: 255),
                        RegionId = c.String(nullable: false, maxLength: 255),
                        Cpu = c.Int(nullable: false),
                        Memory = c.Int(nullable: false),
                        Status = c.String(nullable: false, maxLength: 255),
                        CreationTime = c.DateTime(nullable: false),
                        ResourceId = c.String(maxLength: 50),
                        InstanceType = c.String(maxLength: 20),
                        TechnicalPersonId = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.ServerInfo",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        AccessKeyId = c.Guid(nullable: false),
                        Name = c.String(maxLength: 50),
                        ServerIp = c.String(maxLength: 30, unicode: false),
                        ServerUrl = c.String(maxLength: 100),
                        Port = c.String(maxLength: 50, unicode: false),
                        Content = c.String(maxLength: 500),
                        DesignServerCapacity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ActualServerCapacity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ActualAvailableServerCapacity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsLocal = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.LoginLog",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 50),
                        LoginTime = c.DateTime(nullable: false),
                        LoginContent = c.String(nullable: false, maxLength: 255),
                        CreateDate = c.DateTime(nullable: false),
                        CreateUser = c.String(maxLength: 64),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Accessuser",
                c => new
                    {
                        id = c.Guid(nullable: false),
                        AccesskeyId = c.Guid(nullable: false),
                        UserId = c.Guid(nullable: false),
                        Name = c.String(nullable: false, maxLength: 50),
                        Password = c.String(nullable: false, maxLength: 20),
                        content = c.String(maxLength: 50),
                        CreateDate = c.DateTime(nullable: false),
                        CreateUser = c.String(maxLength: 64),
                        UpdateDate = c.DateTime(nullable: false),
                        UpdateUser = c.String(maxLength: 64),
                    })
                .PrimaryKey(t => t.id);
            
            CreateTable(
                "dbo.Server",
                c => new
                    {
                        Id = c.Int(nullable: false),
                        ServerUrl = c.String(nullable: false, maxLength: 255),
                        ServerIp = c.String(nullable: false, maxLength: 100),
                        DesignServerCapacity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ActualServerCapacity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ActualAvailableServerCapacity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Content = c.String(maxLength: 500),
                        IsLocal = c.Boolean(nullable: false),
                        CreateDate = c.DateTime(nullable: false),
                        CreateUser = c.String(maxLength: 64),
                        UpdateDate = c.DateTime(nullable: false),
                        UpdateUser = c.String(maxLength: 64),
                        Delflag = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.User",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Account = c.String(nullable: false, maxLength: 50),
                        Password = c.String(nullable: false, maxLength: 20),
                        CreateDate = c.DateTime(nullable: false),
                        CreateUser = c.String(maxLength: 64),
                        UpdateDate = c.DateTime(nullable: false),
                        UpdateUser = c.String(maxLength: 64),
                        Delflag = c.Boolean(nullable: false),
                        Remark = c.String(maxLength: 50),
                        UserContent = c.String(maxLength: 50),
                        ResourceId = c.String(maxLength: 50),
                        TechnicalPersonId = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Window",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        WindowId = c.Int(nullable: false),
                        WindowNumber = c.Int(nullable: false),
                        StartTime = c.String(nullable: false, maxLength: 50),
                        EndTime = c.String(nullable: false, maxLength: 50),
                        MaintenanceDate = c.String(maxLength: 50),
                        DifferenceDays = c.Int(nullable: false),
                        CreateDate = c.DateTime(nullable: false),
                        CreateUser = c.String(maxLength: 64),
                        UpdateDate = c.DateTime(nullable: false),
                        UpdateUser = c.String(maxLength: 64),
                        Delflag = c.Boolean(nullable: false),
                        Remark = c.String(maxLength: 500),
                        UpdatewindowTime = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DowntimeSwitch = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SmallErrorDowntime = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ImportantError = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.Window");
            DropTable("dbo.User");
            DropTable("dbo.Server");
            DropTable("dbo.Accessuser");
            DropTable("dbo.LoginLog");
            DropTable("dbo.ServerInfo");
            DropTable("dbo.Instance");
            DropTable("dbo.DetectionStateInfo");
            DropTable("dbo.AccessKey");
        }
    }
}
