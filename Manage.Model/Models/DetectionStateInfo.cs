/*
 * One detection snapshot for a desktop group of an access user. It holds the date, a maintenance
 * flag, counters of machines by state and of sessions, an abnormality level, a week number and
 * free-text descriptions.
 */
using System;

namespace Manage.Model.Models
{
    public class DetectionStateInfo
    {
        public Guid AccessUserID { get; set; }
        public string UnitName { get; set; }
        public string ServiceMachineName { get; set; }
        public string CatalogName { get; set; }
        public int DesktopGroupUid { get; set; }
        public string DesktopName { get; set; }
        public DateTime DetectionDate { get; set; }
        public bool InMaintenMode { get; set; }
        /// <summary>
        /// The counters are stored as given; nothing here checks, for example, that registered plus
        /// unregistered equals the total.
        /// </summary>
        public int CountsOfTotal { get; set; }
        public int CountsOfInMaintenMode { get; set; }
        public int CountsOfPowerFault { get; set; }
        public int CountsOfUnregist { get; set; }
        public int CountsOfregist { get; set; }
        public int CountsOfSession { get; set; }
        public int CountsOfDefaltSession { get; set; }
        public int CountsOfPowerPool { get; set; }
        public int abnormalLevel { get; set; }
        public int Week { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        /// <summary>
        /// Free text kept beside the three numbered descriptions.
        /// </summary>
        public string Dom0Summary { get; set; }
    }
}
