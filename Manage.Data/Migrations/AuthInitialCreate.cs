/*
 * Defines an Entity Framework 6 code-first migration that builds eleven tables for organizations,
 * strategies with their lists, logs, software and USB settings, and per-user extensions. Up
 * creates every table with its columns and a single-column primary key. Down drops the same eleven
 * tables in the reverse of Up's order, which deletes all their rows. No foreign keys or indexes
 * are declared, so links between tables through columns such as StrategyID or OrganizationID are
 * plain values the database does not check. EF runs Up when the database moves forward past this
 * migration and Down when it is rolled back before it.
 */
namespace Manage.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AuthInitialCreate : DbMigration
    {
        /// <summary>
        /// Each CreateTable call takes a table name and a lambda whose anonymous object lists the
        /// columns in order, each property name becoming a column name. On SQL Server, c.String
        /// with a maxLength maps to nvarchar of that length, unicode: false makes it varchar, and
        /// c.String() with no length becomes nvarchar(max). Columns with nullable: false become NOT
        /// NULL and none has a default value, so every insert must supply them. Parameterless
        /// c.Int(), c.Guid(), c.Boolean() and c.DateTime() columns are nullable.
        /// </summary>
        public override void Up()
        {
            // Organization table keyed by the Guid OrganizationID. The key is not marked as
            // identity, so the database generates no value and the inserting code must supply the
            // Guid. Flags use mixed types: IsActive is an int while IsDeleted, IsLocked and
            // IsHeadquarters are Booleans, so readers must compare IsActive as a number. Settings,
            // Certificate and Configuration have no length limit. PostCode, Telephone, Fax,
            // TaxNumber, ServerAddress and LicenseKey are varchar, so characters outside the
            // database code page are not stored as typed.
            CreateTable(
                "dbo.Auth_Org",
                c => new
                    {
                        OrganizationID = c.Guid(nullable: false),
                        BranchID = c.Int(nullable: false),
                        OrganizationCode = c.String(nullable: false, maxLength: 255),
                        OrganizationName = c.String(maxLength: 64),
                        OrganizationParentID = c.Int(nullable: false),
                        OrganizationFullName = c.String(nullable: false, maxLength: 64),
                        OrganizationAbbreviation = c.Int(nullable: false),
                        OrganizationArea = c.String(maxLength: 255),
                        OrganizationOtherName = c.Int(),
                        OrganizationPic = c.String(maxLength: 512),
                        Tag = c.String(maxLength: 64),
                        OrganizationLevel = c.Int(),
                        OrganizationPath = c.Guid(nullable: false),
                        TimeZone = c.Int(),
                        DateFormat = c.Int(),
                        OrganizationAddress = c.String(nullable: false, maxLength: 255),
                        OrganizationType = c.Int(nullable: false),
                        Logo = c.Int(),
                        Description = c.String(maxLength: 255),
                        Remark = c.String(maxLength: 512),
                        NumberOfDays = c.String(maxLength: 512),
                        IsHeadquarters = c.Boolean(nullable: false),
                        PostCode = c.String(maxLength: 50, unicode: false),
                        IsVerified = c.Boolean(),
                        IsLocked = c.Boolean(nullable: false),
                        SortOrder = c.Int(nullable: false),
                        EstablishedDate = c.DateTime(),
                        Website = c.String(maxLength: 255),
                        EmployeeCount = c.Int(),
                        LicenseStartDate = c.DateTime(),
                        ContactEmail = c.String(maxLength: 256),
                        LicenseEndDate = c.DateTime(),
                        LastLoginDate = c.DateTime(),
                        LicenseCount = c.Int(nullable: false),
                        BusinessEmail = c.String(maxLength: 64),
                        Currency = c.String(maxLength: 64),
                        IsActive = c.Int(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        MaxUserCount = c.Int(nullable: false),
                        MaxDeviceCount = c.Int(nullable: false),
                        StorageQuota = c.Int(nullable: false),
                        Language = c.Int(),
                        IsSyncEnabled = c.Boolean(),
                        IsAuditEnabled = c.Boolean(),
                        Telephone = c.String(maxLength: 50, unicode: false),
                        ContactName = c.String(maxLength: 255),
                        ContactTitle = c.String(maxLength: 64),
                        BillingAddress = c.String(maxLength: 255),
                        Fax = c.String(maxLength: 50, unicode: false),
                        CountryCode = c.Int(),
                        Province = c.String(maxLength: 128),
                        City = c.String(maxLength: 128),
                        IsTrial = c.Boolean(),
                        CreatorID = c.Guid(nullable: false),
                        LegalRepresentative = c.String(maxLength: 255),
                        TaxNumber = c.String(maxLength: 50, unicode: false),
                        Industry = c.String(maxLength: 50),
                        IsExternal = c.Boolean(),
                        PasswordPolicy = c.Int(),
                        Settings = c.String(),
                        ScreenshotInterval = c.Int(),
                        LastSyncDateTime = c.DateTime(),
                        LogRetentionDays = c.Int(),
                        LastBackupDateTime = c.DateTime(),
                        Status = c.Int(nullable: false),
                        Priority = c.Int(),
                        StorageUsed = c.Long(),
                        Domain = c.String(maxLength: 255),
                        ServerAddress = c.String(maxLength: 186, unicode: false),
                        LicenseKey = c.String(nullable: false, maxLength: 186, unicode: false),
                        ServerPort = c.Int(),
                        Certificate = c.String(),
                        Configuration = c.String(),
                        ModifierID = c.Guid(nullable: false),
                        Version = c.Int(nullable: false),
                        IsSystem = c.Boolean(nullable: false),
                        DataSource = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.OrganizationID);
            
            // Controller rows keyed by StrategyControllerID. OrganizationID, StrategyID and OSID
            // are nullable, so a row can exist without being tied to an organization or strategy.
            // StrategyControllerMac, StrategyControllerName, StrategyControllerMemory, StartTime,
            // EndTime and Grade are required. Unlike most tables below, it has no IsActive,
            // CreateDateTime or DataTimeStamp column.
            CreateTable(
                "dbo.Auth_Strategy_Controller",
                c => new
                    {
                        StrategyControllerID = c.Guid(nullable: false),
                        OrganizationID = c.Guid(),
                        StrategyID = c.Guid(),
                        StrategyControllerIP = c.String(maxLength: 128),
                        StrategyControllerMac = c.String(nullable: false, maxLength: 50),
                        StrategyControllerSerial = c.String(maxLength: 255),
                        StrategyControllerName = c.String(nullable: false, maxLength: 128),
                        OSID = c.Guid(),
                        StrategyControllerCPU = c.String(maxLength: 64),
                        StrategyControllerHD = c.String(maxLength: 64),
                        StrategyControllerMemory = c.Int(nullable: false),
                        StrategyControllerGPU = c.String(maxLength: 512),
                        StartTime = c.DateTime(nullable: false),
                        EndTime = c.DateTime(nullable: false),
                        StrategyControllerArea = c.String(maxLength: 255),
                        Place = c.String(maxLength: 255),
                        Tag = c.String(maxLength: 64),
                        Description = c.String(maxLength: 255),
                        Remark = c.String(maxLength: 512),
                        Grade = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.StrategyControllerID);
            
            // Several tables carry a Guid column named StrategyID or StartegyID that matches this
            // key by name only. The settings IsOpenRTS, IsRemoteControl, IsSoftwareLog and
            // IsActive are NOT NULL ints rather than Booleans. DataTimeStamp is an ordinary
            // required binary column, not a rowversion, so SQL Server neither fills nor updates it
            // and the writing code must set it. OpenRTSDateTime is required whatever IsOpenRTS
            // holds, so some date must always be stored.
            CreateTable(
                "dbo.Auth_Strategy",
                c => new
                    {
                        StrategyID = c.Guid(nullable: false),
                        RolleID = c.Int(nullable: false),
                        OrganizationID = c.Guid(),
                        CompanyPosition = c.Int(nullable: false),
                        IsUseLocalTimeAndLanguage = c.Int(nullable: false),
                        IsOpenRTS = c.Int(nullable: false),
                        OpenRTSDateTime = c.DateTime(nullable: false),
                        IsRemoteControl = c.Int(nullable: false),
                        RemoteControlNumber = c.Int(nullable: false),
                        CurrentRemoteNumber = c.Int(nullable: false),
                        IsSoftwareLog = c.Int(nullable: false),
                        IsActive = c.Int(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                    })
                .PrimaryKey(t => t.StrategyID);
            
            // Keyed by StartegyConteollerDetailID, with its strategy column named StartegyID, so
            // joins to Auth_Strategy must use that spelling. It has the same columns as
            // Auth_Strategy_Controller_List below, apart from the key name and column order,
            // except that IsSelect is required here but nullable there.
            CreateTable(
                "dbo.Auth_Strategy_Controller_Detail_List",
                c => new
                    {
                        StartegyConteollerDetailID = c.Guid(nullable: false),
                        StartegyID = c.Guid(),
                        GroupID = c.Guid(),
                        BlackWhiteListType = c.Int(),
                        IsSelect = c.Boolean(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                    })
                .PrimaryKey(t => t.StartegyConteollerDetailID);
            
            // Same shape as the detail list above, keyed by StartegyControllerActionID. IsSelect
            // may be NULL here, so code mapping it to a plain bool must handle that case.
            CreateTable(
                "dbo.Auth_Strategy_Controller_List",
                c => new
                    {
                        StartegyControllerActionID = c.Guid(nullable: false),
                        StartegyID = c.Guid(),
                        GroupID = c.Guid(),
                        BlackWhiteListType = c.Int(),
                        IsSelect = c.Boolean(),
                        IsActive = c.Boolean(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.StartegyControllerActionID);
            
            // Global settings keyed by QuotaConfigID rather than by StrategyID. Nothing in the
            // schema stops several rows from sharing one StrategyID, or StrategyID from being
            // NULL. CaptureTime is a required int, and StartTime and EndTime are required dates
            // with no check relating one to the other.
            CreateTable(
                "dbo.Auth_Strategy_Global",
                c => new
                    {
                        QuotaConfigID = c.Guid(nullable: false),
                        StrategyID = c.Guid(),
                        IsNoteText = c.Boolean(nullable: false),
                        IsNoteIm = c.Boolean(nullable: false),
                        IsOnLine = c.Boolean(nullable: false),
                        IsProcessAndWindowRecord = c.Boolean(nullable: false),
                        CaptureTime = c.Int(nullable: false),
                        StartTime = c.DateTime(nullable: false),
                        EndTime = c.DateTime(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                    })
                .PrimaryKey(t => t.QuotaConfigID);
            
            // List entries keyed by SlactionID. Port is stored as a string of up to 255 characters
            // rather than as a number. ActionFilePath is limited to 64 characters while ActionSite
            // and ActionCMDPath allow 512, so a longer file path is rejected by the database on
            // insert. Document has no length limit. URLKeywordGroupId is a required Guid, so every
            // row must carry one even when StrategyID is NULL.
            CreateTable(
                "dbo.Auth_Strategy_List",
                c => new
                    {
                        SlactionID = c.Guid(nullable: false),
                        StrategyID = c.Guid(),
                        ProtocolType = c.Int(),
                        Port = c.String(maxLength: 255),
                        ActionSite = c.String(maxLength: 512),
                        ActionCMDPath = c.String(maxLength: 512),
                        ActionFilePath = c.String(maxLength: 64),
                        IsActionHttp = c.Boolean(nullable: false),
                        IsFtpBlackList = c.Boolean(nullable: false),
                        Document = c.String(),
                        IsDelegationActive = c.Boolean(nullable: false),
                        IsDomianSystemName = c.Boolean(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                        BlackWhiteListType = c.Int(),
                        URLKeywordGroupId = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => t.SlactionID);
            
            // Log rows keyed by StrategyLogID, each holding paired Old and New columns for MD5,
            // file name and file drive. BlackWhiteListType is required here, unlike the nullable
            // column of the same name in the list tables, so a log row cannot be written without
            // it.
            CreateTable(
                "dbo.Auth_Strategy_Log",
                c => new
                    {
                        StrategyLogID = c.Guid(nullable: false),
                        OrganizationID = c.Guid(),
                        StrategyID = c.Guid(),
                        GroupID = c.Guid(),
                        BlackWhiteListType = c.Int(nullable: false),
                        UserName = c.String(maxLength: 255),
                        MD5New = c.String(maxLength: 512),
                        MD5Old = c.String(maxLength: 512),
                        FileNameNew = c.String(maxLength: 512),
                        FileNameOld = c.String(maxLength: 512),
                        FileDriveOld = c.String(maxLength: 64),
                        FileDriveNew = c.String(maxLength: 64),
                        ProcessPath = c.String(maxLength: 512),
                        IsLevel = c.Int(nullable: false),
                        IsSystemFile = c.Boolean(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.StrategyLogID);
            
            // Software settings keyed by StrategySoftwareID. UpgradeTime is NOT NULL, so a date
            // must be stored even for rows whose IsUpgrade is false. IsLevel is an int, as in
            // Auth_Strategy_Log.
            CreateTable(
                "dbo.Auth_Strategy_Software",
                c => new
                    {
                        StrategySoftwareID = c.Guid(nullable: false),
                        StrategyID = c.Guid(),
                        IsRecordCertificate = c.Boolean(nullable: false),
                        StrategySoftwareName = c.String(maxLength: 255),
                        IsLevel = c.Int(nullable: false),
                        IsUpgrade = c.Boolean(nullable: false),
                        UpgradeTime = c.DateTime(nullable: false),
                        IsDifferentSoftware = c.Boolean(nullable: false),
                        SoftwareParentPath = c.String(maxLength: 512),
                        SoftwareDescription = c.String(maxLength: 255),
                        Remark = c.String(maxLength: 512),
                        IsActive = c.Boolean(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.StrategySoftwareID);
            
            // USB settings keyed by StrategyUSBID. USBWhiteList is a single string column of at
            // most 255 characters, so any list kept there must fit into that one value.
            CreateTable(
                "dbo.Auth_Strategy_USB",
                c => new
                    {
                        StrategyUSBID = c.Guid(nullable: false),
                        StrategyID = c.Guid(),
                        USBWhiteList = c.String(maxLength: 255),
                        IsActive = c.Boolean(nullable: false),
                        DataTimeStamp = c.Binary(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.StrategyUSBID);
            
            // Extra per-user data keyed by UserID, allowing at most one row per user.
            // OrganizationID is required here while StrategyID may be NULL. The IsTransfer columns
            // and IsWhiteListEnabled are required Booleans, and Birthday is NOT NULL, so a date
            // must be supplied for every user.
            CreateTable(
                "dbo.Auth_User_Extend",
                c => new
                    {
                        UserID = c.Guid(nullable: false),
                        OrganizationID = c.Guid(nullable: false),
                        CompanyPosition = c.Int(nullable: false),
                        CompanyCode = c.String(maxLength: 50),
                        PlaceDesk = c.String(maxLength: 128),
                        OfficePlace = c.String(maxLength: 128),
                        Tag = c.String(maxLength: 50),
                        Birthday = c.DateTime(nullable: false),
                        IsTransferScreenshots = c.Boolean(nullable: false),
                        IsTransferProcess = c.Boolean(nullable: false),
                        IsTransferSoftware = c.Boolean(nullable: false),
                        IsTransferFileOperation = c.Boolean(nullable: false),
                        IsTransferURL = c.Boolean(nullable: false),
                        IsWhiteListEnabled = c.Boolean(nullable: false),
                        StrategyID = c.Guid(),
                        DataTimeStamp = c.Binary(nullable: false),
                        CreateDateTime = c.DateTime(nullable: false),
                        LastDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.UserID);
            
        }
        
        /// <summary>
        /// Undoes Up by dropping each table it created, last-created first. With no foreign keys
        /// between these tables, SQL Server would accept any drop order. Rolling back removes the
        /// tables together with all their data, and nothing is copied elsewhere beforehand.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.Auth_User_Extend");
            DropTable("dbo.Auth_Strategy_USB");
            DropTable("dbo.Auth_Strategy_Software");
            DropTable("dbo.Auth_Strategy_Log");
            DropTable("dbo.Auth_Strategy_List");
            DropTable("dbo.Auth_Strategy_Global");
            DropTable("dbo.Auth_Strategy_Controller_List");
            DropTable("dbo.Auth_Strategy_Controller_Detail_List");
            DropTable("dbo.Auth_Strategy");
            DropTable("dbo.Auth_Strategy_Controller");
            // Auth_Org is created first in Up and is therefore dropped last.
            DropTable("dbo.Auth_Org");
        }
    }
}
