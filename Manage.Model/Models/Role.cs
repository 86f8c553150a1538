/*
 * Role row on top of Entity. The constructor makes Name empty and CreateTime local now, while
 * CreateId and the type fields stay null.
 */
using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 角色
    /// </summary>
    public class Role : Entity
    {
        public Role()
        {
            Name = string.Empty;
            CreateTime = DateTime.Now;
        }

        public string Name { get; set; }
        public int Status { get; set; }
        public DateTime CreateTime { get; set; }
        public string CreateId { get; set; }
        public string TypeName { get; set; }
        public string TypeId { get; set; }
    }
}
