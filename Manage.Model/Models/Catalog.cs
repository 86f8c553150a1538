/*
 * Per-access-user copy of a machine catalog: display name, allocation and provisioning settings,
 * and counts. Most of these are nullable ints, so a missing source value stays null instead of
 * becoming zero.
 */
using System;

namespace Manage.Model.Models
{
    public class Catalog
    {
        public Guid AccessUserID { get; set; }
        public int Uid { get; set; }
        public string DisplayName { get; set; }
        public int? AllocationType { get; set; }
        /// <summary>
        /// The count fields are independent values as loaded; nothing here keeps them consistent,
        /// so AvailableCount, for example, is not computed from TotalCount minus AssignedCount.
        /// </summary>
        public int? TotalCount { get; set; }
        public int? AssignedCount { get; set; }
        public int? AvailableAssignedCount { get; set; }
        public int? AvailableCount { get; set; }
        public int? _AvailableUnassignedCount { get; set; }
        public int? _UnassignedCount { get; set; }
        public int? _UsedCount { get; set; }
        public string Description { get; set; }


        public int? HypervisorConnectionUid { get; set; }
        public bool IsRemotePC { get; set; }
        public bool PhysicalMachines { get; set; }
        /// <summary>
        /// The underscore-prefixed string properties are plain strings; this type does not parse
        /// any structure inside them.
        /// </summary>
        public string _MetadataMap { get; set; }
        public int? MinimumFunctionalLevel { get; set; }
        public int? PersistUserChanges { get; set; }
        public Guid ProvisioningSchemeId { get; set; }
        public int? ProvisioningType { get; set; }
        public string PvsUrl { get; set; }
        public string PvsDomainName { get; set; }
        public string _RemotePCDesktopGroupPriorities { get; set; }
        public string _RemotePCDesktopGroupUids { get; set; }
        public int? RemotePCHypervisorConnectionUid { get; set; }
        public string ScopeList { get; set; }
        public int? SessionSupport { get; set; }
        public Guid UUID { get; set; }
    }
}
