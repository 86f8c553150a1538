/*
 * Named category; the constructor gives an empty name and the local creation time, and Entity
 * supplies a fresh Guid string Id.
 */
using System;

namespace Manage.Model.Models
{
    public class CategoryType : Entity
    {
         public CategoryType()
        {
           Name = string.Empty;
            CreateTime = DateTime.Now;

        }
        public string Name { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
