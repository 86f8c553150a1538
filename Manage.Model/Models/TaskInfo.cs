/*
 * Describes one task record and its email settings as plain settable properties with no behavior.
 */
using System;

namespace Manage.Model.Models
{
    public class TaskInfo
    {
        public long TaskID { get; set; }

        public string TaskType { get; set; }

        public string TaskMes { get; set; }

        public bool Actived { get; set; }

        /// <summary>
        /// Nullable, so an unset activation time stays null.
        /// </summary>
        public DateTime? ActiveDate { get; set; }

        public string Email_From { get; set; }

        public string Email_Pwd { get; set; }

        public string Email_Tos { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public string TaskDes { get; set; }
    }
}
