/*
 * Links one access user, by its Guid, to a string rule id, with an activation flag and an optional
 * activation date.
 */
using System;

namespace Manage.Model.Models
{
    public class AccessuserRule
    {
        public string Id { get; set; }
        public Guid AccessUserID { get; set; }
        public string RuleId { get; set; }
        public bool Actived { get; set; }
        public DateTime? ActiveDate { get; set; }
    }
}
