namespace Manage.Model.Models
{
    /// <summary>
    /// 分类; TypeId names the CategoryType it belongs to.
    /// </summary>
    public class Category : Entity
    {
        public string Name { get; set; }
        public bool Disabled { get; set; }
        public int SortNo { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public string TypeId { get; set; }
    }
}
