namespace Manage.Model.Models
{
    /// <summary>
    /// 功能模块; CascadeId holds the path in the module tree, Url the controller it opens.
    /// </summary>
    public class Module : Entity
    {
        public string CascadeId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string IconName { get; set; }
        public string Code { get; set; }
        public int SortNo { get; set; }
        public string ParentId { get; set; }
    }
}
