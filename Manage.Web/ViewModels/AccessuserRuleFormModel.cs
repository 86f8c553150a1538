/*
 * Rule data for one access user: a string Id, task id text, an active flag and an optional
 * activation date. AutoMapper fills it from AccessuserRule, one way only.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class AccessuserRuleFormModel
    {
        public string Id { get; set; }
        public Guid AccessUserID { get; set; }
        public string TaskIds { get; set; }
        public bool Actived { get; set; }
        public DateTime? ActiveDate { get; set; }

   
    }
}
