/*
 * Category management pages backed by ICategoryManagerService. Index hands the full category list
 * to its view, and LoadForTree returns the same list as a JSON string. loadById returns one page
 * of data for the selected category id. Only Index and Add carry Authenticate, so the base
 * controller checks module access only for those two.
 */
using Manage.Mvc.Models;
using Manage.Service;
using Manage.Core;
using Manage.Model.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Manage.Web.Models;
using Infrastructure;

namespace Manage.Web.Controllers
{
    public class CategoryManagerController : BaseController
    {
        private ICategoryManagerService service;
        public CategoryManagerController(ICategoryManagerService service, IManagerLogService managerLogService) : base(managerLogService)
        {
            this.service = service;
        }
        /// <summary>
        /// 显示列表
        /// </summary>
        /// <returns></returns>
        [Authenticate]
        public ActionResult Index()
        {
            List<Category> cat = service.LoadAll();
            return View(cat);
        }
        /// <summary>
        /// 添加时的界面
        /// </summary>
        /// <returns></returns>
        [Authenticate]
        public ActionResult Add()
        {
            return View();
        }
        /// <summary>
        /// 得到树结构
        /// </summary>
        /// <returns></returns>
        public string LoadForTree()
        {
            return JsonHelper.Instance.Serialize(service.LoadAll());
        }

        /// <summary>
        /// 通过id分页加载Category_en、Category_kz数据
        /// </summary>
        /// <param name="Id">选择的Category Id</param>
        /// <returns></returns>
        public JsonResult loadById(string Id)
        {
            // Page number 1 and page size 30 are fixed here, so every call returns the same page
            // for a given Id.
            var data = service.Load(Id, 1, 30);
            // The page is wrapped in an anonymous object under property y before JSON
            // serialization.
            return Json(new { y = data });
        }
    }
}
