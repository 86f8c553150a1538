/*
 * Dictionary entry; the constructor sets empty strings and SortNo 0, and Entity supplies a new
 * Guid string Id.
 */
using System;

namespace Manage.Model.Models
{
    public class DicIndex:Entity
    {
        public DicIndex()
        {
           
            Name = string.Empty;
            Key = string.Empty;
            SortNo = 0;
            Description = string.Empty;

        }
        public string Name { get; set; }

        public string Key { get; set; }


        public int SortNo { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A nullable Guid, while CategoryType's Id is a string.
        /// </summary>
        public Guid? CategoryId { get; set; }

    }
}
