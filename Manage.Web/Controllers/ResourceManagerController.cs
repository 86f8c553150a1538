/*
 * Provides the resource management pages: Index and Add only return their views. ShowList returns
 * every resource from service.LoadAll() as JSON, with result "y" and the list under data.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Manage.Model.Models;
using Manage.Mvc.Models;
using Manage.Service;

namespace Manage.Web.Controllers
{
    /// <summary>
    /// 资源管理类
    /// </summary>
    public class ResourceManagerController : BaseController
    {
        /// <summary>
        /// Set once by the constructor from the injected IResourceManagerService.
        /// </summary>
        private IResourceManagerService service;

        public ResourceManagerController(IResourceManagerService service, IManagerLogService managerLogService) : base(managerLogService)
        {
            this.service = service;
        }

        /// <summary>
        /// 首页
        /// </summary>
        [Authenticate]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 添加
        /// </summary>
        [Authenticate]
        public ActionResult Add()
        {
            return View();
        }

        /// <summary>
        /// 获取资源列表
        /// </summary>
        [Authenticate]
        public JsonResult ShowList()
        {
            // The whole list is returned, with no paging or filtering here.
            List<Resource> list = service.LoadAll();
            return Json(new { result = "y", data = list });
        }
    }
}
