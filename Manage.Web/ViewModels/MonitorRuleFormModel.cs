/*
 * Monitoring thresholds posted from a form and mapped one way into Model.Models.MonitorRule:
 * database check settings, DM0Used, VM counts by level with email flags, and optional CPU, memory,
 * disk and desktop limits.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class MonitorRuleFormModel
    {

        public string Id { get; set; }
        public int DBCheckPer { get; set; }
        public int DBCheckDelay { get; set; }
        public int DM0Used { get; set; }
        public int VMRigisterChaYi { get; set; }
        public int VMBad { get; set; }
        public int VMMedium { get; set; }
        public int VMSlight { get; set; }

        public bool VMEmailMedium { get; set; }
        public bool VMEmailSlight { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// These are nullable, so an empty form field binds as null rather than 0.
        /// </summary>
        public Nullable<int> CpuUse { get; set; }
        public Nullable<int> CpuTime { get; set; }
        public Nullable<int> MemorySize { get; set; }
        public Nullable<int> MemoryTime { get; set; }
        public Nullable<int> DiskSize { get; set; }
        public Nullable<int> DiskTime { get; set; }
        public Nullable<int> DesktopTime { get; set; }

        public string Action { get; set; }
    }
}
