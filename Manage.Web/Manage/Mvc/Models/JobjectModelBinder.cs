/*
 * Builds a JObject that holds each posted form field as a string. Query string and route values
 * are not read, and an empty form gives an empty object.
 */
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.Mvc;

namespace Manage.Mvc.Models
{
    public class JobjectModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            JObject jdata = new JObject();
            HttpRequestBase req = controllerContext.HttpContext.Request;
            foreach (var key in req.Form.AllKeys)
            {
                // A repeated key yields its values joined by commas, so a=1&a=2 gives "1,2".
                jdata[key] = req.Form[key];
            }
            return jdata;
        }
    }
}
