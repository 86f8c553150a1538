/*
 * Holds one application record on top of Entity. The constructor stamps CreateTime with the local
 * time, so a new object carries its creation moment until a caller overwrites it.
 */
using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 应用
    /// </summary>
    public class Application : Entity
    {
        public Application()
        {
            CreateTime = DateTime.Now;
        }

        public string Name { get; set; }
        public string AppSecret { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public bool Disable { get; set; }
        public DateTime CreateTime { get; set; }
        public string CreateUser { get; set; }
    }
}
