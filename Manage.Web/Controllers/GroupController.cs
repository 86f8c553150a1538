/*
 * Serves the admin pages for desktop groups and their machines, using the group service and the
 * machine service injected through the constructor. Index lists one page of groups matching a
 * keyword and adds pager HTML for the view. ComputerList only passes its filters to its view,
 * while the POST actions SelectList and SelectCount take similar filters and return machines and
 * totals as JSON. Detail adds machine statistics to a group, and DescInfo shows a description
 * chosen by user and group.
 */
using AutoMapper;
using Manage.Core.Common;
using Manage.Model.Models;
using Manage.Service;
using Manage.Web.ViewModels;
using System.Linq;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    public class GroupController : BaseController
    {

        private readonly IDesktopGroupService desktopGroupService;
        private readonly IMachinesService machinesService;


        public GroupController(IDesktopGroupService desktopGroupService,IMachinesService machinesService,IManagerLogService managerLogService) : base(managerLogService)
        {
            this.desktopGroupService = desktopGroupService;
            this.machinesService = machinesService;
        }


        // GET: Group
        public ActionResult Index(int page = 1, int pageSize = 10, string keyword = "")
        {

            // Out-of-range paging is corrected before the query, so page 0 becomes 1 and pageSize
            // -5 becomes 10.
            page = page < 1 ? 1 : page;
            pageSize = pageSize < 1 ? 10 : pageSize;

            int total;
            var result = desktopGroupService.GetListByPaging(page, pageSize, keyword, out total);
            // Link template that keeps the current keyword and page size, with __id__ left in
            // place for the pager helper.
            string url = $"/Group/?keyword={keyword}&pageSize={pageSize}&page=__id__";
            ViewBag.Keyword = keyword;

            ViewBag.PageHtml = Utils.OutPageList(pageSize, page, total, url, 8);
            return View(result);
        }

        public ActionResult ComputerList(int groupId = 0, int regState = -1, string userId = "")
        {
            ViewBag.GroupId = groupId;
            ViewBag.RegState = regState;
            ViewBag.UserId = userId;
            return View();
        }

        [HttpPost]
        public ActionResult SelectList(int pageIndex = 1, int pageSize = 10, int groupId = 0, int regState = -1, string userId = "", string keyword = "",
            string orderName = "", string orderMode = "", string orderPowerState = "", string orderReg = "", string orderUserName = "", string orderConnectionUser = "")
        {
            // One page of the matching machines, in the order the service applies.
            var result = machinesService.GetListByPaging(pageIndex, pageSize, groupId, regState, userId, keyword, orderName, orderMode, orderPowerState, orderReg, orderUserName, orderConnectionUser);
            // Each mapped machine gets its group's DefaultDescription as Name, or PublishedName
            // when the description is empty. A machine whose group lookup returns null keeps the
            // Name from the mapping. This costs one service call per machine on the page.
            var model = Mapper.Map<System.Collections.Generic.List<MachinesViewModel>>(result);
            foreach (var item in model)
            {
                DesktopGroup desktopGroup =desktopGroupService.Get(item.DesktopGroupUid);
                if(desktopGroup != null)
                {
                    item.Name = string.IsNullOrEmpty(desktopGroup.DefaultDescription) ? desktopGroup.PublishedName : desktopGroup.DefaultDescription;
                }
            }
            // An empty page answers ret "n" with no result field, so callers must check ret before
            // reading result.
            if (!result.Any())
            {
                return Json(new { ret = "n", msg = "没有记录" });
            }
            return Json(new { ret = "y", msg = "成功", result = model });
        }

        [HttpPost]
        public JsonResult SelectCount(int groupId = 0, int regState = -1, string keyword = "")
        {
            var result = machinesService.GetCount(groupId,regState,keyword);
            return Json(new { ret = "y", msg = "成功", total = result });
        }

        public ActionResult Detail(int id = 0)
        {
            var model = desktopGroupService.Get(id);

            // An unknown id renders an empty form instead of an error.
            if (model == null)
            {
                return View(new DesktopGroupViewForm());
            }
          

           var  viewModel= Mapper.Map<DesktopGroupViewForm>(model);

            viewModel.DesktopNum = machinesService.GetCount(id);

            viewModel.RegisterNum = machinesService.GetRegisterNum(id);

            // Derived counts, for example 20 desktops with 15 registered and 12 open give
            // NotRegisterNum 5 and CloseNum 8.
            viewModel.NotRegisterNum= viewModel.DesktopNum - viewModel.RegisterNum;

            viewModel.OpenNum = machinesService.GetOpenNum(id);

            viewModel.CloseNum = viewModel.DesktopNum - viewModel.OpenNum;


            return View(viewModel);
        }

        public ActionResult DescInfo(int groupId=0,string userId="")
        {
            string desc = desktopGroupService.SelectDesc(userId, groupId);
            ViewBag.Desc = desc;
            return View();
        }



    }
}
