/*
 * Manages admin roles and the per-navigation actions each role may perform. The form lists every
 * navigation from GetList(0) with one checkbox per allowed action, named after the navigation's
 * Name. On post, GetRoleValueList reads the form back by those same names to build
 * ManagerRoleValue rows, which the role service stores with the role. Super-admin roles get no
 * rows. POST handlers answer with JSON result flags, and Add and Edit share the Edit view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using AutoMapper;
using Manage.Core.Common;
using Manage.Model.Enum;
using Manage.Model.Models;
using Manage.Mvc.Models;
using Manage.Service;
using Manage.Web.ViewModels;

namespace Manage.Web.Controllers
{
    public class RoleController : BaseController
    {
        private readonly INavigationService navigationService;
        private readonly IManagerRoleService managerRoleService;
        private readonly IManagerRoleValueService managerRoleValueService;

        public RoleController(IManagerRoleService managerRoleService, INavigationService navigationService, IManagerRoleValueService managerRoleValueService, IManagerLogService managerLogService):base(managerLogService)
        {
            this.managerRoleService = managerRoleService;
            this.navigationService = navigationService;
            this.managerRoleValueService = managerRoleValueService;
        }

        [Authenticate]
        public ActionResult Index(string keyword="")
        {

            ViewBag.Keyword = keyword;
            var viewList = Mapper.Map<List<ManagerRoleViewModel>>(managerRoleService.GetList(keyword));

            return View(viewList);
        }

        /// <summary>
        /// Builds the role-type dropdown options with an empty first choice. The super-admin option
        /// is offered only when roleType is below RoleType.普通用户, so a role of that type or higher
        /// cannot pick it. Selected marks the current type.
        /// </summary>
        private IEnumerable<SelectListItem> GetRoleTypeList(int roleType=0)
        {
            var items = new List<SelectListItem>();
            items.Add(new SelectListItem() { Value = "", Text = "请选择..." });
            if (roleType < (int)RoleType.普通用户)//超级管理员
            {
                items.Add(new SelectListItem() { Value = "1", Text = "超级管理员" , Selected = roleType == (int)RoleType.超级管理员});
            }
            items.Add(new SelectListItem() { Value = "2", Text = "普通用户", Selected = roleType==(int)RoleType.普通用户 });
            return items;
        }

        /// <summary>
        /// Loads every navigation into ViewData["list"], with depth HTML in Layer using the same
        /// scheme as the navigation list and checkbox HTML in ChkActionTypeList. When roleValueList
        /// is given, it decides which boxes start checked.
        /// </summary>
        private void GetNavList(IEnumerable<ManagerRoleValue> roleValueList=null)
        {
            var viewList = Mapper.Map<List<NavigationViewModel>>(navigationService.GetList(0));

            foreach(var item in viewList)
            {
                string space = "<span style=\"display:inline-block;width:{0}px;\"></span>{1}{2}";
                string i = "<span class=\"glyphicon glyphicon-folder-close\"> </span>";
                string arrow = "<span>├&nbsp;</span>";
                item.Layer = item.LayerNum == 1 ? i : string.Format(space, (item.LayerNum - 2) * 24, arrow, i);

                //权限
                string[] actionTypes;
                try
                {
                    // A null ActionType makes Split throw, and the catch turns that into no
                    // checkboxes for that navigation.
                    actionTypes = item.ActionType.Split(',');
                }
                catch
                {
                    actionTypes = new string[] { };
                }

                var chkHtml = new StringBuilder();
                foreach (string action in actionTypes)
                {
                    // Actions not found in Utils.ActionType() are skipped, so an unknown stored
                    // key produces no box.
                    if (Utils.ActionType().ContainsKey(action))
                    {
                        string chk = "";
                        if (roleValueList != null)
                        {
                            // A box is checked when the role already has a value with this
                            // navigation's Name and this action.
                            chk = roleValueList.Any(m => m.NavName == item.Name && m.ActionType == action) ? "checked" : "";
                        }
                        // The input name is the navigation Name, which GetRoleValueList relies on
                        // to read the posted choices back.
                        chkHtml.Append($"<label class=\"checkbox-inline\"><input type =\"checkbox\" name=\"{item.Name}\" value=\"{action}\" {chk}> {Utils.ActionType()[action]} </label>");
                    }
                }

                item.ChkActionTypeList = chkHtml.ToString();
            }

            ViewData["list"] = viewList;
        }

        [Authenticate]
        public ActionResult Add()
        {
            GetNavList();
            var viewModel = new ManagerRoleFormModel()
            {
                Id=0,
                RoleTypes = GetRoleTypeList(),
            };
            return View("Edit", viewModel);
        }

        [Authenticate]
        [HttpPost]
        public ActionResult Add(ManagerRoleFormModel model)
        {
            if (string.IsNullOrEmpty(model.RoleName) || model.RoleType<=0)
            {
                return Json(new { result = "n", error = "提交信息有误" });
            }

            // Role values are built from Request.Form, so the post must carry the checkbox fields
            // rendered by GetNavList.
            var roleValueList = GetRoleValueList(model.RoleType);

            var managerRo = Mapper.Map<ManagerRole>(model);

            managerRoleService.Add(managerRo, roleValueList);
            return Json(new { result = "y", error = "成功" });
        }

        /// <summary>
        /// Turns the posted checkboxes into role values, returning an empty list for a super-admin
        /// type. Otherwise each navigation's form field is split on commas. If field "news" holds
        /// "add,edit", two values are produced with NavName news and actions add and edit. A
        /// missing field gives null, Split throws, and the catch yields no values for that
        /// navigation.
        /// </summary>
        private List<ManagerRoleValue> GetRoleValueList(int roleType)
        {
            var roleValueList = new List<ManagerRoleValue>();
            var list = navigationService.GetList();

            if (roleType==(int)RoleType.超级管理员)
            {
                return roleValueList;
            }
            foreach (var navigation in list)
            {
                string[] actionTypes;
                try
                {
                    actionTypes = Request.Form[navigation.Name].Split(',');
                }
                catch
                {
                    actionTypes = new string[] {  };
                }
               

                roleValueList.AddRange(actionTypes.Select(action => new ManagerRoleValue
                {
                    NavName = navigation.Name,
                    ActionType = action
                }));


            }
            return roleValueList;
        }

        [Authenticate]
        public ActionResult Edit(int? id)
        {
            if (id == null)
            {
                return HttpNotFound();
            }
            var managerRole = managerRoleService.Get(id.Value);

            if (managerRole == null)
            {
                return HttpNotFound();
            }

            var model = Mapper.Map<ManagerRole, ManagerRoleFormModel>(managerRole);
            model.Action = "Edit";
            model.RoleTypes = GetRoleTypeList(model.RoleType);
            // The role's stored values are loaded so GetNavList can pre-check them.
            var roleValueList = managerRoleValueService.GetList(id.Value);
            GetNavList(roleValueList);
            return View(model);
        } 


        [Authenticate]
        [HttpPost]
        public ActionResult Edit(ManagerRoleFormModel model)
        {
            if (string.IsNullOrEmpty(model.RoleName) || model.RoleType <= 0)
            {
                return Json(new { result = "n", error = "提交信息有误" });
            }

            // Validation and value building are the same as in Add, and Update receives the
            // rebuilt value list with the mapped role.
            var roleValueList = GetRoleValueList(model.RoleType);
            var managerRo = Mapper.Map<ManagerRole>(model);

            managerRoleService.Update(managerRo, roleValueList);
            return Json(new { result = "y", error = "成功" });
        }

        [Authenticate]
        [HttpPost]
        public ActionResult Delete(string ids)
        {
            // ids is comma-separated, so "2,5" becomes {"2","5"} before the service deletes them.
            var roIds = ids.Split(',');
            managerRoleService.Delete(roIds);
            return RedirectToAction("Index","Role");
        }
    }
}
