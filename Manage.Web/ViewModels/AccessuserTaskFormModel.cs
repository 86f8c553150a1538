/*
 * Task assignment for one access user, mapped both to and from Model.Models.AccessuserTask.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class AccessuserTaskFormModel
    {
        public Guid AccessUserID { get; set; }
        public string TaskIds { get; set; }
        public bool Actived { get; set; }
        public DateTime? ActiveDate { get; set; }
    }
}
