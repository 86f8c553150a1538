/*
 * Flat record for one access user: contact and technical details, login credentials, mail
 * settings, version and activation flags, and a last activity time. It has no behaviour of its
 * own, and its Guid key appears under the same name and type in the rule, task, catalog, desktop
 * group, machine and view types.
 */
using System;

namespace Manage.Model.Models
{
    public class Accessuser
    {
        public Guid AccessUserID { get; set; }
        public string UnitName { get; set; }
        public string Address { get; set; }
        public string CustomName { get; set; }
        public string CustomPhone { get; set; }
        public string TechnicalPersonId { get; set; }
        public string TechnicalPerson { get; set; }
        public string TechnicalPhone { get; set; }
        public string TechnicalEmail { get; set; }
        public string LoginUser { get; set; }
        public string LoginPass { get; set; }
        /// <summary>
        /// Nullable, so a record with no recorded activity holds null rather than a default date.
        /// </summary>
        public DateTime? LastActivityTime { get; set; }
        public string Province { get; set; }
        public int ConcurrencyNum { get; set; }
        /// <summary>
        /// 维修模式桌面数
        /// </summary>
        public int InMaintenanceMode { get; set; }
        public int Version { get; set; }
        public int VersionSvr { get; set; }
        public bool Actived { get; set; }
        public DateTime? VerSvrActivedDate { get; set; }

        public string Email_From { get; set; }

        public string Email_Pwd { get; set; }

        public string Email_Tos { get; set; }

        public string VersionDes { get; set; }

        public string ResourceId { get; set; }

    }
}
