/*
 * Form data for a manager role, mapped both ways with Model.Models.ManagerRole.
 */
using Manage.Model.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace Manage.Web.ViewModels
{
    public class ManagerRoleFormModel
    {
        public string Action { get; set; } = "Add";
        public int Id { get; set; }
        [Display(Name = "角色名称")]
        public string RoleName { get; set; }
        [Display(Name = "角色类型")]
        public int RoleType { get; set; }

        /// <summary>
        /// RoleValues holds the role's ManagerRoleValue entries, and RoleTypes feeds the RoleType
        /// drop-down.
        /// </summary>
        public IEnumerable<ManagerRoleValue> RoleValues { get; set; }

        public IEnumerable<SelectListItem> RoleTypes { get; set; }

    }
}
