/*
 * Carries one service host record as settable properties with no logic, so values are stored
 * exactly as assigned.
 */
using System;

namespace Manage.Model.Models
{
    public class Service
    {
	    public Guid AccessUserID { get; set; }
        public int Uid { get; set; }

        public Guid ServiceHostId { get; set; }

        public string DNSName { get; set; }

        public string MachineName { get; set; }

        /// <summary>
        /// Kept as a raw integer, and nothing here maps it to named states.
        /// </summary>
        public int CurrentState { get; set; }

        /// <summary>
        /// Both timestamps are nullable, so an unset time stays null.
        /// </summary>
        public DateTime? LastStartTime { get; set; }

        public DateTime? LastActivityTime { get; set; }

        public string OSType { get; set; }

        public string OSVersion { get; set; }

        public string ServiceVersion { get; set; }

        public string DatabaseUserName { get; set; }

        public string SID { get; set; }
    }
}
