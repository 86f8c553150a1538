/*
 * Brings a SQL Server database up to the schema level held in Version, using one connection, one
 * transaction and one shared SqlCommand. Update first reads or creates the SiteInfo version row,
 * and stops when the stored version is already at or above Version. Otherwise it sends each create
 * script through CreateTable and adds missing columns through AddFeild. It then seeds a system
 * role and a first manager if they are absent, and rewrites the Navigation rows from GetNavSql.
 * Both helpers query the catalog first and skip work that already exists, so running the steps
 * again repeats nothing but the seeding checks and the Navigation rewrite. The helpers reuse the
 * caller's command, so they inherit its transaction, and each call replaces its CommandText.
 */
using System;
using System.Data.SqlClient;
using System.Text;

namespace Manage.Core.Common
{
    /// <summary>
    /// 数据库更新
    /// </summary>
    public class UpdateDb
    {
        /// <summary>
        /// Schema level written to SiteInfo.Version and compared with the stored value. The column
        /// is decimal(18,2), so keep this to two decimal places. For example, 1.3 is stored as 1.30
        /// and reads back equal, but 1.304 would be stored as 1.30, compare lower, and make the
        /// upgrade run on every call. Raise this value whenever a step is added below; otherwise
        /// databases already at the current value return early and never run the new step.
        /// </summary>
        public const decimal Version = 1.3m;

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="connectionString"></param>
        public static void Update(string connectionString)
        {
            // The connection and command are created outside the try so the finally block can
            // close the connection. Open is inside the try, so a connection failure is logged and
            // rethrown like any other, and there is no transaction yet to roll back.
            var conn = new SqlConnection(connectionString);
            var cmd = new SqlCommand() { Connection = conn };
            try
            {
                conn.Open();
                // Every step below runs in one transaction, so a failing step also takes back the
                // version stored here and the next run does all the steps again.
                cmd.Transaction = conn.BeginTransaction();
                // object_id yields NULL when no object has this name, which chooses between
                // reading or setting the version in an existing SiteInfo and creating the table.
                cmd.CommandText = "if object_id('SiteInfo') is not null select 1 else select 0";
                if ((int)cmd.ExecuteScalar() > 0)
                {
                    //修改数据库版本
                    cmd.CommandText = "select top 1 Version from SiteInfo";
                    // ExecuteScalar gives null when SiteInfo has no rows; Version is NOT NULL, so
                    // any row returned holds a decimal.
                    object ver = cmd.ExecuteScalar();
                    // An empty SiteInfo is treated as never upgraded: the current version is
                    // inserted and every step below runs.
                    if (ver == null)
                    {
                        cmd.CommandText = string.Format("INSERT [dbo].[SiteInfo] ([Version]) VALUES ({0})",
                        Version);
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // Example: a stored 1.20 with Version 1.3 updates the row and continues,
                        // while a stored 1.30 or higher returns here. The return skips Commit, but
                        // only reads have run, so nothing is lost when the finally block closes
                        // the connection.
                        if ((decimal)ver >= Version)
                            return;
                        // The update has no WHERE clause, so every SiteInfo row gets the new
                        // version.
                        cmd.CommandText = string.Format("update SiteInfo set Version = {0}", Version);
                        cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    //创建版本数据表
                    var siteInfoSb = new StringBuilder();
                    // The table and its first version row go in one batch; T-SQL accepts the
                    // INSERT right after the closing parenthesis with no separator.
                    siteInfoSb.Append("CREATE TABLE [dbo].[SiteInfo](");
                    siteInfoSb.Append("[Id] [int] IDENTITY(1,1) NOT NULL,[Version] [decimal](18, 2) NOT NULL,");
                    siteInfoSb.Append(
                        "CONSTRAINT [PK_SiteInfo] PRIMARY KEY([Id] ASC))");
                        siteInfoSb.Append(string.Format("INSERT [dbo].[SiteInfo] ([Version]) VALUES ({0})",
                        Version));
                    cmd.CommandText = siteInfoSb.ToString();
                    cmd.ExecuteNonQuery();
                }

                //Accessuser
                var sb = new StringBuilder();
                // Each table script below goes to CreateTable, which runs it only when no object
                // of that name exists. Columns added to these scripts therefore never reach an
                // existing table; such a column also needs an AddFeild call, as done for
                // VersionDes further down.
                sb.Append("CREATE TABLE [dbo].[Accessuser](");
                sb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                sb.Append("[UnitName] [nvarchar](255) NULL,");
                sb.Append("[Address] [nvarchar](255) NULL,");
                sb.Append("[CustomName] [nvarchar](255) NULL,");
                sb.Append("[CustomPhone] [varchar](255) NULL,");
                sb.Append("[TechnicalPerson] [nvarchar](255) NULL,");
                sb.Append("[TechnicalPhone] [varchar](255) NULL,");
                sb.Append("[TechnicalEmail] [varchar](255) NULL,");
                sb.Append("[LoginUser] [nvarchar](100) NULL,");
                sb.Append("[LoginPass] [varchar](50) NULL,");
                sb.Append("[LastActivityTime] [datetime] NULL,");
                sb.Append("[Province] [nvarchar](50) NULL,");
                sb.Append("[ConcurrencyNum] [int] NOT NULL,");
                sb.Append("[InMaintenanceMode] [int] NOT NULL,");
                sb.Append("[Version] [int] NOT NULL,");
                sb.Append("[VersionSvr] [int] NOT NULL,");
                sb.Append("[Actived] [bit] NOT NULL,");
                sb.Append("[VerSvrActivedDate] [datetime] NULL,");
                sb.Append("[Email_From] [nvarchar](100) NULL,");
                sb.Append("[Email_Pwd] [nvarchar](30) NULL,");
                sb.Append("[Email_Tos] [nvarchar](max) NULL,");
                sb.Append("[VersionDes] [nvarchar](1000) NULL,");
                sb.Append(
                    "CONSTRAINT [PK_dbo.Accessuser] PRIMARY KEY ([AccessUserID]))");
                CreateTable(cmd, "Accessuser", sb.ToString());

                //AccessuserRule
                var rulesb = new StringBuilder();
                // Id is a varchar key with no identity or default, so whatever inserts into this
                // table must supply a unique Id for each row.
                rulesb.Append("CREATE TABLE [dbo].[AccessuserRule](");
                rulesb.Append("[Id] [varchar](50) NOT NULL,");
                rulesb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                rulesb.Append("[RuleId] [varchar](50) NULL,");
                rulesb.Append("[Actived] [bit] NOT NULL,");
                rulesb.Append("[ActiveDate] [datetime] NULL,");
                rulesb.Append(
                    "CONSTRAINT [PK_dbo.AccessuserRule] PRIMARY KEY ([Id]))");
                CreateTable(cmd, "AccessuserRule", rulesb.ToString());

                //AccessuserTask
                var Tasksb = new StringBuilder();
                // Unlike AccessuserRule, this table generates its own Id through IDENTITY(1,1).
                Tasksb.Append("CREATE TABLE [dbo].[AccessuserTask](");
                Tasksb.Append("[Id] [int] IDENTITY(1,1) NOT NULL,");
                Tasksb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                Tasksb.Append("[TaskId] [int] NOT NULL,");
                Tasksb.Append("[Actived] [bit] NOT NULL,");
                Tasksb.Append("[ActiveDate] [datetime] NULL,");
                Tasksb.Append(
                    "CONSTRAINT [PK_dbo.AccessuserTask] PRIMARY KEY ([Id]))");
                CreateTable(cmd, "AccessuserTask", Tasksb.ToString());

                //Catalog
                var Catalogsb = new StringBuilder();
                // Uid is only unique within one access user. The primary key pairs AccessUserID
                // with Uid, as DesktopGroup, DetectionStateInfo and Machines also do, so lookups
                // must filter on both.
                Catalogsb.Append("CREATE TABLE [dbo].[Catalog](");
                Catalogsb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                Catalogsb.Append("[Uid] [int] NOT NULL,");
                Catalogsb.Append("[DisplayName] [nvarchar](max) NULL,");
                Catalogsb.Append("[AllocationType] [int] NOT NULL,");
                Catalogsb.Append("[TotalCount] [int] NOT NULL,");
                Catalogsb.Append("[AssignedCount] [int] NOT NULL,");
                Catalogsb.Append("[AvailableAssignedCount] [int] NOT NULL,");
                Catalogsb.Append("[AvailableCount] [int] NOT NULL,");
                Catalogsb.Append("[_AvailableUnassignedCount] [int] NOT NULL,");
                Catalogsb.Append("[_UnassignedCount] [int] NOT NULL,");
                Catalogsb.Append("[_UsedCount] [int] NOT NULL,");
                Catalogsb.Append("[Description] [nvarchar](max) NULL,");
                Catalogsb.Append("[HypervisorConnectionUid] [int] NOT NULL,");
                Catalogsb.Append("[IsRemotePC] [bit] NOT NULL,");
                Catalogsb.Append("[PhysicalMachines] [bit] NOT NULL,");
                Catalogsb.Append("[_MetadataMap] [nvarchar](max) NULL,");
                Catalogsb.Append("[MinimumFunctionalLevel] [int] NOT NULL,");
                Catalogsb.Append("[PersistUserChanges] [int] NOT NULL,");
                Catalogsb.Append("[ProvisioningSchemeId] [uniqueidentifier] NOT NULL,");
                Catalogsb.Append("[ProvisioningType] [int] NOT NULL,");
                Catalogsb.Append("[PvsUrl] [nvarchar](max) NULL,");
                Catalogsb.Append("[PvsDomainName] [nvarchar](max) NULL,");
                Catalogsb.Append("[_RemotePCDesktopGroupPriorities] [nvarchar](max) NULL,");
                Catalogsb.Append("[_RemotePCDesktopGroupUids] [nvarchar](max) NULL,");
                Catalogsb.Append("[RemotePCHypervisorConnectionUid] [int] NOT NULL,");
                Catalogsb.Append("[ScopeList] [nvarchar](max) NULL,");
                Catalogsb.Append("[SessionSupport] [int] NOT NULL,");
                Catalogsb.Append("[UUID] [uniqueidentifier] NOT NULL,");
                Catalogsb.Append(
                    "CONSTRAINT [PK_dbo.Catalog] PRIMARY KEY ([AccessUserID],[Uid]))");
                CreateTable(cmd, "Catalog", Catalogsb.ToString());

                //DesktopGroup
                var DesktopGroupsb = new StringBuilder();
                // The count procedures find a unit's machines by matching Machines.DesktopGroupUid
                // against the Uid values of this table's rows for the same AccessUserID.
                DesktopGroupsb.Append("CREATE TABLE [dbo].[DesktopGroup](");
                DesktopGroupsb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                DesktopGroupsb.Append("[Uid] [int] NOT NULL,");
                DesktopGroupsb.Append("[Name] [nvarchar](64) NOT NULL,");
                DesktopGroupsb.Append("[AutomaticPowerOnForAssigned] [bit] NOT NULL,");
                DesktopGroupsb.Append("[AutomaticPowerOnForAssignedDuringPeak] [bit] NOT NULL,");
                DesktopGroupsb.Append("[_ConfigurationSlotUids] [nvarchar](max) NULL,");
                DesktopGroupsb.Append("[DeliveryType] [int] NOT NULL,");
                DesktopGroupsb.Append("[DefaultDescription] [nvarchar](512) NULL,");
                DesktopGroupsb.Append("[DesktopKind] [int] NOT NULL,");
                DesktopGroupsb.Append("[Enabled] [bit] NOT NULL,");
                DesktopGroupsb.Append("[InMaintenanceMode] [bit] NOT NULL,");
                DesktopGroupsb.Append("[IsRemotePC] [bit] NOT NULL,");
                DesktopGroupsb.Append("[_MachineConfigurationNames] [nvarchar](max) NULL,");
                DesktopGroupsb.Append("[_MachineConfigurationUids] [nvarchar](max) NULL,");
                DesktopGroupsb.Append("[_MetadataMap] [nvarchar](max) NULL,");
                DesktopGroupsb.Append("[MinimumFunctionalLevel] [int] NOT NULL,");
                DesktopGroupsb.Append("[_OffPeakBufferSizePercent] [int] NULL,");
                DesktopGroupsb.Append("[_OffPeakDisconnectAction] [int] NOT NULL,");
                DesktopGroupsb.Append("[_OffPeakDisconnectTimeout] [int] NOT NULL,");
                DesktopGroupsb.Append("[_OffPeakExtendedDisconnectAction] [int] NOT NULL,");
                DesktopGroupsb.Append("[_OffPeakExtendedDisconnectTimeout] [int] NOT NULL,");
                DesktopGroupsb.Append("[_OffPeakLogOffAction] [int] NOT NULL,");
                DesktopGroupsb.Append("[_OffPeakLogOffTimeout] [int] NOT NULL,");
                DesktopGroupsb.Append("[_PeakBufferSizePercent] [int] NULL,");
                DesktopGroupsb.Append("[_PeakDisconnectAction] [int] NOT NULL,");
                DesktopGroupsb.Append("[_PeakDisconnectTimeout] [int] NOT NULL,");
                DesktopGroupsb.Append("[_PeakExtendedDisconnectAction] [int] NOT NULL,");
                DesktopGroupsb.Append("[_PeakExtendedDisconnectTimeout] [int] NOT NULL,");
                DesktopGroupsb.Append("[_PeakLogOffAction] [int] NOT NULL,");
                DesktopGroupsb.Append("[_PeakLogOffTimeout] [int] NOT NULL,");
                DesktopGroupsb.Append("[ProtocolPriority] [nvarchar](255) NULL,");
                DesktopGroupsb.Append("[PublishedName] [nvarchar](255) NULL,");
                DesktopGroupsb.Append("[ScopeList] [nvarchar](max) NULL,");
                DesktopGroupsb.Append("[SecureIcaRequired] [bit] NOT NULL,");
                DesktopGroupsb.Append("[SessionSupport] [int] NOT NULL,");
                DesktopGroupsb.Append("[DeferShutdownAfterSessionEndSecs] [int] NOT NULL,");
                DesktopGroupsb.Append("[ShutdownDesktopsAfterUse] [bit] NOT NULL,");
                DesktopGroupsb.Append("[_Tags] [nvarchar](max) NULL,");
                DesktopGroupsb.Append("[TimeZoneId] [nvarchar](255) NULL,");
                DesktopGroupsb.Append("[_TotalApplications] [int] NULL,");
                DesktopGroupsb.Append("[TurnOnAddedMachine] [bit] NOT NULL,");
                DesktopGroupsb.Append("[UUID] [uniqueidentifier] NOT NULL,");
                DesktopGroupsb.Append(
                    "CONSTRAINT [PK_dbo.DesktopGroup] PRIMARY KEY ([AccessUserID],[Uid]))");
                CreateTable(cmd, "DesktopGroup", DesktopGroupsb.ToString());

                //DetectionStateInfo
                var DetectionStateInfosb = new StringBuilder();
                // One row per access user and desktop group. The count procedures sum the Counts
                // columns over all of a unit's rows and take its highest abnormalLevel.
                DetectionStateInfosb.Append("CREATE TABLE [dbo].[DetectionStateInfo](");
                DetectionStateInfosb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                DetectionStateInfosb.Append("[DesktopGroupUid] [int] NOT NULL,");
                DetectionStateInfosb.Append("[UnitName] [nvarchar](510) NULL,");
                DetectionStateInfosb.Append("[ServiceMachineName] [nvarchar](100) NULL,");
                DetectionStateInfosb.Append("[CatalogName] [nvarchar](128) NULL,");
                DetectionStateInfosb.Append("[DesktopName] [nvarchar](128) NULL,");
                DetectionStateInfosb.Append("[DetectionDate] [datetime] NOT NULL,");
                DetectionStateInfosb.Append("[InMaintenMode] [bit] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfTotal] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfInMaintenMode] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfPowerFault] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfUnregist] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfregist] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfSession] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfDefaltSession] [int] NOT NULL,");
                DetectionStateInfosb.Append("[CountsOfPowerPool] [int] NOT NULL,");
                DetectionStateInfosb.Append("[abnormalLevel] [int] NOT NULL,");
                DetectionStateInfosb.Append("[Week] [int] NOT NULL,");
                DetectionStateInfosb.Append("[Description1] [nvarchar](255) NULL,");
                DetectionStateInfosb.Append("[Description2] [nvarchar](max) NULL,");
                DetectionStateInfosb.Append("[Description3] [nvarchar](255) NULL,");
                DetectionStateInfosb.Append(
                    "CONSTRAINT [PK_dbo.DetectionStateInfo] PRIMARY KEY ([AccessUserID],[DesktopGroupUid]))");
                CreateTable(cmd, "DetectionStateInfo", DetectionStateInfosb.ToString());

                //Machines
                var Machinessb = new StringBuilder();
                // PowerState and DesktopGroupUid feed the OpenNum figure in the procedures below,
                // which counts a unit's machines whose PowerState is 4.
                Machinessb.Append("CREATE TABLE [dbo].[Machines](");
                Machinessb.Append("[AccessUserID] [uniqueidentifier] NOT NULL,");
                Machinessb.Append("[_Uid] [int] NOT NULL,");
                Machinessb.Append("[_MachineName] [nvarchar](255) NOT NULL,");
                Machinessb.Append("[AgentVersion] [nvarchar](64) NULL,");
                Machinessb.Append("[AllocationType] [int] NOT NULL,");
                Machinessb.Append("[_CatalogName] [nvarchar](64) NOT NULL,");
                Machinessb.Append("[CatalogUid] [int] NOT NULL,");
                Machinessb.Append("[_ControllerDNSName] [nvarchar](255) NULL,");
                Machinessb.Append("[DeliveryType] [int] NULL,");
                Machinessb.Append("[Description] [nvarchar](512) NULL,");
                Machinessb.Append("[Name] [nvarchar](64) NULL,");
                Machinessb.Append("[DesktopGroupUid] [int] NULL,");
                Machinessb.Append("[_DesktopGroupUUID] [uniqueidentifier] NOT NULL,");
                Machinessb.Append("[DesktopKind] [int] NULL,");
                Machinessb.Append("[DesktopUid] [int] NULL,");
                Machinessb.Append("[_DNSName] [nvarchar](255) NOT NULL,");
                Machinessb.Append("[MachineFaultState] [int] NOT NULL,");
                Machinessb.Append("[FunctionalLevel] [int] NULL,");
                Machinessb.Append("[HostedMachineId] [nvarchar](255) NULL,");
                Machinessb.Append("[HostedMachineName] [nvarchar](512) NULL,");
                Machinessb.Append("[HostingServerName] [nvarchar](512) NULL,");
                Machinessb.Append("[InMaintenanceMode] [bit] NOT NULL,");
                Machinessb.Append("[IPAddress] [varchar](50) NULL,");
                Machinessb.Append("[Assigned] [bit] NULL,");
                Machinessb.Append("[PhysicalMachines] [bit] NOT NULL,");
                Machinessb.Append("[LastConnectionFailureReason] [int] NOT NULL,");
                Machinessb.Append("[LastConnectionTime] [datetime] NULL,");
                Machinessb.Append("[_LastConnectionUser] [nvarchar](255) NULL,");
                Machinessb.Append("[LastDeregistrationReason] [int] NULL,");
                Machinessb.Append("[LastDeregistrationTime] [datetime] NULL,");
                Machinessb.Append("[LastErrorReason] [nvarchar](256) NULL,");
                Machinessb.Append("[LastErrorTime] [datetime] NULL,");
                Machinessb.Append("[LastHostingUpdateTime] [datetime] NULL,");
                Machinessb.Append("[WorkerState] [int] NOT NULL,");
                Machinessb.Append("[OSType] [nvarchar](64) NULL,");
                Machinessb.Append("[OSVersion] [nvarchar](64) NULL,");
                Machinessb.Append("[PersistUserChanges] [int] NOT NULL,");
                Machinessb.Append("[HasPendingPowerActions] [bit] NOT NULL,");
                Machinessb.Append("[PowerState] [int] NOT NULL,");
                Machinessb.Append("[ProvisioningType] [int] NOT NULL,");
                Machinessb.Append("[RegistrationState] [int] NOT NULL,");
                Machinessb.Append("[_ScheduledReboot] [int] NULL,");
                Machinessb.Append("[SecureIcaRequired] [bit] NULL,");
                Machinessb.Append("[AutonomouslyBrokered] [bit] NULL,");
                Machinessb.Append("[EndpointAddress] [varchar](50) NULL,");
                Machinessb.Append("[EndpointName] [nvarchar](255) NULL,");
                Machinessb.Append("[ClientVersion] [nvarchar](64) NULL,");
                Machinessb.Append("[ConnectedViaHostName] [nvarchar](255) NULL,");
                Machinessb.Append("[ConnectedViaIP] [varchar](50) NULL,");
                Machinessb.Append("[_SessionCount] [int] NULL,");
                Machinessb.Append("[EndpointDeviceId] [nvarchar](128) NULL,");
                Machinessb.Append("[EndpointHardwareId] [nvarchar](128) NULL,");
                Machinessb.Append("[Hidden] [bit] NULL,");
                Machinessb.Append("[SessionKey] [uniqueidentifier] NOT NULL,");
                Machinessb.Append("[WIAddressHostName] [nvarchar](255) NULL,");
                Machinessb.Append("[WIAddressIP] [varchar](50) NULL,");
                Machinessb.Append("[Protocol] [nvarchar](50) NULL,");
                Machinessb.Append("[SecureIcaActive] [bit] NULL,");
                Machinessb.Append("[_SessionsEstablished] [int] NULL,");
                Machinessb.Append("[AACTags] [nvarchar](max) NULL,");
                Machinessb.Append("[_SessionsPending] [int] NULL,");
                Machinessb.Append("[LogOnTime] [datetime] NULL,");
                Machinessb.Append("[SessionState] [int] NULL,");
                Machinessb.Append("[LastStateChange] [datetime] NULL,");
                Machinessb.Append("[SessionSupport] [int] NOT NULL,");
                Machinessb.Append("[SessionType] [int] NULL,");
                Machinessb.Append("[_SessionUid] [bigint] NULL,");
                Machinessb.Append("[_SessionUserName] [nvarchar](255) NULL,");
                Machinessb.Append("[_SessionUserSID] [varchar](186) NULL,");
                Machinessb.Append("[_SID] [varchar](186) NOT NULL,");
                Machinessb.Append("[_SummaryState] [int] NULL,");
                Machinessb.Append("[_SupportedPowerActions] [nvarchar](max) NULL,");
                Machinessb.Append("[_Tags] [nvarchar](max) NULL,");
                Machinessb.Append("[_UUID] [uniqueidentifier] NOT NULL,");
                Machinessb.Append("[VMToolsState] [int] NOT NULL,");
                Machinessb.Append("[WillShutdownAfterUse] [bit] NOT NULL,");
                Machinessb.Append("[_WindowsConnectionSetting] [int] NOT NULL,");
                Machinessb.Append(
                    "CONSTRAINT [PK_dbo.Machines] PRIMARY KEY ([AccessUserID],[_Uid]))");
                CreateTable(cmd, "Machines", Machinessb.ToString());

                //管理员帐号
                var managersb = new StringBuilder();
                // RoleId holds a ManagerRole.Id by value only, with no foreign key declared. For
                // that reason the seeding below finds or inserts the system role before it writes
                // the first manager row.
                managersb.Append("CREATE TABLE [dbo].[Manager](");
                managersb.Append("[Id] [int] IDENTITY(1,1) NOT NULL,");
                managersb.Append("[RoleId] [int] NOT NULL,");
                managersb.Append("[Username] [nvarchar](max) NOT NULL,");
                managersb.Append("[Password] [nvarchar](max) NOT NULL,");
                managersb.Append("[RealName] [nvarchar](max) NULL,");
                managersb.Append("[Telephone] [nvarchar](max) NULL,");
                managersb.Append("[Email] [nvarchar](max) NULL,");
                managersb.Append("[IsLock] [int] NOT NULL,");
                managersb.Append("[AddTime] [datetime] NOT NULL,");
                managersb.Append(
                    "CONSTRAINT [PK_dbo.Manager] PRIMARY KEY ([Id]))");
                CreateTable(cmd, "Manager", managersb.ToString());

                //管理日志
                var managerLogsb = new StringBuilder();
                managerLogsb.Append("CREATE TABLE [dbo].[ManagerLog](");
                managerLogsb.Append("[Id] [int] IDENTITY(1,1) NOT NULL,");
                managerLogsb.Append("[UserId] [int] NOT NULL,");
                managerLogsb.Append("[Username] [nvarchar](max) NULL,");
                managerLogsb.Append("[UserIp] [nvarchar](max) NULL,");
                managerLogsb.Append("[ActionType] [nvarchar](max) NULL,");
                managerLogsb.Append("[Remark] [nvarchar](max) NULL,");
                managerLogsb.Append("[AddTime] [datetime] NOT NULL,");
                managerLogsb.Append(
                    "CONSTRAINT [PK_dbo.ManagerLog] PRIMARY KEY ([Id]))");
                CreateTable(cmd, "ManagerLog", managerLogsb.ToString());

                //管理员角色表
                var roleSb = new StringBuilder();
                roleSb.Append("CREATE TABLE [dbo].[ManagerRole](");
                roleSb.Append("[Id] [int] IDENTITY(1,1) NOT NULL,");
                roleSb.Append("[RoleName] [nvarchar](max) NOT NULL,");
                roleSb.Append("[RoleType] [int] NOT NULL,");
                roleSb.Append("[IsSys] [int] NOT NULL,");
                roleSb.Append(
                    "CONSTRAINT [PK_dbo.ManagerRole] PRIMARY KEY ([Id]))");
                CreateTable(cmd, "ManagerRole", roleSb.ToString());

                //角色权限表
                var roleValueSb = new StringBuilder();
                // Rows pair a RoleId with a NavName and an ActionType string. No rows are seeded
                // here, so a newly inserted system role starts with none.
                roleValueSb.Append("CREATE TABLE [dbo].[ManagerRoleValue](");
                roleValueSb.Append("[Id] [int] IDENTITY(1,1) NOT NULL,");
                roleValueSb.Append("[RoleId] [int] NOT NULL,");
                roleValueSb.Append("[NavName] [nvarchar](max) NULL,");
                roleValueSb.Append("[ActionType] [nvarchar](max) NULL,");
                roleValueSb.Append(
                    "CONSTRAINT [PK_dbo.ManagerRoleValue] PRIMARY KEY ([Id]))");
                CreateTable(cmd, "ManagerRoleValue", roleValueSb.ToString());

                //存储过程 SelectCount / ttt (AccessuserRepository.SelectCount)
                // Both count the active units that pass the same filters as the paged
                // StatisticsList; an empty or null parameter adds no filter. ttt takes two online
                // states, SelectCount one. CreateTable only runs the script when the object is
                // missing, which suits procedures as well.
                var countSb = new StringBuilder();
                // The script is a format template: {0} is the procedure name, {1} adds parameter
                // declarations before AS, and {2} adds one more condition. It must contain no
                // other braces, or string.Format throws. Each procedure is sent as its own
                // command, because CREATE PROCEDURE has to be the first statement in its batch.
                countSb.Append("CREATE PROCEDURE [dbo].[{0}] @Name nvarchar(255) = NULL,@Province nvarchar(50) = NULL,@Concurrency nvarchar(50) = NULL,@Nodesktop nvarchar(50) = NULL,");
                countSb.Append("@Shutdown nvarchar(50) = NULL,@Norigster nvarchar(50) = NULL,@Havesession nvarchar(50) = NULL,@HaveException nvarchar(50) = NULL,{1} AS ");
                countSb.Append("select count(*) from (select *,");
                // OnlineState is 1 when the unit is not in maintenance and was active within the
                // last 5 minutes, 2 when it is not in maintenance and was last active earlier, and
                // 3 otherwise. Example: InMaintenanceMode 0 with activity 3 minutes ago gives 1,
                // and 10 minutes ago gives 2. A NULL LastActivityTime makes both comparisons
                // unknown and falls to 3, as InMaintenanceMode 1 does.
                countSb.Append("(case when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) >= GETDATE()");
                countSb.Append(" then 1 when InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE() then 2 else 3 end) OnlineState,");
                // IsException is 1 when any of three tests holds. The unit's highest abnormalLevel
                // is above 2; or it is out of maintenance but has been silent for over 5 minutes;
                // or it has reported activity, yet its desktop, power fault, open, registered,
                // unregistered and session counts are all 0. With no DetectionStateInfo rows, the
                // first subquery gives NULL, so only the other two tests can flag the unit.
                countSb.Append("case when (select top 1 abnormalLevel from DetectionStateInfo where AccessUserID = uu.AccessUserID order by abnormalLevel desc) >2");
                countSb.Append(" or (InMaintenanceMode = 0 and DATEADD(MINUTE,5,LastActivityTime) < GETDATE())");
                countSb.Append(" or (DesktopNum = 0 and CloseNum = 0 and OpenNum = 0 and RegisterNum = 0 and NotRegisterNum = 0 and SessionNum = 0 and LastActivityTime is not null)");
                countSb.Append(" then 1 else 0 end IsException from (");
                countSb.Append("SELECT UnitName,AccessUserID,ConcurrencyNum,LastActivityTime,InMaintenanceMode,Province,");
                // Per-unit totals come from correlated subqueries over DetectionStateInfo. ISNULL
                // turns the SUM over no rows into 0, so the threshold filters and the all-zero
                // test still compare numbers.
                countSb.Append("(select ISNULL(SUM(CountsOfTotal),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) DesktopNum,");
                countSb.Append("(select ISNULL(SUM(CountsOfregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) RegisterNum,");
                countSb.Append("(select ISNULL(SUM(CountsOfUnregist),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) NotRegisterNum,");
                // OpenNum counts the unit's machines with PowerState 4 whose DesktopGroupUid
                // belongs to one of the unit's desktop groups. Machines with a NULL
                // DesktopGroupUid are left out, because IN never matches NULL.
                countSb.Append("(select COUNT(*) from Machines where DesktopGroupUid in (select Uid from DesktopGroup");
                countSb.Append(" where AccessUserID = u.AccessUserID) and PowerState =4 and AccessUserID = u.AccessUserID) OpenNum,");
                countSb.Append("(select ISNULL(SUM(CountsOfPowerFault),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) CloseNum,");
                countSb.Append("(select ISNULL(SUM(CountsOfSession),0) from DetectionStateInfo where AccessUserID = u.AccessUserID) SessionNum ");
                // Only units with Actived = 1 are counted; inactive units never reach the filters.
                countSb.Append("from Accessuser u where u.Actived = 1) uu) T ");
                // An empty or null parameter passes every row. Otherwise the nvarchar value is
                // converted to the column's int type for a minimum-value comparison, and a
                // non-numeric value makes the procedure fail with a conversion error. Example:
                // @Concurrency = '10' keeps units with ConcurrencyNum of 10 or more, while @Name
                // matches any substring of UnitName.
                countSb.Append("where (ISNULL(@Name,'') = '' or UnitName like '%' + @Name + '%')");
                countSb.Append(" and (ISNULL(@Province,'') = '' or Province = @Province)");
                countSb.Append(" and (ISNULL(@Concurrency,'') = '' or ConcurrencyNum >= @Concurrency)");
                countSb.Append(" and (ISNULL(@Nodesktop,'') = '' or DesktopNum >= @Nodesktop)");
                countSb.Append(" and (ISNULL(@Shutdown,'') = '' or CloseNum >= @Shutdown)");
                countSb.Append(" and (ISNULL(@Norigster,'') = '' or NotRegisterNum >= @Norigster)");
                countSb.Append(" and (ISNULL(@Havesession,'') = '' or SessionNum >= @Havesession)");
                // IsException is only ever 0 or 1, so '1' keeps just the flagged units and '0'
                // keeps all of them.
                countSb.Append(" and (ISNULL(@HaveException,'') = '' or IsException >= @HaveException)");
                // The parentheses keep the OR inside ttt's condition from escaping the AND chain
                // above.
                countSb.Append(" and ({2})");
                // SelectCount takes one optional online state and skips that filter when it is
                // empty or null.
                CreateTable(cmd, "SelectCount", string.Format(countSb.ToString(), "SelectCount",
                    "@Shcoolstatus nvarchar(50) = NULL", "ISNULL(@Shcoolstatus,'') = '' or OnlineState = @Shcoolstatus"));
                // ttt's two states have no empty check. A unit passes when its OnlineState equals
                // either value, so with both left NULL no unit is counted. Example: passing 1 and
                // 2 counts the units that are not in maintenance.
                CreateTable(cmd, "ttt", string.Format(countSb.ToString(), "ttt",
                    "@Shcoolstatus1 nvarchar(50) = NULL,@Shcoolstatus2 nvarchar(50) = NULL", "OnlineState = @Shcoolstatus1 or OnlineState = @Shcoolstatus2"));
                // CreateTable leaves an existing Accessuser as it is, so this adds VersionDes to a
                // table that lacks it. On a table just created from the script above, the column
                // is found and nothing happens.
                AddFeild(cmd, "Accessuser", "VersionDes", "nvarchar(1000)");
                // TaskInfo and MonitorRule are not created in this method, so they must already
                // exist. Otherwise the ALTER throws, and the whole upgrade is rolled back.
                AddFeild(cmd, "TaskInfo", "TaskDes", "nvarchar(500)");

                // AddFeild always adds nullable columns, so existing MonitorRule rows get NULL in
                // these seven columns rather than a default value.
                AddFeild(cmd, "MonitorRule", "CpuUse", "int");
                AddFeild(cmd, "MonitorRule", "CpuTime", "int");
                AddFeild(cmd, "MonitorRule", "MemorySize", "int");
                AddFeild(cmd, "MonitorRule", "MemoryTime", "int");
                AddFeild(cmd, "MonitorRule", "DiskSize", "int");
                AddFeild(cmd, "MonitorRule", "DiskTime", "int");
                AddFeild(cmd, "MonitorRule", "DesktopTime", "int");

                // If several roles have IsSys = 1, top 1 without ORDER BY returns any one of them.
                // A result equal to the fallback 0 passed to ObjToInt leads to inserting a system
                // role.
                cmd.CommandText = "select top 1 Id from ManagerRole where IsSys = 1";
                int roleId = Utils.ObjToInt(cmd.ExecuteScalar(), 0);
                if (roleId == 0)
                {
                    // The INSERT and select @@IDENTITY run in one batch, so the Id just inserted
                    // comes back and can be used for the manager row below.
                    cmd.CommandText = "INSERT [dbo].[ManagerRole]([RoleName],[RoleType],[IsSys]) VALUES ('超级管理员',1,1);select @@IDENTITY;";
                    roleId = Utils.ObjToInt(cmd.ExecuteScalar(), 0);
                }
                // The first manager is seeded only when Manager has no rows at all. Once any row
                // exists, this step leaves the table alone, even if the admin row itself has been
                // removed.
                cmd.CommandText = "select count(*) from Manager";
                if (Utils.ObjToInt(cmd.ExecuteScalar(), 0) == 0)
                {
                    // The row gets the fixed password string as written here, IsLock 0, and the
                    // role Id found or inserted above.
                    cmd.CommandText = string.Format(
                        "INSERT [dbo].[Manager] ([RoleId], [Username], [Password], [RealName], [Telephone], [Email], [IsLock], [AddTime]) VALUES ({0}, N'admin', N'D7AAF17DFD10584F', N'超级管理员', NULL, NULL, 0, getdate())",
                        roleId);
                    cmd.ExecuteNonQuery();
                }

                // Navigation is rewritten on every run that gets past the version check, so any
                // change made to its rows elsewhere is replaced by the rows in GetNavSql. This
                // method does not create Navigation, so the table must already exist.
                cmd.CommandText = GetNavSql();
                cmd.ExecuteNonQuery();
                // Commit is the last step; until this point the version row and every schema
                // change can still be undone together.
                cmd.Transaction.Commit();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is logged, the steps that already ran are rolled
                // back with the version, and the caller gets the exception.
                LogHelper.WriteByDaily(ex, MsgType.Error);
                // Transaction is null when Open or BeginTransaction failed, and the
                // null-conditional call skips the rollback in that case.
                cmd.Transaction?.Rollback();
                throw;
            }
            finally
            {
                // Runs on success, on failure and on the early version return alike, so the
                // connection does not stay open on any path.
                conn.Close();
            }
        }

        /// <summary>
        /// 创建表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="cmd"> </param>
        private static void CreateTable(SqlCommand cmd, string tableName, string sql)
        {
            // object_id matches any object with this name, not only tables, which is why this
            // method also works for the procedures. A name already used by any other object also
            // skips the script.
            cmd.CommandText = string.Format(
                "if object_id('{0}') is not null select 1 else select 0", tableName);
            // Example: with tableName Machines on a database where Machines already exists, this
            // returns at once, even if the existing columns differ from sql.
            if ((int)cmd.ExecuteScalar() > 0)
                return;
            // sql must be a complete batch on its own. It runs as given, inside the caller's
            // transaction, through the shared command.
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldType"></param>
        private static void AddFeild(SqlCommand cmd, string tableName, string fieldName, string fieldType)
        {
            // syscolumns rows are matched on both the table's object id and the column name, so a
            // column of the same name in another table does not count.
            cmd.CommandText = string.Format(
                "if exists(select * from syscolumns where id=object_id('{0}') and name='{1}') select 1 else select 0",
                tableName, fieldName);
            if ((int)cmd.ExecuteScalar() > 0)
                return;
            // The column is always added as NULL, so the ALTER works on tables that already hold
            // rows. fieldType is placed into the SQL text as given, for example nvarchar(500) or
            // int.
            cmd.CommandText = string.Format("ALTER TABLE [dbo].[{0}] ADD [{1}] {2} NULL",
                tableName, fieldName, fieldType);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// 后台导航
        /// </summary>
        /// <returns></returns>
        private static string GetNavSql()
        {
            var sb = new StringBuilder();
            // Deleting every row first clears the fixed Ids reinserted below, so a rerun does not
            // write the same Id twice.
            sb.Append("delete from [Navigation] ");
            // IDENTITY_INSERT lets the inserts supply Id values explicitly. Fixed Ids keep each
            // ParentId pointing at the right row: rows 4 to 7 have ParentId 3, while rows 1 to 3
            // are top level with ParentId 0.
            sb.Append("SET IDENTITY_INSERT [dbo].[Navigation] ON ");
            // SortId gives the order: 1 and 2 for the first two entries, 99 for entry 3 and its
            // first three children, and 100 for the last entry. ActionType holds a comma-separated
            // list such as Show,View,Add,Edit,Delete.
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (1, 0, NULL, N'home', N'监控中心', NULL, N'icon-home', N'/Home/Main', 1, 0, NULL, N'Show')");
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (2, 0, NULL, N'customer', N'接入用户管理', NULL, N'icon-home', N'/Customer/Index', 2, 0, NULL, N'Show,View,Add,Edit,Delete')");
            // Entry 3 has a NULL LinkUrl and serves as the parent of entries 4 to 7.
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (3, 0, NULL, N'sys', N'系统', NULL, N'icon-settings', NULL, 99, 0, NULL, N'Show')");
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (4, 3, NULL, N'sys_role', N'角色管理', NULL, NULL, N'/Role/Index', 99, 0, NULL, N'Show,View,Add,Edit,Delete')");
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (5, 3, NULL, N'sys_manager', N'用户管理', NULL, NULL, N'/Manager/Index', 99, 0, NULL, N'Show,View,Add,Edit,Delete')");
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (6, 3, NULL, N'sys_nav', N'后台导航管理', NULL, NULL, N'/Navigation/Index', 99, 0, NULL, N'Show,View,Add,Edit,Delete')");
            sb.Append("INSERT [dbo].[Navigation] ([Id], [ParentId], [NavType], [Name], [Title], [SubTitle], [IconUrl], [LinkUrl], [SortId], [IsLock], [Remark], [ActionType]) VALUES (7, 3, NULL, N'sys_log', N'日志管理', NULL, NULL, N'/ManagerLog/Index', 100, 0, NULL, N'Show,View,Delete')");
            // Turning IDENTITY_INSERT off restores automatic Id generation for Navigation in this
            // session; a session can have it on for only one table at a time.
            sb.Append("SET IDENTITY_INSERT [dbo].[Navigation] OFF");
            return sb.ToString();
        }
    }
}
