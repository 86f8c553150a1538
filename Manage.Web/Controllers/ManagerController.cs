/*
 * Serves the back-office pages for administrator accounts: a paged, keyword-filtered list, add and
 * edit forms, and bulk deletion. Form posts answer with JSON whose n field is "y" or "n" and whose
 * i field carries the message, while list and form actions render views. Role names and role
 * dropdowns come from the role service, and each successful write records an entry through
 * AddAdminLog. The edit form carries a placeholder instead of the password, and the edit post
 * keeps the stored password when that placeholder comes back unchanged.
 */
using AutoMapper;
using Manage.Core.Common;
using Manage.Core.Common.Enums;
using Manage.Model.Models;
using Manage.Mvc.Models;
using Manage.Service;
using Manage.Web.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    public class ManagerController : BaseController
    {
        private readonly IManagerService managerService;
        private readonly IManagerRoleService managerRoleService;
        /// <summary>
        /// Placeholder sent by GET Edit in place of the real password; POST Edit compares against
        /// it to decide whether the password changed.
        /// </summary>
        private string defaultpassword = "******";

        public ManagerController(IManagerService managerService, IManagerRoleService managerRoleService, IManagerLogService managerLogService)
            : base(managerLogService)
        {
            this.managerService = managerService;
            this.managerRoleService = managerRoleService;
        }

        [Authenticate]
        public ActionResult Index(int page = 1, int pageSize = 0, string keyword = "")
        {
            var defaultPageSize = Utils.GetPageSize();
            // Pages below 1 become 1, and a pageSize below 1, including the default 0, falls back
            // to the configured size.
            page = page < 1 ? 1 : page;
            pageSize = pageSize < 1 ? defaultPageSize : pageSize;
            keyword = keyword ?? "";

            int totalCount;
            // Sorts by Id zero-padded to ten digits so text order matches number order: 42 becomes
            // "0000000042" and sorts before "0000000100". totalCount receives the filtered row
            // count for the pager.
            var managerViewModels = Mapper.Map<List<ManagerViewModel>>(
                managerService.GetListByPaging(page, pageSize, m => m.Id.ToString("D10"), "", m => m.Username.Contains(keyword), out totalCount));

            foreach (var item in managerViewModels)
            {
                // Each row's role is fetched separately; a missing role gets the fallback label.
                var role = managerRoleService.Get(item.RoleId);
                item.RoleName = role?.RoleName ?? "无";
            }

            // Keyword and pageSize stay in the link template so moving between pages keeps the
            // filter; __id__ sits in the page position.
            var urlFormat = string.Format("/Manager/?keyword={0}&pageSize={1}&page=__id__", keyword, pageSize);

            ViewBag.Keyword = keyword;
            ViewBag.PageHtml = Utils.OutPageList(pageSize, page, totalCount, urlFormat, 8);

            return View(managerViewModels);
        }

        /// <summary>
        /// 获取所有角色
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        private IEnumerable<SelectListItem> GetRoleList(int roleId = -1)
        {
            // Only the role whose Id equals roleId is Selected, so the default -1 selects none.
            var roles = managerRoleService.GetList().Select(m => new SelectListItem
            {
                Selected = m.Id == roleId,
                Text = m.RoleName,
                Value = m.Id.ToString()
            });

            return roles;
        }

        public ActionResult Add()
        {
            // Id 0 marks a new manager; the Edit view serves both adding and editing.
            var model = new ManagerFormModel
            {
                Id = 0,
                Roles = GetRoleList()
            };

            return View("Edit", model);
        }

        [Authenticate]
        [HttpPost]
        public JsonResult Add(ManagerFormModel model)
        {
            if (model.RoleId <= 0 || string.IsNullOrEmpty(model.Username) || string.IsNullOrEmpty(model.Password))
            {
                return Json(new { n = "n", i = "提交信息有误" });
            }

            var manager = Mapper.Map<ManagerFormModel, Manager>(model);
            if (managerService.ExistUsername(model.Username))
            {
                return Json(new { n = "n", i = "用户名已存在" });
            }

            // Only the encrypted password is stored, and AddTime is set on the server rather than
            // taken from the form.
            manager.Password = DesEncrypt.Encrypt(model.Password);
            manager.AddTime = DateTime.Now;
            managerService.Add(manager);
            AddAdminLog(ActionEnum.新增.ToString(), "添加管理员" + model.Username);

            return Json(new { n = "y", i = "成功" });
        }

        [Authenticate]
        public ActionResult Edit(int? id)
        {
            if (id == null)
            {
                return HttpNotFound();
            }

            var manager = managerService.Get(id.Value);
            if (manager == null)
            {
                return HttpNotFound();
            }

            var model = Mapper.Map<Manager, ManagerFormModel>(manager);
            model.Action = "Edit";
            // The stored password never reaches the form; only the placeholder does.
            model.Password = defaultpassword;
            model.Roles = GetRoleList(model.RoleId);

            return View(model);
        }

        [Authenticate]
        [HttpPost]
        public JsonResult Edit(ManagerFormModel model)
        {
            if (model.RoleId <= 0 || string.IsNullOrEmpty(model.Username) || string.IsNullOrEmpty(model.Password))
            {
                return Json(new { n = "n", i = "提交信息有误" });
            }

            var manager = managerService.Get(model.Id);
            if (manager == null)
            {
                return Json(new { n = "n", i = "用户不存在或已被删除" });
            }

            // An unchanged placeholder keeps the stored ciphertext; any other value is encrypted
            // and replaces it.
            manager.Password = model.Password == defaultpassword ? manager.Password : DesEncrypt.Encrypt(model.Password);

            // Only these fields come from the form; Username and AddTime keep their stored values.
            manager.IsLock = model.IsLock;
            manager.RealName = model.RealName;
            manager.Telephone = model.Telephone;
            manager.Email = model.Email;
            manager.RoleId = model.RoleId;

            managerService.Update(manager);
            AddAdminLog(ActionEnum.Update.ToString(), "更新管理员" + model.Username);

            return Json(new { n = "y", i = "成功" });
        }

        [Authenticate]
        [HttpPost]
        public ActionResult Delete(string ids)
        {
            // A comma-separated list such as "3,7" becomes the strings "3" and "7" passed to the
            // service.
            var idarr = ids.Split(',');
            managerService.Delete(idarr);
            AddAdminLog(ActionEnum.删除.ToString(), "删除管理员");
            return RedirectToAction("Index", "Manager");
        }
    }
}
