namespace Manage.Model.Models
{
    /// <summary>
    /// 模块元素 (a button or field of a module page)
    /// </summary>
    public class ModuleElement : Entity
    {
        public string DomId { get; set; }
        public string Name { get; set; }
        public string Attr { get; set; }
        public int Sort { get; set; }
        public string ModuleId { get; set; }
    }
}
