/*
 * Lists, deletes and returns as JSON the entries recorded by the manager log service. Index
 * renders a server-paged, keyword-filtered view with pager markup, Delete removes a
 * comma-separated set of ids, and Load returns one page of all entries as a serialized table
 * object.
 */
using AutoMapper;
using Manage.Core.Common;
using Manage.Model.Models;
using Manage.Mvc.Models;
using Manage.Service;
using Manage.Web.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    public class ManagerLogController : BaseController
    {
        private readonly IManagerLogService managerLogService;
        public ManagerLogController(IManagerLogService managerLogService) : base(managerLogService)
        {
            this.managerLogService = managerLogService;
        }

        [Authenticate]
        public ActionResult Index(int page = 1, int pageSize = 0, string keyword = "")
        {
            var defaultPageSize = Utils.GetPageSize();
            page = page < 1 ? 1 : page;
            pageSize = pageSize < 1 ? defaultPageSize : pageSize;

            // The service receives page - 1 while OutPageList gets the one-based page; the
            // returned list also carries TotalCount for the pager.
            var modelList = managerLogService.GetListByPaging(page - 1, pageSize, keyword);
            var managerLogViewModels = Mapper.Map<List<ManagerLogViewModel>>(modelList);

            var urlFormat = string.Format("/ManagerLog/?keyword={0}&pageSize={1}&page=__id__", keyword, pageSize);

            ViewBag.Keyword = keyword;
            ViewBag.PageHtml = Utils.OutPageList(pageSize, page, modelList.TotalCount, urlFormat, 8);

            return View(managerLogViewModels);
        }

        [Authenticate]
        [System.Web.Mvc.HttpPost]
        public ActionResult Delete(string ids)
        {
            // Each comma-separated id is handed to the service as a string.
            var idarr = ids.Split(',');
            managerLogService.Delete(idarr);
            return RedirectToAction("Index");
        }

        /// <summary>
        /// 显示管理员操作日志
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Authenticate]
        public string Load([FromUri]OpenAuth.App.Request.QueryUserListReq request)
        {
            var result = new OpenAuth.App.Response.TableData();

            var modelList = managerLogService.GetList();
            var managerLogViewModels = Mapper.Map<List<ManagerLogViewModel>>(modelList);

            // Loads every entry, sorts by AddTime ascending, then pages in memory: page 3 with
            // limit 10 skips 20 and takes 10. count is the total before paging.
            result.data = managerLogViewModels.OrderBy(u => u.AddTime).Skip((request.page - 1) * request.limit)
                .Take(request.limit).ToList();
            result.count = managerLogViewModels.Count();
            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }
    }
}
