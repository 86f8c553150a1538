/*
 * Holds one host's connection fields, a command result and Dom0 size figures as plain settable
 * properties, with no calculation.
 */
using System;

namespace Manage.Model.Models
{
    public class XenServerState
    {
        public Guid uuid { get; set; }

        public Guid AccessUserID { get; set; }

        public string HostName { get; set; }

        public string IP { get; set; }

        public string user { get; set; }

        public string pwd { get; set; }

        public string cmdResult { get; set; }

        public decimal Dom0_Size { get; set; }

        public decimal Dom0_Used { get; set; }

        /// <summary>
        /// Stored as given and not computed from Dom0_Size and Dom0_Used here.
        /// </summary>
        public decimal Dom0_UsedPercent { get; set; }

        public bool isAgent { get; set; }
    }
}
