/*
 * Describes one org node in a tree, on top of Entity. The constructor sets the listed text fields
 * to empty strings rather than null, and CreateTime to local now.
 */
using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 机构; CascadeId holds the path of the org in the tree, so sub-orgs share its prefix.
    /// </summary>
    public class Org : Entity
    {
        public Org()
        {
            CascadeId = string.Empty;
            Name = string.Empty;
            HotKey = string.Empty;
            ParentName = string.Empty;
            IconName = string.Empty;
            BizCode = string.Empty;
            CustomCode = string.Empty;
            CreateTime = DateTime.Now;
        }

        public string CascadeId { get; set; }
        public string Name { get; set; }
        public string HotKey { get; set; }
        public string ParentName { get; set; }
        /// <summary>
        /// IsLeaf and IsAutoExpand start false, and Status, CreateId and SortNo start at 0, since
        /// the constructor leaves them unset.
        /// </summary>
        public bool IsLeaf { get; set; }
        public bool IsAutoExpand { get; set; }
        public string IconName { get; set; }
        public int Status { get; set; }
        public string BizCode { get; set; }
        public string CustomCode { get; set; }
        public DateTime CreateTime { get; set; }
        public int CreateId { get; set; }
        public int SortNo { get; set; }
        /// <summary>
        /// ParentId, TypeName and TypeId are left null by the constructor, unlike the other
        /// strings, so readers must allow for null here.
        /// </summary>
        public string ParentId { get; set; }
        public string TypeName { get; set; }
        public string TypeId { get; set; }
    }
}
