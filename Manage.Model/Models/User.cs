/*
 * Plain user record on top of Entity. Its org links are not fields here; they are "UserOrg"
 * relevance rows, which UserRepository reads.
 */
using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 用户; the required text fields start empty and CreateTime starts at the local time.
    /// </summary>
    public class User : Entity
    {
        public User()
        {
            Account = string.Empty;
            Password = string.Empty;
            Name = string.Empty;
            BizCode = string.Empty;
            CreateTime = DateTime.Now;
        }

        public string Account { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public int Sex { get; set; }
        public int Status { get; set; }
        public string BizCode { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// CrateId, TypeName, TypeId and ResourceId are left null by the constructor, and Sex and
        /// Status start at 0.
        /// </summary>
        public string CrateId { get; set; }
        public string TypeName { get; set; }
        public string TypeId { get; set; }
        public string ResourceId { get; set; }
    }
}
