/*
 * Exposes categories through CategoryApp as JSON strings. All and AllTypes serialize query results
 * directly. Delete, Add and Update wrap the App call and report a failure through an
 * Infrastructure.Response carrying code 500 and the exception message. App is a settable property,
 * so it must be assigned before any action uses it.
 */
using Infrastructure;
using Manage.Mvc.Models;
using Manage.Service;
using OpenAuth.App;
using OpenAuth.App.Request;
using Manage.Model.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    public class CategoriesController : BaseController
    {
        public CategoriesController(IManagerLogService managerLogService) : base(managerLogService)
        {
        }

        public CategoryApp App { get; set; }

        [Authenticate]
        public ActionResult Index()
        {
            return View();
        }


        /// <summary>
        /// Carries no Authenticate attribute, so BaseController returns before the module check for
        /// this action.
        /// </summary>
        public String All([System.Web.Http.FromUri] QueryCategoriesReq request)
        {
            var categories = App.All(request);
            return JsonHelper.Instance.Serialize(categories);
        }

        [HttpPost]
        [Authenticate]
        public string Delete(string[] ids)
        {
            // On success the new Response is serialized as constructed; only a thrown exception
            // changes its Code and Message.
            var result = new Infrastructure.Response();
            try
            {
                App.Delete(ids);
            }
            catch (Exception ex)
            {
                result.Code = 500;
                result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }

        [HttpPost]
        [Authenticate]
        public string Add(Manage.Model.Models.Category obj)
        {
            var result = new Infrastructure.Response();
            try
            {
                App.Add(obj);
            }
            catch (Exception ex)
            {
                // The exception message is passed to the client as it is.
                result.Code = 500;
                result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }

        [HttpPost]
        [Authenticate]
        public string Update(Manage.Model.Models.Category obj)
        {
            var result = new Infrastructure.Response();
            try
            {
                App.Update(obj);
            }
            catch (Exception ex)
            {
                result.Code = 500;
                result.Message = ex.Message;
            }

            return Infrastructure.JsonHelper.Instance.Serialize(result);
        }

        /// <summary>
        /// Also unauthenticated in the sense of the base check, since it has no Authenticate
        /// attribute.
        /// </summary>
        public String AllTypes()
        {
            var result = App.AllTypes();

            return JsonHelper.Instance.Serialize(result);
        }
    }
}
