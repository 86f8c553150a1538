namespace Manage.Model.Models
{
    /// <summary>
    /// 后台导航; ParentId 0 is a top-level entry, ActionType lists the actions separated by commas.
    /// </summary>
    public class Navigation
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string NavType { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string IconUrl { get; set; }
        public string LinkUrl { get; set; }
        public int SortId { get; set; }
        public int IsLock { get; set; }
        public string Remark { get; set; }
        public string ActionType { get; set; }
    }
}
