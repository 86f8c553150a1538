/*
 * Form data for adding or editing a manager account, mapped to and from Model.Models.Manager by
 * AutoMapperConfiguration.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Manage.Web.ViewModels
{
    public class ManagerFormModel
    {
        /// <summary>
        /// Defaults to "Add" for a new instance until binding or code replaces it.
        /// </summary>
        public string Action { get; set; } = "Add";
        public int Id { get; set; }
        [Display(Name = "管理角色")]
        public int RoleId { get; set; }
        [Display(Name = "用户名")]
        public string Username { get; set; }
        [Display(Name = "登录密码")]
        public string Password { get; set; }
        /// <summary>
        /// Holds the confirmation entry only; no attribute here compares it with Password.
        /// </summary>
        [Display(Name = "确认密码")]
        public string RePassword { get; set; }
        [Display(Name = "姓名")]
        public string RealName { get; set; }
        [Display(Name = "联系电话")]
        public string Telephone { get; set; }
        [Display(Name = "邮箱")]
        public string Email { get; set; }

        [Display(Name = "是否锁定")]
        public int IsLock { get; set; }


        /// <summary>
        /// Holds the role choices for the RoleId drop-down.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Web.Mvc.SelectListItem> Roles { get; set; }
    }
}
