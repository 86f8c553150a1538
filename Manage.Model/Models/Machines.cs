/*
 * Per-access-user snapshot of one machine together with its current session. It covers identity,
 * catalog and desktop group links, power, registration and fault states, connection and error
 * history, and endpoint and session details. Session fields are mostly nullable or strings, so
 * they can be null, while the machine state fields are plain ints.
 */
using System;

namespace Manage.Model.Models
{
    public class Machines
    {
        public Guid AccessUserID { get; set; }
        public int _Uid { get; set; }
        public string _MachineName { get; set; }
        public string AgentVersion { get; set; }
        public int AllocationType { get; set; }
        public string _CatalogName { get; set; }
        /// <summary>
        /// CatalogUid is a plain int while DesktopGroupUid is nullable. A machine outside any
        /// desktop group can hold null there, whereas an unset catalog uid reads as 0.
        /// </summary>
        public int CatalogUid { get; set; }
        public string _ControllerDNSName { get; set; }
        public int? DeliveryType { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public int? DesktopGroupUid { get; set; }
        public Guid _DesktopGroupUUID { get; set; }
        public int? DesktopKind { get; set; }
        public int? DesktopUid { get; set; }
        public string _DNSName { get; set; }
        /// <summary>
        /// MachineFaultState, PowerState, RegistrationState and the other state fields are raw ints
        /// with no enum in this type, so their codes must be matched by number wherever they are
        /// read.
        /// </summary>
        public int MachineFaultState { get; set; }
        public int? FunctionalLevel { get; set; }
        public string HostedMachineId { get; set; }
        public string HostedMachineName { get; set; }
        public string HostingServerName { get; set; }
        public bool InMaintenanceMode { get; set; }
        public string IPAddress { get; set; }
        public bool? Assigned { get; set; }
        public bool PhysicalMachines { get; set; }
        public int LastConnectionFailureReason { get; set; }
        public DateTime? LastConnectionTime { get; set; }
        public string _LastConnectionUser { get; set; }
        public int? LastDeregistrationReason { get; set; }
        public DateTime? LastDeregistrationTime { get; set; }
        public string LastErrorReason { get; set; }
        public DateTime? LastErrorTime { get; set; }
        public DateTime? LastHostingUpdateTime { get; set; }

        /// <summary>
        /// WorkerState is separate from the RegistrationState below; both are plain ints, and
        /// nothing in this type keeps them in step.
        /// </summary>
        public int WorkerState { get; set; }   //注册状态

        public string OSType { get; set; }
        public string OSVersion { get; set; }
        public int PersistUserChanges { get; set; }
        /// <summary>
        /// Stored beside PowerState and not derived from it.
        /// </summary>
        public bool HasPendingPowerActions { get; set; }
        public int PowerState { get; set; }
        public int ProvisioningType { get; set; }
        public int RegistrationState { get; set; }
        public int? _ScheduledReboot { get; set; }
        public bool? SecureIcaRequired { get; set; }
        public bool? AutonomouslyBrokered { get; set; }

        public string EndpointAddress { get; set; }
        public string EndpointName { get; set; }
        public string ClientVersion { get; set; }
        public string ConnectedViaHostName { get; set; }
        public string ConnectedViaIP { get; set; }
        /// <summary>
        /// The session counters are nullable, unlike SessionSupport, so code that sums them has to
        /// handle null.
        /// </summary>
        public int? _SessionCount { get; set; }
        public string EndpointDeviceId { get; set; }
        public string EndpointHardwareId { get; set; }
        public bool? Hidden { get; set; }
        /// <summary>
        /// SessionKey is a non-nullable Guid, unlike the other session fields.
        /// </summary>
        public Guid SessionKey { get; set; }
        public string WIAddressHostName { get; set; }
        public string WIAddressIP { get; set; }


        public string Protocol { get; set; }
        public bool? SecureIcaActive { get; set; }
        public int? _SessionsEstablished { get; set; }
        public string AACTags { get; set; }
        public int? _SessionsPending { get; set; }

        public DateTime? LogOnTime { get; set; }
        public int? SessionState { get; set; }
        public DateTime? LastStateChange { get; set; }
        public int SessionSupport { get; set; }
        public int? SessionType { get; set; }


        /// <summary>
        /// _SessionUid is the only long in the type.
        /// </summary>
        public long? _SessionUid { get; set; }
        public string _SessionUserName { get; set; }
        public string _SessionUserSID { get; set; }

        public string _SID { get; set; }
        public int? _SummaryState { get; set; }
        /// <summary>
        /// _SupportedPowerActions and _Tags are single strings, not collections.
        /// </summary>
        public string _SupportedPowerActions { get; set; }
        public string _Tags { get; set; }
        public Guid _UUID { get; set; }
        public int VMToolsState { get; set; }
        public bool WillShutdownAfterUse { get; set; }
        public int _WindowsConnectionSetting { get; set; }
    }
}
