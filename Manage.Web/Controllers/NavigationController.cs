/*
 * Serves the admin pages for the navigation tree: a list, a shared add/edit form, and delete. The
 * list and the parent dropdown both come from navigationService.GetList(0), mapped to
 * NavigationViewModel and decorated by depth (LayerNum). The form also gets a block of action-type
 * checkboxes built from Utils.ActionType(). The POST handlers map the form model to Navigation,
 * replace ActionType with the posted checkbox values, and answer with a JSON result flag, not a
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using AutoMapper;
using Manage.Core.Common;
using Manage.Mvc.Models;
using Manage.Service;
using Manage.Web.ViewModels;
using Manage.Model.Models;

namespace Manage.Web.Controllers
{
    public class NavigationController : BaseController
    {

        private readonly INavigationService navigationService;

        public NavigationController(INavigationService navigationService, IManagerLogService managerLogService):base(managerLogService)
        {
            this.navigationService = navigationService;
        }

        [Authenticate]
        public ActionResult Index()
        {
            // Each row's Layer becomes indentation HTML. LayerNum 1 shows only the folder icon,
            // and LayerNum 2 a 0px spacer plus the arrow and icon. LayerNum 3 gets a 48px spacer
            // ((3-2)*24), and each deeper level adds 24px.
            List<NavigationViewModel> viewList = Mapper.Map<List<NavigationViewModel>>(navigationService.GetList(0));
            foreach (NavigationViewModel model in viewList)
            {
                string space = "<span style=\"display:inline-block;width:{0}px;\"></span>{1}{2}";
                string i = "<span class=\"glyphicon glyphicon-folder-close\"> </span>";
                string arrow = "<span>├&nbsp;</span>";
                model.Layer = model.LayerNum == 1 ? i : string.Format(space, (model.LayerNum - 2)*24, arrow, i);
            }
            return View(viewList);
        }

        /// <summary>
        /// Builds one checkbox per Utils.ActionType() entry, all named ActionType so that a post
        /// returns the checked keys together. Each box uses the dictionary key as its value and the
        /// dictionary text as its label.
        /// </summary>
        private string GetActionTypeHtml(string actionTypes="")
        {
            var html = new StringBuilder();
            var dic = Utils.ActionType();
            foreach (string key in dic.Keys)
            {
                string strchk = "";
                if (actionTypes != null)
                {
                    // This is a substring test on the stored comma-joined string. A null or empty
                    // actionTypes leaves every box unchecked.
                    if (actionTypes.Contains(key))
                    {
                        strchk = "checked";
                    }
                }

                html.Append($"<label class=\"checkbox-inline\"><input type =\"checkbox\" name=\"ActionType\" value=\"{key}\" {strchk}> {dic[key]} </label>");
            }

            return html.ToString();
        }

        /// <summary>
        /// Parent picker items are a fixed first entry with value 0, then every navigation in
        /// GetList(0) order with its Id as value.
        /// </summary>
        private IEnumerable<SelectListItem> BindNavTree()
        {
            List<NavigationViewModel> viewList = Mapper.Map<List<NavigationViewModel>>(navigationService.GetList(0));
            var list = new List<SelectListItem>()
            {
                new SelectListItem(){ Text = "无父级导航", Value="0"}
            };
            foreach(NavigationViewModel item in viewList)
            {
                string showText;
                if (item.LayerNum == 1)
                {
                    showText = item.Title;
                }
                else
                {
                    // Indents by one full-width space per level below the top, so LayerNum 3 gives
                    // two spaces, then the branch mark and the title.
                    showText = StringOfChar(item.LayerNum - 1, "　") + "├ " + item.Title;
                }
                list.Add(new SelectListItem() { Text=showText, Value = item.Id.ToString() });
            }

            return list;
        }

        /// <summary>
        /// Repeats str strLong times by concatenation. A zero or negative count returns an empty
        /// string.
        /// </summary>
        private string StringOfChar(int strLong,string str)
        {
            string chrString = "";
            for (int i = 0; i < strLong;i++)
            {
                chrString += str;
            }
            return chrString;
        }

        /// <summary>
        /// Opens the shared Edit view for a new item. A null id becomes -1 for ParentId, and SortId
        /// starts at 99.
        /// </summary>
        public ActionResult Add(int? id=-1)
        {
            var nav = new NavigationFormModel()
            {
                Navs = BindNavTree(),
                ActionTypeHtml = GetActionTypeHtml(),
                ParentId = (id ?? -1),
                SortId = 99

            };
            return View("Edit",nav);
        }

        [Authenticate]
        [HttpPost]
        public ActionResult Add(NavigationFormModel model)
        {
            if (string.IsNullOrEmpty(model.Name) || string.IsNullOrEmpty(model.Title))
            {
                return Json(new { result = "n", error = "信息填写有误" });
            }

            var nav = Mapper.Map<Navigation>(model);
            // Request.Form joins the values of all checked ActionType boxes with commas and gives
            // null when none is checked. This overwrites whatever the mapper set.
            nav.ActionType = Request.Form["ActionType"];

            navigationService.Add(nav);
            return Json(new { result = "y", error = "成功" });
        }

        public ActionResult Edit(int? id)
        {
            // A missing id and an id the service cannot find both end in 404.
            if (id == null)
            {
                return HttpNotFound();
            }
            var navigation = navigationService.Get(id.Value);

            if (navigation==null)
            {
                return HttpNotFound();
            }
            
            var model = Mapper.Map<Navigation,NavigationFormModel>(navigation);
            model.Action = "Edit";
            model.Navs = BindNavTree();
            // Pre-checks the boxes whose keys appear in the stored ActionType string.
            model.ActionTypeHtml = GetActionTypeHtml(model.ActionType);
            return View(model);
        }

        [Authenticate]
        [HttpPost]
        public ActionResult Edit(NavigationFormModel model)
        {

            if (string.IsNullOrEmpty(model.Name) || string.IsNullOrEmpty(model.Title))
            {
                return Json(new { result = "n", error = "信息填写有误" });
            }

            var nav = Mapper.Map<Navigation>(model);
            // Handles ActionType the same way as Add, then Update is called with the mapped
            // entity.
            nav.ActionType = Request.Form["ActionType"];

            navigationService.Update(nav);
            return Json(new { result = "y", error = "成功" });
        }

        [Authenticate]
        [HttpPost]
        public ActionResult Delete(string ids)
        {
            // ids is a comma-separated list, so "3,7" passes {"3","7"} to the service. The browser
            // is then redirected to the list.
            var navId = ids.Split(',');
            navigationService.Delete(navId);
            return RedirectToAction("Index");
        }
    }
}
