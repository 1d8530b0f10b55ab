using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using static Unity_MVC6.Business.HtmlHelperExtension;

namespace Unity_MVC6.Controllers
{
    public class BaseController : Controller
    {
        public void Success(string message,bool dismissable = false)
        {
            AddAlert("success", message, dismissable);
        }
        public void Information(string message, bool dismissable = false)
        {
            AddAlert("info", message, dismissable);
        }
        public void Warning(string message, bool dismissable = false)
        {
            AddAlert("warning", message, dismissable);
        }
        public void Danger(string message, bool dismissable = false)
        {
            AddAlert("danger", message, dismissable);
        }

        private void AddAlert(string alertStyle, string message, bool dismissable)
        {
            List<Alert> alerts = TempData.ContainsKey("TempDataAlerts")
                ? (List<Alert>)TempData["TempDataAlerts"]
                : new List<Alert>();

            alerts.Add(new Alert { AlertStyle = alertStyle, Message = message, Dismissable = dismissable });

            TempData["TempDataAlerts"] = alerts;
        }
    }
}
