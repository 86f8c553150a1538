/*
 * EF migration that creates the Client, Customer, ClientSession and ClientLog tables on Up and
 * drops them on Down. The designer part of the same partial class supplies the migration id and
 * the model snapshot from resources, so this part holds only schema operations. A string column
 * with maxLength becomes nvarchar of that length. A string column without a length becomes
 * nvarchar(max) and accepts NULL unless marked otherwise.
 */
namespace Manage.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate201708101842512 : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Runs when the database is migrated up to this migration. None of the four tables
        /// references another through a foreign key, so their creation order places no constraint
        /// on the others.
        /// </summary>
        public override void Up()
        {
            // Client has a Guid key with no identity or default, so every insert must supply Id.
            // Only Code, CityId and RegisterDate among the int columns accept NULL, and the
            // unbounded strings such as Password, SecurityStamp and Geo also allow NULL. Email is
            // required and limited to 64 characters.
            CreateTable(
                "dbo.Client",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        CustomerId = c.Int(nullable: false),
                        Email = c.String(nullable: false, maxLength: 64),
                        EmailConfirmed = c.Boolean(nullable: false),
                        HasAccount = c.Boolean(nullable: false),
                        Password = c.String(),
                        AccessFailedCount = c.Int(nullable: false),
                        PasswordHash = c.String(maxLength: 512),
                        TimeStamp = c.Int(nullable: false),
                        LockoutEnabled = c.Boolean(nullable: false),
                        LockoutEndDateUtc = c.Boolean(nullable: false),
                        TwoFactorEnabled = c.Boolean(nullable: false),
                        SecurityStamp = c.String(),
                        PhoneNumber = c.String(),
                        PhoneNumberConfirmed = c.String(),
                        SmsCode = c.Int(nullable: false),
                        Code = c.Int(),
                        Status = c.Int(nullable: false),
                        Language = c.Int(nullable: false),
                        Currency = c.Int(nullable: false),
                        Type = c.Int(nullable: false),
                        Industry = c.Int(nullable: false),
                        CountryId = c.Int(nullable: false),
                        CityId = c.Int(),
                        DistrictId = c.Int(nullable: false),
                        EmployeeCount = c.Int(nullable: false),
                        BranchCount = c.Int(nullable: false),
                        PlanType = c.Int(nullable: false),
                        PaymentType = c.Int(nullable: false),
                        InvoiceType = c.Int(nullable: false),
                        Source = c.Int(nullable: false),
                        TradeName = c.String(maxLength: 255),
                        LocationId = c.String(maxLength: 255),
                        RegistrationCode = c.String(),
                        IsVerified = c.Boolean(nullable: false),
                        TaxNumber = c.Int(nullable: false),
                        PhoneCountryCode = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        Geo = c.String(),
                        PhoneId = c.String(maxLength: 255),
                        RegisterDate = c.Int(),
                        IsLocked = c.Boolean(nullable: false),
                        ReferrerId = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Customer also uses a Guid key that the caller must supply. CreateDate is a required
            // datetime, Name allows up to 510 characters, and TaxOffice has no length limit while
            // TaxNumber stops at 255.
            CreateTable(
                "dbo.Customer",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        Code = c.Int(nullable: false),
                        Name = c.String(maxLength: 510),
                        Email = c.String(maxLength: 100),
                        Phone = c.String(maxLength: 128),
                        PhoneAlt = c.String(maxLength: 128),
                        CreateDate = c.DateTime(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        TimeStamp = c.Int(nullable: false),
                        LocationId = c.Int(nullable: false),
                        RegistrationCode = c.Int(nullable: false),
                        PhoneCountryCode = c.Int(nullable: false),
                        PhoneId = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                        Language = c.Int(nullable: false),
                        Currency = c.Int(nullable: false),
                        Industry = c.Int(nullable: false),
                        Type = c.Int(nullable: false),
                        TradeName = c.String(maxLength: 255),
                        TaxOffice = c.String(),
                        TaxNumber = c.String(maxLength: 255),
                    })
                .PrimaryKey(t => t.Id);
            
            // ClientSession keys on its own Guid Id. ClientId is stored as text of up to 128
            // characters, and no foreign key ties it to Client.Id. Every column here is required.
            CreateTable(
                "dbo.ClientSession",
                c => new
                    {
                        ClientId = c.String(nullable: false, maxLength: 128),
                        Uuid = c.String(nullable: false, maxLength: 100),
                        Random = c.String(nullable: false, maxLength: 100),
                        TimeStamp = c.Int(nullable: false),
                        Platform = c.Int(nullable: false),
                        AppVersion = c.String(nullable: false, maxLength: 100),
                        Id = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // No PrimaryKey call follows, so the table is created without a key. Every column is
            // required except Geo, which is a nullable Guid.
            CreateTable(
                "dbo.ClientLog",
                c => new
                    {
                        ClientId = c.String(nullable: false, maxLength: 128),
                        UserAgent = c.String(nullable: false, maxLength: 255),
                        Uuid = c.String(nullable: false, maxLength: 100),
                        TimeStamp = c.Int(nullable: false),
                        RegIp = c.String(nullable: false, maxLength: 200),
                        Geo = c.Guid(),
                    });
            
        }
        
        /// <summary>
        /// Drops the tables in the reverse of their creation order. All rows in them are lost.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.ClientLog");
            DropTable("dbo.ClientSession");
            DropTable("dbo.Customer");
            DropTable("dbo.Client");
        }
    }
}
