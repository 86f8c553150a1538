/*
 * Form data for adding or editing a navigation entry, mapped both ways with
 * Model.Models.Navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Manage.Web.ViewModels
{
    public class NavigationFormModel
    {
        /// <summary>
        /// Defaults to "Add" until binding or code assigns another value.
        /// </summary>
        public string Action { get; set; } = "Add";
        public int Id { get; set; }
        [Display(Name = "上级导航")]
        public int ParentId { get; set; }
        [Display(Name = "调用别名")]
        public string Name { get; set; }
        [Display(Name = "导航标题")]
        public string Title { get; set; }
        [Display(Name = "副标题")]
        public string SubTitle { get; set; }
        [Display(Name = "图标地址")]
        public string IconUrl { get; set; }
        [Display(Name = "链接地址")]
        public string LinkUrl { get; set; }
        [Display(Name = "排序数字")]
        public int SortId { get; set; }
        [Display(Name = "是否隐藏")]
        public int IsLock { get; set; }
        /// <summary>
        /// Remark flows to Navigation.Remark, which AutoMapper parses as an integer for
        /// NavigationViewModel.LayerNum. A Remark of "2" gives 2, and any other text makes that
        /// mapping throw.
        /// </summary>
        [Display(Name = "备注说明")]
        public string Remark { get; set; }
        [Display(Name = "权限资源")]
        public string ActionType { get; set; }

        public System.Collections.Generic.IEnumerable<System.Web.Mvc.SelectListItem> Navs { get; set; }
        public string ActionTypeHtml { get; set; }
    }
}
