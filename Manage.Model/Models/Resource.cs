/*
 * Describes one resource tied to an application through AppId and AppName, on top of Entity. The
 * constructor sets CascadeId, Name and Description to empty and leaves the parent, app and type
 * strings null.
 */
namespace Manage.Model.Models
{
    /// <summary>
    /// 资源
    /// </summary>
    public class Resource : Entity
    {
        public Resource()
        {
            CascadeId = string.Empty;
            Name = string.Empty;
            Description = string.Empty;
        }

        public string CascadeId { get; set; }
        public string Name { get; set; }
        public int SortNo { get; set; }
        public string Description { get; set; }
        public string ParentName { get; set; }
        public string ParentId { get; set; }
        public string AppId { get; set; }
        public string AppName { get; set; }
        public string TypeName { get; set; }
        public string TypeId { get; set; }
        public bool Disable { get; set; }
    }
}
