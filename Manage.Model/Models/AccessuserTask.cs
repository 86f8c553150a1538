/*
 * Links an access user to an int task id, with an activation flag and an optional activation date.
 */
using System;

namespace Manage.Model.Models
{
   public class AccessuserTask
    {
        public int Id { get; set; }
        public Guid AccessUserID { get; set; }
        public int TaskId { get; set; }
        public bool Actived { get; set; }

        public DateTime? ActiveDate { get; set; }
    }
}
