namespace Manage.Web.ViewModels
{
    /// <summary>
    /// A navigation item in the tree lists, mapped from Navigation; LayerNum is its depth (from
    /// Remark), Layer and ChkActionTypeList are markup the controllers build.
    /// </summary>
    public class NavigationViewModel
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string IconUrl { get; set; }
        public string LinkUrl { get; set; }
        public int SortId { get; set; }
        public int IsLock { get; set; }
        public string Remark { get; set; }
        public string ActionType { get; set; }
        public int LayerNum { get; set; }
        public string Layer { get; set; }
        public string ChkActionTypeList { get; set; }
    }
}
