/*
 * Access record for one resource. Users, Roles, Orgs and Authoritys are each held as a single
 * string, with RolesName and OrgsName beside them. The constructor sets every string property it
 * declares to empty and CreateTime to local now, and Entity supplies the Id.
 */
using System;

namespace Manage.Model.Models
{
    public class ResourceItem : Entity
    {
      public ResourceItem()
        {
            ResourceId = string.Empty;
            Users = string.Empty;
            Roles = string.Empty;
            Orgs = string.Empty;
            Authoritys = string.Empty;
            OrgsName = string.Empty;
            RolesName = string.Empty;
            ResourceName = string.Empty;
            CreateTime = DateTime.Now;

        }

        public string ResourceId { get; set; }
        public string Users { get; set; }
        public string Roles { get; set; }
        public string Orgs { get; set; }
        public string Authoritys { get; set; }
        public string RolesName { get; set; }
        public string OrgsName { get; set; }

        public string ResourceName { get; set; }
        public DateTime CreateTime { get; set; }

    }
}
