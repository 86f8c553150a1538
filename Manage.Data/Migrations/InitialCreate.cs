/*
 * Builds the starting database schema for the data layer as an Entity Framework code-first
 * migration. Up creates thirty tables, each with column definitions and a primary key but no
 * foreign keys or extra indexes, and Down drops them again in roughly the reverse order. Entity
 * Framework reads the three IMigrationMetadata members to place this migration: Id names it in the
 * history table, the null Source marks it as the first, and Target supplies the stored model
 * snapshot loaded through the Resources field. Several tables carry an AccessUserID Guid and are
 * keyed on it together with an integer, so their rows are grouped per access user.
 */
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
        
        /// <summary>
        /// Entity Framework orders migrations by comparing these Id strings, so the leading digits
        /// decide where this one runs relative to any migration added later; the text after the
        /// underscore is the name that tools display.
        /// </summary>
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
        
        /// <summary>
        /// Returns the serialized model snapshot stored as the "Target" resource;
        /// ResourceManager.GetString returns null when no entry of that name exists, which would
        /// leave Entity Framework without a model to compare the next migration against.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        /// <summary>
        /// Creates every table of the current model with its key: the tables Down drops, except
        /// DicDetail, which no entity maps.
        /// </summary>
        public override void Up()
        {
            // Id is a string key capped at 128 characters because SQL Server cannot use an
            // nvarchar(max) column as a key. AccessUserID and RuleId are plain columns with no
            // foreign key, so the database accepts a row whose AccessUserID matches no
            // dbo.Accessuser row. ActiveDate is nullable while Actived is required, so a row can
            // be stored with a flag but no date.
            CreateTable(
                "dbo.AccessuserRule",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        AccessUserID = c.Guid(nullable: false),
                        RuleId = c.String(),
                        Actived = c.Boolean(nullable: false),
                        ActiveDate = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id);
            
            // The Guid key is declared with neither identity nor a default, so every insert must
            // carry its own AccessUserID, and a second row with the same Guid fails on the key.
            // Strings without a maxLength, like all the text columns here, become nvarchar(max).
            // The four integer settings and Actived are required, while the two DateTime columns
            // accept NULL.
            CreateTable(
                "dbo.Accessuser",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        UnitName = c.String(),
                        Address = c.String(),
                        CustomName = c.String(),
                        CustomPhone = c.String(),
                        TechnicalPersonId = c.String(),
                        TechnicalPerson = c.String(),
                        TechnicalPhone = c.String(),
                        TechnicalEmail = c.String(),
                        LoginUser = c.String(),
                        LoginPass = c.String(),
                        LastActivityTime = c.DateTime(),
                        Province = c.String(),
                        ConcurrencyNum = c.Int(nullable: false),
                        InMaintenanceMode = c.Int(nullable: false),
                        Version = c.Int(nullable: false),
                        VersionSvr = c.Int(nullable: false),
                        Actived = c.Boolean(nullable: false),
                        VerSvrActivedDate = c.DateTime(),
                        Email_From = c.String(),
                        Email_Pwd = c.String(),
                        Email_Tos = c.String(),
                        VersionDes = c.String(),
                        ResourceId = c.String(),
                    })
                .PrimaryKey(t => t.AccessUserID);
            
            // Id is an identity column: SQL Server assigns it on insert, by default starting at 1
            // and stepping by 1, and rejects an explicit value unless IDENTITY_INSERT is on. Only
            // Id is unique, so nothing stops the same AccessUserID and TaskId pair from being
            // stored twice.
            CreateTable(
                "dbo.AccessuserTask",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        AccessUserID = c.Guid(nullable: false),
                        TaskId = c.Int(nullable: false),
                        Actived = c.Boolean(nullable: false),
                        ActiveDate = c.DateTime(),
                    })
                .PrimaryKey(t => t.Id);
            
            // CreateTime is a required column, and Entity Framework maps DateTime to SQL Server
            // datetime by default, so leaving the property at DateTime's default value fails the
            // insert because that value lies below the datetime range. Disable is required as
            // well, so every application row is stored with an explicit flag.
            CreateTable(
                "dbo.Application",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Name = c.String(),
                        AppSecret = c.String(),
                        Description = c.String(),
                        Icon = c.String(),
                        Disable = c.Boolean(nullable: false),
                        CreateTime = c.DateTime(nullable: false),
                        CreateUser = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // The key is the pair (AccessUserID, Uid), so Uid only has to be unique within one
            // access user: rows (A, 1) and (B, 1) can both exist, while a second (A, 1) violates
            // the key. Most counters are nullable ints, so a missing count is stored as NULL
            // rather than 0. ProvisioningSchemeId, UUID and the two bool columns must always be
            // supplied.
            CreateTable(
                "dbo.Catalog",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        Uid = c.Int(nullable: false),
                        DisplayName = c.String(),
                        AllocationType = c.Int(),
                        TotalCount = c.Int(),
                        AssignedCount = c.Int(),
                        AvailableAssignedCount = c.Int(),
                        AvailableCount = c.Int(),
                        _AvailableUnassignedCount = c.Int(),
                        _UnassignedCount = c.Int(),
                        _UsedCount = c.Int(),
                        Description = c.String(),
                        HypervisorConnectionUid = c.Int(),
                        IsRemotePC = c.Boolean(nullable: false),
                        PhysicalMachines = c.Boolean(nullable: false),
                        _MetadataMap = c.String(),
                        MinimumFunctionalLevel = c.Int(),
                        PersistUserChanges = c.Int(),
                        ProvisioningSchemeId = c.Guid(nullable: false),
                        ProvisioningType = c.Int(),
                        PvsUrl = c.String(),
                        PvsDomainName = c.String(),
                        _RemotePCDesktopGroupPriorities = c.String(),
                        _RemotePCDesktopGroupUids = c.String(),
                        RemotePCHypervisorConnectionUid = c.Int(),
                        ScopeList = c.String(),
                        SessionSupport = c.Int(),
                        UUID = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => new { t.AccessUserID, t.Uid });
            
            // TypeId holds a CategoryType Id by value only. As nvarchar(max) it cannot serve as an
            // index key, and no constraint ties it to dbo.CategoryType. SortNo and Disabled are
            // required, so every category is stored with an explicit order and flag.
            CreateTable(
                "dbo.Category",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Name = c.String(),
                        Disabled = c.Boolean(nullable: false),
                        SortNo = c.Int(nullable: false),
                        Icon = c.String(),
                        Description = c.String(),
                        TypeId = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // CreateTime has no default, so each insert must supply it, and the same datetime
            // range rule as dbo.Application applies.
            CreateTable(
                "dbo.CategoryType",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Name = c.String(),
                        CreateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Uses the same per-access-user composite key as dbo.Catalog. Among the integer
            // columns only _OffPeakBufferSizePercent, _PeakBufferSizePercent and
            // _TotalApplications accept NULL, so an insert must supply every peak and off-peak
            // action and timeout value, and all bool columns are required too. UUID is a required
            // Guid but plays no part in the key.
            CreateTable(
                "dbo.DesktopGroup",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        Uid = c.Int(nullable: false),
                        Name = c.String(),
                        AutomaticPowerOnForAssigned = c.Boolean(nullable: false),
                        AutomaticPowerOnForAssignedDuringPeak = c.Boolean(nullable: false),
                        _ConfigurationSlotUids = c.String(),
                        DeliveryType = c.Int(nullable: false),
                        DefaultDescription = c.String(),
                        DesktopKind = c.Int(nullable: false),
                        Enabled = c.Boolean(nullable: false),
                        InMaintenanceMode = c.Boolean(nullable: false),
                        IsRemotePC = c.Boolean(nullable: false),
                        _MachineConfigurationNames = c.String(),
                        _MachineConfigurationUids = c.String(),
                        _MetadataMap = c.String(),
                        MinimumFunctionalLevel = c.Int(nullable: false),
                        _OffPeakBufferSizePercent = c.Int(),
                        _OffPeakDisconnectAction = c.Int(nullable: false),
                        _OffPeakDisconnectTimeout = c.Int(nullable: false),
                        _OffPeakExtendedDisconnectAction = c.Int(nullable: false),
                        _OffPeakExtendedDisconnectTimeout = c.Int(nullable: false),
                        _OffPeakLogOffAction = c.Int(nullable: false),
                        _OffPeakLogOffTimeout = c.Int(nullable: false),
                        _PeakBufferSizePercent = c.Int(),
                        _PeakDisconnectAction = c.Int(nullable: false),
                        _PeakDisconnectTimeout = c.Int(nullable: false),
                        _PeakExtendedDisconnectAction = c.Int(nullable: false),
                        _PeakExtendedDisconnectTimeout = c.Int(nullable: false),
                        _PeakLogOffAction = c.Int(nullable: false),
                        _PeakLogOffTimeout = c.Int(nullable: false),
                        ProtocolPriority = c.String(),
                        PublishedName = c.String(),
                        ScopeList = c.String(),
                        SecureIcaRequired = c.Boolean(nullable: false),
                        SessionSupport = c.Int(nullable: false),
                        DeferShutdownAfterSessionEndSecs = c.Int(nullable: false),
                        ShutdownDesktopsAfterUse = c.Boolean(nullable: false),
                        _Tags = c.String(),
                        TimeZoneId = c.String(),
                        _TotalApplications = c.Int(),
                        TurnOnAddedMachine = c.Boolean(nullable: false),
                        UUID = c.Guid(nullable: false),
                    })
                .PrimaryKey(t => new { t.AccessUserID, t.Uid });
            
            // The key is (AccessUserID, DesktopGroupUid) with no date in it, so the table holds at
            // most one row per desktop group of each access user. A later detection for the same
            // group has to update that row, because inserting a second one fails on the key.
            // DetectionDate, Week and every count are required.
            CreateTable(
                "dbo.DetectionStateInfo",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        DesktopGroupUid = c.Int(nullable: false),
                        UnitName = c.String(),
                        ServiceMachineName = c.String(),
                        CatalogName = c.String(),
                        DesktopName = c.String(),
                        DetectionDate = c.DateTime(nullable: false),
                        InMaintenMode = c.Boolean(nullable: false),
                        CountsOfTotal = c.Int(nullable: false),
                        CountsOfInMaintenMode = c.Int(nullable: false),
                        CountsOfPowerFault = c.Int(nullable: false),
                        CountsOfUnregist = c.Int(nullable: false),
                        CountsOfregist = c.Int(nullable: false),
                        CountsOfSession = c.Int(nullable: false),
                        CountsOfDefaltSession = c.Int(nullable: false),
                        CountsOfPowerPool = c.Int(nullable: false),
                        abnormalLevel = c.Int(nullable: false),
                        Week = c.Int(nullable: false),
                        Description1 = c.String(),
                        Description2 = c.String(),
                        Description3 = c.String(),
                        Dom0Summary = c.String(),
                    })
                .PrimaryKey(t => new { t.AccessUserID, t.DesktopGroupUid });
            
            // KEY is a reserved word in T-SQL, so hand-written SQL against this table must quote
            // the column as [Key]. CategoryId is a nullable uniqueidentifier, so a row can exist
            // without any category value.
            CreateTable(
                "dbo.DicIndex",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Name = c.String(),
                        Key = c.String(),
                        SortNo = c.Int(nullable: false),
                        Description = c.String(),
                        CategoryId = c.Guid(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Unlike most tables here, the string columns carry explicit lengths, so SQL Server
            // rejects a value longer than its limit with a truncation error instead of storing it;
            // for example, a 300-character _DNSName exceeds its 255 limit. Columns with unicode:
            // false, such as the IP address fields and the SIDs, become varchar and store one byte
            // per character in the database code page. _MachineName, _CatalogName, _DNSName and
            // _SID are the required strings, and the key is (AccessUserID, _Uid).
            CreateTable(
                "dbo.Machines",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        _Uid = c.Int(nullable: false),
                        _MachineName = c.String(nullable: false, maxLength: 255),
                        AgentVersion = c.String(maxLength: 64),
                        AllocationType = c.Int(nullable: false),
                        _CatalogName = c.String(nullable: false, maxLength: 64),
                        CatalogUid = c.Int(nullable: false),
                        _ControllerDNSName = c.String(maxLength: 255),
                        DeliveryType = c.Int(),
                        Description = c.String(maxLength: 512),
                        Name = c.String(maxLength: 64),
                        DesktopGroupUid = c.Int(),
                        _DesktopGroupUUID = c.Guid(nullable: false),
                        DesktopKind = c.Int(),
                        DesktopUid = c.Int(),
                        _DNSName = c.String(nullable: false, maxLength: 255),
                        MachineFaultState = c.Int(nullable: false),
                        FunctionalLevel = c.Int(),
                        HostedMachineId = c.String(maxLength: 255),
                        HostedMachineName = c.String(maxLength: 512),
                        HostingServerName = c.String(maxLength: 512),
                        InMaintenanceMode = c.Boolean(nullable: false),
                        IPAddress = c.String(maxLength: 50, unicode: false),
                        Assigned = c.Boolean(),
                        PhysicalMachines = c.Boolean(nullable: false),
                        LastConnectionFailureReason = c.Int(nullable: false),
                        LastConnectionTime = c.DateTime(),
                        _LastConnectionUser = c.String(maxLength: 255),
                        LastDeregistrationReason = c.Int(),
                        LastDeregistrationTime = c.DateTime(),
                        LastErrorReason = c.String(maxLength: 256),
                        LastErrorTime = c.DateTime(),
                        LastHostingUpdateTime = c.DateTime(),
                        WorkerState = c.Int(nullable: false),
                        OSType = c.String(maxLength: 64),
                        OSVersion = c.String(maxLength: 64),
                        PersistUserChanges = c.Int(nullable: false),
                        HasPendingPowerActions = c.Boolean(nullable: false),
                        PowerState = c.Int(nullable: false),
                        ProvisioningType = c.Int(nullable: false),
                        RegistrationState = c.Int(nullable: false),
                        _ScheduledReboot = c.Int(),
                        SecureIcaRequired = c.Boolean(),
                        AutonomouslyBrokered = c.Boolean(),
                        EndpointAddress = c.String(maxLength: 50, unicode: false),
                        EndpointName = c.String(maxLength: 255),
                        ClientVersion = c.String(maxLength: 64),
                        ConnectedViaHostName = c.String(maxLength: 255),
                        ConnectedViaIP = c.String(maxLength: 50, unicode: false),
                        _SessionCount = c.Int(),
                        EndpointDeviceId = c.String(maxLength: 128),
                        EndpointHardwareId = c.String(maxLength: 128),
                        Hidden = c.Boolean(),
                        SessionKey = c.Guid(nullable: false),
                        WIAddressHostName = c.String(maxLength: 255),
                        WIAddressIP = c.String(maxLength: 50, unicode: false),
                        Protocol = c.String(maxLength: 50),
                        SecureIcaActive = c.Boolean(),
                        _SessionsEstablished = c.Int(),
                        AACTags = c.String(),
                        _SessionsPending = c.Int(),
                        LogOnTime = c.DateTime(),
                        SessionState = c.Int(),
                        LastStateChange = c.DateTime(),
                        SessionSupport = c.Int(nullable: false),
                        SessionType = c.Int(),
                        _SessionUid = c.Long(),
                        _SessionUserName = c.String(maxLength: 255),
                        _SessionUserSID = c.String(maxLength: 186, unicode: false),
                        _SID = c.String(nullable: false, maxLength: 186, unicode: false),
                        _SummaryState = c.Int(),
                        _SupportedPowerActions = c.String(),
                        _Tags = c.String(),
                        _UUID = c.Guid(nullable: false),
                        VMToolsState = c.Int(nullable: false),
                        WillShutdownAfterUse = c.Boolean(nullable: false),
                        _WindowsConnectionSetting = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.AccessUserID, t._Uid });
            
            // Id values increase with each insert, though gaps can appear after failed or
            // rolled-back inserts, since SQL Server does not reuse consumed identity values.
            // AddTime is required and has no default, so the caller sets it.
            CreateTable(
                "dbo.ManagerLog",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        UserId = c.String(),
                        Username = c.String(),
                        UserIp = c.String(),
                        ActionType = c.String(),
                        Remark = c.String(),
                        AddTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // RoleName is the only required string. IsSys and RoleType are stored as int rather
            // than bit, so any integer fits and code reading them must agree on what each value
            // means.
            CreateTable(
                "dbo.ManagerRole",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RoleName = c.String(nullable: false),
                        RoleType = c.Int(nullable: false),
                        IsSys = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Each row links a role, by its RoleId integer, to a NavName and ActionType pair. With
            // no foreign key, deleting a dbo.ManagerRole row leaves its rows here in place, and
            // nothing at database level prevents the same pair being stored twice for one role.
            CreateTable(
                "dbo.ManagerRoleValue",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RoleId = c.Int(nullable: false),
                        NavName = c.String(),
                        ActionType = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Username and Password are required but unbounded nvarchar(max) columns, and no
            // unique index is created on Username, so uniqueness, if needed, is left to the
            // application. IsLock is an int and AddTime has no default.
            CreateTable(
                "dbo.Manager",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RoleId = c.Int(nullable: false),
                        Username = c.String(nullable: false),
                        Password = c.String(nullable: false),
                        RealName = c.String(),
                        Telephone = c.String(),
                        Email = c.String(),
                        IsLock = c.Int(nullable: false),
                        AddTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Same shape as dbo.ManagerRoleValue, but each row is tied to a single manager by
            // ManagerId instead of to a role. The tie is by value only, so rows stay behind when
            // the manager is deleted.
            CreateTable(
                "dbo.ManagerValue",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ManagerId = c.Int(nullable: false),
                        NavName = c.String(),
                        ActionType = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Sort is required, so every element row carries an explicit position value. ModuleId
            // refers to a module only by value, with no constraint behind it.
            CreateTable(
                "dbo.ModuleElement",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        DomId = c.String(),
                        Name = c.String(),
                        Attr = c.String(),
                        Sort = c.Int(nullable: false),
                        ModuleId = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // ParentId refers to another row's Id by value, forming a tree without a
            // self-referencing constraint, so the database accepts a ParentId that matches no row
            // and does not cascade deletes to children. SortNo is the only required column besides
            // the key.
            CreateTable(
                "dbo.Module",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        CascadeId = c.String(),
                        Name = c.String(),
                        Url = c.String(),
                        IconName = c.String(),
                        Code = c.String(),
                        SortNo = c.Int(nullable: false),
                        ParentId = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // The key is varchar(50), so an Id longer than 50 characters is rejected, and its
            // characters are limited to the database code page. The check settings, the VM
            // thresholds and the three e-mail flags are required, while the CPU, memory, disk and
            // desktop settings are nullable and can be left as NULL.
            CreateTable(
                "dbo.MonitorRule",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 50, unicode: false),
                        Name = c.String(maxLength: 100),
                        DBCheckPer = c.Int(nullable: false),
                        DBCheckDelay = c.Int(nullable: false),
                        DM0Used = c.Int(nullable: false),
                        VMRigisterChaYi = c.Int(nullable: false),
                        VMBad = c.Int(nullable: false),
                        VMMedium = c.Int(nullable: false),
                        VMSlight = c.Int(nullable: false),
                        VMEmailBad = c.Boolean(nullable: false),
                        VMEmailMedium = c.Boolean(nullable: false),
                        VMEmailSlight = c.Boolean(nullable: false),
                        CpuUse = c.Int(),
                        CpuTime = c.Int(),
                        MemorySize = c.Int(),
                        MemoryTime = c.Int(),
                        DiskSize = c.Int(),
                        DiskTime = c.Int(),
                        DesktopTime = c.Int(),
                    })
                .PrimaryKey(t => t.Id);
            
            // ParentId is a required int, so every row stores some parent value. As in dbo.Module,
            // the tree is held by value only. Name and Title are the required strings, and SortId
            // and IsLock must be supplied as well.
            CreateTable(
                "dbo.Navigation",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ParentId = c.Int(nullable: false),
                        NavType = c.String(),
                        Name = c.String(nullable: false),
                        Title = c.String(nullable: false),
                        SubTitle = c.String(),
                        IconUrl = c.String(),
                        LinkUrl = c.String(),
                        SortId = c.Int(nullable: false),
                        IsLock = c.Int(nullable: false),
                        Remark = c.String(),
                        ActionType = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // ParentId, TypeName and TypeId are the only nullable columns, so an insert must
            // supply every other value, including HotKey, BizCode, IconName and CustomCode.
            // CustomCode's 4000 is the largest fixed nvarchar length SQL Server allows; anything
            // longer would need nvarchar(max).
            CreateTable(
                "dbo.Org",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 50),
                        CascadeId = c.String(nullable: false, maxLength: 255),
                        Name = c.String(nullable: false, maxLength: 255),
                        HotKey = c.String(nullable: false, maxLength: 255),
                        ParentName = c.String(nullable: false, maxLength: 255),
                        IsLeaf = c.Boolean(nullable: false),
                        IsAutoExpand = c.Boolean(nullable: false),
                        IconName = c.String(nullable: false, maxLength: 255),
                        Status = c.Int(nullable: false),
                        BizCode = c.String(nullable: false, maxLength: 255),
                        CustomCode = c.String(nullable: false, maxLength: 4000),
                        CreateTime = c.DateTime(nullable: false),
                        CreateId = c.Int(nullable: false),
                        SortNo = c.Int(nullable: false),
                        ParentId = c.String(maxLength: 50),
                        TypeName = c.String(maxLength: 20),
                        TypeId = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.Id);
            
            // Keyed per access user like dbo.Catalog. DesktopGroupUid is a required plain int, so
            // a scheme names its desktop group only by value. Days and PeakHours are single
            // integers and PoolSizes is free text, so the table itself imposes no format on them.
            // ValuesArePercentages is the only nullable non-string column.
            CreateTable(
                "dbo.PowerTimeSchemes",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        Uid = c.Int(nullable: false),
                        Name = c.String(nullable: false, maxLength: 255),
                        DisplayName = c.String(nullable: false, maxLength: 255),
                        DesktopGroupUid = c.Int(nullable: false),
                        Days = c.Int(nullable: false),
                        PeakHours = c.Int(nullable: false),
                        ValuesArePercentages = c.Boolean(),
                        PoolSizes = c.String(),
                    })
                .PrimaryKey(t => new { t.AccessUserID, t.Uid });
            
            // FirstId, SecondId and DataId are unconstrained nvarchar(max) strings, so the
            // database accepts any combination, including repeats. Key needs quoting as [Key] in
            // hand-written SQL, and Status and OperateTime are required.
            CreateTable(
                "dbo.Relevance",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Description = c.String(),
                        Key = c.String(),
                        Status = c.Int(nullable: false),
                        OperateTime = c.DateTime(nullable: false),
                        OperatorId = c.String(),
                        FirstId = c.String(),
                        SecondId = c.String(),
                        DataId = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Users, Roles, Orgs and Authoritys are each a single nvarchar(max) column, so any set
            // of values they hold is kept as one string whose format the table does not enforce.
            // CreateTime is required.
            CreateTable(
                "dbo.ResourceItem",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        ResourceId = c.String(),
                        Users = c.String(),
                        Roles = c.String(),
                        Orgs = c.String(),
                        Authoritys = c.String(),
                        RolesName = c.String(),
                        OrgsName = c.String(),
                        ResourceName = c.String(),
                        CreateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Ids are capped at 50 characters here rather than the 128 used by dbo.Category and
            // similar tables. Description is required and capped at 500, so an empty string is
            // accepted but NULL is not. Disable is also required.
            CreateTable(
                "dbo.Resource",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 50),
                        CascadeId = c.String(nullable: false, maxLength: 255),
                        Name = c.String(nullable: false, maxLength: 255),
                        SortNo = c.Int(nullable: false),
                        Description = c.String(nullable: false, maxLength: 500),
                        ParentName = c.String(maxLength: 50),
                        ParentId = c.String(maxLength: 50),
                        AppId = c.String(maxLength: 50),
                        AppName = c.String(maxLength: 50),
                        TypeName = c.String(maxLength: 20),
                        TypeId = c.String(maxLength: 50),
                        Disable = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Id is capped at 50 characters. Name, Status and CreateTime are required, while
            // CreateId and the two type columns accept NULL.
            CreateTable(
                "dbo.Role",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 50),
                        Name = c.String(nullable: false, maxLength: 255),
                        Status = c.Int(nullable: false),
                        CreateTime = c.DateTime(nullable: false),
                        CreateId = c.String(maxLength: 50),
                        TypeName = c.String(maxLength: 20),
                        TypeId = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.Id);
            
            // Keyed per access user like dbo.Catalog. ServiceHostId is a required Guid outside the
            // key, so two rows may share it. SID is varchar(186) like the SID columns of
            // dbo.Machines.
            CreateTable(
                "dbo.Service",
                c => new
                    {
                        AccessUserID = c.Guid(nullable: false),
                        Uid = c.Int(nullable: false),
                        ServiceHostId = c.Guid(nullable: false),
                        DNSName = c.String(maxLength: 255),
                        MachineName = c.String(maxLength: 50),
                        CurrentState = c.Int(nullable: false),
                        LastStartTime = c.DateTime(),
                        LastActivityTime = c.DateTime(),
                        OSType = c.String(maxLength: 64),
                        OSVersion = c.String(maxLength: 64),
                        ServiceVersion = c.String(maxLength: 50),
                        DatabaseUserName = c.String(maxLength: 50),
                        SID = c.String(maxLength: 186, unicode: false),
                    })
                .PrimaryKey(t => new { t.AccessUserID, t.Uid });
            
            // TaskID is a bigint identity generated by the database. Email_From is capped at 100
            // characters and Email_Pwd at 30, so longer values fail the write, while Email_Tos and
            // TaskMes are unbounded.
            CreateTable(
                "dbo.TaskInfo",
                c => new
                    {
                        TaskID = c.Long(nullable: false, identity: true),
                        TaskType = c.String(maxLength: 50),
                        TaskMes = c.String(),
                        Actived = c.Boolean(nullable: false),
                        ActiveDate = c.DateTime(),
                        Email_From = c.String(maxLength: 100),
                        Email_Pwd = c.String(maxLength: 30),
                        Email_Tos = c.String(),
                        ModifiedDate = c.DateTime(),
                        TaskDes = c.String(maxLength: 500),
                    })
                .PrimaryKey(t => t.TaskID);
            
            // Account, Password, Name and BizCode are required strings, and Sex and Status are
            // required ints. Only CrateId, TypeName, TypeId and ResourceId accept NULL, and each
            // of them is capped at 50 or 20 characters.
            CreateTable(
                "dbo.User",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 50),
                        Account = c.String(nullable: false, maxLength: 255),
                        Password = c.String(nullable: false, maxLength: 255),
                        Name = c.String(nullable: false, maxLength: 255),
                        Sex = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                        BizCode = c.String(nullable: false, maxLength: 255),
                        CreateTime = c.DateTime(nullable: false),
                        CrateId = c.String(maxLength: 50),
                        TypeName = c.String(maxLength: 20),
                        TypeId = c.String(maxLength: 50),
                        ResourceId = c.String(maxLength: 50),
                    })
                .PrimaryKey(t => t.Id);
            
            // Keyed on uuid alone, so each uuid row belongs to exactly one AccessUserID. The three
            // Dom0 values are decimal(18,2): up to 16 digits before the point and 2 after, so
            // 1234.5 is stored as 1234.50. USER is a reserved word in T-SQL, so hand-written SQL
            // must quote that column as [user].
            CreateTable(
                "dbo.XenServerState",
                c => new
                    {
                        uuid = c.Guid(nullable: false),
                        AccessUserID = c.Guid(nullable: false),
                        HostName = c.String(maxLength: 50),
                        IP = c.String(maxLength: 30, unicode: false),
                        user = c.String(maxLength: 100),
                        pwd = c.String(maxLength: 50, unicode: false),
                        cmdResult = c.String(maxLength: 500),
                        Dom0_Size = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Dom0_Used = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Dom0_UsedPercent = c.Decimal(nullable: false, precision: 18, scale: 2),
                        isAgent = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.uuid);
            
        }
        
        /// <summary>
        /// Reverses Up so that rolling back past this migration removes the tables it created.
        /// Entity Framework then deletes this migration's row from its history table.
        /// </summary>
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
            // dbo.Machines is dropped before dbo.DesktopGroup and dbo.Catalog; since this
            // migration declares no foreign keys between them, SQL Server does not depend on that
            // relative order.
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
            // dbo.AccessuserRule goes last, mirroring Up, which creates it first. Once this
            // returns, every table Up created is gone.
            DropTable("dbo.AccessuserRule");
        }
    }
}
