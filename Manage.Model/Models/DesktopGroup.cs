/*
 * Per-access-user copy of a desktop group: delivery and session settings, power-on and shutdown
 * behaviour, and peak and off-peak action and timeout values. Unlike Catalog, most values are
 * non-nullable, so a missing value reads as 0 or false. Only the two buffer percentages and the
 * application total are nullable.
 */
using System;

namespace Manage.Model.Models
{
    public class DesktopGroup
    {
        public Guid AccessUserID { get; set; }
        public int Uid { get; set; }
        public string Name { get; set; }
        public bool AutomaticPowerOnForAssigned { get; set; }
        public bool AutomaticPowerOnForAssignedDuringPeak { get; set; }
        /// <summary>
        /// _ConfigurationSlotUids and the other underscore-prefixed strings hold single strings,
        /// not lists.
        /// </summary>
        public string _ConfigurationSlotUids { get; set; }
        public int DeliveryType { get; set; }
        public string DefaultDescription { get; set; }
        public int DesktopKind { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Maintenance mode is a bool for the whole group here, while Accessuser holds an int under
        /// the same name.
        /// </summary>
        public bool InMaintenanceMode { get; set; }
        public bool IsRemotePC { get; set; }
        public string _MachineConfigurationNames { get; set; }
        public string _MachineConfigurationUids { get; set; }
        public string _MetadataMap { get; set; }
        public int MinimumFunctionalLevel { get; set; }
        /// <summary>
        /// Each off-peak property has a peak counterpart of the same type further down. A mapping
        /// that fills one set must fill the other as well, or the two sets fall out of step.
        /// </summary>
        public int? _OffPeakBufferSizePercent { get; set; }
        public int _OffPeakDisconnectAction { get; set; }
        public int _OffPeakDisconnectTimeout { get; set; }
        public int _OffPeakExtendedDisconnectAction { get; set; }
        public int _OffPeakExtendedDisconnectTimeout { get; set; }
        public int _OffPeakLogOffAction { get; set; }
        public int _OffPeakLogOffTimeout { get; set; }
        public int? _PeakBufferSizePercent { get; set; }
        public int _PeakDisconnectAction { get; set; }
        public int _PeakDisconnectTimeout { get; set; }
        public int _PeakExtendedDisconnectAction { get; set; }
        public int _PeakExtendedDisconnectTimeout { get; set; }
        public int _PeakLogOffAction { get; set; }
        public int _PeakLogOffTimeout { get; set; }
        public string ProtocolPriority { get; set; }
        public string PublishedName { get; set; }
        public string ScopeList { get; set; }
        public bool SecureIcaRequired { get; set; }
        public int SessionSupport { get; set; }
        public int DeferShutdownAfterSessionEndSecs { get; set; }
        public bool ShutdownDesktopsAfterUse { get; set; }
        public string _Tags { get; set; }
        public string TimeZoneId { get; set; }
        /// <summary>
        /// Nullable, so a group whose application total was never set holds null, not 0.
        /// </summary>
        public int? _TotalApplications { get; set; }
        public bool TurnOnAddedMachine { get; set; }
        public Guid UUID { get; set; }
    }
}
